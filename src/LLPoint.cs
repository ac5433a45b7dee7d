using System;
using UnityEngine;

public class LLPoint
{
	private double lat;
	private double lng;

	public double Lat{get{return lat;}set{lat = value;}}
	public double Lng{get{return lng;}set{lng = value;}}
		
	public double RadLat { 
		get
		{
			// Converts degrees to radians using the stored latitude: 180 gives π, 90 gives
			// π/2.
			return lat * Math.PI / 180.0;
		}
	}
	
	public double RadLng { 
		get
		{
			return lng * Math.PI / 180.0;
		}
	}

	public LLPoint( double lat, double lng )
	{
		this.lat = lat;
		this.lng = lng;
	}
}
