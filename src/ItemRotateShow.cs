using UnityEngine;

public class ItemRotateShow : MonoBehaviour {
    //这个类用于UI界面的3D模型展示


    public RenderTexture pic;
    //drawing picture
    UnityEngine.UI.Image ItemShow;

    void OnGUI()
    {
        // Centred 512 box. On 1920×1080 its corner sits at (704, 284).
        GUI.Box(new Rect(Screen.width / 2 - 512 / 2, Screen.height / 2 - 512 / 2, 512, 512), pic);
    }

	// Use this for initialization
	void Start () {

    }
	
	// Update is called once per frame
	void Update () {
        
    }
}
