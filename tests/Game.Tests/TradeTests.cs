/*
 * Each test builds the same scene through EnterWithBee, then drives the player through the UI and
 * Bee through bee.Send with numbered requests and JSON bodies. Bee's replies are read back by push
 * number. Requests 76 and 77 carry the partner's id in playerBId; 78 adds money, items and
 * fortress keys; 79 follows the player's confirm. Results are checked on three layers: the trade
 * window's slots, the client bag in DATA_PlayerInfo, and the server's Player and item counts.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

using GameServer;
using Player = GameServer.Player;
using OtherPlayer = ChatTests.OtherPlayer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Trade between two players: asking from a player's card, accepting or refusing a request, offering
/// goods and gold, locking, confirming and cancelling. The other side is a second player driven as a
/// plain HTTP client of the server stand-in, with its own push socket.
/// </summary>
public class TradeTests
{
    /// <summary>
    /// The player enters with a bag of 3 crystals, 2 alloys and 2 keys of the fortress next to him (Tower),
    /// and Bee, online on another phone, is there to trade with.
    /// </summary>
    static OtherPlayer EnterWithBee(out Player me)
    {
        me = Play.EnterGame();
        OtherPlayer bee = new OtherPlayer("13900000002", "Bee");
        // Bee's push socket is opened before any request, so the later bee.Push reads have a
        // socket to read from.
        bee.OpenPush();
        // Clearing first leaves the bag holding just these three kinds, which OpenTrade relies on
        // when it waits for three bag cells.
        lock (GameServerHost.State.Lock)
        {
            me.Bag.Clear();
            GameServerHost.State.AddItem(me, ServerState.CrystalItem, 3);
            GameServerHost.State.AddItem(me, ServerState.AlloyItem, 2);
            GameServerHost.State.FindFortress(1).Name = "Tower";
            GameServerHost.State.AddKey(me, GameServerHost.State.FindFortress(1), 2);
        }
        ChatTests.Online(me);
        return bee;
    }

    static string BoxText()
    {
        // Waits for the box rather than reading it at once, because it opens only once the
        // server's message reaches the client.
        Play.Until(() => UI_MessageBox.IsBuild && UI_MessageBox.GetIns.IsShow);
        return Play.Text(UI_MessageBox.GetIns.gameObject, "wenzi");
    }

    /// <summary>
    /// Bee asks to trade and the player accepts in the box: the trade window opens on the bag.
    /// </summary>
    static GameObject OpenTrade(Player me, OtherPlayer bee)
    {
        bee.Send(76, "{\"playerBId\":" + me.Id + "}");
        // Only waits for the box; its text is not checked here.
        BoxText();
        Play.Click(UI_MessageBox.GetIns.gameObject, "queren_botton");
        // The wait ends only when three bag cells are listed, so any caller must leave the bag
        // showing three cells.
        Play.Until(() => UI_TradeWindow.IsBuild && UI_TradeWindow.GetIns.IsShow && BagCells().Count == 3);
        return UI_TradeWindow.GetIns.gameObject;
    }

    static List<UI_TradeBox> BagCells()
    {
        return Play.Find(UI_TradeWindow.GetIns.gameObject, "grid").GetComponentsInChildren<UI_TradeBox>().ToList();
    }

    /// <summary>
    /// Taps a bag cell and moves num of it to the offer in the amount window.
    /// </summary>
    static void Offer(int tbId, int num)
    {
        // First throws if no cell holds tbId.
        Play.Click(BagCells().First(c => c.mItemData.tbId == tbId).gameObject, "icon");
        GameObject divide = UI_DivideItem.GetIns.gameObject;
        Play.Type(divide, "DivideNumInput", num.ToString());
        Play.Click(divide, "DivideBtn");
        Play.Frames(0.1f);
    }

    static int InBag(int tbId)
    {
        // Sums num over every client bag entry of that tbId, so split stacks count together;
        // stacks of 1 and 2 give 3.
        return DATA_PlayerInfo.GetIns.mPackItemDataList.Where(p => p.tbId == tbId).Sum(p => (int)p.num);
    }

    /// <summary>
    /// The name and count shown in each filled slot of one side ("me" or "duifang").
    /// </summary>
    static List<string> Slots(GameObject window, string side)
    {
        // Only boxes whose icon is active count as filled; each entry is the name, " x" and the
        // count text, such as "Tower x1" for a key.
        return Play.Find(window, side).GetComponentsInChildren<UI_TradeWindowBox>().Where(b => b.mItemIcon.gameObject.activeSelf)
            .Select(b => b.mItemName.text + " x" + b.mItemNum.text).ToList();
    }

    static string ItemName(int tbId)
    {
        return Table.ItemManager.Instance.GetItem(tbId).Name;
    }

    /// <summary>The player's card, opened from the message he sends to the world chat.</summary>
    static GameObject CardFromWorldChat(OtherPlayer who, string message)
    {
        GameObject chat = ChatTests.OpenChat();
        GameObject panel = Play.Find(chat, "liaotianlan_nr");
        Play.Click(chat, "fl_World");
        who.Send(9, "{\"channel\":1,\"message\":\"" + message + "\"}");
        Play.Until(() => Play.Find(panel, "MoveGrid").GetComponentsInChildren<TextPicUp>().Length == 1);
        // The chat must hold exactly one message before the card is opened from it, so each caller
        // sends a single message.
        return ChatTests.OpenCard(panel, who.Data.Name);
    }

    [Fact]
    public void AskingAPlayerFromHisCardSendsHimTheRequest()
    {
        Player me;
        OtherPlayer bee = EnterWithBee(out me);
        GameObject card = CardFromWorldChat(bee, "trade?");

        Play.Click(card, "jiaoyi_botton");
        Play.Until(() => ChatTests.Tips().Contains(ChatTests.Str(129)));
        // Bee receives push 1012 carrying the asker's name.
        Assert.Equal("Hunter", bee.Push(1012)["playerName"].ToString());

        // Bee answers with request 77, and the trade window opens on the player's side.
        bee.Send(77, "{\"playerBId\":" + me.Id + "}");
        Play.Until(() => UI_TradeWindow.IsBuild && UI_TradeWindow.GetIns.IsShow && BagCells().Count == 3);
        Assert.Equal("Bee", Play.Text(UI_TradeWindow.GetIns.gameObject, "wanjia_name"));
    }

    [Fact]
    public void AcceptingARequestOpensTheTradeWindowOnBothSides()
    {
        Player me;
        OtherPlayer bee = EnterWithBee(out me);

        bee.Send(76, "{\"playerBId\":" + me.Id + "}");
        // The box shows Bee's name between the two bracket characters, followed by string 282.
        Assert.Equal("\u3010Bee\u3011" + ChatTests.Str(282), BoxText());
        Play.Click(UI_MessageBox.GetIns.gameObject, "queren_botton");
        Play.Until(() => UI_TradeWindow.IsBuild && UI_TradeWindow.GetIns.IsShow && BagCells().Count == 3);

        Assert.Equal("Bee", Play.Text(UI_TradeWindow.GetIns.gameObject, "wanjia_name"));
        Assert.Equal(me.Id, (int)bee.Push(1010)["playerBId"]);
        // Accepting also records Bee as the client's trade partner.
        Assert.Equal(bee.Id, DATA_PlayerInfo.GetIns.mTradePlayerID);
    }

    [Fact]
    public void RefusingARequestTellsTheAsker()
    {
        Player me;
        OtherPlayer bee = EnterWithBee(out me);

        bee.Send(76, "{\"playerBId\":" + me.Id + "}");
        BoxText();
        Play.Click(UI_MessageBox.GetIns.gameObject, "quxiao_botton");

        // Refusing sends push 1019 to Bee, and the server holds no trade for the player.
        Assert.Equal("Hunter", bee.Push(1019)["playerName"].ToString());
        Assert.False(UI_TradeWindow.IsBuild && UI_TradeWindow.GetIns.IsShow);
        Assert.Null(me.Trade);
    }

    [Fact]
    public void OfferedGoodsAndGoldAreLockedAndShownToThePartner()
    {
        Player me;
        OtherPlayer bee = EnterWithBee(out me);
        GameObject window = OpenTrade(me, bee);
        GameObject mine = Play.Find(window, "me");

        Offer(ServerState.CrystalItem, 2);
        Offer(ServerState.KeyItem, 1);
        Offer(ServerState.AlloyItem, 1);
        // The key slot shows the fortress name set in EnterWithBee rather than an item name;
        // crystals drop from 3 to 1 in the client bag as soon as 2 are offered.
        Assert.Equal(new[] { ItemName(ServerState.CrystalItem) + " x2", "Tower x1", ItemName(ServerState.AlloyItem) + " x1" }, Slots(window, "me"));
        Assert.Equal(1, InBag(ServerState.CrystalItem));

        // gezi03 is the third offered slot, the alloy; taking it back asks with string 142 first,
        // then leaves two slots and 2 alloys in the bag again.
        Play.Click(Play.Find(mine, "gezi03"), "icon");
        Assert.Equal(ChatTests.Str(142), BoxText());
        Play.Click(UI_MessageBox.GetIns.gameObject, "queren_botton");
        Play.Frames(0.1f);
        Assert.Equal(2, Slots(window, "me").Count);
        Assert.Equal(2, InBag(ServerState.AlloyItem));

        Play.Type(mine, "InputField", "100");
        Play.Click(window, "suoding_botton");
        Play.Until(() => Play.Find(mine, "suoding_di").activeSelf);
        // Once the offer is locked, neither the lock button nor the confirm button is clickable.
        Assert.False(Play.Clickable(window, "suoding_botton"));
        Assert.False(Play.Clickable(window, "queren_botton"));

        // Push 1013 carries money 100, the two crystals as id 301 and one key of fortress 1; the
        // alloy taken back is absent.
        JsonObject offer = bee.Push(1013);
        Assert.Equal(100, (int)offer["money"]);
        Assert.Equal("[{\"id\":301,\"num\":2}]", offer["items"].ToJsonString());
        Assert.Equal(1, (int)offer["fortressKeys"][0]["fortressId"]);
        Assert.Equal(1, (int)offer["fortressKeys"][0]["num"]);
    }

    [Fact]
    public void APieceTakenBackFromTheOfferReturnsToTheBagOnce()
    {
        const int weapon = 1000001;
        Player me;
        OtherPlayer bee = EnterWithBee(out me);
        lock (GameServerHost.State.Lock)
        {
            me.Bag.Clear();
            // The bag holds nothing but three of one weapon.
            GameServerHost.State.AddItem(me, weapon, 3);
        }
        GameObject window = OpenTrade(me, bee);

        Offer(weapon, 1);
        Assert.Equal(2, InBag(weapon));
        Play.Click(Play.Find(Play.Find(window, "me"), "gezi01"), "icon");
        BoxText();
        Play.Click(UI_MessageBox.GetIns.gameObject, "queren_botton");
        Play.Frames(0.1f);

        // Taking the piece back empties the offer and adds exactly one to the bag: 2 + 1 = 3, not
        // 4.
        Assert.Empty(Slots(window, "me"));
        Assert.Equal(3, InBag(weapon));
    }

    [Fact]
    public void ConfirmedOnBothSidesTheGoodsAndGoldChangeHands()
    {
        Player me;
        OtherPlayer bee = EnterWithBee(out me);
        GameObject window = OpenTrade(me, bee);
        Offer(ServerState.CrystalItem, 1);
        Play.Type(Play.Find(window, "me"), "InputField", "100");
        Play.Click(window, "suoding_botton");
        Play.Until(() => Play.Find(Play.Find(window, "me"), "suoding_di").activeSelf);

        bee.Send(78, "{\"playerBId\":" + me.Id + ",\"money\":50,\"items\":[{\"id\":302,\"num\":1}],\"fortressKeys\":[]}");
        // The confirm button becomes clickable only after Bee's offer of 50 gold and one item 302
        // arrives.
        Play.Until(() => Play.Clickable(window, "queren_botton"));
        Assert.Equal("50", Play.Text(Play.Find(Play.Find(window, "duifang"), "jinbi"), "Text"));
        Assert.Equal(new[] { ItemName(ServerState.AlloyItem) + " x1" }, Slots(window, "duifang"));

        Play.Click(window, "queren_botton");
        // The player's confirm reaches Bee as push 1014, and Bee's request 79 completes the trade.
        Assert.NotNull(bee.Push(1014));
        bee.Send(79, "{\"playerBId\":" + me.Id + "}");
        Play.Until(() => !UI_TradeWindow.IsBuild && InBag(ServerState.AlloyItem) == 3);

        // 950 is the net of giving 100 and receiving 50; the crystals go 3 − 1 = 2 on the player's
        // side, and the alloys 2 + 1 = 3.
        Assert.Equal(950, (int)DATA_PlayerInfo.GetIns.Attrib.money);
        Assert.Equal(950, me.Money);
        Assert.Equal(2, InBag(ServerState.CrystalItem));
        Assert.Equal(4, GameServerHost.State.Count(bee.Data, ServerState.CrystalItem));
        // The main screen's gold text updates later, so it is polled with the longer limit of 10.
        Play.Until(() => Play.Find(Play.Find(UI_MainUI.GetIns.gameObject, "up_xinxilan"), "god").GetComponentInChildren<Text>().text == "950", 10);
    }

    [Fact]
    public void CancellingClosesTheTradeOnBothSidesAndTheGoodsStay()
    {
        Player me;
        OtherPlayer bee = EnterWithBee(out me);
        GameObject window = OpenTrade(me, bee);
        Offer(ServerState.CrystalItem, 2);

        Play.Click(window, "quxiao_botton");
        Play.Until(() => !UI_TradeWindow.IsBuild && InBag(ServerState.CrystalItem) == 3);

        // Cancelling pushes 1011 to Bee, tip 125 never shows, and the crystals are back at 3 on
        // both the client and the server.
        Assert.NotNull(bee.Push(1011));
        Assert.DoesNotContain(ChatTests.Str(125), ChatTests.Tips());
        Assert.Null(me.Trade);
        Assert.Equal(3, GameServerHost.State.Count(me, ServerState.CrystalItem));
    }

    [Fact]
    public void AskingAPlayerWhoIsAlreadyTradingTellsSo()
    {
        Player me;
        OtherPlayer bee = EnterWithBee(out me);
        OtherPlayer cat = new OtherPlayer("13900000003", "Cat");
        cat.OpenPush();
        // Cat asks Bee and Bee answers with 77, so Bee is already trading with Cat when the player
        // asks.
        cat.Send(76, "{\"playerBId\":" + bee.Id + "}");
        bee.Send(77, "{\"playerBId\":" + cat.Id + "}");
        GameObject card = CardFromWorldChat(bee, "busy");

        Play.Click(card, "jiaoyi_botton");
        // The expected tip is matched against its literal text.
        Play.Until(() => ChatTests.Tips().Contains("\u5bf9\u65b9\u6b63\u5728\u4ea4\u6613"));

        // Bee gets no 1012 from the player; the predicate filters out any other 1012 pushes.
        Assert.Null(bee.Push(1012, m => m["playerName"].ToString() == "Hunter"));
    }
}
