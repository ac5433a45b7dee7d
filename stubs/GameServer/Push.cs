// Stand-in for the game's push/notice WebSocket server: the client opens ws://<notice ip>:<port> with the
// sub-protocol "echo-protocol" and a JSON {token, position, playerHeadImage} as its Origin; every push is
// one binary frame holding a protobuf Response {error=1, dataStr=2, dataBuffer=3, id=4, msgType=5} with the
// message as JSON in dataStr (msgType 0).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace GameServer
{
    /// <summary>
    /// Keeps one session per player id, each with an unbounded queue of frames. WriteLoop sends the
    /// queued frames in order; once the queue is completed, it closes the socket with CloseCode, or
    /// NormalClosure when none was set. Run accepts a socket and takes the token from the Origin
    /// JSON, falling back to the query, and answers an unknown token with an error frame. Otherwise
    /// it completes and replaces any older session of that player, then reads until a close or a
    /// failure. Only a session still registered at that point is removed, and push 1006 with its
    /// player id then goes to every player still online.
    /// </summary>
    public class PushHub
    {
        class Session
        {
            public int PlayerId;
            public WebSocket Socket;
            public Channel<byte[]> Out = Channel.CreateUnbounded<byte[]>();
            public int CloseCode;
        }

        readonly object mLock = new object();
        readonly Dictionary<int, Session> mSessions = new Dictionary<int, Session>();
        readonly ServerState mState;

        public PushHub(ServerState state)
        {
            mState = state;
        }

        public bool IsOnline(int playerId)
        {
            lock (mLock)
            {
                return mSessions.ContainsKey(playerId);
            }
        }

        /// <summary>Sends push id with the message JSON to one player's socket; nothing if he has none.</summary>
        public void Send(int playerId, int id, JsonObject msg)
        {
            Send(playerId, Frame(id, msg.ToJsonString(), null));
        }

        /// <summary>Sends to every open socket but exceptPlayerId's (0: to all).</summary>
        public void SendAll(int id, JsonObject msg, int exceptPlayerId = 0)
        {
            byte[] frame = Frame(id, msg.ToJsonString(), null);
            foreach (int playerId in Online())
            {
                if (playerId != exceptPlayerId)
                {
                    Send(playerId, frame);
                }
            }
        }

        public List<int> Online()
        {
            lock (mLock)
            {
                return mSessions.Keys.ToList();
            }
        }

        /// <summary>Closes a player's socket with the given close code (3500: the server-closed notice).</summary>
        public void Close(int playerId, int code)
        {
            lock (mLock)
            {
                Session s;
                if (mSessions.TryGetValue(playerId, out s))
                {
                    s.CloseCode = code;
                    s.Out.Writer.TryComplete();
                }
            }
        }

        void Send(int playerId, byte[] frame)
        {
            lock (mLock)
            {
                Session s;
                if (mSessions.TryGetValue(playerId, out s))
                {
                    s.Out.Writer.TryWrite(frame);
                }
            }
        }

        /// <summary>The client's Response message, written by hand with the field numbers of its contract.</summary>
        public static byte[] Frame(int id, string dataStr, string error)
        {
            MemoryStream ms = new MemoryStream();
            if (error != null)
            {
                WriteBytes(ms, 1, Encoding.UTF8.GetBytes(error));
            }
            if (dataStr != null)
            {
                WriteBytes(ms, 2, Encoding.UTF8.GetBytes(dataStr));
            }
            WriteVarint(ms, (4 << 3) | 0, (ulong)(long)id);
            WriteVarint(ms, (5 << 3) | 0, 0);
            return ms.ToArray();
        }

        static void WriteBytes(MemoryStream ms, int field, byte[] data)
        {
            WriteVarint(ms, (ulong)((field << 3) | 2), (ulong)data.Length);
            ms.Write(data, 0, data.Length);
        }

        static void WriteVarint(MemoryStream ms, ulong tag, ulong value)
        {
            WriteRaw(ms, tag);
            WriteRaw(ms, value);
        }

        static void WriteRaw(MemoryStream ms, ulong value)
        {
            while (value >= 0x80)
            {
                ms.WriteByte((byte)(value | 0x80));
                value >>= 7;
            }
            ms.WriteByte((byte)value);
        }

        /// <summary>
        /// One client socket: the token comes from the JSON passed as Origin (or ?token= for a test client).
        /// An unknown token gets the "UserNotLogin" error frame, on which the client closes.
        /// </summary>
        public async Task Run(HttpContext ctx)
        {
            string protocol = ctx.WebSockets.WebSocketRequestedProtocols.Contains("echo-protocol") ? "echo-protocol" : null;
            WebSocket ws = await ctx.WebSockets.AcceptWebSocketAsync(protocol);
            string token = ctx.Request.Query["token"];
            try
            {
                JsonObject origin = JsonNode.Parse(ctx.Request.Headers.Origin.ToString()) as JsonObject;
                token = origin["token"].GetValue<string>();
            }
            catch (Exception)
            {
            }
            Player p;
            lock (mState.Lock)
            {
                p = mState.FindByToken(token);
            }
            if (p == null)
            {
                byte[] err = Frame(0, null, "UserNotLogin");
                await ws.SendAsync(new ArraySegment<byte>(err), WebSocketMessageType.Binary, true, CancellationToken.None);
                await ws.CloseAsync(WebSocketCloseStatus.NormalClosure, "UserNotLogin", CancellationToken.None);
                return;
            }

            Session s = new Session { PlayerId = p.Id, Socket = ws };
            lock (mLock)
            {
                Session old;
                if (mSessions.TryGetValue(p.Id, out old))
                {
                    old.Out.Writer.TryComplete();
                }
                mSessions[p.Id] = s;
            }
            Task writer = WriteLoop(s);
            byte[] buffer = new byte[4096];
            try
            {
                while (ws.State == WebSocketState.Open)
                {
                    WebSocketReceiveResult r = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), ctx.RequestAborted);
                    if (r.MessageType == WebSocketMessageType.Close)
                    {
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
            bool left;
            lock (mLock)
            {
                left = mSessions.TryGetValue(p.Id, out Session cur) && cur == s;
                if (left)
                {
                    mSessions.Remove(p.Id);
                }
            }
            s.Out.Writer.TryComplete();
            await writer;
            if (left)
            {
                SendAll(1006, new JsonObject { ["playerId"] = p.Id });
            }
        }

        async Task WriteLoop(Session s)
        {
            try
            {
                await foreach (byte[] frame in s.Out.Reader.ReadAllAsync())
                {
                    await s.Socket.SendAsync(new ArraySegment<byte>(frame), WebSocketMessageType.Binary, true, CancellationToken.None);
                }
                if (s.Socket.State == WebSocketState.Open || s.Socket.State == WebSocketState.CloseReceived)
                {
                    WebSocketCloseStatus code = s.CloseCode > 0 ? (WebSocketCloseStatus)s.CloseCode : WebSocketCloseStatus.NormalClosure;
                    await s.Socket.CloseOutputAsync(code, string.Empty, CancellationToken.None);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
