using UnityEngine;

/// <summary>
/// Holds the map centre, zoom and a second coordinate pair, and starts the street map manager when
/// the scene begins.
/// </summary>
public class World : MonoBehaviour {
	public Vector2 Center;
	public int Zoom;
	public Vector2 LL;
	float tmpLog = 40.00339f;
	// Use this for initialization
	void Start () {
		// Init runs once in Start, so the map manager is ready from the first frame after this
		// object is enabled.
		PCompSingleTon<StreeMapManager>.GetIns.Init();
	}
	
	// Update is called once per frame
	void Update () {
	}
}
