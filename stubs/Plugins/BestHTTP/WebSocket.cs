// Stands in for the BestHTTP plug-in (BestHTTP.WebSocket: WebSocket and its delegates): the members the game calls.
// The socket is a System.Net.WebSockets.ClientWebSocket run on background tasks; every callback is handed to the
// main thread and runs inside a frame, as the real library does.
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);

    public delegate void OnWebSocketMessageDelegate(WebSocket webSocket, string message);

    public delegate void OnWebSocketBinaryDelegate(WebSocket webSocket, byte[] data);

    public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, UInt16 code, string message);

    public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, Exception ex);

    public sealed class WebSocket
    {
        // Fields, not events: the game sets them with both = and +=.
        public OnWebSocketOpenDelegate OnOpen;
        public OnWebSocketMessageDelegate OnMessage;
        public OnWebSocketBinaryDelegate OnBinary;
        public OnWebSocketClosedDelegate OnClosed;
        public OnWebSocketErrorDelegate OnError;

        private readonly Uri mUri;
        private readonly string mOrigin;
        private readonly string mProtocol;
        private ClientWebSocket mSocket;
        private readonly CancellationTokenSource mConnecting = new CancellationTokenSource();
        private readonly object mSendLock = new object();
        private Task mSending = Task.CompletedTask;
        private volatile bool mIsOpen;
        private volatile bool mClosing;
        // Set once OnClosed or OnError has run, or the socket was closed while opening: no callback follows.
        private volatile bool mDone;

        /// <summary>
        /// The origin string goes out as the Origin header of the opening request, the protocol as its
        /// Sec-WebSocket-Protocol.
        /// </summary>
        public WebSocket(Uri uri, string origin, string protocol = "")
        {
            mUri = uri;
            mOrigin = origin;
            mProtocol = protocol;
            UriBuilder http = new UriBuilder(uri);
            http.Scheme = uri.Scheme == "wss" ? "https" : "http";
            InternalRequest = new HTTPRequest(http.Uri, HTTPMethods.Get, null);
        }

        /// <summary>
        /// The opening request: its Proxy is used to connect, and its Response holds the server's status when
        /// the opening was refused.
        /// </summary>
        public HTTPRequest InternalRequest { get; private set; }

        public bool IsOpen
        {
            get { return mIsOpen; }
        }

        public void Open()
        {
            mSocket = new ClientWebSocket();
            if (!string.IsNullOrEmpty(mProtocol))
            {
                mSocket.Options.AddSubProtocol(mProtocol);
            }
            if (!string.IsNullOrEmpty(mOrigin))
            {
                mSocket.Options.SetRequestHeader("Origin", mOrigin);
            }
            if (InternalRequest.Proxy != null)
            {
                mSocket.Options.Proxy = InternalRequest.Proxy.ToWebProxy();
            }
            mSocket.Options.CollectHttpResponseDetails = true;
            Task.Run(Run);
        }

        public void Send(byte[] buffer)
        {
            Queue(() => mSocket.SendAsync(new ArraySegment<byte>(buffer), WebSocketMessageType.Binary, true, CancellationToken.None));
        }

        public void Close()
        {
            Close(1000, "Bye!");
        }

        /// <summary>
        /// Sends the close frame; OnClosed follows with the code the server answers. A socket still opening is
        /// dropped without callbacks.
        /// </summary>
        public void Close(UInt16 code, string message)
        {
            if (mClosing || mSocket == null)
            {
                return;
            }
            mClosing = true;
            if (!mIsOpen)
            {
                mDone = true;
                mConnecting.Cancel();
                mSocket.Abort();
                return;
            }
            mIsOpen = false;
            Queue(() => mSocket.CloseOutputAsync((WebSocketCloseStatus)code, message, CancellationToken.None));
        }

        private void Queue(Func<Task> send)
        {
            lock (mSendLock)
            {
                mSending = mSending.ContinueWith(previous => send()).Unwrap();
                mSending.ContinueWith(failed => Fail(failed.Exception.GetBaseException()), TaskContinuationOptions.OnlyOnFaulted);
            }
        }

        private async Task Run()
        {
            try
            {
                await mSocket.ConnectAsync(mUri, mConnecting.Token);
            }
            catch (Exception e)
            {
                if (mSocket.HttpStatusCode != 0)
                {
                    HTTPResponse response = new HTTPResponse((int)mSocket.HttpStatusCode, mSocket.HttpStatusCode.ToString());
                    UnityEngine.EngineHost.RunOnMainThread(() => InternalRequest.Response = response);
                }
                Fail(e);
                return;
            }
            UnityEngine.EngineHost.RunOnMainThread(() =>
            {
                if (mDone)
                {
                    return;
                }
                mIsOpen = true;
                if (OnOpen != null)
                {
                    OnOpen(this);
                }
            });
            try
            {
                await Receive();
            }
            catch (Exception e)
            {
                Fail(e);
            }
        }

        private async Task Receive()
        {
            byte[] buffer = new byte[16 * 1024];
            MemoryStream message = new MemoryStream();
            while (true)
            {
                WebSocketReceiveResult result = await mSocket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                if (result.MessageType == WebSocketMessageType.Close)
                {
                    if (mSocket.State == WebSocketState.CloseReceived)
                    {
                        await mSocket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
                    }
                    UInt16 code = (UInt16)(result.CloseStatus ?? WebSocketCloseStatus.Empty);
                    string text = result.CloseStatusDescription ?? string.Empty;
                    UnityEngine.EngineHost.RunOnMainThread(() =>
                    {
                        if (mDone)
                        {
                            return;
                        }
                        mDone = true;
                        mIsOpen = false;
                        if (OnClosed != null)
                        {
                            OnClosed(this, code, text);
                        }
                    });
                    return;
                }
                message.Write(buffer, 0, result.Count);
                if (!result.EndOfMessage)
                {
                    continue;
                }
                byte[] data = message.ToArray();
                message.SetLength(0);
                if (result.MessageType == WebSocketMessageType.Binary)
                {
                    UnityEngine.EngineHost.RunOnMainThread(() =>
                    {
                        if (!mDone && OnBinary != null)
                        {
                            OnBinary(this, data);
                        }
                    });
                }
                else
                {
                    string text = Encoding.UTF8.GetString(data);
                    UnityEngine.EngineHost.RunOnMainThread(() =>
                    {
                        if (!mDone && OnMessage != null)
                        {
                            OnMessage(this, text);
                        }
                    });
                }
            }
        }

        private void Fail(Exception e)
        {
            UnityEngine.EngineHost.RunOnMainThread(() =>
            {
                if (mDone)
                {
                    return;
                }
                mDone = true;
                mIsOpen = false;
                if (OnError != null)
                {
                    OnError(this, e);
                }
            });
        }
    }
}
