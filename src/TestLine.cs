/*
 * Scrolls the renderer's texture sideways: every 0.1 seconds it logs offset and scale, advances
 * the offset by 0.01 and sets horizontal tiling to the local Y scale.
 */
using UnityEngine;

public class TestLine : MonoBehaviour {
	Material mMat;
	float count;
	float mtime=0;
	// Use this for initialization
	void Start () {
		mMat = gameObject.GetComponent<MeshRenderer>().material;
		Debuger.Log(mMat.name.ToString());
	}
	
	// Update is called once per frame
	void Update () {
		if(Time.time-mtime>0.1f)
		{
			Debuger.Log(mMat.mainTextureOffset.ToString("f6"));
			
			count += 0.01f;
			// The offset wraps in [0,1): after 100 ticks count is about 1.0 and the offset comes
			// back near 0.
			mMat.mainTextureOffset = new Vector2((count)%1, 0);

			Debuger.Log(mMat.mainTextureScale.ToString("f2"));
			mMat.mainTextureScale = new Vector2(gameObject.transform.localScale.y,1);
			mtime = Time.time;
		}
	}
}
