/*
 * Uploads an image file as a multipart POST to the configured HTTP server through BestHTTP. It
 * reports progress, success or failure through the PAction hooks, and also to the upload and
 * tooltip UIs when they are built and shown. UploadHeadPicToQiNiu starts a request, and
 * OnUploadProgress and OnRequestFinished are its callbacks.
 */
using UnityEngine;
using System.IO;
using System;
using BestHTTP;

public class SDK_QiNiu : PCompSingleTon<SDK_QiNiu>
{
	public float progressPercent;
	//上传完成
	public PAction OnQiniuUpSuc;
	//上传失败
	public PAction OnQiniuUpFail;
	//上传用进度
	public PAction OnQiniuUpProgress;

	/// <summary>
	/// Built from PSystemSetting when the component is created, so the server address must be set
	/// by then; later changes to the settings are not picked up.
	/// </summary>
	private string mQiNiuUrl = string.Format("http://{0}:{1}", PSystemSetting.GetIns.mHttpServerIP, PSystemSetting.GetIns.mHttpServerPort);

	//上传实时进度
	private void OnUploadProgress(HTTPRequest request, long uploaded, long length)
	{
		// Percent from bytes: 512 of 2048 gives 25. The division is done in float, so a zero
		// length yields NaN or infinity rather than an exception.
		progressPercent = (uploaded * 1.0f / length * 100);
		GGUIBugLog.Log("Uploaded: " + progressPercent.ToString("F2") + "%");
		if(OnQiniuUpProgress!=null)
		{
			OnQiniuUpProgress();
		}
	}

	//上传回调
	void OnRequestFinished(HTTPRequest req, HTTPResponse resp)
	{
		// States not listed here, such as a request still in flight, fall through with no action.
		switch (req.State)
		{
			// The request finished without any problem.
		case HTTPRequestStates.Finished:
			if (resp.IsSuccess)
			{
				// On success the hook runs before the UIs are told; UpFail notifies the UIs first
				// and the hook last.
				if(OnQiniuUpSuc!=null)
				{
					OnQiniuUpSuc();
				}
				if (PUISingleTon<UI_UpPicProcess>.IsBuild && PUISingleTon<UI_UpPicProcess>.GetIns.IsShow) {
					PUISingleTon<UI_UpPicProcess>.GetIns.UpSuc ();
				}
				if (PUISingleTon<UI_MessageTooltip>.IsBuild && PUISingleTon<UI_MessageTooltip>.GetIns.IsShow) {
					PUISingleTon<UI_MessageTooltip>.GetIns.UpSuc ();
				}
			}
			else
			{
				Debuger.LogWarning(string.Format("Request finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}",
					resp.StatusCode,
					resp.Message,
					resp.DataAsText));
                UpFail();
			}
			break;
			
			// The request finished with an unexpected error. The request's Exception property may contain more info about the error.
		case HTTPRequestStates.Error:
			Debuger.LogError("Request Finished with Error! " + (req.Exception != null ? (req.Exception.Message + "\n" + req.Exception.StackTrace) : "No Exception"));
                UpFail();
			break;
			
			// The request aborted, initiated by the user.
		case HTTPRequestStates.Aborted:
                Debuger.LogWarning("Request Aborted!");
                UpFail();
			break;
			
			// Connecting to the server is timed out.
		case HTTPRequestStates.ConnectionTimedOut:
			Debuger.LogError("Connection Timed Out!");
                UpFail();
			break;
			
			// The request didn't finished in the given time.
		case HTTPRequestStates.TimedOut:
			Debuger.LogError("Processing the request Timed Out!");
			UpFail();
			break;
		}
		req = null;
	}
	
	public void UploadHeadPicToQiNiu(string token, string path, string key)
    {
        progressPercent = 0;
        // The whole file is read into memory before the request is built. A path that does not
        // exist throws here, before anything is sent.
        FileStream fileStream = File.Open(path, FileMode.Open);
        byte[] data = new byte[fileStream.Length];
        fileStream.Read(data, 0, data.Length);
        fileStream.Close();
        HTTPRequest qiniuRequest = new HTTPRequest(new Uri(mQiNiuUrl), HTTPMethods.Post, OnRequestFinished);
        qiniuRequest.DisableCache = true;
        qiniuRequest.OnUploadProgress = OnUploadProgress;
        qiniuRequest.SetHeader("Content-Type", "image/jpeg");
        qiniuRequest.AddField("token",token);
        qiniuRequest.AddBinaryData("file", data);
        qiniuRequest.AddField("key",key);
        // The settings are in seconds and TimeSpan counts 100-nanosecond ticks, so a setting of 30
        // becomes 300,000,000 ticks.
        qiniuRequest.Timeout = new TimeSpan(PGlobalSetting.GetIns.mUpPicOutTime * 10000000);
        qiniuRequest.ConnectTimeout = new TimeSpan(PGlobalSetting.GetIns.mUpPicConnectTime * 10000000);
        qiniuRequest.Send();
    }

    void UpFail()
    {
        if (PUISingleTon<UI_UpPicProcess>.IsBuild && PUISingleTon<UI_UpPicProcess>.GetIns.IsShow)
        {
            PUISingleTon<UI_UpPicProcess>.GetIns.UpFail();
        }
        if (PUISingleTon<UI_MessageTooltip>.IsBuild && PUISingleTon<UI_MessageTooltip>.GetIns.IsShow)
        {
            PUISingleTon<UI_MessageTooltip>.GetIns.UpFail();
        }
        if (OnQiniuUpFail != null)
        {
            OnQiniuUpFail();
        }
    }
}
