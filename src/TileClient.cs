/*
 * Keeps one WebSocket connection to a tile server and dispatches its binary replies. Open builds
 * the URL and a JSON handshake holding the token, start position and head image. Incoming frames
 * are queued, then drained in Update, decoded as protobuf Response messages and passed to every
 * handler registered for the response id. Unexpected closes and errors switch on auto-reconnect,
 * which Update retries at most every 6 seconds until OnOpen switches it off. Close and GodClose
 * turn it off and mark the close as user-made.
 */
using System;
using BestHTTP.WebSocket;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Collections;
using LitJson;
using ProtoBuf;


public class TileClient : PCompSingleTon<TileClient>

{
    #region
    /// <summary>
    /// Handlers receive the response's error string along with the whole response.
    /// </summary>
    public delegate void OnResponse(string err, Response response);
    #endregion



    #region 
    private string mServerIP = string.Empty;
    private int mServerPort = 80;
    private string mServerUrl = string.Empty;
    private UnityEngine.Vector2 mIntipos;
    #endregion
    
     

    #region 
    private ushort mCounter = 1;
    private WebSocket mWebSocket = null;
    private Dictionary<int, RequestCmd> mCommandMap = new Dictionary<int, RequestCmd>();
    private Dictionary<int, List<OnResponse>> mResponseHandlers = new Dictionary<int, List<OnResponse>>();

    public List<KeyValuePair<DateTime, byte[]>> RecordCommands = new List<KeyValuePair<DateTime, byte[]>>();
    #endregion


    #region 
    private Queue<byte[]> mDataQueue = new Queue<byte[]>();
    private List<byte[]> mCommandList = new List<byte[]>();
    private object mQueueLock = new object();
    private CommandBuilder mCommandBuilder = new CommandBuilder();
    #endregion


    #region
    string mToken;
    public string Token
    {
        get { return mToken; }
        set
        {
            mToken = value;
        }
    }

    #endregion

    bool mIsAutoLink = false;
    bool mIsUserClosed = false;

    public bool IsAutoLink
    {
        get { return mIsAutoLink; }
        set { mIsAutoLink = value; }
    }
  
    /// <summary>
    /// A handler already in the list for that id is not added a second time.
    /// </summary>
    public void RegisterHandler(int responseId, OnResponse handler)
    {
        if(!mResponseHandlers.ContainsKey(responseId))
        {
            mResponseHandlers[responseId] = new List<OnResponse>();
        }
        List<OnResponse> handlers = mResponseHandlers[responseId];
        if(!handlers.Contains(handler))
        {
            handlers.Add(handler);
        }
    }

    /// <summary>
    /// Unknown ids are ignored, and a list emptied here stays in the map.
    /// </summary>
    public void UnRegisterHandler(int responseId, OnResponse handler)
    {
        List<OnResponse> handlers;
        if(!mResponseHandlers.TryGetValue(responseId, out handlers))
        {
            return;
        }
        handlers.Remove(handler);
    }

    public void Open(string ip, int port, UnityEngine.Vector2 intipos)
    {
        mIsUserClosed = false;
        // Any existing socket is closed and dropped before a new one is built.
        if(mWebSocket != null)
        {
            mWebSocket.Close();
        }
        mWebSocket = null;

        mServerIP = ip;
        mServerPort = port;
        mServerUrl = string.Format("ws://{0}:{1}", ip, mServerPort);
        mIntipos = intipos;

        JsonData pos = new JsonData();
        pos["x"] = (double)intipos.x;
        pos["y"] = (double)intipos.y;

        JsonData json = new JsonData();
        json["token"] = mToken;
        // The position is serialized to a string first, so the handshake carries it as a JSON
        // string rather than a nested object.
        json["position"] = pos.ToJson();
        json["playerHeadImage"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.headImage;

        mWebSocket = new WebSocket(new Uri(mServerUrl) , json.ToJson(), "echo-protocol");
        if (BestHTTP.HTTPManager.Proxy != null)
            mWebSocket.InternalRequest.Proxy = new BestHTTP.HTTPProxy(BestHTTP.HTTPManager.Proxy.Address,
            BestHTTP.HTTPManager.Proxy.Credentials,
            false);
            // Despite the indentation, only the proxy assignment belongs to the if. These
            // callbacks are attached on every Open.
            mWebSocket.OnOpen = OnOpen;
            mWebSocket.OnBinary = OnSelfBinaryReceived;
            mWebSocket.OnClosed = OnClosed;
            mWebSocket.OnError = OnError;

        mWebSocket.Open();
    }


    float mLastAutoReopenTime = 0;


    private void ReOpen()
    {
        mLastAutoReopenTime = Time.realtimeSinceStartup;
        this.Open(mServerIP, mServerPort, mIntipos);
    }

    private void autoReOpen()
    {
        // Reconnects are tried at most once every 6 seconds of real time: after an attempt at 10.0
        // the next can come at 16.0. Because mLastAutoReopenTime starts at 0, the first retry
        // cannot happen before 6 seconds after startup.
        if(!IsOpen() && (Time.realtimeSinceStartup >= this.mLastAutoReopenTime + 6))
        {
            ReOpen();
        }
    }

    #region
    private void Update()
    {
        UpdateMessageQueue();
        if (mIsAutoLink)
        {
            autoReOpen();
        }
    }



    private void UpdateMessageQueue()
    {
        // Frames are moved into mCommandList under the lock, so decoding and the handlers run
        // outside it.
        lock (mQueueLock)
        {
            while(mDataQueue.Count > 0)
            {
                mCommandList.Add(mDataQueue.Dequeue());
            }
        }
        if(mCommandList.Count > 0)
        {
            for(int i = 0; i < mCommandList.Count; ++i)
            {
                try
                {
                    // Each frame is decoded on its own, and any exception from decoding or a
                    // handler is logged before the loop moves on.
                    byte[] cmd = mCommandList[i];
                    MemoryStream ms = new MemoryStream(cmd);
                    Response res = ProtoBuf.Serializer.Deserialize<Response>(ms);
                    if (res == null)
                        continue;

                    List<OnResponse> handlers;
                    if (mResponseHandlers.TryGetValue(res.id, out handlers))
                    {
                        foreach (OnResponse handler in handlers)
                        {
                            handler(res.error, res);
                        }
                    }
                    // UserNotLogin closes the connection without auto-reconnect and stops
                    // dispatch. The rest of the batch is then cleared without being handled.
                    if (!string.IsNullOrEmpty(res.error) && res.error == "UserNotLogin")
                    {
                        GodClose();
                        break;
                    }
                }
                catch (System.Exception e)
                {
                    Debuger.LogError(string.Format("{0} Exception caught.", e));
                }
            }
            mCommandList.Clear();
        }

        

    }
    #endregion

    #region
    public void Close()
    {
        // Marking the close as user-made keeps OnClosed and OnError from turning auto-reconnect
        // back on.
        mIsUserClosed = true;
        mIsAutoLink = false;
        mCommandMap.Clear();
        if (mWebSocket != null)
        {
            mWebSocket.Close(1000, "Bye!");
        }
    }
    public void GodClose()
    {
        // These are the same steps as Close. This path is taken when a response reports
        // UserNotLogin.
        mIsUserClosed = true;
        mIsAutoLink = false;
        mCommandMap.Clear();
        if (mWebSocket != null)
        {
            mWebSocket.Close(1000, "Bye!");
        }
    }
    public bool IsOpen()
    {
        if(mWebSocket == null)
        {
            return false;
        }
        if(!mWebSocket.IsOpen)
        {
            return false;
        }
        return true;
    }
    #endregion

    #region

    private void OnSelfBinaryReceived(WebSocket ws, byte[] data)
    {
        // The frame is only queued here; decoding and dispatch wait for the next Update.
        mDataQueue.Enqueue(data);
    }

    private void OnOpen(WebSocket ws)
    {
        // A successful open ends the auto-reconnect retries.
        mIsAutoLink = false;
    }

    private void OnClosed(WebSocket ws, UInt16 code, string message)
    {
        // Close code 3500 shows a single-button message box whose confirm quits the app, and no
        // reconnect is attempted; every other close code turns auto-reconnect on, unless the
        // close came from Close or GodClose.
        if (code == 3500)
        {
            PUISingleTon<UI_MessageBox>.GetIns.mTipContent = EMSGBOX_CONTENT.SingleBtn;
            PUISingleTon<UI_MessageBox>.GetIns.SetContentStr(332);
            PUISingleTon<UI_MessageBox>.GetIns.OpenUI();
            PUISingleTon<UI_MessageBox>.GetIns.OnConfirmClk = ExitByKickOff;
        }
        else if (!mIsUserClosed)
        {
            mIsAutoLink = true;
        }
    }

    private void OnError(WebSocket ws, System.Exception ex)
    {
        string errorMsg = string.Empty;
        if (ws.InternalRequest.Response != null)
            errorMsg = string.Format("Status Code from Server: {0} and Message: {1}",
                                        ws.InternalRequest.Response.StatusCode,
                                        ws.InternalRequest.Response.Message);

        // Any error turns auto-reconnect on, unless the socket was closed by Close or GodClose;
        // errorMsg is built but not used.
        if (!mIsUserClosed)
            mIsAutoLink = true;
    }

    private void ExitByKickOff()
    {
        UnityEngine.Application.Quit();
    }
    #endregion
}
