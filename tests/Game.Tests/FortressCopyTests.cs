/*
 * Drives the game client against an in-process game server to test a fortress's copy, the
 * in-fortress view where buildings stand on a grid of cells. Each test seeds server state through
 * FortressTests.EnterAmong with one of the fortress builders here, enters the copy with EnterCopy,
 * then acts through taps, card drags and message boxes. Results are checked on both sides: the
 * client's DATA_StationCopyInfo and DATA_PlayerInfo, and the server's Fortress, Building and
 * Player objects, which are read under GameServerHost.State.Lock. Grid positions are given as
 * server indices (x, y) and turned into client indices and world points before any tap.
 */
using System.Linq;

using GameServer;
using Player = GameServer.Player;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs in the copy of a fortress: the player enters it from the fortress's info window and builds,
/// upgrades, repairs and fights among its buildings.
/// </summary>
public class FortressCopyTests
{
    /// <summary>The player's own fortress "Home" (level 2) about 11 m north, with a turret 15 m east of its centre.</summary>
    static Fortress OwnFortress(ServerState s, Player p)
    {
        // Taking NextFortressId++ gives each seeded fortress its own id; the tests later find the
        // fortress by that id on the map and in the copy.
        Fortress f = new Fortress
        {
            Id = s.NextFortressId++, Name = "Home", Lat = 0.0001, Camp = p.Camp, Level = 2, Energy = 100,
            Creator = p.Id, CreatorName = p.Name, CreatorCamp = p.Camp, Controller = p.Id, ControllerName = p.Name,
        };
        // This turret is the fortress's only building, so other tests can reach it as
        // f.Buildings[0] and find it in the copy at server index (3, 0).
        f.Buildings.Add(new Building { BuildId = 1, X = 3, Y = 0, Level = 1, Hp = 200, PlayerId = p.Id });
        s.Fortresses.Add(f);
        return f;
    }

    /// <summary>
    /// A fortress "Keep" of the other camp (1), energy 100, about 11 m north, held by "Rival", with a
    /// damaged turret 15 m east of its centre; the player carries two copy bombs in bar slot 4.
    /// </summary>
    static Fortress EnemyFortress(ServerState s, Player p)
    {
        // The rival is a second server player; he exists only so the fortress has a controller and
        // creator from camp 1 rather than the test player.
        Player rival = s.CreatePlayer("13900000003");
        rival.Name = "Rival";
        rival.Camp = 1;
        Fortress f = new Fortress
        {
            Id = s.NextFortressId++, Name = "Keep", Lat = 0.0001, Camp = 1, Energy = 100,
            Creator = rival.Id, CreatorName = rival.Name, CreatorCamp = 1, Controller = rival.Id, ControllerName = rival.Name,
        };
        // Hp 50 leaves the turret damaged, and it is the only building the first bomb in the
        // bombing test has to destroy.
        f.Buildings.Add(new Building { BuildId = 1, X = 3, Y = 0, Level = 1, Hp = 50, PlayerId = rival.Id });
        s.Fortresses.Add(f);
        // The bombs go into the player's bag and their id into bar slot 4; the copy's "tnt"
        // control is what uses them.
        s.AddItem(p, CopyBomb, 2);
        p.ArBar[4] = CopyBomb;
        return f;
    }

    /// <summary>
    /// Item table ids passed to AddItem, ArBar and the server's Count.
    /// </summary>
    const int CopyBomb = 1000011;
    const int MedKit = 1000005;

    /// <summary>The fortress's info window, its enter button, then yes in the box that asks.</summary>
    static GameObject EnterCopy(int id)
    {
        GameObject info = FortressTests.OpenInfo(id);
        // The enter button may not be clickable as soon as the info window opens, so the click
        // waits for it.
        Play.Until(() => Play.Clickable(info, "ck_botton"));
        Play.Click(info, "ck_botton");
        Play.Until(() => UI_MessageBox.IsBuild && UI_MessageBox.GetIns.IsShow);
        Assert.Equal(FortressTests.Str(217), Play.Text(UI_MessageBox.GetIns.gameObject, "wenzi"));
        // Confirming the box is what starts the copy; only then is UI_MainStationCopy built and
        // shown.
        Play.Click(UI_MessageBox.GetIns.gameObject, "queren_botton");
        Play.Until(() => UI_MainStationCopy.IsBuild && UI_MainStationCopy.GetIns.IsShow);
        return UI_MainStationCopy.GetIns.gameObject;
    }

    /// <summary>Where the cell of a server index shows in the copy.</summary>
    static Vector3 Cell(int x, int y)
    {
        // Server indices and client indices differ, so the point goes through ServerIndexToClient
        // first and then GetPosByCellIndex to become a position in the world.
        return DATA_StationCopyInfo.GetIns.GetPosByCellIndex(DATA_StationCopyInfo.GetIns.ServerIndexToClient(new Vector2(x, y)));
    }

    /// <summary>A finger pressing a building card, pulling it up out of the list and letting go over a world point.</summary>
    static void DragOnto(UI_BuildItem card, Vector3 world)
    {
        // The card's pointer handlers are called directly with a bare event, while the engine's
        // mouse carries the screen point the drop is aimed at.
        PointerEventData finger = new PointerEventData(null);
        card.OnPointerDown(finger);
        Vector3 screen = CameraCtrl.GetIns.mCamera3D.WorldToScreenPoint(world);
        // The mouse is pressed at the target before OnDrag, so the drag already sees the finger
        // over the cell it should land on.
        UnityEngine.Input.SetMouse(screen, true);
        // An upward delta of 300 is the pull that lifts the card out of the list instead of
        // scrolling it.
        finger.delta = new Vector2(0, 300);
        card.OnDrag(finger);
        Play.Frames(0.1f);
        // The release goes to both the mouse and the card, and the tenth of a second afterwards
        // lets the placement go out before the caller checks.
        UnityEngine.Input.SetMouse(screen, false);
        card.OnPointerUp(finger);
        Play.Frames(0.1f);
    }

    /// <summary>The copy's building standing at a server index, once it shows.</summary>
    static CopyBuildBase BuildingAt(int x, int y)
    {
        CopyBuildBase b = null;
        // The lambda stores its match in b on every poll; it waits until the model is active in
        // the hierarchy as well, because later taps need the model on screen.
        Play.Until(() => (b = DATA_StationCopyInfo.GetIns.mCopyBuildList.FirstOrDefault(c => c.mBuildInfo.indexpos == DATA_StationCopyInfo.GetIns.ServerIndexToClient(new Vector2(x, y))))
            != null && b.mBuildModObj.activeInHierarchy);
        return b;
    }

    static GameObject OpenBuildingDetail(CopyBuildBase b)
    {
        // The detail window opens from a tap on the building model's collider, not from a button.
        FortressTests.TapCollider(b.mBuildModObj);
        Play.Until(() => UI_BuildingDetail.IsBuild && UI_BuildingDetail.GetIns.IsShow);
        return UI_BuildingDetail.GetIns.gameObject;
    }

    static void ConfirmBox(int strId)
    {
        // The box may open a frame or more after the click that asks for it, so the text is
        // checked only once it shows.
        Play.Until(() => UI_MessageBox.IsBuild && UI_MessageBox.GetIns.IsShow);
        Assert.Equal(FortressTests.Str(strId), Play.Text(UI_MessageBox.GetIns.gameObject, "wenzi"));
        Play.Click(UI_MessageBox.GetIns.gameObject, "queren_botton");
    }

    [Fact]
    public void EnterTheCopyOfAnOwnFortressAmongItsBuildings()
    {
        Fortress f = null;
        // The setup lambda gets the server state and player; f is captured out of it so the test
        // can use the seeded fortress's id.
        FortressTests.EnterAmong((s, p) => f = OwnFortress(s, p));

        GameObject copy = EnterCopy(f.Id);
        Assert.True(Main.Ins.mIsInStationCopy);
        Assert.Equal(EStationCopyType.SelfFortress, DATA_StationCopyInfo.GetIns.mCurCopyType);
        Assert.True(Play.Clickable(copy, "Button_jianzao") && Play.Clickable(copy, "Button_weixiu"));
        Assert.False(Play.Find(copy, "Button_gongji").activeSelf);
        // The copy holds just the seeded turret, and the building bag offers two cards of id 7011,
        // which the placing test drags out.
        Play.Until(() => DATA_StationCopyInfo.GetIns.mCopyBuildList.Count == 1 && DATA_StationCopyInfo.GetIns.mBagBuildInfoList.Any(b => b.tbInfo.ID == 7011 && b.count == 2));
        Assert.Equal(1, DATA_StationCopyInfo.GetIns.mCopyBuildList[0].mBuildInfo.buildId);
    }

    [Fact]
    public void TheCopyOfAnAllysFortressLetsAGreenPlayerBuild()
    {
        Fortress f = null;
        FortressTests.EnterAmong((s, p) =>
        {
            f = FortressTests.AllyFortress(s, p);
            // The chained assignment puts the player, the fortress's controller, the fortress and
            // its creator all in camp 1, so the fortress is of his camp without being his own.
            p.Camp = s.FindById(f.Controller).Camp = f.Camp = f.CreatorCamp = 1;
        });

        GameObject copy = EnterCopy(f.Id);
        Assert.Equal(EStationCopyType.CampFortress, DATA_StationCopyInfo.GetIns.mCurCopyType);
        Assert.True(Play.Clickable(copy, "Button_jianzao"));
        Assert.False(Play.Find(copy, "Button_gongji").activeSelf || Play.Find(copy, "tnt").activeSelf);
    }

    [Fact]
    public void PlaceABuildingFromTheDefenceTabAndItsConstructionFinishes()
    {
        Fortress f = null;
        FortressTests.EnterAmong((s, p) => f = OwnFortress(s, p));
        GameObject copy = EnterCopy(f.Id);
        Play.Until(() => DATA_StationCopyInfo.GetIns.mBagBuildInfoList.Count > 0);

        Play.Click(copy, "Button_jianzao");
        UI_BuildItem card = null;
        Play.Until(() => (card = copy.GetComponentsInChildren<UI_BuildItem>(true).FirstOrDefault(c => c.mBagInfo.tbInfo != null && c.mBagInfo.tbInfo.ID == 7011)) != null && card.gameObject.activeSelf);
        // jj_Button and fy_Button switch the card list's tabs; card 7011 is hidden under the first
        // and shown under the defence tab.
        Play.Click(copy, "jj_Button");
        Assert.False(card.gameObject.activeSelf);
        Play.Click(copy, "fy_Button");
        Assert.True(card.gameObject.activeSelf);
        Assert.Equal("2", Play.Text(card.gameObject, "Text01"));

        DragOnto(card, Cell(0, 4));
        Building placed = null;
        Play.Until(() => DATA_StationCopyInfo.GetIns.mCopyBuildList.Count == 2);
        // Server objects are read under the state's lock because the server side changes them
        // while the client runs.
        lock (GameServerHost.State.Lock)
        {
            // Single also asserts exactly one building stands at (0, 4); Status 1 is the server's
            // mark for a building under construction.
            placed = f.Buildings.Single(b => b.X == 0 && b.Y == 4);
            Assert.Equal(1, placed.Status);
        }
        CopyBuildBase built = DATA_StationCopyInfo.GetIns.mCopyBuildList[1];
        Assert.Equal(ECopyBuildingState.Constructing, built.mCopyBuildState);

        // Construction is allowed up to 120 seconds; afterwards the server's Status must drop to 0
        // too.
        Play.Until(() => built.mCopyBuildState == ECopyBuildingState.Normal, 120);
        Play.Until(() => { lock (GameServerHost.State.Lock) { return placed.Status == 0; } });
    }

    [Fact]
    public void UpgradeSpeedUpAndDemolishABuildingFromItsDetail()
    {
        Fortress f = null;
        Player player = FortressTests.EnterAmong((s, p) => f = OwnFortress(s, p));
        EnterCopy(f.Id);
        CopyBuildBase turret = BuildingAt(3, 0);

        GameObject detail = OpenBuildingDetail(turret);
        Assert.Equal("Turret", Play.Text(detail, "name"));
        Assert.Equal("1级", Play.Text(detail, "lv"));
        Assert.Equal("升  级", Play.Text(Play.Find(detail, "Button_lv"), "Text"));
        Play.Click(detail, "Button_lv");
        // Upgrading raises the client's level to 2 at once and closes the detail window.
        Play.Until(() => turret.mBuildInfo.level == 2 && turret.mCopyBuildState == ECopyBuildingState.Upgrading);
        Assert.False(UI_BuildingDetail.GetIns.IsShow);
        // The checks read the client's own money and crystal count after the upgrade has been
        // charged.
        Assert.Equal(800, (int)DATA_PlayerInfo.GetIns.mData.attrib.money);
        Assert.Equal(1, DATA_PlayerInfo.GetIns.GetPackItemNumByTid(ServerState.CrystalItem, 0));

        detail = OpenBuildingDetail(turret);
        // While the upgrade runs, the same button offers a speed-up instead.
        Assert.Equal("加  速", Play.Text(Play.Find(detail, "Button_lv"), "Text"));
        Play.Click(detail, "Button_lv");
        GameObject speedUp = Play.Find(detail, "di_jiasu");
        Assert.True(speedUp.activeSelf);
        // Confirming the speed-up ends the upgrade now; the lower money afterwards shows it cost
        // gold, and server and client agree on the new sum.
        Play.Click(speedUp, "qr_botton");
        Play.Until(() => turret.mBuildInfo.buildStatus == 0 && turret.mCopyBuildState == ECopyBuildingState.Normal);
        lock (GameServerHost.State.Lock)
        {
            Assert.Equal(0, f.Buildings[0].Status);
            Assert.Equal(player.Money, (int)DATA_PlayerInfo.GetIns.mData.attrib.money);
            Assert.True(player.Money < 800);
        }

        detail = OpenBuildingDetail(turret);
        Play.Click(detail, "dq_botton");
        // Demolishing asks through a box with string 225; once confirmed, the building is gone
        // from the client's list and from the server's fortress.
        ConfirmBox(225);
        Play.Until(() => DATA_StationCopyInfo.GetIns.mCopyBuildList.Count == 0);
        lock (GameServerHost.State.Lock)
        {
            Assert.Empty(f.Buildings);
        }
    }

    [Fact]
    public void HealTheTerminalThenRepairADamagedBuilding()
    {
        Fortress f = null;
        Player player = FortressTests.EnterAmong((s, p) =>
        {
            f = OwnFortress(s, p);
            // The turret starts at 100 of the 200 hp that the repair restores, and the player at
            // energy 300.
            f.Buildings[0].Hp = 100;
            p.Energy = 300;
            s.AddItem(p, MedKit, 3);
            p.ArBar[5] = MedKit;
        });
        GameObject copy = EnterCopy(f.Id);
        CopyBuildBase turret = BuildingAt(3, 0);
        Assert.Equal("3", Play.Text(Play.Find(copy, "nl"), "Text"));

        // Tapping the slot inside "nl" uses one of the three med kits, so its count reads 2
        // afterwards.
        Play.Click(Play.Find(copy, "nl"), "ditu02");
        // One kit takes the player from the 300 set in setup to 400.
        Assert.Equal(400, DATA_PlayerInfo.GetIns.mCurHp);
        Assert.Equal("2", Play.Text(Play.Find(copy, "nl"), "Text"));
        // The server's kit count drops to 2 only after the client's request arrives, so it is
        // polled.
        Play.Until(() => { lock (GameServerHost.State.Lock) { return GameServerHost.State.Count(player, MedKit) == 2; } });

        // The repair button arms a mode in which the next tap on a building repairs it.
        Play.Click(copy, "Button_weixiu");
        FortressTests.TapCollider(turret.mBuildModObj);
        Play.Until(() => turret.mBuildInfo.hp == 200);
        lock (GameServerHost.State.Lock)
        {
            Assert.Equal(200, f.Buildings[0].Hp);
        }
        Assert.Equal(400, DATA_PlayerInfo.GetIns.mCurHp);
        // The energy bar fills 400 / 600 ≈ 0.667, checked to three places, so the repair did not
        // draw on the player's energy.
        Assert.Equal(400f / 600f, Play.Find(copy, "nl_tiao").GetComponent<Image>().fillAmount, 3);
    }

    [Fact]
    public void BombAnEnemyBuildingAndTheFortressThenTheWinPanelShowsTheReward()
    {
        Fortress f = null;
        FortressTests.EnterAmong((s, p) =>
        {
            // The Keep closes an area with two more fortresses of its camp 330 m off.
            f = EnemyFortress(s, p);
            // A and B get no creator or controller; they exist to close the triangle of lines and
            // the area with the Keep.
            Fortress a = new Fortress { Id = s.NextFortressId++, Name = "A", Lat = 0.003, Camp = 1, Energy = 100 };
            Fortress b = new Fortress { Id = s.NextFortressId++, Name = "B", Lat = 0.003, Lng = 0.003, Camp = 1, Energy = 100 };
            s.Fortresses.AddRange(new[] { a, b });
            // The three lines run Keep–A, A–B and B–Keep; when the Keep falls, only A–B survives,
            // which the map check counts as one line and no area.
            s.Lines.AddRange(new[] { new Line { Start = f.Id, End = a.Id, Camp = 1 }, new Line { Start = a.Id, End = b.Id, Camp = 1 }, new Line { Start = b.Id, End = f.Id, Camp = 1 } });
            s.Areas.Add(new Area { A = f.Id, B = a.Id, C = b.Id, Camp = 1 });
        });
        GameObject copy = EnterCopy(f.Id);
        Assert.Equal(EStationCopyType.EnemyFortress, DATA_StationCopyInfo.GetIns.mCurCopyType);
        CopyBuildBase turret = BuildingAt(3, 0);
        GameObject bomb = Play.Find(copy, "tnt");

        // The first bomb lands on the turret's cell and earns a reward of 50 crystals.
        Play.Click(bomb, "ditu02");
        FortressTests.Tap(Cell(3, 0));
        Play.Until(() => DATA_StationCopyInfo.GetIns.mRewardList.Any(r => r.tbId == ServerState.CrystalItem && r.num == 50));
        Assert.DoesNotContain(turret, DATA_StationCopyInfo.GetIns.mCopyBuildList);
        lock (GameServerHost.State.Lock)
        {
            Assert.Empty(f.Buildings);
        }

        // The bomb control is unusable for a while after each use, so the second bomb waits up to
        // 30 seconds for it.
        Play.Until(() => Play.Clickable(bomb, "ditu02"), 30);
        Play.Click(bomb, "ditu02");
        // The second bomb aims at cell (0, 0), and the win follows.
        FortressTests.Tap(Cell(0, 0));
        Play.Until(() => DATA_StationCopyInfo.GetIns.mIsBattleWin);
        GameObject win = Play.Find(copy, "fb_sl");
        Play.Until(() => win.activeSelf, 30);
        // The win panel fills its first reward slot and leaves the second empty.
        Assert.True(Play.Find(Play.Find(win, "gezi01"), "icon").activeSelf);
        Assert.False(Play.Find(Play.Find(win, "gezi02"), "icon").activeSelf);
        // At energy 0 the Keep falls neutral and its two lines and the area break.
        Play.Until(() => FortressTests.Tipped(string.Format(FortressTests.Str(167), 10))
            && FortressTests.Tipped(string.Format(FortressTests.Str(169), 20)) && FortressTests.Tipped(string.Format(FortressTests.Str(171), 20)));

        Play.Click(win, "close_Button");
        Play.Until(() => !Main.Ins.mIsInStationCopy && !UI_MainStationCopy.GetIns.IsShow && UI_MainUI.GetIns.IsShow);
        // Back on the map, the Keep shows as CampNone, and only the A–B line remains with no area.
        Play.Until(() => DATA_FortressInfo.GetIns.mFortressRoleList.Any(r => r.mEntityInfo.id == f.Id && r.mEntityInfo.campType == ECampType.CampNone)
            && DATA_SceneData.GetIns.mLinesList.Count == 1 && DATA_SceneData.GetIns.mAreasList.Count == 0);
    }

    [Fact]
    public void ARivalTakingTheOwnFortressToZeroEnergyTurnsItNeutralOnTheMap()
    {
        Fortress f = null;
        Player rival = null;
        FortressTests.EnterAmong((s, p) =>
        {
            f = OwnFortress(s, p);
            rival = s.CreatePlayer("13900000003");
            rival.Camp = 1;
        });
        FortressRole role = null;
        // The own fortress must first show in the player's camp, CampBlue, so the later switch to
        // CampNone is a real change seen by the client.
        Play.Until(() => (role = DATA_FortressInfo.GetIns.mFortressRoleList.FirstOrDefault(r => r.mEntityInfo.id == f.Id)) != null && role.mEntityInfo.campType == ECampType.CampBlue);

        // The rival's phone settles his battle in the fortress's copy.
        System.Net.Http.HttpRequestMessage settle = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, "http://127.0.0.1:" + GameServerHost.DefaultPort + "/g/65");
        // The rival's token in X-Token makes the server treat the request as his, not the test
        // player's.
        settle.Headers.Add("X-Token", rival.Token);
        // fortressEnergy 0 in the body is what takes the fortress to zero energy; the lists of
        // buildings and attacks are empty.
        settle.Content = new System.Net.Http.StringContent("{\"fortressId\":" + f.Id + ",\"fortressEnergy\":0,\"settlementStatusCode\":1,\"buildInfos\":[],\"attackOperations\":[]}");
        // The request is sent synchronously, so the server has handled it before the test polls
        // the map.
        new System.Net.Http.HttpClient().Send(settle);
        Play.Until(() => role.mEntityInfo.campType == ECampType.CampNone);
    }

    [Fact]
    public void LeaveTheOwnCopyWithoutABattleBackToTheMap()
    {
        Fortress f = null;
        FortressTests.EnterAmong((s, p) => f = OwnFortress(s, p));
        GameObject copy = EnterCopy(f.Id);
        // While the player is inside, the map shows no open copy marker for this fortress.
        Assert.DoesNotContain(DATA_StationCopyInfo.GetIns.mStationCopyRoleList, c => c.mCopyRoleID == f.Id && !c.mIsCopyClosing);

        Play.Click(copy, "Button_fanhui");
        // Leaving asks through a box with the abandon string, which has to be confirmed.
        ConfirmBox((int)EStringTable.E_String_Fortress_Base_Abandon);
        Play.Until(() => !Main.Ins.mIsInStationCopy && !UI_MainStationCopy.GetIns.IsShow);
        Assert.True(UI_MainUI.GetIns.IsShow);
        // After leaving, the fortress's copy marker appears on the map again and is not closing.
        Play.Until(() => DATA_StationCopyInfo.GetIns.mStationCopyRoleList.Any(c => c.mCopyRoleID == f.Id && !c.mIsCopyClosing));
    }

    [Fact]
    public void UpgradingWithoutTheMaterialsShowsTheTip()
    {
        Fortress f = null;
        // Removing three crystals leaves too few for the turret's upgrade.
        FortressTests.EnterAmong((s, p) => { f = OwnFortress(s, p); s.TakeItem(p, ServerState.CrystalItem, 3); });
        EnterCopy(f.Id);
        CopyBuildBase turret = BuildingAt(3, 0);

        GameObject detail = OpenBuildingDetail(turret);
        Play.Click(detail, "Button_lv");
        // The missing materials show as tip 137 and no upgrade starts.
        Assert.True(FortressTests.Tipped(FortressTests.Str(137)));
        // A frame passes so that any reply would have arrived before the level is checked on both
        // sides.
        Play.Frames(1);
        Assert.Equal(1, turret.mBuildInfo.level);
        lock (GameServerHost.State.Lock)
        {
            Assert.Equal(1, f.Buildings[0].Level);
        }
    }
}
