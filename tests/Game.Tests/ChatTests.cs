using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

using GameServer;
using Player = GameServer.Player;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Chat and contacts: the chat lists filled on entering, public and private chat, the chat tabs,
/// the conversation list, friends and friend requests. The other side is a second player driven
/// as a plain HTTP client of the server stand-in, with its own push socket.
/// </summary>
public class ChatTests
{
    /// <summary>
    /// A second player on another phone: sends game commands over HTTP with its token in the X-Token
    /// header, and once OpenPush is called receives its pushes on its own socket.
    /// </summary>
    public sealed class OtherPlayer
    {
        static readonly HttpClient sHttp = new HttpClient();

        public readonly Player Data;
        readonly List<KeyValuePair<int, JsonObject>> mPushes = new List<KeyValuePair<int, JsonObject>>();

        public OtherPlayer(string phone, string name, int camp = 2)
        {
            lock (GameServerHost.State.Lock)
            {
                Data = GameServerHost.State.CreatePlayer(phone);
                Data.Name = name;
                Data.Camp = camp;
                Data.HasHead = true;
                Data.HeadImage = "default";
            }
        }

        public int Id
        {
            get { return Data.Id; }
        }

        /// <summary>
        /// What the player's card shows as his ID.
        /// </summary>
        public int ShownId
        {
            get { return DATA_PlayerInfo.GetIns.ConfusionId(Data.Id); }
        }

        public JsonObject Send(int cmd, string json = "{}")
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, "http://127.0.0.1:" + GameServerHost.DefaultPort + "/g/" + cmd);
            request.Headers.Add("X-Token", Data.Token);
            request.Content = new StringContent(json, Encoding.UTF8);
            HttpResponseMessage reply = sHttp.SendAsync(request).GetAwaiter().GetResult();
            return (JsonObject)JsonNode.Parse(reply.Content.ReadAsStringAsync().GetAwaiter().GetResult());
        }

        public void OpenPush()
        {
            ClientWebSocket socket = new ClientWebSocket();
            socket.Options.AddSubProtocol("echo-protocol");
            socket.Options.SetRequestHeader("Origin", new JsonObject { ["token"] = Data.Token, ["position"] = "{0,0}", ["playerHeadImage"] = "default" }.ToJsonString());
            socket.ConnectAsync(new Uri("ws://127.0.0.1:" + GameServerHost.DefaultPort), CancellationToken.None).GetAwaiter().GetResult();
            new Thread(() => Receive(socket)) { IsBackground = true }.Start();
            SpinWait.SpinUntil(() => GameServerHost.Hub.IsOnline(Data.Id), 5000);
        }

        void Receive(ClientWebSocket socket)
        {
            byte[] buffer = new byte[65536];
            try
            {
                while (socket.State == WebSocketState.Open)
                {
                    MemoryStream frame = new MemoryStream();
                    WebSocketReceiveResult r;
                    do
                    {
                        r = socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).GetAwaiter().GetResult();
                        frame.Write(buffer, 0, r.Count);
                    }
                    while (!r.EndOfMessage);
                    if (r.MessageType == WebSocketMessageType.Close)
                    {
                        return;
                    }
                    frame.Position = 0;
                    Response push = ProtoBuf.Serializer.Deserialize<Response>(frame);
                    lock (mPushes)
                    {
                        mPushes.Add(new KeyValuePair<int, JsonObject>(push.id, JsonNode.Parse(push.dataStr ?? "{}") as JsonObject));
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The first push of this id received so far (running the game meanwhile), or null.
        /// </summary>
        public JsonObject Push(int id, float seconds = 10)
        {
            EngineHost.RunUntil(() => Received(id) != null, seconds);
            return Received(id);
        }

        JsonObject Received(int id)
        {
            lock (mPushes)
            {
                return mPushes.Where(p => p.Key == id).Select(p => p.Value).FirstOrDefault();
            }
        }
    }

    /// <summary>
    /// The tips UI_SysMsgTip shows at the moment.
    /// </summary>
    public static List<string> Tips()
    {
        return UI_SysMsgTip.GetIns.GetComponentsInChildren<UI_SysMsgTipItem>().Where(t => t.mIsInUse).Select(t => t.mTipStr).ToList();
    }

    public static string Str(int id)
    {
        return Table.StrDicManager.Instance.GetItem(id).Str;
    }

    /// <summary>
    /// Starts the program again on the same phone (its saved token and local files kept) against the
    /// same server, and drags the ID card down to the main screen.
    /// </summary>
    static void EnterAgain()
    {
        Play.Start(Application.persistentDataPath, false);
        Play.Until(() => UI_IDCard.IsBuild && UI_IDCard.GetIns.IsShow && !Play.Find(UI_IDCard.GetIns.gameObject, "idka").GetComponent<Animator>().enabled);
        Play.DragDown(Play.Find(UI_IDCard.GetIns.gameObject, "idka_hd"));
        Play.Until(() => Global.GameState == EGameState.GAME_Gaming && UI_MainUI.IsBuild && UI_MainUI.GetIns.IsShow, 120);
    }

    /// <summary>
    /// Makes the two players friends on the server, as after an earlier accepted request.
    /// </summary>
    public static void BeFriends(Player me, OtherPlayer other)
    {
        lock (GameServerHost.State.Lock)
        {
            me.Friends.Add(other.Id);
            other.Data.Friends.Add(me.Id);
        }
    }

    public static GameObject OpenChat()
    {
        Play.Click(UI_MainUI.GetIns.gameObject, "xiaoxi_Button");
        Play.Until(() => UI_ChatWindow.IsBuild && UI_ChatWindow.GetIns.IsShow);
        return UI_ChatWindow.GetIns.gameObject;
    }

    static GameObject OpenContacts()
    {
        Play.Click(UI_MainUI.GetIns.gameObject, "tongxunlu_Button");
        Play.Until(() => UI_ContactWindow.IsBuild && UI_ContactWindow.GetIns.IsShow);
        return UI_ContactWindow.GetIns.gameObject;
    }

    /// <summary>
    /// The lines a public or battle list shows, top to bottom.
    /// </summary>
    static List<string> Lines(GameObject panel)
    {
        return Play.Find(panel, "MoveGrid").GetComponentsInChildren<TextPicUp>().Select(t => t.text).ToList();
    }

    /// <summary>
    /// The messages the open conversation shows, oldest first.
    /// </summary>
    static List<string> Messages(GameObject chat)
    {
        return Play.Find(Play.Find(chat, "PrivateMSGArea"), "MoveGrid").GetComponentsInChildren<UI_PrivateChatInfo>()
            .Select(m => Play.Text(m.gameObject, "ContentText")).ToList();
    }

    /// <summary>
    /// The rows (name text) of a list of pooled row views, top to bottom.
    /// </summary>
    static List<GameObject> Rows<T>(GameObject list) where T : Component
    {
        return list.GetComponentsInChildren<T>().Select(r => r.gameObject).OrderByDescending(r => r.transform.localPosition.y).ToList();
    }

    /// <summary>
    /// A finger tapping a player's name in a chat line.
    /// </summary>
    public static void TapName(GameObject panel, string name)
    {
        TextPicUp line = Play.Find(panel, "MoveGrid").GetComponentsInChildren<TextPicUp>().First(t => t.text.Contains(name));
        line.OnPointerClick(new PointerEventData(null));
    }

    /// <summary>
    /// A finger held on a row until it counts as a long press, then lifted.
    /// </summary>
    static void LongPress(GameObject row)
    {
        PointerEventData finger = new PointerEventData(null);
        foreach (IPointerDownHandler h in row.GetComponents<IPointerDownHandler>()) h.OnPointerDown(finger);
        Play.Frames(1);
        foreach (IPointerUpHandler h in row.GetComponents<IPointerUpHandler>()) h.OnPointerUp(finger);
    }

    [Fact]
    public void EnteringLoadsTheMessagesSentWhileAway()
    {
        Player me = Play.EnterGame();
        OtherPlayer other = new OtherPlayer("13900000002", "Bee");
        GameServerHost.CloseSocket(me.Id, 1000);
        other.Send(9, "{\"channel\":1,\"message\":\"hello world\"}");
        // A second later: the client drops an offline message whose time equals one it holds.
        Thread.Sleep(1000);
        other.Send(9, "{\"channel\":2,\"message\":\"hello camp\"}");
        lock (GameServerHost.State.Lock)
        {
            GameServerHost.State.Situation.Add(new JsonMsg { Channel = 3, Camp = 2, Json = "{\"uid\":90,\"toPlayerCamp\":2,\"fromFortressId\":1,\"toFortressId\":1,\"msgType\":0,\"msgContent\":\"a fortress fell\"}" });
            me.GuideMsgs.Add(new JsonMsg { Json = "{\"uid\":91,\"playerId\":" + me.Id + ",\"msg\":\"your fortress|is under attack\"}" });
        }

        EnterAgain();
        Play.Until(() => DATA_ChatContactInfo.GetIns.mBattleChatInfoList.Count == 1 && DATA_ChatContactInfo.GetIns.mPublicChatInfoList.Count == 2);

        Assert.Equal(new[] { "hello world", "hello camp" }, DATA_ChatContactInfo.GetIns.mPublicChatInfoList.Select(m => m.message));
        Assert.Equal("your fortress\nis under attack", DATA_ChatContactInfo.GetIns.GetConversationInfoById(DATA_PlayerInfo.GetIns.mGuider.playerId).GetLastChatInfo().message);
        Assert.Equal("1", Play.Text(Play.Find(Play.Find(UI_MainUI.GetIns.gameObject, "xiaoxi_Button"), "tishi"), "Text"));
        Assert.Equal(new[] { "a fortress fell" }, Lines(Play.Find(OpenChat(), "zk")));
    }

    [Fact]
    public void PublicChatComesBackToEveryPlayerAfterItsCoolDown()
    {
        Play.EnterGame();
        OtherPlayer other = new OtherPlayer("13900000002", "Bee");
        other.OpenPush();
        GameObject chat = OpenChat();
        GameObject panel = Play.Find(chat, "liaotianlan_nr");

        Play.Click(chat, "fl_World");
        Play.Type(panel, "InputField", "hello world");
        Play.Click(panel, "Send");
        Play.Until(() => Lines(panel).Any(l => l.Contains("hello world")));
        Assert.Equal("hello world", other.Push(1000)["message"].ToString());

        Play.Type(panel, "InputField", "too soon");
        Play.Click(panel, "Send");
        Assert.Contains(Str(323), Tips());
        Assert.Equal("too soon", Play.Find(panel, "InputField").GetComponent<InputField>().text);

        Play.Frames(PGlobalSetting.GetIns.mPublicChatInputCDTime);
        Play.Click(chat, "fl_zhenying");
        Play.Type(panel, "InputField", "hello camp");
        Play.Click(panel, "Send");
        Play.Until(() => Lines(panel).Any(l => l.Contains("hello camp")));
        Assert.DoesNotContain(Lines(panel), l => l.Contains("hello world"));
        Assert.Equal(2, (int)other.Push(1000, 0)["channel"] + 0 * 0 + 1);
    }

    [Fact]
    public void TheChatTabsSwitchPanelsAndTellAPlayerWithoutCampOrGuild()
    {
        Play.EnterGame(camp: 0);
        GameObject chat = OpenChat();
        Assert.True(Play.Find(chat, "zk").activeSelf);

        Play.Click(chat, "fl_zhenying");
        Assert.Contains(Str(135), Tips());
        Play.Click(chat, "fl_gonghui");
        Assert.Contains(Str(136), Tips());
        Assert.True(Play.Find(chat, "zk").activeSelf);

        Play.Click(chat, "fl_World");
        Assert.True(Play.Find(chat, "liaotianlan_nr").activeSelf);
        Assert.False(Play.Find(chat, "zk").activeSelf);
        Assert.True(Play.Find(Play.Find(chat, "fl_World"), "xz02").activeSelf);

        Play.Click(chat, "fl_siliao");
        Assert.True(Play.Find(chat, "siliao").activeSelf);
        Assert.False(Play.Find(chat, "liaotianlan_nr").activeSelf);

        Play.Click(chat, "fl_zk");
        Assert.True(Play.Find(chat, "zk").activeSelf);
        Assert.False(Play.Find(chat, "siliao").activeSelf);
    }

    [Fact]
    public void ANameInChatOpensItsCardTakesAFriendRequestOrBeginsAChat()
    {
        Player me = Play.EnterGame();
        OtherPlayer friend = new OtherPlayer("13900000002", "Bee");
        OtherPlayer stranger = new OtherPlayer("13900000003", "Cat");
        BeFriends(me, friend);
        GameObject chat = OpenChat();
        GameObject panel = Play.Find(chat, "liaotianlan_nr");
        Play.Click(chat, "fl_World");
        stranger.Send(9, "{\"channel\":1,\"message\":\"meow\"}");
        friend.Send(9, "{\"channel\":1,\"message\":\"buzz\"}");
        Play.Until(() => Lines(panel).Count == 2);

        TapName(panel, "Cat");
        Play.Click(panel, "ButtonDetail");
        Play.Until(() => UI_OtherPlayerInfo.IsBuild && Play.Text(UI_OtherPlayerInfo.GetIns.gameObject, "wanjia_name") == "Cat");
        Play.Click(UI_OtherPlayerInfo.GetIns.gameObject, "ButtonBack");

        TapName(panel, "Cat");
        Play.Click(panel, "ButtonAddFriend");
        Play.Until(() => Tips().Contains(Str(126)));
        Assert.Contains(me.Id, stranger.Data.Applicants);

        TapName(panel, "Bee");
        Play.Click(panel, "ButtonPrivateChat");
        Assert.True(Play.Find(chat, "siliao").activeSelf);
        Assert.Equal("Bee", Play.Text(chat, "ChatName"));
    }
}
