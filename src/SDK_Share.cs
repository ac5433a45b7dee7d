/*
 * Attaches ShareSDK's authorization and share callbacks on start and shares images to WeChat chat
 * or Moments. Screenshot sharing is handed to an Android method, while ShareToChat and
 * ShareToMoments send a file under persistentDataPath through ShareSDK. Results from the callbacks
 * end up as text in tempStr.
 */
using UnityEngine;
using System.Collections;
using cn.sharesdk.unity3d;
public class SDK_Share : PCompSingleTon<SDK_Share>
{
	public ShareSDK ssdk;
	PlatformType[] types;

	public string tempStr;


	protected override void AwakeCallback ()
	{
	}

	protected override void StartCallback ()
	{
		// Expects a ShareSDK component on Main's GameObject; the authorization and share handlers
		// are attached to it here.
		ssdk = Main.Ins.gameObject.GetComponent<ShareSDK> ();
		ssdk.authHandler = AuthResultHandler;
		ssdk.shareHandler = ShareResultHandler;
		tempStr = "test";
		types = new PlatformType[2];
		types [0] = PlatformType.WeChat;
		types [1] = PlatformType.WeChatMoments;
	}

	/// <summary>
	/// 初始化 ShareSdk
	/// </summary>
	public void InitShare()
	{
	}

	/// <summary>
	/// 分享图片到微信
	/// </summary>
	public void ShareCurScreenToWeChat(){
		Hashtable content = new Hashtable ();
		// The Android side takes the screenshot and is given the web view GameObject's name, 40
		// and two positions from Global. The last argument is true here and false in the Moments
		// version below.
		SDKManager.GetIns.mMainAndroidJO.Call ("TakeScreenShot", PCompSingleTon<SDK_UniWebView>.GetIns.mUniWebView.gameObject.name, 40,Global.ScreenPixelX(4),Global.ScreenPixelY(155),true);
	}
	/// <summary>
	/// 分享图片到微信朋友圈
	/// </summary>
	public void ShareCurScreenToWeChatMoments(){
		Hashtable content = new Hashtable ();
		SDKManager.GetIns.mMainAndroidJO.Call ("TakeScreenShot", PCompSingleTon<SDK_UniWebView>.GetIns.mUniWebView.gameObject.name, 40,Global.ScreenPixelX(4),Global.ScreenPixelY(155),false);
	}

	/// <summary>
	/// 分享图片到微信
	/// </summary>
	public void ShareToChat(string path){
		Hashtable content = new Hashtable ();
		GGUIBugLog.Log (path);
		// The path is taken as relative to persistentDataPath and joined to it with a slash.
		content ["image"] = Application.persistentDataPath+"/"+ path;
		content ["type"] = "2";
		ssdk.ShareContent (PlatformType.WeChat, content);
	}

	/// <summary>
	/// 分享图片到微信朋友圈
	/// </summary>
	public void ShareToMoments(string path){
		Hashtable content = new Hashtable ();
		GGUIBugLog.Log (path);
		content ["image"] = Application.persistentDataPath+"/"+ path;
		content ["type"] = "2";
		ssdk.ShareContent (PlatformType.WeChatMoments, content);
	}
	
	/// <summary>
	/// 授权回调
	/// </summary>
	/// <param name="reqID">请求编号</param>
	/// <param name="state">操作状态</param>
	/// <param name="type">平台类型</param>
	/// <param name="result">返回结果集</param>
	void AuthResultHandler (int reqID, ResponseState state, PlatformType type, Hashtable result)
	{
		// For authorization only failure changes tempStr; success and cancel leave it as it was.
		if (state == ResponseState.Success)
		{
		}
		else if (state == ResponseState.Fail)
		{
			tempStr = "fail! throwable stack = " + result ["stack"] + "; error msg = " + result ["msg"];
		}
		else if (state == ResponseState.Cancel) 
		{
		}
	}
	
	/// <summary>
	/// 分享回调
	/// </summary>
	/// <param name="reqID">请求编号</param>
	/// <param name="state">操作状态</param>
	/// <param name="type">平台类型</param>
	/// <param name="result">返回结果集</param>
	void ShareResultHandler (int reqID, ResponseState state, PlatformType type, Hashtable result)
	{
		if (state == ResponseState.Success)
		{
			tempStr = "share successfully - share result :";
		}
		else if (state == ResponseState.Fail)
		{
			tempStr = "fail! throwable stack = " + result ["stack"] + "; error msg = " + result ["msg"];
		}
		else if (state == ResponseState.Cancel) 
		{
			tempStr = "cancel !";
		}
	}
}
