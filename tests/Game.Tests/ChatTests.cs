/*
 * Runs chat and contact flows end to end between the game under test and the server that
 * GameServerHost runs. Other players are created directly in GameServerHost.State under its lock
 * and act by sending numbered commands: in these tests 9 is public chat, 55 private chat and 56 a
 * friend request. What the game shows is read back from its text, tips and pooled rows, and what
 * reached the other side from the server state or from the pushes OpenPush collects. Helpers open
 * the chat and contact windows, list lines, messages and rows, and simulate taps, name taps and
 * long presses. EnterAgain restarts the game on the same phone so a test can check what is loaded
 * on entering.
 */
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
        /// <summary>
        /// One client serves every OtherPlayer; Send blocks on it, so each command has been
        /// answered before the test goes on.
        /// </summary>
        static readonly HttpClient sHttp = new HttpClient();

        public readonly Player Data;
        readonly List<KeyValuePair<int, JsonObject>> mPushes = new List<KeyValuePair<int, JsonObject>>();

        /// <summary>
        /// The player is made on the server under the state lock; the name, camp and head set here
        /// are what the game's lists and cards show, with camp 2 by default.
        /// </summary>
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
            // The shown ID comes from the game's own ConfusionId, so typing it in the contacts
            // window names this player.
            get { return DATA_PlayerInfo.GetIns.ConfusionId(Data.Id); }
        }

        public JsonObject Send(int cmd, string json = "{}")
        {
            // Each command is a GET to /g/ and the command number, carrying a JSON body; the reply
            // must parse as a JSON object, or the cast throws.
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
            // The push socket names its player through a JSON object in the Origin header, holding
            // the token, a position and a head image.
            socket.Options.SetRequestHeader("Origin", new JsonObject { ["token"] = Data.Token, ["position"] = "{0,0}", ["playerHeadImage"] = "default" }.ToJsonString());
            socket.ConnectAsync(new Uri("ws://127.0.0.1:" + GameServerHost.DefaultPort), CancellationToken.None).GetAwaiter().GetResult();
            // The receiving thread is a background thread, so it never keeps the test process
            // alive.
            new Thread(() => Receive(socket)) { IsBackground = true }.Start();
            // Waits up to 5 s for the hub to list the player online before the test goes on.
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
                    // A message can arrive in several reads; each chunk is appended until
                    // EndOfMessage, so the 64 KB buffer limits one read, not one message.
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
                    // Each push is a protobuf Response whose dataStr holds JSON; a missing dataStr
                    // becomes an empty object, and JSON that is not an object is stored as null.
                    Response push = ProtoBuf.Serializer.Deserialize<Response>(frame);
                    // The list is shared with the test thread, which reads it in Received, so both
                    // sides lock it.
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
        /// The first push of this id (and matching, if given) received within 10 s of game time, or null.
        /// </summary>
        public JsonObject Push(int id, Func<JsonObject, bool> match = null)
        {
            // RunUntil advances up to 10 s of game time while the receiving thread collects; the
            // second lookup gives the result, null when nothing matched.
            EngineHost.RunUntil(() => Received(id, match) != null, 10);
            return Received(id, match);
        }

        JsonObject Received(int id, Func<JsonObject, bool> match)
        {
            lock (mPushes)
            {
                // Pushes are appended in arrival order and never removed, so this is the earliest
                // match, and asking again gives the same one.
                return mPushes.Where(p => p.Key == id && (match == null || match(p.Value))).Select(p => p.Value).FirstOrDefault();
            }
        }
    }

    /// <summary>
    /// The tips UI_SysMsgTip shows at the moment.
    /// </summary>
    internal static List<string> Tips()
    {
        // Only active tip items still in use count, unlike BagTests' Tipped, which also searches
        // inactive ones.
        return UI_SysMsgTip.GetIns.GetComponentsInChildren<UI_SysMsgTipItem>().Where(t => t.mIsInUse).Select(t => t.mTipStr).ToList();
    }

    internal static string Str(int id)
    {
        return Table.StrDicManager.Instance.GetItem(id).Str;
    }

    /// <summary>
    /// Ends the game and starts it again on the same phone (its saved token and local files kept)
    /// against the same server, and drags the ID card down to the main screen.
    /// </summary>
    static void EnterAgain()
    {
        // Close code 1000 is the WebSocket normal closure; the game's push connection ends before
        // it restarts.
        GameServerHost.CloseSocket(DATA_PlayerInfo.GetIns.mData.playerId, 1000);
        Play.Start(Application.persistentDataPath, false);
        // Waits until the ID card's animator has stopped, so the drag acts on the card at rest.
        Play.Until(() => UI_IDCard.IsBuild && UI_IDCard.GetIns.IsShow && !Play.Find(UI_IDCard.GetIns.gameObject, "idka").GetComponent<Animator>().enabled);
        Play.DragDown(Play.Find(UI_IDCard.GetIns.gameObject, "idka_hd"));
        // Entering goes through the whole start-up, so this wait is given the longer limit of 120.
        Play.Until(() => Global.GameState == EGameState.GAME_Gaming && UI_MainUI.IsBuild && UI_MainUI.GetIns.IsShow, 120);
    }

    /// <summary>
    /// Makes the two players friends on the server, as after an earlier accepted request.
    /// </summary>
    internal static void BeFriends(Player me, OtherPlayer other)
    {
        lock (GameServerHost.State.Lock)
        {
            // Both sides list each other, as the server does after an accepted request.
            me.Friends.Add(other.Id);
            other.Data.Friends.Add(me.Id);
        }
    }

    /// <summary>
    /// Waits until the game has its push socket open, so pushes to the player reach it.
    /// </summary>
    internal static void Online(Player me)
    {
        // Pushes to a player reach the game only once the hub lists him online.
        Play.Until(() => GameServerHost.Hub.IsOnline(me.Id));
    }

    internal static GameObject OpenChat()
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
    /// The shown rows of a list of pooled row views, top to bottom.
    /// </summary>
    static List<GameObject> Rows<T>(GameObject list) where T : Component
    {
        // Inactive pooled rows are left out, and the rest are sorted by localPosition.y, highest
        // first, so index 0 is the top row whatever its place in the hierarchy.
        return list.GetComponentsInChildren<T>().Select(r => r.gameObject).OrderByDescending(r => r.transform.localPosition.y).ToList();
    }

    /// <summary>
    /// A finger tapping a row that is a button.
    /// </summary>
    static void Press(GameObject row)
    {
        // Fails the test if the row is hidden or not interactable, which a direct onClick.Invoke
        // would not notice.
        Assert.True(row.activeInHierarchy && row.GetComponent<Button>().interactable);
        row.GetComponent<Button>().onClick.Invoke();
    }

    /// <summary>
    /// A finger tapping a player's name in a chat line.
    /// </summary>
    /// <summary>
    /// The friend Bee and the stranger have each said something in world chat, shown in the open
    /// public panel.
    /// </summary>
    static void WorldChatWithAFriendAndAStranger(Player me, OtherPlayer stranger, out GameObject chat, out GameObject panel)
    {
        OtherPlayer friend = new OtherPlayer("13900000002", "Bee");
        BeFriends(me, friend);
        chat = OpenChat();
        panel = Play.Find(chat, "liaotianlan_nr");
        Play.Click(chat, "fl_World");
        // Channel 1 is world chat, the tab opened above, so both lines appear in the public panel.
        stranger.Send(9, "{\"channel\":1,\"message\":\"meow\"}");
        friend.Send(9, "{\"channel\":1,\"message\":\"buzz\"}");
        // An out parameter cannot be used inside a lambda, so the panel is copied to a local for
        // the wait.
        GameObject lines = panel;
        Play.Until(() => Lines(lines).Count == 2);
    }

    internal static void TapName(GameObject panel, string name)
    {
        // First throws if no shown line contains the name.
        TextPicUp line = Play.Find(panel, "MoveGrid").GetComponentsInChildren<TextPicUp>().First(t => t.text.Contains(name));
        // The line's click handler is called directly, with an event tied to no EventSystem;
        // afterwards the tests find ButtonDetail, ButtonAddFriend and ButtonPrivateChat in the
        // panel.
        line.OnPointerClick(new PointerEventData(null));
    }

    /// <summary>The card of the player named in the chat panel: his name tapped, then the detail button.</summary>
    internal static GameObject OpenCard(GameObject panel, string name)
    {
        TapName(panel, name);
        Play.Click(panel, "ButtonDetail");
        // Waiting for the name, not just for the window, matters when the card was already built
        // and still shows an earlier player.
        Play.Until(() => UI_OtherPlayerInfo.IsBuild && Play.Text(UI_OtherPlayerInfo.GetIns.gameObject, "wanjia_name") == name);
        return UI_OtherPlayerInfo.GetIns.gameObject;
    }

    /// <summary>
    /// A finger held on a row until it counts as a long press, then lifted.
    /// </summary>
    static void LongPress(GameObject row)
    {
        PointerEventData finger = new PointerEventData(null);
        // Every pointer-down handler gets the press, one frame passes, then the same event goes to
        // every pointer-up handler; the tests expect one frame to count as a long press, since
        // they click the row menu's buttons right after.
        foreach (IPointerDownHandler h in row.GetComponents<IPointerDownHandler>()) h.OnPointerDown(finger);
        Play.Frames(1);
        foreach (IPointerUpHandler h in row.GetComponents<IPointerUpHandler>()) h.OnPointerUp(finger);
    }

    [Fact]
    public void EnteringLoadsTheMessagesSentWhileAway()
    {
        Player me = Play.EnterGame();
        OtherPlayer other = new OtherPlayer("13900000002", "Bee");
        // The game's socket is closed first, so these messages reach it only as offline messages
        // loaded when it enters again.
        GameServerHost.CloseSocket(me.Id, 1000);
        other.Send(9, "{\"channel\":1,\"message\":\"hello world\"}");
        // A second later: the client drops an offline message whose time equals one it holds.
        Thread.Sleep(1000);
        other.Send(9, "{\"channel\":2,\"message\":\"hello camp\"}");
        lock (GameServerHost.State.Lock)
        {
            // Channel 3 is battle news, here for camp 2; the guide's message holds a | that the
            // client shows as a line break, as checked below.
            GameServerHost.State.Situation.Add(new JsonMsg { Channel = 3, Camp = 2, Json = "{\"uid\":90,\"toPlayerCamp\":2,\"fromFortressId\":1,\"toFortressId\":1,\"msgType\":0,\"msgContent\":\"a fortress fell\"}" });
            me.GuideMsgs.Add(new JsonMsg { Json = "{\"uid\":91,\"playerId\":" + me.Id + ",\"msg\":\"your fortress|is under attack\"}" });
        }

        EnterAgain();
        Play.Until(() => DATA_ChatContactInfo.GetIns.mBattleChatInfoList.Any(m => m.message == "a fortress fell") && DATA_ChatContactInfo.GetIns.mPublicChatInfoList.Count == 2);

        Assert.Equal("your fortress\nis under attack", DATA_ChatContactInfo.GetIns.GetConversationInfoById(DATA_PlayerInfo.GetIns.mGuider.playerId).GetLastChatInfo().message);
        Assert.Equal("1", Play.Text(Play.Find(Play.Find(UI_MainUI.GetIns.gameObject, "xiaoxi_Button"), "tishi"), "Text"));
        GameObject chat = OpenChat();
        // zk, the panel shown on opening, holds the battle line.
        Assert.Contains("a fortress fell", Lines(Play.Find(chat, "zk")));
        Play.Click(chat, "fl_World");
        // The world tab lists both public lines oldest first: the channel 1 message, then the
        // channel 2 one.
        List<string> lines = Lines(Play.Find(chat, "liaotianlan_nr"));
        Assert.Equal(2, lines.Count);
        Assert.Contains("hello world", lines[0]);
        Assert.Contains("hello camp", lines[1]);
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
        // The send cool-down also runs from the moment the window was made.
        Play.Frames(PGlobalSetting.GetIns.mPublicChatInputCDTime);
        Play.Type(panel, "InputField", "hello world");
        Play.Click(panel, "Send");
        Play.Until(() => Lines(panel).Any(l => l.Contains("hello world")));
        // Push 1000 carries public chat to the other players.
        Assert.Equal("hello world", other.Push(1000)["message"].ToString());

        Play.Type(panel, "InputField", "too soon");
        Play.Click(panel, "Send");
        // A second send within the cool-down gives tip 323 and leaves the text in the input field
        // to send later.
        Assert.Contains(Str(323), Tips());
        Assert.Equal("too soon", Play.Find(panel, "InputField").GetComponent<InputField>().text);

        Play.Frames(PGlobalSetting.GetIns.mPublicChatInputCDTime);
        Play.Click(chat, "fl_zhenying");
        Play.Type(panel, "InputField", "hello camp");
        Play.Click(panel, "Send");
        Play.Until(() => Lines(panel).Any(l => l.Contains("hello camp")));
        // The camp tab shows camp chat only, so the earlier world line is gone from the panel.
        Assert.DoesNotContain(Lines(panel), l => l.Contains("hello world"));
        // The camp message reaches Bee marked with channel 2.
        Assert.Equal(2, (int)other.Push(1000, m => m["message"].ToString() == "hello camp")["channel"]);
    }

    [Fact]
    public void TheChatTabsSwitchPanelsAndTheGuildTabTellsThereIsNone()
    {
        Play.EnterGame();
        GameObject chat = OpenChat();
        Assert.True(Play.Find(chat, "zk").activeSelf);

        Play.Click(chat, "fl_gonghui");
        // The guild tab only gives tip 136; the zk panel stays shown.
        Assert.Contains(Str(136), Tips());
        Assert.True(Play.Find(chat, "zk").activeSelf);

        Play.Click(chat, "fl_zhenying");
        Assert.True(Play.Find(chat, "liaotianlan_nr").activeSelf);
        Assert.False(Play.Find(chat, "zk").activeSelf);
        Assert.Equal("\u9635", Play.Text(chat, "world_text"));
        Assert.Equal(Global.CampChannelBlueColor, Play.Find(chat, "bianse_kuang").GetComponent<Image>().color);

        Play.Click(chat, "fl_World");
        Assert.Equal("\u5168", Play.Text(chat, "world_text"));
        Assert.Equal(Global.WorldChannelColor, Play.Find(chat, "bianse_kuang").GetComponent<Image>().color);

        Play.Click(chat, "fl_siliao");
        Assert.True(Play.Find(chat, "siliao").activeSelf);
        Assert.False(Play.Find(chat, "liaotianlan_nr").activeSelf);
        Assert.Equal(Global.PrivateChannelColor, Play.Find(chat, "bianse_kuang").GetComponent<Image>().color);

        Play.Click(chat, "fl_zk");
        Assert.True(Play.Find(chat, "zk").activeSelf);
        Assert.False(Play.Find(chat, "siliao").activeSelf);
    }

    [Fact]
    public void ANameInChatOpensItsCardTakesAFriendRequestOrBeginsAChat()
    {
        Player me = Play.EnterGame();
        OtherPlayer stranger = new OtherPlayer("13900000003", "Cat");
        GameObject chat, panel;
        WorldChatWithAFriendAndAStranger(me, stranger, out chat, out panel);

        Play.Click(OpenCard(panel, "Cat"), "ButtonBack");

        TapName(panel, "Cat");
        Play.Click(panel, "ButtonAddFriend");
        // Tip 126 confirms the request, and the server lists the test's player among the
        // stranger's applicants.
        Play.Until(() => Tips().Contains(Str(126)));
        Assert.Contains(me.Id, stranger.Data.Applicants);

        TapName(panel, "Bee");
        Play.Click(panel, "ButtonPrivateChat");
        Assert.True(Play.Find(chat, "siliao").activeSelf);
        Assert.Equal("Bee", Play.Text(chat, "ChatName"));
    }

    [Fact]
    public void PrivateChatReachesTheFriendAndHisAnswerIsStored()
    {
        Player me = Play.EnterGame();
        OtherPlayer friend = new OtherPlayer("13900000002", "Bee");
        friend.OpenPush();
        BeFriends(me, friend);
        GameObject contacts = OpenContacts();
        // Two rows: the guide's first and Bee's second, as the friend-list test checks.
        Play.Until(() => Rows<UI_ContactElementUI>(contacts).Count == 2);
        Press(Rows<UI_ContactElementUI>(contacts)[1]);
        GameObject chat = UI_ChatWindow.GetIns.gameObject;
        GameObject talk = Play.Find(chat, "PrivateMSGArea");

        Play.Type(talk, "InputField", "hi bee");
        Play.Click(talk, "Send");
        // Push 1001 carries the private message to Bee.
        Assert.Equal("hi bee", friend.Push(1001)["message"].ToString());
        friend.Send(55, "{\"toPlayerId\":" + me.Id + ",\"message\":\"hi back\"}");
        Play.Until(() => Messages(chat).Count == 2);

        Assert.Equal(new[] { "hi bee", "hi back" }, Messages(chat));
        // The conversation is stored on the phone under the friend's id, and each message's
        // playerId is its sender's.
        List<stPrivateChatInfo> stored = SQL_LocalMsgManager.GetIns.GetPersonalMessage(friend.Id, 0);
        Assert.Equal(new[] { "hi bee", "hi back" }, stored.Select(m => m.message));
        Assert.Equal(new[] { me.Id, friend.Id }, stored.Select(m => m.playerId));
    }

    [Fact]
    public void ChattingWithTheGuideStaysOnThePhoneAndHeAnswers()
    {
        Play.EnterGame();
        GameObject contacts = OpenContacts();
        Play.Until(() => Rows<UI_ContactElementUI>(contacts).Count == 1);
        Press(Rows<UI_ContactElementUI>(contacts)[0]);
        GameObject chat = UI_ChatWindow.GetIns.gameObject;
        GameObject talk = Play.Find(chat, "PrivateMSGArea");
        // The guide has no card, so the detail button is not clickable.
        Assert.False(Play.Clickable(talk, "ButtonDetail"));

        Play.Type(talk, "InputField", "hello guide");
        Play.Click(talk, "Send");
        // A second message means the guide's answer has come; both stay in local storage, the
        // answer under the guide's id.
        Play.Until(() => Messages(chat).Count == 2);

        Assert.Equal("hello guide", Messages(chat)[0]);
        List<stPrivateChatInfo> stored = SQL_LocalMsgManager.GetIns.GetPersonalMessage(DATA_PlayerInfo.GetIns.mGuider.playerId, 0);
        Assert.Equal(2, stored.Count);
        Assert.Equal("hello guide", stored[0].message);
        Assert.Equal(DATA_PlayerInfo.GetIns.mGuider.playerId, stored[1].playerId);
    }

    [Fact]
    public void AConversationOpensIsMarkedUnreadAndIsDeleted()
    {
        Player me = Play.EnterGame();
        OtherPlayer friend = new OtherPlayer("13900000002", "Bee");
        BeFriends(me, friend);
        EnterAgain();
        // Bee writes only after the restarted game is online, so his message arrives as a push and
        // opens a conversation.
        Online(me);
        friend.Send(55, "{\"toPlayerId\":" + me.Id + ",\"message\":\"hi there\"}");
        Play.Until(() => DATA_ChatContactInfo.GetIns.IsHaveConversation(friend.Id));
        GameObject chat = OpenChat();
        Play.Click(chat, "fl_siliao");
        GameObject list = Play.Find(chat, "ChatItemList");
        Play.Until(() => Rows<UI_ConversationUI>(list).Count == 1);
        GameObject row = Rows<UI_ConversationUI>(list)[0];
        Assert.Equal("Bee", Play.Text(row, "nametext"));
        Assert.Equal("hi there", Play.Text(row, "nr_text"));

        Press(row);
        Play.Until(() => Messages(chat).Count == 1);
        GameObject talk = Play.Find(chat, "PrivateMSGArea");
        Play.Click(talk, "ButtonDetail");
        Play.Until(() => UI_OtherPlayerInfo.IsBuild && Play.Text(UI_OtherPlayerInfo.GetIns.gameObject, "wanjia_name") == "Bee");
        Play.Click(UI_OtherPlayerInfo.GetIns.gameObject, "ButtonBack");
        Play.Click(talk, "ButtonBack");
        // Reading the conversation clears its unread marker tishi.
        Play.Until(() => Rows<UI_ConversationUI>(list).Count == 1 && !Play.Find(Rows<UI_ConversationUI>(list)[0], "tishi").activeSelf);

        // A long press opens the row's menu; ButtonUnRead turns the marker back on.
        LongPress(Rows<UI_ConversationUI>(list)[0]);
        Play.Click(chat, "ButtonUnRead");
        Assert.True(Play.Find(Rows<UI_ConversationUI>(list)[0], "tishi").activeSelf);

        LongPress(Rows<UI_ConversationUI>(list)[0]);
        Play.Click(chat, "ButtonDelete");
        Play.Until(() => Rows<UI_ConversationUI>(list).Count == 0);
        Assert.False(DATA_ChatContactInfo.GetIns.IsHaveConversation(friend.Id));
        // ConListCount at 0 shows the deleted conversation is gone from the saved list as well.
        Assert.Equal(0, PlayerPrefs.GetInt("ConListCount"));
    }

    [Fact]
    public void AFriendIsAskedByTheIdOnHisCard()
    {
        Player me = Play.EnterGame();
        OtherPlayer other = new OtherPlayer("13900000002", "Bee");
        other.OpenPush();
        GameObject contacts = OpenContacts();

        Play.Click(contacts, "jia_Button");
        // The search button stays unclickable until an ID is typed.
        Assert.False(Play.Clickable(contacts, "cjgh"));
        // The shown ID, not Data.Id, is what the player types.
        Play.Type(contacts, "InputField", other.ShownId.ToString());
        Play.Click(contacts, "cjgh");
        Play.Until(() => Tips().Contains(Str(126)));

        Assert.Equal(new List<int> { me.Id }, other.Data.Applicants);
        // Push 1025 tells Bee of the request, naming the test's player, Hunter.
        Assert.Equal("Hunter", other.Push(1025)["playerName"].ToString());
    }

    [Fact]
    public void FriendRequestsAreListedAcceptedAndRefused()
    {
        Player me = Play.EnterGame();
        OtherPlayer bee = new OtherPlayer("13900000002", "Bee");
        OtherPlayer cat = new OtherPlayer("13900000003", "Cat");
        bee.Send(56, "{\"applyPlayerId\":" + me.Id + "}");
        cat.Send(56, "{\"applyPlayerId\":" + me.Id + "}");
        GameObject main = UI_MainUI.GetIns.gameObject;
        // The contacts button's badge counts the two pending requests.
        Play.Until(() => Play.Find(Play.Find(main, "tongxunlu_Button"), "tishi").activeSelf && Play.Text(Play.Find(Play.Find(main, "tongxunlu_Button"), "tishi"), "Text") == "2");
        GameObject contacts = OpenContacts();

        Play.Click(contacts, "Newpy");
        GameObject requests = Play.Find(contacts, "AddMoveGrid");
        Play.Until(() => requests.GetComponentsInChildren<UI_ContactAddItem>().Length == 2);
        // Requests are listed in the order they were sent.
        Assert.Equal(new[] { "Bee", "Cat" }, requests.GetComponentsInChildren<UI_ContactAddItem>().Select(r => Play.Text(r.gameObject, "NameText")));

        // tianjia accepts Bee, who becomes a friend and leaves the list; delete then refuses Cat.
        Play.Click(requests.GetComponentsInChildren<UI_ContactAddItem>()[0].gameObject, "tianjia");
        Play.Until(() => requests.GetComponentsInChildren<UI_ContactAddItem>().Length == 1 && DATA_ChatContactInfo.GetIns.IsFriend(bee.Id));
        Play.Click(requests.GetComponentsInChildren<UI_ContactAddItem>()[0].gameObject, "delete");
        Play.Until(() => requests.GetComponentsInChildren<UI_ContactAddItem>().Length == 0);

        // On the server Bee is the only friend and no request is left.
        Assert.Equal(new List<int> { bee.Id }, me.Friends);
        Assert.Empty(me.Applicants);
        Assert.False(DATA_ChatContactInfo.GetIns.IsFriend(cat.Id));
    }

    [Fact]
    public void TheFriendListShowsTheGuideFirstAndOpensAChat()
    {
        Player me = Play.EnterGame();
        OtherPlayer friend = new OtherPlayer("13900000002", "Bee");
        BeFriends(me, friend);
        GameObject contacts = OpenContacts();
        Play.Until(() => Rows<UI_ContactElementUI>(contacts).Count == 2);

        // The guide's row comes before Bee's.
        Assert.Equal(new[] { DATA_PlayerInfo.GetIns.mGuider.playerName, "Bee" }, Rows<UI_ContactElementUI>(contacts).Select(r => Play.Text(r, "nametext")));
        Press(Rows<UI_ContactElementUI>(contacts)[1]);

        Assert.True(UI_ChatWindow.GetIns.IsShow);
        // Opening a chat from the friend list hides the contacts window.
        Assert.False(contacts.activeSelf);
        Assert.True(Play.Find(UI_ChatWindow.GetIns.gameObject, "siliao").activeSelf);
        Assert.Equal("Bee", Play.Text(UI_ChatWindow.GetIns.gameObject, "ChatName"));
    }

    [Fact]
    public void APlayersCardTakesAFriendRequestOrOpensAChatWithAFriend()
    {
        Player me = Play.EnterGame();
        OtherPlayer stranger = new OtherPlayer("13900000003", "Cat");
        GameObject chat, panel;
        WorldChatWithAFriendAndAStranger(me, stranger, out chat, out panel);

        GameObject card = OpenCard(panel, "Cat");
        // The card hides a button by scaling it to zero: a stranger's card has no private chat.
        Assert.Equal(Vector3.zero, Play.Find(card, "siliao_botton").transform.localScale);
        Play.Click(card, "haoyou_botton");
        Play.Until(() => Tips().Contains(Str(126)));
        Assert.Contains(me.Id, stranger.Data.Applicants);
        Play.Click(card, "ButtonBack");

        // OpenCard brings back the same card object, so card still refers to it.
        OpenCard(panel, "Bee");
        // A friend's card hides the friend button instead.
        Assert.Equal(Vector3.zero, Play.Find(card, "haoyou_botton").transform.localScale);
        Play.Click(card, "siliao_botton");

        Assert.False(card.activeSelf);
        Assert.True(Play.Find(chat, "siliao").activeSelf);
        Assert.Equal("Bee", Play.Text(chat, "ChatName"));
    }

    [Fact]
    public void AMutedPlayersChatGetsTheNoticeAndTheGameEnds()
    {
        Play.EnterGame();
        GameObject chat = OpenChat();
        GameObject panel = Play.Find(chat, "liaotianlan_nr");
        Play.Click(chat, "fl_World");
        Play.Frames(PGlobalSetting.GetIns.mPublicChatInputCDTime);
        // The server's next reply to command 9 carries status 272, which the game answers as a
        // mute.
        GameServerHost.Conditions.SetNextStatus(9, 272);

        Play.Type(panel, "InputField", "spam");
        Play.Click(panel, "Send");
        Play.Until(() => UI_MessageBox.IsBuild && UI_MessageBox.GetIns.IsShow);
        // The game shows string 327 in a message box, and confirming it asks the engine to quit.
        Assert.Equal(Str(327), Play.Text(UI_MessageBox.GetIns.gameObject, "wenzi"));

        Play.Click(UI_MessageBox.GetIns.gameObject, "queren_botton");
        Assert.True(EngineHost.QuitRequested);
    }
}
