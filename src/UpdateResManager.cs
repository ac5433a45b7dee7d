/*
 * Downloads changed asset bundles into persistentDataPath/res and signals when the update is
 * finished. ProcessRes queues the update and add entries from PResUpdateMgr and deletes the rest
 * locally; a frame later StartDownloadAllRess takes one of two paths. With mUseLocalRes it arms
 * repeated LoadLocalRes calls, which pull bundles through WWW a few at a time. Otherwise it sends
 * one streaming BestHTTP request per bundle: fragments are appended to the local file, failures
 * resume from the file length after two seconds, and UpdateCallback notices when mFinishedCount
 * reaches the queue size. Both paths end in OnResLoadDone.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System.IO;
using BestHTTP;
using UnityEngine.Networking;
public class UpdateResManager : PCompSingleTon<UpdateResManager>
{
    /// <summary>
    /// Queue of bundles to fetch, filled by AddNeedDownloadRes; the HTTP path leaves entries in
    /// place and counts them through mFinishedCount, while the local path drains it from the front.
    /// </summary>
    List<SABResInfo> mLoadInfoList = new List<SABResInfo>();
	/// <summary>
	/// Incremented once per bundle when its streaming response completes, then compared with
	/// mLoadInfoList.Count to detect the end of the HTTP path.
	/// </summary>
	int mFinishedCount = 0;
	/// <summary>
	/// Set when HTTP requests are sent and cleared on completion, so checkDownLoadState reports
	/// done only once per run.
	/// </summary>
	bool mIsStart = false;
    bool allDownloadedFromLocalCache = true;

    /************************    优化下载    *************************/
    /// <summary>
    /// 临时下载列表
    /// </summary>
    static List<SABResInfo> mTempLoadInfoList = new List<SABResInfo>();
    /// <summary>
    /// 所有下载的资源列表
    /// </summary>
    static List<SABResInfo> mAllLoadInfoList = new List<SABResInfo>();
    /// <summary>
    /// 需要下载的数量
    /// </summary>
    public static int mNeedLoadCount = 0;
    /// <summary>
    /// 完成下载数量
    /// </summary>
    public static int mLoadedCount = 0;
    /// <summary>
    /// 下载出错数量
    /// </summary>
    public static int mLoadedErrorCount = 0;

    /// <summary>
    /// 资源更新结束回调
    /// </summary>
    public PAction OnDownloadDone;
    
	void Awake( )
	{

	}

    /// <summary>
    /// Drops the per-server connection limit to 1 and turns off BestHTTP caching when this
    /// component is destroyed.
    /// </summary>
    void OnDestroy()
    {
        HTTPManager.MaxConnectionPerServer = 1;
        HTTPManager.IsCachingDisabled = true;
    }

    /// <summary>
    /// Retry path for one bundle: after fTime seconds it measures what is already on disk and
    /// resumes from there with a Range header, so the appended file continues where it stopped.
    /// Example: a 300000-byte file gives start 300000, rangeSize is reset to that, and lastSizeKB
    /// keeps counting from 292 as fragments arrive.
    /// </summary>
    IEnumerator DownloadOneRes(float fTime, SABResInfo sInfo)
    {
        yield return new WaitForSeconds(fTime);
        long lStartPos = 0;

        string localFilePath = GetFileLocalPath(sInfo.fileName);

        // With no file yet, the request restarts at byte 0.
        if(File.Exists(localFilePath))
        {
            FileStream fs = File.OpenRead(localFilePath);
            lStartPos = fs.Length;
            fs.Close();
        }
        sInfo.rangeSize = lStartPos;
        HTTPRequest Request = new HTTPRequest(new Uri(sInfo.url), ResDownloaded);
        Request.DisableCache = true;
        Request.OnProgress = ResDownProgress;
        // The whole request may take up to 600 seconds and connecting up to 10; streaming delivers
        // the body to ResDownloaded in 4096-byte fragments.
        Request.Timeout = new TimeSpan(0, 0, 60 * 10);
        Request.ConnectTimeout = new TimeSpan(0, 0, 10);
        Request.UseStreaming = true;
        Request.EnableTimoutForStreaming = true;
        Request.StreamFragmentSize = 1024 * 4;

        Request.SetRangeHeader((int)lStartPos);
        // The Tag carries the record back into the callbacks, which recover it with an as-cast.
        Request.Tag = sInfo;
        Request.Send();

    }

    public void StartDownloadAllRess()
    {
        // Local-resource mode only sets IsDownloading; LoadLocalRes must then be called repeatedly
        // to do the work.
        if(PSysConfig.GetIns.mUseLocalRes)
        {
            IsDownloading = true;
            return;
        }
		// An empty queue completes at once, so OnDownloadDone still fires.
		if(mLoadInfoList.Count==0)
		{
            OnResLoadDone();
            return;
		}
        mIsStart = true;
        // The connection limit comes from config, cast to byte; OnResLoadDone sets it back to 4.
        HTTPManager.MaxConnectionPerServer = (byte)PSysConfig.GetIns.mMaxURLCount;
        allDownloadedFromLocalCache = true;

        mFinishedCount = 0;
		for(int i = 0; i < mLoadInfoList.Count;i++)
        {
            HTTPRequest Request = new HTTPRequest(new Uri(mLoadInfoList[i].url), ResDownloaded);
            mLoadInfoList[i].tryCount = 0;
            string localFilePath = GetFileLocalPath(mLoadInfoList[i].fileName);
            // A leftover file is deleted first because ProcessFragments opens the local file in
            // append mode, so old bytes would otherwise sit in front of the new data.
            if (File.Exists(localFilePath))
            {
                File.Delete(localFilePath);
            }
                

            Request.DisableCache = true;
            Request.Timeout = new TimeSpan(0, 0, 60 * 10);
            Request.ConnectTimeout = new TimeSpan(0, 0, 10);
            Request.UseStreaming = true;
            Request.EnableTimoutForStreaming = true;
            Request.StreamFragmentSize = 1024 * 4;

            // Fresh downloads start at byte 0; only retries through DownloadOneRes resume from a
            // later offset.
            Request.SetRangeHeader(0);
            Request.Tag = mLoadInfoList[i];
            Request.Send();
        }
    }

    public long GetFileRange(string fileName)
    {
        return 0;
    }

	/// <summary>
	/// Set by StartDownloadAllRess in local-resource mode and cleared by LoadLocalRes once both
	/// queues are empty.
	/// </summary>
	bool IsDownloading = false;
    /// <summary>
    /// Polled step of the local path: each call admits at most one more queued bundle while fewer
    /// than mMaxURLCount are active, then advances each active WWW by its state. The loop breaks at
    /// the first finished request, so at most one completes per call. A failed load is logged and
    /// restarted with a new WWW for the same URL.
    /// </summary>
    public void LoadLocalRes()
    {
        if (!IsDownloading)
            return;

        if(mLoadInfoList.Count>=0)
        {
            if (mTempLoadInfoList.Count < PSysConfig.GetIns.mMaxURLCount && mLoadInfoList.Count > 0)
            {
                mTempLoadInfoList.Add(mLoadInfoList[0]);
                mAllLoadInfoList.Add(mLoadInfoList[0]);
                mLoadInfoList.RemoveAt(0);
            }

            for(int i = 0;i< mTempLoadInfoList.Count;i++)
            {
                // None means not started: the WWW is created here and the state moves to
                // LoadingABPack.
                if(mTempLoadInfoList[i].eLoadState == EABLoadState.None)
                {
                    mTempLoadInfoList[i].wwwRequest = new WWW(mTempLoadInfoList[i].url);
                    mTempLoadInfoList[i].eLoadState = EABLoadState.LoadingABPack;
                }
                else if(mTempLoadInfoList[i].eLoadState == EABLoadState.LoadingABPack)
                {
                    if(mTempLoadInfoList[i].wwwRequest.isDone)
                    {
                        if (mTempLoadInfoList[i].wwwRequest.error!=null)
                        {
                            Debuger.LogWarning(mTempLoadInfoList[i].wwwRequest.error + ": "  + mTempLoadInfoList[i].fileName);
                            GGUIBugLog.Log("[Res][LoadError]" + mTempLoadInfoList[i].wwwRequest.error + ": " + mTempLoadInfoList[i].fileName);                            
                            mTempLoadInfoList[i].wwwRequest.Dispose();
                            mTempLoadInfoList[i].wwwRequest = new WWW(mTempLoadInfoList[i].url);                            
                        }
                        else
                        {
                            if(mTempLoadInfoList[i].OnEnd!=null)
                                mTempLoadInfoList[i].OnEnd(mTempLoadInfoList[i].fileName);
                            // SaveABToLocal reads the WWW's bytes and assetBundle, so it has to
                            // run before Dispose below.
                            SaveABToLocal(mTempLoadInfoList[i]);
                            mLoadedCount++;                            
                            mTempLoadInfoList[i].eLoadState = EABLoadState.Loaded;
                            mTempLoadInfoList[i].wwwRequest.Dispose();
                            // Removing at i shifts later items down; the break that follows ends
                            // the loop, so the shifted items wait for the next call.
                            mTempLoadInfoList.RemoveAt(i);                           
                        }                        
                        break;                      
                    }
                    GGUIBugLog.Log(mTempLoadInfoList[i].fileName + "[]"+mTempLoadInfoList[i].wwwRequest.progress);
                }
            }

            // Progress is rebuilt from zero on each call over every bundle ever admitted: a
            // loading one counts progress times its size, a loaded one its full size. Example: two
            // 100 KB bundles, one loaded and one at 0.5, give 150 KB.
            PCompSingleTon<PResUpdateMgr>.GetIns.mCurDownLoadSize = 0;
            for(int i = 0;i<mAllLoadInfoList.Count;i++)
            {
                if(mAllLoadInfoList[i].eLoadState == EABLoadState.LoadingABPack)
                {
                    PCompSingleTon<PResUpdateMgr>.GetIns.mCurDownLoadSize += mAllLoadInfoList[i].wwwRequest.progress * mAllLoadInfoList[i].iSizeKB;
                }
                else if(mAllLoadInfoList[i].eLoadState == EABLoadState.Loaded)
                {
                    PCompSingleTon<PResUpdateMgr>.GetIns.mCurDownLoadSize += mAllLoadInfoList[i].iSizeKB;
                }
            }
            // mHasDownLoadSize only rises, so a restarted WWW whose progress falls back to 0 does
            // not move the shown total backwards.
            if(PCompSingleTon<PResUpdateMgr>.GetIns.mCurDownLoadSize > PCompSingleTon<PResUpdateMgr>.GetIns.mHasDownLoadSize)
            {
                PCompSingleTon<PResUpdateMgr>.GetIns.mHasDownLoadSize = PCompSingleTon<PResUpdateMgr>.GetIns.mCurDownLoadSize;
            }
           
        }

        GGUIBugLog.Log("[]Need:" + mNeedLoadCount.ToString() + "[]Done:" + mLoadedCount.ToString() + "[]Error:" + mLoadedErrorCount.ToString());

        // Both queues empty means every bundle was saved; IsDownloading is cleared first so later
        // calls return early and OnResLoadDone runs once.
        if (mLoadInfoList.Count == 0 && mTempLoadInfoList.Count == 0)
        {
            IsDownloading = false;

            OnResLoadDone();
        }
    }

    public static void SaveABToLocal(SABResInfo file)
    {
        _saveABToLocal(file);
    }

    /// <summary>
    /// Writes the WWW bytes to the same path GetFileLocalPath builds, replacing any old file, then
    /// unloads the bundle together with its loaded objects.
    /// </summary>
    static void _saveABToLocal(SABResInfo file)
    {
        string targetPath = Application.persistentDataPath + "/res/" + file.fileName + PCompSingleTon<PResUpdateMgr>.GetIns.mResSuffix;
        // dir keeps everything up to and including the last slash, so a fileName such as ui/main
        // gets .../res/ui/ created.
        string dir = targetPath.Substring(0, targetPath.LastIndexOf('/') + 1);
        if (!Directory.Exists(dir))
            Directory.CreateDirectory(dir);
        if (File.Exists(targetPath))
            File.Delete(targetPath);
        File.WriteAllBytes(targetPath, file.wwwRequest.bytes);

        file.wwwRequest.assetBundle.Unload(true);
    }

    /// <summary>
    /// Sums lastSizeKB over the queue, giving the KB downloaded so far on the HTTP path; a finished
    /// bundle counts its full iSizeKB.
    /// </summary>
    public float GetDownProgress()
    {
        float temp = 0;
        for (int i = 0; i < mLoadInfoList.Count; i++)
        {
            temp += mLoadInfoList[i].lastSizeKB;
        }
        return temp;
    }

    void ResDownProgress(HTTPRequest req, int downloaded, int downloadLength)
    {
        SABResInfo info = req.Tag as SABResInfo;
        // Each progress callback recomputes the whole total instead of using this request's own
        // byte counts.
        PCompSingleTon<PResUpdateMgr>.GetIns.mHasDownLoadSize = GetDownProgress();
    }

    /// <summary>
    /// One callback for every request state. In Processing, streamed fragments are appended;
    /// Finished with success flushes the rest and counts the bundle once streaming is done; each
    /// failure state schedules DownloadOneRes two seconds later, which resumes from the partial
    /// file.
    /// </summary>
    void ResDownloaded(HTTPRequest req, HTTPResponse resp)
    {
        bool tryLoad = false;
        SABResInfo sInfo = req.Tag as SABResInfo;
        switch (req.State)
        {
            case HTTPRequestStates.Processing:
                ProcessFragments(req, resp);
                break;
            case HTTPRequestStates.Finished:
                if (resp.IsSuccess)
                {
                    ProcessFragments(req, resp);

                    if (resp.IsStreamingFinished)
                    {
                        // lastSizeKB is set to the declared size so the summed progress ends
                        // exactly on iSizeKB.
                        mFinishedCount++;
                        sInfo.lastSizeKB = sInfo.iSizeKB;
                    }
                }
                else
                {
                    Debuger.LogWarning(String.Format("Request finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}",
                                      resp.StatusCode,
                                      resp.Message,
                                      resp.DataAsText));
                    tryLoad = true;
                }
                break;

            // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
            case HTTPRequestStates.Error:
                tryLoad = true;
                Debuger.LogError("Request Finished with Error! " + (req.Exception != null ? (req.Exception.Message + "\n" + req.Exception.StackTrace) : "No Exception"));
                break;

            // The request aborted, initiated by the user.
            case HTTPRequestStates.Aborted:
                tryLoad = true;
                Debuger.LogWarning("Request Aborted!");
                break;

            // Ceonnecting to the server is timed out.
            case HTTPRequestStates.ConnectionTimedOut:
                tryLoad = true;
                Debuger.LogError("Connection Timed Out!");
                break;

            // The request didn't finished in the given time.
            case HTTPRequestStates.TimedOut:
                tryLoad = true;
                Debuger.LogError("Processing the request Timed Out! ");
                Debuger.LogError("--- " + req.CurrentUri + "---");
                break;
        }

        if (tryLoad)
        {
            req = null;
            Debuger.LogError("Try Down " + sInfo.fileName );
			sInfo.tryCount  = sInfo.tryCount +1;


			// tryCount records each retry; the coroutine runs on this component and stops if its
			// object is deactivated or destroyed.
			StartCoroutine(DownloadOneRes(2, sInfo));
        }
        req = null;
    }


    /// <summary>
    /// 获取下载目录
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    string GetFileDownloadPath(string fileName)
    {
        // Stays empty on platforms other than iPhone, Android and the Windows or macOS editor.
        string toPath = string.Empty;
        // Remote URLs end in ?v= plus the current time to the minute, so URLs built in different
        // minutes differ.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if(PSysConfig.GetIns.mUseLocalRes)
                toPath = Application.streamingAssetsPath + "/res/" + fileName + PCompSingleTon<PResUpdateMgr>.GetIns.mResSuffix;
            else
                toPath = PHttpMsg.ResServerUrl(PCompSingleTon<PResUpdateMgr>.GetIns.mQiniuCount) + "/"
                     + fileName + PCompSingleTon<PResUpdateMgr>.GetIns.mResSuffix + "?v=" + System.DateTime.Now.ToString("yyyyMMddHHmm"); ;
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            if(PSysConfig.GetIns.mUseLocalRes)
                toPath = Application.streamingAssetsPath + "/res/" + fileName + PCompSingleTon<PResUpdateMgr>.GetIns.mResSuffix;
            else
                toPath = PHttpMsg.ResServerUrl(PCompSingleTon<PResUpdateMgr>.GetIns.mQiniuCount) + "/"
                + fileName + PCompSingleTon<PResUpdateMgr>.GetIns.mResSuffix + "?v=" + System.DateTime.Now.ToString("yyyyMMddHHmm"); ;
        }
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            if(PSysConfig.GetIns.mUseLocalRes)
                toPath = "file://" + Application.dataPath + "/StreamingAssets/res/" + fileName + PCompSingleTon<PResUpdateMgr>.GetIns.mResSuffix;
            else
                toPath = PHttpMsg.ResServerUrl(PCompSingleTon<PResUpdateMgr>.GetIns.mQiniuCount) + "/"
                     + fileName + PCompSingleTon<PResUpdateMgr>.GetIns.mResSuffix + "?v=" + System.DateTime.Now.ToString("yyyyMMddHHmm"); ;
        }

        return toPath;
    }

    string GetFileLocalPath(string fileName)
    {
        // The same path is used for appending fragments, for measuring resume offsets and for
        // saving whole bundles.
        return Application.persistentDataPath + "/res/" + fileName + PCompSingleTon<PResUpdateMgr>.GetIns.mResSuffix;
    }

    public void AddNeedDownloadRes(string fileName, float size = 0)
    {
        // Null or empty names are ignored; the URL is fixed here at enqueue time, minute stamp
        // included, and size is the declared KB used for progress.
        if (string.IsNullOrEmpty(fileName))
            return;
        SABResInfo info = new SABResInfo();
        info.fileName = fileName;
        info.url = GetFileDownloadPath(fileName);
        info.eLoadState = EABLoadState.None;
        info.iSizeKB = size;
        mLoadInfoList.Add(info);

    }


    void saveABToLocal( string fileName , HTTPResponse resp  )
    {
        // Writes a whole response body to the local bundle path, replacing any existing file.
        string targetPath = Application.persistentDataPath + "/res/" + fileName + PCompSingleTon<PResUpdateMgr>.GetIns.mResSuffix;
        string dir = targetPath.Substring(0, targetPath.LastIndexOf('/') + 1);
        if (!Directory.Exists(dir))
            Directory.CreateDirectory(dir);
        if (File.Exists(targetPath))
            File.Delete(targetPath);
        File.WriteAllBytes(targetPath, resp.Data);

    }


    protected override void UpdateCallback()
    {
        // GAME_LoadRes: once every bundle download has finished, hand on to OnDownloadDone.
        if (Global.GameState == EGameState.GAME_LoadRes && checkDownLoadState())
        {
            // Clearing mIsStart keeps checkDownLoadState false on later frames, so completion runs
            // once.
            mIsStart = false;
            OnResLoadDone();
        }
    }

    bool checkDownLoadState()
    {
		// True only while a run is active and every queued bundle has finished.
		if(mIsStart)
        if(mFinishedCount>=mLoadInfoList.Count)
            return true;

        return false;
    }

    void SaveLocalResList()
    {
    }

    public void OnResLoadDone()
    {
        // Shared end of the empty-queue, local and HTTP paths: commits the server resource list
        // locally, stores ResInit=1 in PlayerPrefs, notifies OnDownloadDone and restores four
        // connections per server.
        PCompSingleTon<PResUpdateMgr>.GetIns.ReplaceServerReslistToLocal();
        PlayerPrefs.SetInt("ResInit", 1);
        if(OnDownloadDone!=null)
            OnDownloadDone();
		HTTPManager.MaxConnectionPerServer = 4;

    }

    void ProcessFragments(HTTPRequest req, HTTPResponse resp)
    {
        // Does nothing for a null or empty fragment list.
        SABResInfo info = req.Tag as SABResInfo;
        List<byte[]> fragments = resp.GetStreamedFragments();
        if (fragments != null && fragments.Count > 0)
        {
            string localPath = GetFileLocalPath(info.fileName);
            FileStream fs = new FileStream(localPath, FileMode.Append);
            for (int i = 0; i < fragments.Count; ++i)
            {
                // Save the received data to a file...
                fs.Write(fragments[i], 0, fragments[i].Length);
              
                info.rangeSize += fragments[i].Length;
				// Integer division of the byte count, so 5000 bytes give 4 KB, not 4.88.
				info.lastSizeKB = (info.rangeSize /1024);
            }
            fs.Close();
            fs = null;
        }
      

      
    }

    public void ProcessRes()
    {
        StartCoroutine(iProcessRes());
    }

    IEnumerator iProcessRes()
    {
        // Update and add entries are queued for download with their KB sizes; any other state
        // deletes the local bundle. Downloading starts only after the end of the frame.
        int count = PCompSingleTon<PResUpdateMgr>.GetIns.mUpdateAbList.Count;
        int downloadCount = 0;
        int removeCount = 0;
        for (int i = 0; i < count; i++)
        {
            if (PCompSingleTon<PResUpdateMgr>.GetIns.mUpdateAbList[i].states == EResState.update || PCompSingleTon<PResUpdateMgr>.GetIns.mUpdateAbList[i].states == EResState.add)
            {
                AddNeedDownloadRes(PCompSingleTon<PResUpdateMgr>.GetIns.mUpdateAbList[i].strAssetName, PCompSingleTon<PResUpdateMgr>.GetIns.mUpdateAbList[i].iSizeKB);
                downloadCount++;
            }
            else
            {
                PResMgr.RemoveAbFromLocal(PCompSingleTon<PResUpdateMgr>.GetIns.mUpdateAbList[i].strAssetName);
                removeCount++;
            }
        }
        yield return new WaitForEndOfFrame();
        StartDownloadAllRess();
    }
}
