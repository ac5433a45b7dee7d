/*
 * Holds a building's centre and footprint outline, and turns them once into a
 * StreeMapBuildingPolygon object placed at the centre, with the given material, on layer 9.
 */
using UnityEngine;
using System.Collections.Generic;

public class StreeMapBuildingHolder
{
	public GameObject GameObject{
		get;
		set;
	}
    public Vector3 Center
    {
        get;
        set;
    }
	public float Rotation { 
		get;
		set;
	}
	public bool IsModelCreated;

	private List<Vector3> _verts;

	public StreeMapBuildingHolder( Vector3 center, List<Vector3> verts )
	{
		this.IsModelCreated = false;
		this.Center = center;
		this._verts = verts;
	}
	
	public GameObject CreateModel(Material material){
		// Later calls return null instead of building another model, because IsModelCreated stays
		// true.
		if( this.IsModelCreated ){
			return null;
		}
		
		// Create Polygon
        var model = new GameObject().AddComponent<StreeMapBuildingPolygon>();
        model.gameObject.transform.position = Center;
		model.Initialize(_verts);
		model.setMaterial(material);
		
		this.IsModelCreated = true;
		
		model.gameObject.layer = 9;
		
		return model.gameObject;
	}
}
