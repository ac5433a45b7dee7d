using System;
using UnityEngine;

public class LLPoint
{
	private double lat;
	private double lng;

	public double Lat{get;set;}
	public double Lng{get;set;}
		
	public double RadLat { 
		get
		{
			// Converts degrees to radians using the constructor's latitude: 180 gives π, 90 gives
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
