/*
 * Debug IMGUI panel placed on the Middle UI layer. The first button's label is PSTime's server
 * second, read on every OnGUI pass, and a click resyncs it. Two buttons send requests 36 and 45,
 * and bbbb plays an end particle with a sound.
 */
using UnityEngine;
using LitJson;

public class UI_Test2 : PUISingleTon<UI_Test2>
{
    GameObject mEndObj = null;
    protected override void AwakeCallback()
    {
        SetUILayer(EUIlayer.Middle);
    }
	
	void OnGUI()
	{
		GUILayout.BeginArea(new Rect(Screen.width/2-50,0,100,250));
		
		if (GUILayout.Button(PCompSingleTon<PSTime>.GetIns.ServerSecond().ToString(), GUILayout.Width(100), GUILayout.Height(30))) 
		{
            PCompSingleTon<PSTime>.GetIns.SyncServerSecond();
		}
        if (GUILayout.Button("查看基站", GUILayout.Width(100), GUILayout.Height(30)))
        {
            JsonData jd = new JsonData();
            jd["fortressId"] = 1;
            PCompSingleTon<GameClient>.GetIns.SendHttpReq(36, jd);
        }
        if (GUILayout.Button("展开个人补给站", GUILayout.Width(100), GUILayout.Height(30)))
        {
            JsonData jd = new JsonData();
            // Coordinates are sent as doubles here, not strings.
            jd["latitude"] = 116.362965;
            jd["longitude"] = 40.012257;
            PCompSingleTon<GameClient>.GetIns.SendHttpReq(45, jd);
        }
        if(GUILayout.Button("基站播放动作", GUILayout.Width(100), GUILayout.Height(30)))
        {
        }
        if (GUILayout.Button("aaaa", GUILayout.Width(100), GUILayout.Height(30)))
        {
        }
        if (GUILayout.Button("bbbb", GUILayout.Width(100), GUILayout.Height(30)))
        {
            // mEndObj caches the particle: the first click fetches it from PResMgr, and later
            // clicks reparent and replay that same object.
            if (mEndObj != null)
            {
                mEndObj.transform.SetParent(transform);
                mEndObj.PlayParticle();
                SoundCtrl.GetIns.PlayAudio("sound__dt_jizhan_end", false, false);
            }
            else
            {
                mEndObj = PResMgr.GetObj("particle__dt_jizhan_blue_end");
                mEndObj.transform.SetParent(transform);
                mEndObj.PlayParticle();
                SoundCtrl.GetIns.PlayAudio("sound__dt_jizhan_end", false, false);
            }
        }
		GUILayout.EndArea();
	}
}
