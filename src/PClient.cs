/*
 * Connects a Unity client to a game server over a BestHTTP WebSocket and sends auth, captcha and
 * game requests over HTTP. Each request is framed by CommandBuilder, tagged with a 16-bit id and
 * sent. If it has a callback, it is tracked until a reply with that id arrives or ten seconds
 * pass. Incoming binary frames are queued as they arrive and are only decoded when
 * UpdateMessageQueue is called, typically once per frame. There, each Response goes first to the
 * waiting request callback and then to the handlers registered for the same id. Every HTTP reply
 * goes to one shared delegate, and the request Tag tells the kinds apart.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using LitJson;
using System;
using System.Collections.Generic;
using System.Text;
using BestHTTP.WebSocket;
using BestHTTP;

/// <summary>
/// Holds one WebSocket at a time: StartServer creates it, and the closed callback sets it back to
/// null.
/// </summary>
public class PClient
{
    /// <summary>
    /// 连接类型
    /// </summary>
    private WebSocket mWebSocket;
    /// <summary>
    /// 服务器端口
    /// </summary>
    private int mServerPort = 80;
    /// <summary>
    /// 服务器URL
    /// </summary>
    private string mServerUrl = string.Empty;

    /// <summary>
    /// 发送命令的ID
    /// </summary>
    private UInt16 mCounter = 1;  

    /// <summary>
    /// 命令列表
    /// </summary>
    private Dictionary<int, RequestCmd> mCommandMap = new Dictionary<int, RequestCmd>();
    public List<KeyValuePair<DateTime, byte[]>> RecordCommands;
    /// <summary>
    /// 响应处理回调
    /// </summary>
    private Dictionary<int, List<OnResponse>> mResponseHandlers = new Dictionary<int, List<OnResponse>>();

    /// <summary>
    /// 数据栈
    /// </summary>
    private Queue<byte[]> mDataQueue = new Queue<byte[]>();
    /// <summary>
    /// A reused buffer filled from mDataQueue under the lock, so decoding and callbacks run after
    /// the lock is released.
    /// </summary>
    private List<byte[]> mCommandList = new List<byte[]>();
    private object mQueueLock = new object();
    private CommandBuilder mCommandBuilder = new CommandBuilder();

    public string Token
    {
        get { return mToken; }
        set { mToken = value; }
    }
    private string mToken;

    /// <summary>
    /// 当处理消息
    /// </summary>
    public delegate void OnResponse(string err, Response response);

    /***********************Http服务器消息*****************/

    /// <summary>
    /// 地图服务器端口地址
    /// </summary>
    private string mHttpServerIP = string.Empty;
    /// <summary>
    /// 地图服务器端口
    /// </summary>
    private int mHttpServerPort = 80;
    /// <summary>
    /// 地图服务器URL
    /// </summary>
    private string mHttpServerUrl = string.Empty;

    /// <summary>
    /// Read when each HTTP request is built, so assign it before calling any HTTP method; replies
    /// are told apart by Tag: cmdId for game requests, 0 for token auth, -1 for captcha.
    /// </summary>
    public OnRequestFinishedDelegate OnHttpReqFinished;

    /// <summary>
    /// 设置Http服务器连接
    /// </summary>
    /// <param name="ip"></param>
    /// <param name="port"></param>
    public void SetHttpServer(string ip, int port)
    {
        mHttpServerIP = ip;
        mHttpServerPort = port;
        mHttpServerUrl = string.Format("http://{0}:{1}", mHttpServerIP, mHttpServerPort);
    }

    public void SetHttpServer(string url)
    {
        // Leaves mHttpServerIP and mHttpServerPort unchanged; the url should not end in a slash,
        // since SendHttpReq appends "/g/".
        mHttpServerUrl = url;
    }

    /// <summary>
    /// 发送Http请求
    /// </summary>
    /// <param name="cmdId"></param>
    /// <param name="obj"></param>
    public void SendHttpReq(int cmdId, JsonData obj, System.Object tag)
    {
        string api = mHttpServerUrl + "/g/";
        string Url = api + cmdId;
        string jsonStr = obj.ToJson();
        UTF8Encoding encoding = new UTF8Encoding();
        byte[] data = encoding.GetBytes(jsonStr);
        // A GET request that still carries the JSON text as its raw UTF-8 body.
        HTTPRequest Request = new HTTPRequest(new Uri(Url), HTTPMethods.Get, OnHttpReqFinished);
        Request.DisableCache = true;
        Request.SetHeader("Content-Type", "application/json");
        Request.RawData = data;
        Request.Tag = cmdId;
        // Five seconds for the whole request and two for connecting.
        Request.Timeout = new TimeSpan(0,0,5);
        Request.ConnectTimeout = new TimeSpan(0, 0, 2);
   
        Request.Send();
    }

    /***********************伺服器连接*****************/

    /// <summary>
    /// 验证服务器端口地址
    /// </summary>
    private string mAuthServerIP = string.Empty;
    /// <summary>
    /// 验证服务器端口
    /// </summary>
    private int mAuthServerPort = 80;
    /// <summary>
    /// 验证服务器URL
    /// </summary>
    private string mAuthServerUrl = string.Empty;

    /// <summary>
    /// 设置验证服务器连接
    /// </summary>
    /// <param name="ip"></param>
    /// <param name="port"></param>
    public void SetAuthServer(string ip, int port)
    {
        mAuthServerIP = ip;
        mAuthServerPort = port;
        mAuthServerUrl = string.Format("http://{0}:{1}",mAuthServerIP, mAuthServerPort);
    }

    /// <summary>
    /// 验证Token
    /// </summary>
    public void UserAuthToken()
    {
        string deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
        // The device's unique identifier is sent as the un query value.
        string url = string.Format("{0}/authenUser?lk=2&un={1}&mid=1", mAuthServerUrl, deviceUniqueIdentifier);
        HTTPRequest Request = new HTTPRequest(new Uri(url), HTTPMethods.Get, OnHttpReqFinished);
        Request.DisableCache = true;
        Request.Tag = 0;
        Request.Send();
    }


    /// <summary>
    /// 用身份验证用户Token
    /// </summary>
    /// <param name="mobilenumber"></param>
    /// <param name="captcha"></param>
    /// <param name="unquireid"></param>
    public void UserAuthAToken(string mobilenumber,string captcha,string unquireid)
    {
        string url = string.Format("{0}/authenUserA?mobileNumber={1}&code={2}&unquireid={3}", mAuthServerUrl, mobilenumber,captcha, unquireid);
        HTTPRequest Request = new HTTPRequest(new Uri(url), HTTPMethods.Get, OnHttpReqFinished);
        Request.DisableCache = true;
        Request.Tag = 0;
        Request.Send();
    }

    /// <summary>
    /// 获取验证码
    /// </summary>
    /// <param name="mobilenumber"></param>
    public void GetCaptcha(string mobilenumber)
    {
        string url = string.Empty;
        // Only iOS and Android builds add the device details from SDKManager; other platforms send
        // just the number.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            url = string.Format("{0}/applyMobilePhoneIdentifyingCode?mobileNumber={1}&phoneUniqueCode={2}&phoneModel={3}&phoneSystemVersion={4}&attribution={5}&networkType={6}", mAuthServerUrl, mobilenumber, SDKManager.GetIns.GetUniCode(), SDKManager.GetIns.GetPhoneModel(), SDKManager.GetIns.GetSystemVersion(), SDKManager.GetIns.GetProvidersName(), SDKManager.GetIns.GetNetWorkType());
        }
        else
        {
            url = string.Format("{0}/applyMobilePhoneIdentifyingCode?mobileNumber={1}", mAuthServerUrl,mobilenumber);
        }
        
        HTTPRequest Request = new HTTPRequest(new Uri(url), HTTPMethods.Get, OnHttpReqFinished);
        Request.DisableCache = true;
        Request.Tag = -1;
        Request.Send();
    }

    /// <summary>
    /// 注册当处理消息回调
    /// </summary>
    /// <param name="responseId"></param>
    /// <param name="handler"></param>
    public void RegisterHandler(int responseId, OnResponse handler)
    {
        // Creates the handler list on first use; registering the same handler twice for one id
        // adds it only once.
        if (!mResponseHandlers.ContainsKey(responseId))
            mResponseHandlers[responseId] = new List<OnResponse>();

        List<OnResponse> handlerList = mResponseHandlers[responseId];

        if (!handlerList.Contains(handler))
            handlerList.Add(handler);
    }

    /// <summary>
    /// 卸载消息回调
    /// </summary>
    /// <param name="responseId"></param>
    /// <param name="handler"></param>
    public void UnRegisterHandler(int responseId, OnResponse handler)
    {
        List<OnResponse> handlerList;
        if (!mResponseHandlers.TryGetValue(responseId, out handlerList))
            return;

        // The list stays in the map even when it becomes empty.
        handlerList.Remove(handler);
    }

    /// <summary>
    /// 启动连接
    /// </summary>
    /// <param name="ip"></param>
    /// <param name="port"></param>
    public void StartServer(string ip, int port, Vector2 intipos)
    {
        mServerPort = port;
        mServerUrl = string.Format("ws://{0}:{1}",  ip, mServerPort);
        JsonData posdata = new JsonData();
        posdata["x"] = System.Convert.ToInt32(intipos.x);
        posdata["y"] = System.Convert.ToInt32(intipos.y);

        JsonData head = new JsonData();
        head["token"] = mToken;
        head["position"] = posdata.ToJson();
        // The JSON text of the token and start position is passed as the WebSocket constructor's
        // second argument, and "echo-protocol" as the third.
        mWebSocket = new WebSocket(new Uri(mServerUrl), head.ToJson(), "echo-protocol");

        if (HTTPManager.Proxy != null)
            mWebSocket.InternalRequest.Proxy = new HTTPProxy(HTTPManager.Proxy.Address, HTTPManager.Proxy.Credentials, false);

        // The current values of OnOpen and OnError are bound here, so set them before StartServer;
        // changing the fields later does not affect this socket.
        mWebSocket.OnOpen = OnOpen;
        mWebSocket.OnBinary += OnSelfBinaryReceived;
        mWebSocket.OnClosed += OnSelfClosed;
        mWebSocket.OnError += OnError;

        mWebSocket.Open();

    }

    public OnWebSocketOpenDelegate OnOpen; 
    public OnWebSocketMessageDelegate OnMessage;
    public OnWebSocketClosedDelegate OnClosed;
    public OnWebSocketErrorDelegate OnError; 

    void OnSelfBinaryReceived(BestHTTP.WebSocket.WebSocket ws, byte[] data)
    {
        // Only queues the raw bytes; nothing is decoded until UpdateMessageQueue runs.
        mDataQueue.Enqueue(data);
    }

    void OnSelfClosed(BestHTTP.WebSocket.WebSocket ws, UInt16 code, string message)
    {
        // After this, IsOpen returns false and Execute returns without sending or calling back.
        mWebSocket = null;
  
        // OnClosed is invoked without a null check, so it must be assigned before the socket can
        // close.
        OnClosed(ws, code, message);
    }



    /// <summary>
    /// 更新消息队列
    /// </summary>
    public void UpdateMessageQueue()
    {
        // The queue is drained in one pass under the lock, and the lock is not held while
        // responses are processed.
        lock (mQueueLock)
        {
            while (mDataQueue.Count > 0)
            {
                byte[] data = mDataQueue.Dequeue();
                mCommandList.Add(data);
            }
        }

        if (mCommandList.Count > 0)
        {
            for (int i = 0; i < mCommandList.Count; i++)
            {
                byte[] data = mCommandList[i];
                MemoryStream stream = new MemoryStream(data);
                Response response = null;
                try
                {
                    // A frame that fails to decode leaves response null and is skipped.
                    response = ProtoBuf.Serializer.Deserialize<Response>(stream);
                }
                catch (Exception)
                {
                }

                if (response == null)
                {
                    continue;
                }

                // The answer to a request sent with a callback ends its time-out wait.
                RequestCmd command;
                if (mCommandMap.TryGetValue(response.id, out command))
                {
                    mCommandMap.Remove(response.id);
                    command.CallBack(response.error, response);
                }

                // Registered handlers for the same id run after the request's own callback, so one
                // reply can reach both.
                List<OnResponse> handlerList;
                if (mResponseHandlers.TryGetValue(response.id, out handlerList))
                {
                    foreach (OnResponse handler in handlerList)
                    {
                        handler(response.error, response);
                    }
                }

                if (!string.IsNullOrEmpty(response.error))
                {
                    // A "UserNotLogin" error closes the socket and stops processing this batch.
                    if (response.error == "UserNotLogin")
                    {
                        GodClose();
                        break;
                    }
                }
            }
            // Runs after the break too, so frames left in the batch after a "UserNotLogin" reply
            // are discarded.
            mCommandList.Clear();
        }
    }

    /// <summary>
    /// Dropping pending commands means their Execute coroutines find no entry when the wait ends,
    /// so no "Time out" callback fires and the socket is not closed.
    /// </summary>
    public void Clear()
    {
        mCommandMap.Clear();
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public void Close()
    {
        // Pending requests are forgotten before closing, with status code 1000 (normal closure).
        mCommandMap.Clear();
        if (mWebSocket != null)
            mWebSocket.Close(1000, "Bye!");
    }

    /// <summary>
    /// Has the same effect as Close; it is used on "UserNotLogin" and on request time-outs.
    /// </summary>
    public void GodClose()
    {
        mCommandMap.Clear();
        if (mWebSocket != null)
            mWebSocket.Close(1000, "Bye!");
    }

    public void SetToken()
    {
    }

    /// <summary>
    /// 是否打开
    /// </summary>
    public bool IsOpen()
    {
        if (mWebSocket == null)
        {
            return false;
        }

        if (!mWebSocket.IsOpen)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 执行消息
    /// </summary>
    /// <param name="command"></param>
    /// <param name="callback"></param>
    /// <returns></returns>
    public IEnumerator Execute(RequestCmd command, OnResponse callback)
    {
        var timeOut = 10f;
        if (mWebSocket == null)
        {
            // With no socket at all, it returns without calling the callback.
            yield break;
        }

        if (!mWebSocket.IsOpen)
        {
            if (callback != null)
            {
                callback("Net error, socket state: -1", null);
            }
            yield break;
        }

        // Ids run from 1 to 65534: when 65534 is handed out, the counter reaches 65535 and resets
        // to 1, so 0 and 65535 are never used.
        UInt16 requestID = mCounter++;
        if (mCounter == 65535)
        {
            mCounter = 1;
        }
        command.Id = requestID;
        command.CallBack = callback;
        byte[] data = mCommandBuilder.Build(command);
        mWebSocket.Send(data);
        if (callback != null)
        {
            // Only requests with a callback are tracked; requests without one are sent and
            // forgotten.
            mCommandMap[requestID] = command;

            yield return new WaitForSeconds(timeOut);
            // If the entry is still there after 10 seconds, no reply arrived, so the callback gets
            // "Time out" with a null response and the whole connection is closed.
            if (mCommandMap.ContainsKey(requestID))
            {
                mCommandMap.Remove(requestID);
                callback("Time out", null);
                GodClose();
            }
        }
        yield break;
    }
}

/// <summary>
/// Frames a request as one type byte, a two-byte id and the protobuf body.
/// </summary>
public class CommandBuilder
{
    public byte[] Build(RequestCmd command)
    {
        MemoryStream stream = new MemoryStream();
        // The type byte is the ERequestTypes value named "E" plus the command's class name.
        // Enum.Parse throws if no such member exists, and Convert.ToByte throws for values over
        // 255.
        byte val = Convert.ToByte(Enum.Parse(typeof(ERequestTypes), "E" + command.GetType().Name));
        stream.WriteByte(val);
        // The id is written low byte first, so id 0x1234 becomes bytes 0x34, 0x12.
        stream.WriteByte((byte)(command.Id & 0xFF));
        stream.WriteByte((byte)(command.Id >> 8));
        // The protobuf-serialized command follows the three header bytes.
        ProtoBuf.Serializer.Serialize(stream, command);
        return stream.ToArray();
    }
}
