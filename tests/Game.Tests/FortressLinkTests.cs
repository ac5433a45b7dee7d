/*
 * Runs the game client end to end against an in-process game server, through fortress creation,
 * the station review, keys, links and areas, and other players' map changes. Each test seeds
 * server state in the setup callback of Play.EnterGame. It then clicks windows by object name and
 * waits with Play.Until for the client's data lists to show the result, and ends by checking
 * server state under GameServerHost.State.Lock. Helpers build fortresses and keys, tap world
 * points through the 3D camera, and match system tips by string-table id. One test also acts as a
 * second player, sending HTTP commands to the server's port and injecting pushes, so changes reach
 * the map as another player's would.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Fortress creation, station review, links and areas, fortress keys, and other players' map changes.
/// </summary>
public class FortressLinkTests
{
    /// <summary>
    /// A returning player enters as in Play.EnterGame, with the server's world set up first if asked
    /// (the player stands at 0, 0), having seen the epic story on an earlier visit.
    /// </summary>
    static Player Enter(Action<ServerState, Player> world = null)
    {
        // world runs inside the setup callback before the epic-story preference is written; when
        // world is null the callback only writes that preference.
        return Play.EnterGame(setup: player =>
        {
            world?.Invoke(GameServerHost.State, player);
            PlayerPrefs.SetString("ShowEpicOnce", "Y");
        });
    }

    /// <summary>
    /// The seeded fixed fortress moved to about 220 m: farther than GlobalSetting FortressMinDis (50 m)
    /// and out of its attack range (FortressMiracle 100 m), where the player would occupy it.
    /// </summary>
    static void FortressesAway(ServerState s, Player p)
    {
        s.SeedWorld(0, 0);
        // Fortress 1 is the seeded one; one degree of latitude is about 111 km, so 0.002 puts it
        // about 222 m north of the player at 0, 0.
        s.FindFortress(1).Lat = 0.002;
    }

    /// <summary>The player's own camp fortress "Tower" 30 m north with energy 100, and keys of it in his bag.</summary>
    static Fortress OwnFortressWithKeys(ServerState s, Player p, int keys)
    {
        // A latitude of 0.0003 is about 33 m north, close enough for the key and charge windows to
        // act on it.
        Fortress f = AddFortress(s, p, "Tower", 0.0003, 0);
        s.AddKey(p, f, keys);
        return f;
    }

    static Fortress AddFortress(ServerState s, Player p, string name, double lat, double lng)
    {
        // Each fortress takes the current NextFortressId and advances it, so fortresses added in
        // one setup get consecutive ids. Camp, Controller and ControllerName come from the player,
        // which makes it his own. Energy starts at 100, the value the recharge test expects to
        // rise to 112.
        Fortress f = new Fortress { Id = s.NextFortressId++, Name = name, Lat = lat, Lng = lng, Camp = p.Camp, Controller = p.Id, ControllerName = p.Name, Energy = 100 };
        s.Fortresses.Add(f);
        return f;
    }

    /// <summary>
    /// One client is shared by every Send call.
    /// </summary>
    static readonly System.Net.Http.HttpClient sHttp = new System.Net.Http.HttpClient();

    /// <summary>Another player's phone sending a game command: his token in the X-Token header; the reply's info.</summary>
    static JsonObject Send(Player other, int cmd, JsonObject body)
    {
        // The command number is the last path segment after /g/ on the server's default port, and
        // the JSON body rides on a GET request.
        System.Net.Http.HttpRequestMessage request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, "http://127.0.0.1:" + GameServerHost.DefaultPort + "/g/" + cmd);
        request.Headers.Add("X-Token", other.Token);
        request.Content = new System.Net.Http.StringContent(body.ToJsonString(), System.Text.Encoding.UTF8);
        // Blocks on both the send and the read, so the reply is complete before the test goes on.
        string reply = sHttp.SendAsync(request).GetAwaiter().GetResult().Content.ReadAsStringAsync().GetAwaiter().GetResult();
        // Only the reply's "info" member comes back; callers read fields such as fortressInfo.id
        // from it.
        return (JsonObject)JsonNode.Parse(reply)["info"];
    }

    static FortressRole MapFortress(int id)
    {
        // Gives null while the client does not know the fortress yet, so callers inside Play.Until
        // test for null before reading it.
        return DATA_FortressInfo.GetIns.mFortressRoleList.FirstOrDefault(r => r.mEntityInfo.id == id);
    }

    /// <summary>A finger tapping the map where a world point shows.</summary>
    static void Tap(Vector3 world)
    {
        // Waits until PCanvasMgr's CheckGuiRaycastObjects returns false before pressing.
        Play.Until(() => !PCanvasMgr.GetIns.CheckGuiRaycastObjects());
        Vector3 screen = CameraCtrl.GetIns.mCamera3D.WorldToScreenPoint(world);
        // The press is held for Play.Frames(0.15f) and then released at the same screen point,
        // followed by a further Play.Frames(0.2f) so the client can react before the next step.
        Input.SetMouse(screen, true);
        Play.Frames(0.15f);
        Input.SetMouse(screen, false);
        Play.Frames(0.2f);
    }

    static bool Tipped(string text)
    {
        // Searches inactive tip items too, but counts only those marked in use. The text must
        // match exactly, so formatted tips need the same arguments the client used.
        foreach (UI_SysMsgTipItem item in UI_SysMsgTip.GetIns.GetComponentsInChildren<UI_SysMsgTipItem>(true))
        {
            if (item.mIsInUse && item.mTipStr == text)
            {
                return true;
            }
        }
        return false;
    }

    static string Str(int id)
    {
        return Table.StrDicManager.Instance.GetItem(id).Str;
    }

    /// <summary>The camera window: take the picture and keep it.</summary>
    static void TakePhoto()
    {
        Play.Until(() => UI_AndroidTakePhoto.IsBuild && Play.Clickable(UI_AndroidTakePhoto.GetIns.gameObject, "Button_pz"));
        GameObject camera = UI_AndroidTakePhoto.GetIns.gameObject;
        Play.Click(camera, "Button_pz");
        Play.Click(camera, "Button_queren");
    }

    /// <summary>The main screen's terminal button, the terminal's bag button, then the bag row of the item.</summary>
    static void OpenBagItem(string name, Table.EItemBagKind kind = Table.EItemBagKind.ALL)
    {
        Play.Click(UI_MainUI.GetIns.gameObject, "zhongduan_Button");
        Play.Until(() => UI_TerminalWindow.IsBuild && UI_TerminalWindow.GetIns.IsShow);
        Play.Click(UI_TerminalWindow.GetIns.gameObject, "fl_beibao");
        GameObject bag = Play.Find(UI_TerminalWindow.GetIns.gameObject, "beibao");
        // For a specific kind, opens the fl_xiaohao tab and then the title whose group kind
        // matches; First throws if no such title exists.
        if (kind != Table.EItemBagKind.ALL)
        {
            Play.Click(bag, "fl_xiaohao");
            bag.GetComponentsInChildren<UI_PackBagTitle>().First(t => t.mCurGroupKind == kind).GetComponent<Button>().onClick.Invoke();
        }
        UI_PackBagItem row = null;
        // row is assigned inside the wait's lambda, so it holds the matching row once the wait
        // ends.
        Play.Until(() => (row = bag.GetComponentsInChildren<UI_PackBagItem>().FirstOrDefault(r => Play.Text(r.gameObject, "nametext") == name)) != null);
        row.GetComponent<Button>().onClick.Invoke();
    }

    [Fact]
    public void CreateAFortressFromACoreInTheBag()
    {
        int id = 0;
        Player player = Enter((s, p) =>
        {
            FortressesAway(s, p);
            // Captures the id the server will give the next fortress, which is the one this test
            // creates.
            id = s.NextFortressId;
        });
        OpenBagItem("Fortress core");
        Play.Until(() => UI_ItemDetail.IsBuild && UI_ItemDetail.GetIns.IsShow);
        Play.Click(UI_ItemDetail.GetIns.gameObject, "sy_botton");
        Play.Until(() => UI_CreateStation.IsBuild && UI_CreateStation.GetIns.IsShow);
        GameObject create = UI_CreateStation.GetIns.gameObject;

        Play.Click(create, "jz_di");
        TakePhoto();
        Play.Until(() => !Play.Find(create, "tianjia").activeSelf);
        Play.Type(create, "name", "Tower");
        Play.Type(create, "neirong", "By the river");
        Play.Click(create, "sq_botton");

        // Waits for both effects: the new fortress's model on the map, and the core gone from the
        // client's bag.
        Play.Until(() => DATA_FortressInfo.GetIns.mFortressRoleList.Any(f => f.mEntityInfo.id == id && f.mModelRole != null)
            && DATA_PlayerInfo.GetIns.GetPackItemNumByTid(ServerState.FortressCoreItem, 0) == 0);
        Assert.False(UI_CreateStation.GetIns.IsShow);
        // The creation tip is Str(324) formatted with 1.
        Assert.True(Tipped(string.Format(Str(324), 1)));
        // Server state is read under its Lock.
        lock (GameServerHost.State.Lock)
        {
            Fortress made = GameServerHost.State.FindFortress(id);
            Assert.Equal("Tower", made.Name);
            Assert.Equal("By the river", made.Description);
            Assert.Equal(player.Camp, made.Camp);
            Assert.Equal(0, GameServerHost.State.Count(player, ServerState.FortressCoreItem));
        }
    }

    [Fact]
    public void ApplyForAStationReviewUploadsThePhotoAndSendsTheText()
    {
        Enter(FortressesAway);
        Play.Click(UI_MainUI.GetIns.gameObject, "sq_jz");
        Play.Until(() => UI_CheckStation.IsBuild && UI_CheckStation.GetIns.IsShow);
        GameObject review = UI_CheckStation.GetIns.gameObject;

        Play.Click(review, "by_botton");
        TakePhoto();
        Play.Until(() => !Play.Find(review, "tianjia").activeSelf);
        Play.Type(review, "name", "Tower");
        Play.Type(review, "neirong", "By the river");
        Play.Click(review, "sq_botton");

        // Str(363) is the tip that ends the review request.
        Play.Until(() => Tipped(Str(363)));
        Assert.False(UI_CheckStation.GetIns.IsShow);
        lock (GameServerHost.State.Lock)
        {
            string sent = Assert.Single(GameServerHost.State.StationReviews);
            Assert.Contains("Tower", sent);
            Assert.Contains("By the river", sent);
        }
        // The photo must be stored on the server under the key the client kept in
        // mUpLoadFortressKey.
        Assert.True(GameServerHost.HasPicture(DATA_PlayerInfo.GetIns.mUpLoadFortressKey));
    }

    [Fact]
    public void PickUpAFortressKeyOnTheMapAndInspectItInTheBag()
    {
        Enter(FortressesAway);
        SceneRole key = null;
        // Waits for a fortress key object on the map that has finished loading (mIsLoadObj equals
        // 1).
        Play.Until(() => (key = DATA_SceneData.GetIns.mSceneObjList.FirstOrDefault(r => r.mEntityInfo.type == EEntitiesType.FortressKey && r.mIsLoadObj == 1)) != null);
        // Taps 3 units above the key's position.
        Tap(key.transform.position + Vector3.up * 3f);
        Play.Until(() => UI_FortressKeyDetail.IsBuild && UI_FortressKeyDetail.GetIns.IsShow);
        GameObject detail = UI_FortressKeyDetail.GetIns.gameObject;
        Play.Until(() => Play.Text(detail, "name") == "Miracle fortress");

        Play.Click(detail, "Button_sq");
        // The picked-up key belongs to the seeded fortress 1, so the bag counts KeyItem for id 1.
        Play.Until(() => DATA_PlayerInfo.GetIns.GetPackItemNumByTid(ServerState.KeyItem, 1) == 1);
        Assert.False(UI_FortressKeyDetail.GetIns.IsShow);
        // Picking up the key removes it from the scene list.
        Assert.DoesNotContain(key, DATA_SceneData.GetIns.mSceneObjList);

        OpenBagItem("Miracle fortress", Table.EItemBagKind.Key);
        // Opening the key from the bag reuses the same detail window, now showing a count of 1.
        Play.Until(() => UI_FortressKeyDetail.GetIns.IsShow && Play.Text(detail, "shuliang") == "1");
        Assert.Equal("1", Play.Text(detail, "lv"));
        Assert.Equal("100", Play.Text(Play.Find(detail, "nr_Text01"), "Text01"));
        // From the bag, the extract button is clickable and the map pick-up button is hidden.
        Assert.True(Play.Clickable(detail, "dq_botton"));
        Assert.False(Play.Find(detail, "Button_sq").activeSelf);
    }

    [Fact]
    public void RechargeAFortressThroughItsKey()
    {
        Fortress tower = null;
        Player player = Enter((s, p) => tower = OwnFortressWithKeys(s, p, 1));
        OpenBagItem("Tower", Table.EItemBagKind.Key);
        Play.Until(() => UI_FortressKeyDetail.IsBuild && UI_FortressKeyDetail.GetIns.IsShow);
        GameObject detail = UI_FortressKeyDetail.GetIns.gameObject;
        Play.Until(() => Play.Text(Play.Find(detail, "nl_di03"), "Text01") == "100");

        Play.Click(detail, "cn_botton");
        // Charging raises the fortress's energy shown in nl_di03 from 100 to 112, after tip
        // Str(184).
        Play.Until(() => Tipped(Str(184)) && Play.Text(Play.Find(detail, "nl_di03"), "Text01") == "112");
        lock (GameServerHost.State.Lock)
        {
            Assert.Equal(112, tower.Energy);
            // After the charge, the client's electricEnergy must equal the server's value for the
            // player.
            Assert.Equal(player.Energy, DATA_PlayerInfo.GetIns.mTData.electricEnergy);
        }
    }

    [Fact]
    public void ExtractAFortressKeyThroughTheDivideWindow()
    {
        Fortress tower = null;
        Player player = Enter((s, p) => tower = OwnFortressWithKeys(s, p, 3));
        OpenBagItem("Tower", Table.EItemBagKind.Key);
        Play.Until(() => UI_FortressKeyDetail.IsBuild && UI_FortressKeyDetail.GetIns.IsShow);

        Play.Click(UI_FortressKeyDetail.GetIns.gameObject, "dq_botton");
        Play.Until(() => UI_DivideItem.IsBuild && UI_DivideItem.GetIns.IsShow);
        GameObject divide = UI_DivideItem.GetIns.gameObject;
        // The window starts at the key count of 3.
        Assert.Equal("x3", Play.Text(divide, "NumText"));
        Play.Click(divide, "AddBtn");
        Play.Click(divide, "DivideBtn");

        // With 3 keys, one AddBtn click and then DivideBtn leave 1 key in the bag, so 2 were
        // extracted. The tip is Str(342) formatted with 2 and "Crystal", and the server's crystal
        // count ends at 5.
        Play.Until(() => DATA_PlayerInfo.GetIns.GetPackItemNumByTid(ServerState.KeyItem, tower.Id) == 1);
        Assert.True(Tipped(string.Format(Str(342), 2, "Crystal")));
        Assert.False(UI_FortressKeyDetail.GetIns.IsShow);
        lock (GameServerHost.State.Lock)
        {
            Assert.Equal(1, GameServerHost.State.KeyCount(player, tower.Id));
            Assert.Equal(5, GameServerHost.State.Count(player, ServerState.CrystalItem));
        }
    }

    [Fact]
    public void LinkTwoFortressesWithAKeyMakesTheLineAndTheArea()
    {
        Fortress tower = null, gate = null, well = null;
        Player player = Enter((s, p) =>
        {
            // Marks the world as already seeded, so only the three fortresses below exist.
            s.WorldSeeded = true;
            // Tower sits about 11 m north, Gate about 89 m east of Tower and Well about 99 m away;
            // Tower–Well and Gate–Well are linked already. A new Tower–Gate link therefore closes
            // a triangle, which gives the single area asserted later.
            tower = AddFortress(s, p, "Tower", 0.0001, 0);
            gate = AddFortress(s, p, "Gate", 0.0001, 0.0008);
            well = AddFortress(s, p, "Well", 0.0008, 0.0004);
            s.Lines.Add(new Line { Start = tower.Id, End = well.Id, Camp = p.Camp });
            s.Lines.Add(new Line { Start = gate.Id, End = well.Id, Camp = p.Camp });
            // The one Gate key is what the link window offers, and the link uses it up.
            s.AddKey(p, gate, 1);
        });
        FortressRole role = null;
        // The player stands in the tower's range (Fortress row 1: 60 m), out of the others'.
        Play.Until(() => (role = DATA_FortressInfo.GetIns.mFortressRoleList.FirstOrDefault(r => r.mEntityInfo.id == tower.Id)) != null && role.mModelRole != null
            && DATA_FortressInfo.GetIns.mCurEnterFortressID == tower.Id);
        // The fortress's click box is the BoxCollider that has a ColliderTrigger; First throws if
        // there is none.
        BoxCollider box = role.mModelRole.GetComponentsInChildren<BoxCollider>(true).First(b => b.GetComponent<ColliderTrigger>() != null);
        Tap(box.transform.TransformPoint(box.center));
        Play.Until(() => UI_BStationNInfo.IsBuild && Play.Clickable(UI_BStationNInfo.GetIns.gameObject, "lj_botton"));

        Play.Click(UI_BStationNInfo.GetIns.gameObject, "lj_botton");
        Play.Until(() => UI_FortressConnect.IsBuild && UI_FortressConnect.GetIns.IsShow);
        GameObject connect = UI_FortressConnect.GetIns.gameObject;
        UI_FortressConnectKey key = connect.GetComponentInChildren<UI_FortressConnectKey>();
        Assert.Equal("Gate", Play.Text(key.gameObject, "name"));
        Assert.Equal("1", Play.Text(key.gameObject, "shuliang"));
        Play.Until(() => Play.Clickable(connect, "lj_botton"));
        Play.Click(connect, "lj_botton");

        // A link shows two tips, Str(168) formatted with 10 and Str(170) formatted with 20.
        Play.Until(() => Tipped(string.Format(Str(168), 10)) && Tipped(string.Format(Str(170), 20)));
        Assert.False(UI_FortressConnect.IsBuild && UI_FortressConnect.GetIns.IsShow);
        // The client names a line by MakeLineKey over its two fortress ids.
        string lineKey = DATA_SceneData.GetIns.MakeLineKey(tower.Id, gate.Id);
        Play.Until(() => DATA_SceneData.GetIns.mLinesList.Any(l => l.mLineDate.strKey == lineKey) && DATA_SceneData.GetIns.mAreasList.Count == 1);
        // The Gate key is consumed in the client's bag and on the server.
        Assert.Equal(0, DATA_PlayerInfo.GetIns.GetPackItemNumByTid(ServerState.KeyItem, gate.Id));
        lock (GameServerHost.State.Lock)
        {
            Assert.True(GameServerHost.State.HasLine(tower.Id, gate.Id));
            Assert.Single(GameServerHost.State.Areas);
            Assert.Equal(0, GameServerHost.State.KeyCount(player, gate.Id));
        }
    }

    [Fact]
    public void OtherPlayersMapChangesArriveAsPushes()
    {
        Player rival = null;
        Player player = Enter((s, p) =>
        {
            FortressesAway(s, p);
            rival = s.CreatePlayer("13900000002");
            rival.Name = "Rival";
            rival.Camp = 1;
            // The rival gets two fortress cores.
            s.AddItem(rival, ServerState.FortressCoreItem, 2);
        });
        List<stPublicChatInfo> feed = DATA_ChatContactInfo.GetIns.mBattleChatInfoList;
        int[] ids = new int[3];
        for (int i = 0; i < 3; i++)
        {
            // Command 10 creates fortress "R"+i at latitudes 0, 0.0003 and 0.0006 and longitude
            // 0.0006; the new id comes from fortressInfo.id in the reply.
            JsonObject made = Send(rival, 10, new JsonObject { ["bagItemId"] = ServerState.FortressCoreItem, ["fortressName"] = "R" + i, ["description"] = "", ["requestInfo"] = "", ["latitude"] = 0.0003 * i, ["longitude"] = 0.0006 });
            ids[i] = (int)made["fortressInfo"]["id"];
        }
        // The rival's camp 1 must show as CampGreen on this client.
        Play.Until(() => ids.All(id => MapFortress(id) != null && MapFortress(id).mEntityInfo.campType == ECampType.CampGreen));

        // Command 46 links a start and an end fortress. Three links R0–R1, R1–R2 and R2–R0 close a
        // triangle, which gives 3 lines, 1 area and 4 feed entries. The first entry names R0 and
        // R1.
        Send(rival, 46, new JsonObject { ["sFortressId"] = ids[0], ["eFortressId"] = ids[1] });
        Send(rival, 46, new JsonObject { ["sFortressId"] = ids[1], ["eFortressId"] = ids[2] });
        Send(rival, 46, new JsonObject { ["sFortressId"] = ids[2], ["eFortressId"] = ids[0] });
        Play.Until(() => DATA_SceneData.GetIns.mLinesList.Count == 3 && DATA_SceneData.GetIns.mAreasList.Count == 1 && feed.Count == 4);
        Assert.Contains("R0", feed[0].message);
        Assert.Contains("R1", feed[0].message);

        // Command 50 on fortress 1 turns it green, and command 100 with AddCoreItem raises ids[0]
        // to level 2; together they add the fifth feed entry.
        Send(rival, 50, new JsonObject { ["fortressId"] = 1 });
        Send(rival, 100, new JsonObject { ["fortressId"] = ids[0], ["buildId"] = ServerState.AddCoreItem });
        Play.Until(() => MapFortress(1).mEntityInfo.campType == ECampType.CampGreen && MapFortress(ids[0]).mStationLevel == 2 && feed.Count == 5);

        // What the server tells about a fortress copy battle elsewhere: the rival turned blue, a fortress
        // lost its links, another fell neutral, then the feed lines for the deleted line and area.
        GameServerHost.Push(player.Id, 1022, "{\"fortressIds\":[" + string.Join(",", ids) + "],\"camp\":2,\"playerId\":" + rival.Id + "}");
        Play.Until(() => ids.All(id => MapFortress(id).mEntityInfo.campType == ECampType.CampBlue) && DATA_SceneData.GetIns.mLinesList.All(l => l.mLineDate.campType == ECampType.CampBlue));
        // Push 1034 on ids[0] removes its two lines, which leaves 1 line and breaks the area.
        GameServerHost.Push(player.Id, 1034, "{\"fortressId\":" + ids[0] + "}");
        Play.Until(() => DATA_SceneData.GetIns.mLinesList.Count == 1 && DATA_SceneData.GetIns.mAreasList.Count == 0);
        // Push 1020 sets ids[1] to camp 3, shown as CampNone.
        GameServerHost.Push(player.Id, 1020, "{\"fortressId\":" + ids[1] + ",\"camp\":3,\"playerId\":" + rival.Id + "}");
        // Pushes 1030 and 1031 carry feed messages whose content is split by '|'. The final wait
        // needs no lines left, ids[1] neutral and two more feed entries, 7 in all.
        GameServerHost.Push(player.Id, 1030, "{\"msgTitle\":\"Hunter\",\"msgContent\":\"Hunter|R1|" + ids[1] + "|R2|" + ids[2] + "|Rival\",\"toPlayerCamp\":2,\"fromFortressId\":" + ids[1] + ",\"toFortressId\":" + ids[2] + "}");
        GameServerHost.Push(player.Id, 1031, "{\"msgTitle\":\"Hunter\",\"msgContent\":\"Hunter|R1|R2\",\"toPlayerCamp\":2,\"fromFortressId\":" + ids[1] + ",\"toFortressId\":" + ids[1] + "}");
        Play.Until(() => DATA_SceneData.GetIns.mLinesList.Count == 0 && MapFortress(ids[1]).mEntityInfo.campType == ECampType.CampNone && feed.Count == 7);
    }

    [Fact]
    public void UsingACoreTooNearAFortressShowsTheDistanceTip()
    {
        Enter();
        // Without a setup the server seeds its own world; the test waits until fortress 1 is on
        // the map before using the core.
        Play.Until(() => MapFortress(1) != null);
        OpenBagItem("Fortress core");
        Play.Until(() => UI_ItemDetail.IsBuild && UI_ItemDetail.GetIns.IsShow);

        // The seeded fixed fortress stands about 47 m away, nearer than FortressMinDis.
        Play.Click(UI_ItemDetail.GetIns.gameObject, "sy_botton");
        // Str(101) is formatted with the 50 m minimum distance.
        Play.Until(() => Tipped(string.Format(Str(101), 50)));
        Assert.False(UI_CreateStation.IsBuild && UI_CreateStation.GetIns.IsShow);
        // The core is not consumed and the creation window does not open.
        Assert.Equal(1, DATA_PlayerInfo.GetIns.GetPackItemNumByTid(ServerState.FortressCoreItem, 0));
    }
}
