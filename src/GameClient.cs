/*
 * Keeps one persistent Unity singleton component that owns the PClient connection, configures it
 * from PSystemSetting when it wakes, and passes websocket starts, command sends and HTTP requests
 * through it. Update pumps the client's message queue once per frame. Every HTTP reply comes back
 * through OnHttpReqFinished, which closes the wait indicator for that command id and routes the
 * body to HttpHandler by command id and JSON status. Some status values instead update trajectory
 * state on Main, show tips, or open a message box that quits the app. AwakeCallback creates
 * mClient, so every other member depends on it having run first.
 */
using UnityEngine;
using BestHTTP;
using System;

public class GameClient : PCompSingleTon<GameClient>
{
    public bool LogCombat = false;
    public bool LogBuff = false;
    public bool RecordForBot = false;
    public bool CheckUpdate = false;

    private PClient mClient;
    private string mClientId = null;
    /// <summary>
    /// Default endpoint only: AwakeCallback replaces it through ConfigServer, and Open replaces it
    /// again.
    /// </summary>
    private string mServerIp = "192.168.199.79";
    private int mServerPort = 80;
    /// <summary>
    /// Only exposed read-only through ConnectTimeout; nothing in this class changes it.
    /// </summary>
    private float mConnectTimeout = 10;
    /// <summary>
    /// Passed to every StartServer call, so SetInitPos has to run before Open or ReOpen to take
    /// effect.
    /// </summary>
    private Vector2 mInitPos = Vector2.zero;
    private float mStartTime;

    public PClient Client
    {
        get { return mClient; }
    }


    public string ClientId
    {
        get
        {
            return mClientId;
        }

        set
        {
            mClientId = value;
        }
    }

    public string ClientUserName
    {
        get;set;
    }

    public string ServerIp
    {
        get
        {
            return mServerIp;
        }

        set
        {
            mServerIp = value;
        }
    }

    public int ServerPort
    {
        get
        {
            return mServerPort;
        }

        set
        {
            mServerPort = value;
        }
    }

    public float ConnectTimeout
    {
        get
        {
            return mConnectTimeout;
        }
    }
     

    public bool UserLogined
    {
        get;set;
    }

    protected override void AwakeCallback()
    {
        // The device identifier is the default, and the ClientId setter can replace it later.
        mClientId = SystemInfo.deviceUniqueIdentifier;
        ConfigServer();

        // Keeps this component, and with it the open connection, alive across scene loads.
        DontDestroyOnLoad(this);
        mClient = new PClient();
        // SetToken replaces this value later.
        mClient.Token = "1234";
        mClient.OnOpen = OnOpen;
        mClient.OnClosed = OnClosed;
        mClient.OnError = OnError;
        // Pushes with handler id 100 go to PushHandler.OnPlayerEntry.
        mClient.RegisterHandler(100, PushHandler.GetIns.OnPlayerEntry);
        mClient.SetHttpServer(PSystemSetting.GetIns.mHttpServerIP, PSystemSetting.GetIns.mHttpServerPort);
        mClient.SetAuthServer(PSystemSetting.GetIns.mAuthServerIP, PSystemSetting.GetIns.mAuthServerPort);
        // PSTime talks to the same HTTP server that PClient uses.
        PSTime.GetIns.SetServerUrl(PSystemSetting.GetIns.mHttpServerIP, PSystemSetting.GetIns.mHttpServerPort);

        // Every HTTP request sent through mClient reports back here, whether it succeeded or
        // failed.
        mClient.OnHttpReqFinished = OnHttpReqFinished;
    }

    private void ConfigServer()
    {
        mServerIp = PSystemSetting.GetIns.mNoticeServerIP;
        mServerPort = PSystemSetting.GetIns.mNoticeServerPort;
   }

    public  void SetToken(  string token )
    {
        mClient.Token = token;
    }

    public void SetInitPos(Vector2 initpos)
    {
        mInitPos = initpos;
    }

    public void Open(string ip, int port)
    {
        mServerIp = ip;
        mServerPort = port;
        // The endpoint is stored first, so ReOpen can later reconnect to the same server with the
        // same start position.
        mClient.StartServer(mServerIp, mServerPort, mInitPos);
    }

    public void ReOpen()
    {
        mClient.StartServer(mServerIp, mServerPort, mInitPos);
    }

    public bool IsOpen()
    {
        return mClient.IsOpen();
    }

    private void OnApplicationFocus()
    {
        // Records the realtime clock each time focus changes, whether focus is gained or lost.
        mStartTime = Time.realtimeSinceStartup;
    }

    void OnDestroy()
    {
        if (mClient != null)
        {
            mClient.Close();
        }
    }

    void Update()
    {
        // Incoming messages are only drained while this runs, so a disabled component stops
        // processing them.
        mClient.UpdateMessageQueue();
    }

    public void Notify(RequestCmd request)
    {
        // Execute is run as a coroutine on this component, and the null callback means no response
        // is handled here.
        StartCoroutine(mClient.Execute(request, null));
    }

    public void SendHttpReq(int cmdId,LitJson.JsonData obj,object tag = null)
    {
        mClient.SendHttpReq(cmdId, obj, tag);
        // The wait check is keyed by cmdId, and OnHttpReqFinished closes it with SelfClose only
        // when a successful response arrives.
        PUISingleTon<UI_WaitNetConnet>.GetIns.StartCheck(cmdId);
    }


    public void UserAuthAToken(string mobilenumber, string captcha, string unquireid)
    {
        mClient.UserAuthAToken(mobilenumber, captcha, unquireid);
        // Key 0 matches the cmdID == 0 branch of OnHttpReqFinished, which hands the reply body to
        // OnAuthA.
        PUISingleTon<UI_WaitNetConnet>.GetIns.StartCheck(0);
    }


    public void UserLoginWS()
    {
        LitJson.JsonData jdata = new LitJson.JsonData();
        jdata["token"] = Global.AuthToken;
        // The login goes out as HTTP command 101, carrying the stored auth token.
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(101, jdata, null);
    }

    // BestHttp websocket.
    #region BestHttp ws.
    void OnOpen(BestHTTP.WebSocket.WebSocket ws)
    {
    }

    void OnClosed(BestHTTP.WebSocket.WebSocket ws, UInt16 code, string message)
    {
    }

    void OnError(BestHTTP.WebSocket.WebSocket ws, Exception ex)
    {
        string errorMsg = string.Empty;

        // Response is null when the failure happened before the server replied, so its status code
        // and message are read only when it exists.
        if (ws.InternalRequest.Response != null)
        {
            errorMsg = string.Format("Status Code from Server: {0} and Message: {1}", ws.InternalRequest.Response.StatusCode, ws.InternalRequest.Response.Message);
        }
    }

    #endregion
    #region BestHttp request.

    void OnHttpReqFinished(BestHTTP.HTTPRequest req, BestHTTP.HTTPResponse resp)
    {
        // The request tag is converted to a short to recover the command id, which then keys both
        // the wait indicator and the handler dispatch. Convert.ToInt16 throws on values outside
        // the short range.
        int cmdID = Convert.ToInt16(req.Tag);
        switch (req.State)
        {
            // The request finished without any problem.
            case HTTPRequestStates.Finished:
                if (resp.IsSuccess)
                {
                    PUISingleTon<UI_WaitNetConnet>.GetIns.SelfClose(cmdID);
                    // Command ids 0 and -1 pass the raw reply text to their handlers without JSON
                    // parsing.
                    if (cmdID == 0)
                    {
                        PCompSingleTon<HttpHandler>.GetIns.OnAuthA(resp.DataAsText);
                    }
                    else if (cmdID == -1)
                    {
                        PCompSingleTon<HttpHandler>.GetIns.OnCaptcha(resp.DataAsText);
                    }
                    else
                    {
                       // Every other command id is parsed as JSON with an integer status field,
                       // and status 0 delivers only the info object to OnMsg.
                       LitJson.JsonData jdata = LitJson.JsonMapper.ToObject(resp.DataAsText);
                        int status = (int)jdata["status"];
                        if (status == 0)
                        {
                            LitJson.JsonData info = jdata["info"];
                            PCompSingleTon<HttpHandler>.GetIns.OnMsg(cmdID, info);
                        }
                        else if (status == 279)
                        {
			                // While the stored status is not 2, a changed server value is stored
			                // and a nonzero one sets mNeedTip. Message 335 shows only when the
			                // stored status is 1, a tip is pending, the main UI is built, and
			                // neither the title-create UI nor the ID-card UI is built. Example:
			                // stored 0, server sends 1 with the main UI open, so the value is
			                // stored, the tip is shown, and the flag is cleared.
			                int playerTrajectoryStatus = (int)jdata["playerTrajectoryStatus"];
                            int playerStatusTimeStamp = (int)jdata["playerStatusTimeStamp"];
                            if (Main.Ins.mPlayerTrajectoryStatus != 2)
                            {
                                if (Main.Ins.mPlayerTrajectoryStatus != playerTrajectoryStatus)
                                {
                                    Main.Ins.mPlayerTrajectoryStatus = playerTrajectoryStatus;
                                    
                                    if (Main.Ins.mPlayerTrajectoryStatus!=0)
                                    {
                                        Main.Ins.mNeedTip = true;
                                    }
                                }
                                Main.Ins.mPlayerStatusTimeStamp = playerStatusTimeStamp;
                                if (Main.Ins.mPlayerTrajectoryStatus == 1 && Main.Ins.mNeedTip && PUISingleTon<UI_MainUI>.IsBuild&&!PUISingleTon<UI_TitleCreat>.IsBuild&&!PUISingleTon<UI_IDCard>.IsBuild)
                                {                                
                                    PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(335);
                                    Main.Ins.mNeedTip = false;    
                                }
                            }
                            else
                            {
                                // Once the stored status is 2, this handler never overwrites it. A
                                // pending tip then shows message 336 under the same UI conditions,
                                // and the timestamp is still updated.
                                if (Main.Ins.mNeedTip && PUISingleTon<UI_MainUI>.IsBuild && !PUISingleTon<UI_TitleCreat>.IsBuild && !PUISingleTon<UI_IDCard>.IsBuild)
                                {
                                    PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(336);
                                    Main.Ins.mNeedTip = false;
                                }
                                Main.Ins.mPlayerStatusTimeStamp = playerStatusTimeStamp;
                            }

                        }
                        else if (status == 273)
                        {//警告
                            // Opens a single-button box whose confirm button quits the
                            // application.
                            PUISingleTon<UI_MessageBox>.GetIns.mTipContent= EMSGBOX_CONTENT.SingleBtn;
                            PUISingleTon<UI_MessageBox>.GetIns.SetContentStr(331);
                            PUISingleTon<UI_MessageBox>.GetIns.OpenUI();
                            PUISingleTon<UI_MessageBox>.GetIns.OnConfirmClk = QuitApp;
                        }
                        else
                        {
                            LitJson.JsonData info = (LitJson.JsonData)jdata["info"];
                            // Any other status passes the whole response object, not just info, to
                            // OnMsgErr.
                            PCompSingleTon<HttpHandler>.GetIns.OnMsgErr(cmdID, jdata);
                        }
                        
                    }
                }
                else
                {
                    // HTTP-level failure: the server replied, but with an unsuccessful status
                    // code. The wait indicator is not closed on this path.
                    PCompSingleTon<HttpHandler>.GetIns.OnRequestErr(cmdID);
                    Debuger.LogWarning(string.Format("Request finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2} cmdId:{3}",
                                                                    resp.StatusCode, resp.Message, resp.DataAsText, req.Tag));
                }
                break;

            // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
            case HTTPRequestStates.Error:
                // Every failure state reports OnRequestErr with the same id. Request states not
                // listed here do nothing.
                PCompSingleTon<HttpHandler>.GetIns.OnRequestErr(cmdID);
                break;

            // The request aborted, initiated by the user.
            case HTTPRequestStates.Aborted:
                PCompSingleTon<HttpHandler>.GetIns.OnRequestErr(cmdID);
                Debuger.LogWarning("Request Aborted!");
                break;

            // Ceonnecting to the server is timed out.
            case HTTPRequestStates.ConnectionTimedOut:
                PCompSingleTon<HttpHandler>.GetIns.OnRequestErr(cmdID);
                break;

            // The request didn't finished in the given time.
            case HTTPRequestStates.TimedOut:
                PCompSingleTon<HttpHandler>.GetIns.OnRequestErr(cmdID);
                break;
        }
    }

    #endregion

    private void QuitApp( )
    {
        // Application.Quit has no effect in the Unity editor.
        Application.Quit();
    }

}
