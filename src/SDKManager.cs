/*
 * Lazily builds one shared bridge object. On Android it holds the Unity player's current activity
 * and forwards string queries and the keyboard-size measurement to it.
 */
using UnityEngine;

public class SDKManager{

	private static SDKManager Instance;
	public AndroidJavaClass mMainAndroidJC;
	public AndroidJavaObject mMainAndroidJO;
	public static SDKManager GetIns
	{
		get
		{
			if (Instance == null)
			{
				Instance = new SDKManager();
				// On other platforms Init leaves mMainAndroidJO null, so the Get... string calls
				// depend on running on Android.
				Instance.Init();
			}
			return Instance;
		}
	}

	private void Init(){
		if(Application.platform == RuntimePlatform.Android){
			mMainAndroidJC = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			mMainAndroidJO = mMainAndroidJC.GetStatic<AndroidJavaObject> ("currentActivity");
		}
	}

	public void InitSDK()
	{
		Debuger.Log("InitSDK");
	}

	public void TestGet()
	{
		GGUIBugLog.Log(GetUniCode());
		GGUIBugLog.Log(GetPhoneModel());
		GGUIBugLog.Log(GetSystemVersion());
		GGUIBugLog.Log(GetNetWorkType());
		GGUIBugLog.Log(GetProvidersName());
	}

	public string GetUniCode()
	{
		return SDKManager.GetIns.mMainAndroidJO.Call<string>("GetUniCode");
	}

	public string GetPhoneModel()
	{
		return SDKManager.GetIns.mMainAndroidJO.Call<string>("GetPhoneModel");
	}

	public string GetSystemVersion()
	{
		return SDKManager.GetIns.mMainAndroidJO.Call<string>("GetSystemVersion");
	}
	
	public string GetNetWorkType()
	{
		return SDKManager.GetIns.mMainAndroidJO.Call<string>("GetNetWorkType");
	}

	public string GetProvidersName()
	{
		return SDKManager.GetIns.mMainAndroidJO.Call<string>("GetProvidersName");
	}

	public int GetKeyboardSize()
	{
		// Keyboard height is the screen height minus the visible window frame. With a 1920-pixel
		// screen and a 1200-pixel visible frame it returns 720; off Android it returns 0.
		if(Application.platform == RuntimePlatform.Android)
		{
			AndroidJavaObject unityPlayer = mMainAndroidJO.Get<AndroidJavaObject>("mUnityPlayer");
			AndroidJavaObject view = unityPlayer.Call<AndroidJavaObject>("getView");
			using(AndroidJavaObject rect = new AndroidJavaObject("android.graphics.Rect")){
				view.Call("getWindowVisibleDisplayFrame", rect);
				return Screen.height - rect.Call<int>("height");
			}
		} else
			return 0;
		
	}
}
