/*
 * Sets the app up at startup: seeds Random from the clock, caps mobile frame rate at 30, keeps the
 * app running in the background and the screen awake, then initializes the config, resource
 * update, sound and SDK singletons in order.
 */
using UnityEngine;

public class PApplication
{
	public PApplication()
	{
	}
	
	/*省略Init属于客户端主动调用*/
	public static void Init()
	{
		Global.InitImproperChar();
		Random.seed = (int)System.DateTime.Now.Ticks;

		if( Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android )
			Application.targetFrameRate=30;

		Application.runInBackground = true;
		Screen.fullScreen = true;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Global.ScreenRate = PScreenSet.ScreenSize.y/PScreenSet.ScreenSize.x;

		PSysConfig.GetIns.Init();
		PCompSingleTon<PResUpdateMgr>.GetIns.Init();
		PCompSingleTon<SoundCtrl>.GetIns.Init();

		SDKManager.GetIns.InitSDK();
	}
}
