/*
 * Exercises three clients against real local I/O: the SQLite-backed local message store, the HTTP
 * command client and the tile WebSocket client. The two network tests each bind an HttpListener on
 * a free loopback port and answer from a background task. The tests wait by pumping game frames
 * with EngineHost.RunUntil until a callback has set a local variable, so whatever the clients do
 * during frames gets to run. Engine.Init comes first in every test, so the singletons start from
 * the same state. FreePort and Listen are the shared helpers.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using LitJson;
using UnityEngine;
using Xunit;

/// <summary>
/// The plug-in replacements, each through the project's code that rests on it: SQLite under
/// SQL_LocalMsgManager, BestHTTP's requests under PClient, BestHTTP's WebSocket under TileClient.
/// </summary>
public class PluginTests
{
    [Fact]
    public void SqlLocalMsgManagerStoresAPrivateMessageAndReadsItBack()
    {
        Engine.Init();
        // Init takes the local player's id, and messages added afterwards carry it as receiveId,
        // as the assertions below check.
        SQL_LocalMsgManager.GetIns.Init(424242);

        // Stores a message from player 535353 with time 100, addressed to the id given to Init.
        SQL_LocalMsgManager.GetIns.AddPersonalMessage(535353, "hello", 100, 1);

        // Assert.Single fails on zero rows or on more than one, so one add must store exactly one
        // row.
        stPrivateChatInfo msg = Assert.Single(SQL_LocalMsgManager.GetIns.GetPersonalMessage(535353, 0));
        Assert.Equal(535353, msg.playerId);
        Assert.Equal(424242, msg.receiveId);
        Assert.Equal("hello", msg.message);
        Assert.Equal(100, msg.time);
    }

    [Fact]
    public void PClientSendsACommandAndHandsTheReplyToItsCallback()
    {
        Engine.Init();
        // A port picked per test keeps this listener apart from the game server host's default
        // port.
        int port = FreePort();
        using HttpListener listener = Listen(port);
        string seen = null;
        // Serves exactly one request, records its method, path and body in seen, and replies with
        // a minimal JSON status body before closing.
        Task serve = Task.Run(async () =>
        {
            HttpListenerContext ctx = await listener.GetContextAsync();
            seen = ctx.Request.HttpMethod + " " + ctx.Request.Url.AbsolutePath + " " + new StreamReader(ctx.Request.InputStream).ReadToEnd();
            byte[] reply = Encoding.UTF8.GetBytes("{\"status\":0,\"info\":{}}");
            await ctx.Response.OutputStream.WriteAsync(reply);
            ctx.Response.Close();
        });
        PClient client = new PClient();
        // Points the client at the loopback listener instead of the configured server.
        client.SetHttpServer("127.0.0.1", port);
        object tag = null;
        string replied = null;
        // Keeping req.Tag lets the test check that the command number travelled with the request
        // to the callback.
        client.OnHttpReqFinished = (req, resp) =>
        {
            tag = req.Tag;
            replied = resp.DataAsText;
        };
        JsonData body = new JsonData();
        body["itemId"] = 5;

        // Command 68 with body {"itemId":5}; the assertions expect a GET to /g/68 with the JSON as
        // the body text.
        client.SendHttpReq(68, body, null);

        // Pumps up to 60 s of game time until the callback has set replied.
        Assert.True(EngineHost.RunUntil(() => replied != null, 60));
        Assert.Equal("GET /g/68 {\"itemId\":5}", seen);
        Assert.Equal(68, tag);
        Assert.Equal("{\"status\":0,\"info\":{}}", replied);
    }

    [Fact]
    public void TileClientHandsABinaryFrameToItsHandler()
    {
        Engine.Init();
        int port = FreePort();
        using HttpListener listener = Listen(port);
        MemoryStream frame = new MemoryStream();
        // A protobuf Response with id 1000, the id the handler below is registered under.
        ProtoBuf.Serializer.Serialize(frame, new Response { id = 1000, msgType = 0, dataStr = "{\"message\":\"hi\"}" });
        string origin = null;
        Task serve = Task.Run(async () =>
        {
            HttpListenerContext ctx = await listener.GetContextAsync();
            // The client is expected to send its token inside a JSON Origin header, which is kept
            // for the final assertion.
            origin = ctx.Request.Headers["Origin"];
            // After accepting with the echo-protocol subprotocol, the server sends one binary
            // frame and then waits on a receive, which keeps the socket open.
            HttpListenerWebSocketContext ws = await ctx.AcceptWebSocketAsync("echo-protocol");
            await ws.WebSocket.SendAsync(frame.ToArray(), WebSocketMessageType.Binary, true, CancellationToken.None);
            await ws.WebSocket.ReceiveAsync(new byte[64], CancellationToken.None);
        });
        DATA_PlayerInfo.GetIns.mData = new PlayerData();
        TileClient.GetIns.Token = "tk";
        Response got = null;
        TileClient.GetIns.RegisterHandler(1000, (err, response) => got = response);

        TileClient.GetIns.Open("127.0.0.1", port, Vector2.zero);

        Assert.True(EngineHost.RunUntil(() => got != null, 60));
        Assert.Equal("{\"message\":\"hi\"}", got.dataStr);
        // Origin is parsed as JSON, and its token field must equal the Token set before Open.
        Assert.Equal("tk", JsonMapper.ToObject(origin)["token"].ToString());
        // Closes the singleton's connection, so a later test that opens TileClient starts
        // unconnected.
        TileClient.GetIns.Close();
    }

    [Fact]
    public void TileClientTurnedAwayAsNotLoggedInDoesNotConnectAgain()
    {
        Engine.Init();
        int port = FreePort();
        using HttpListener listener = Listen(port);
        MemoryStream frame = new MemoryStream();
        // A response with id 0 and error UserNotLogin, the rejection the client must not answer by
        // reconnecting.
        ProtoBuf.Serializer.Serialize(frame, new Response { id = 0, error = "UserNotLogin" });
        int connections = 0;
        Task serve = Task.Run(async () =>
        {
            // Accepts connections forever, counting each, sending the rejection and closing
            // normally; any reconnect would raise the count.
            while (true)
            {
                HttpListenerContext ctx = await listener.GetContextAsync();
                Interlocked.Increment(ref connections);
                HttpListenerWebSocketContext ws = await ctx.AcceptWebSocketAsync("echo-protocol");
                await ws.WebSocket.SendAsync(frame.ToArray(), WebSocketMessageType.Binary, true, CancellationToken.None);
                await ws.WebSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, "UserNotLogin", CancellationToken.None);
            }
        });
        DATA_PlayerInfo.GetIns.mData = new PlayerData();
        TileClient.GetIns.Token = "rejected";

        TileClient.GetIns.Open("127.0.0.1", port, Vector2.zero);

        // Reconnecting is tried every 6 s; 20 s would see three more tries.
        EngineHost.RunUntil(() => false, 20);
        // Exactly one connection after 20 s of game time shows that the client did not reconnect
        // after the rejection.
        Assert.Equal(1, connections);
    }

    static int FreePort()
    {
        // Binding port 0 lets the OS pick a free loopback port, which is read back from
        // LocalEndpoint before the probe lets it go.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    static HttpListener Listen(int port)
    {
        HttpListener listener = new HttpListener();
        // HttpListener prefixes must end in a slash.
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        return listener;
    }
}
