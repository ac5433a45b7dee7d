/*
 * Tests the fortress windows of the client against the in-process server. EnterAmong marks the
 * world seeded, so only what the setup callback adds exists, and AllyFortress makes a camp-2
 * fortress held by another player about 11 m north. Role waits until the fortress's model is shown
 * and the client reports the player inside it; OpenInfo then taps its click box and returns the
 * info window. Tests read window text by object name and check server fields under
 * GameServerHost.State.Lock.
 */
using System;
using System.Linq;

using GameServer;
using Player = GameServer.Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs at fortresses on the map: the player stands in range of a fortress the server placed beside
/// him, taps it and uses the info window's buttons.
/// </summary>
public class FortressTests
{
    public static string Str(int id)
    {
        return Table.StrDicManager.Instance.GetItem(id).Str;
    }

    public static bool Tipped(string text)
    {
        return UI_SysMsgTip.GetIns.GetComponentsInChildren<UI_SysMsgTipItem>(true).Any(t => t.mIsInUse && t.mTipStr == text);
    }

    /// <summary>
    /// A returning player who has seen the epic story enters as in Play.EnterGame, standing at 0, 0
    /// in a world of only what world puts there (instead of the world the server seeds).
    /// </summary>
    public static Player EnterAmong(Action<ServerState, Player> world)
    {
        return Play.EnterGame(setup: player =>
        {
            // Set before world runs, so the server adds none of its own fortresses; world is
            // called with no null check.
            GameServerHost.State.WorldSeeded = true;
            world(GameServerHost.State, player);
            PlayerPrefs.SetString("ShowEpicOnce", "Y");
        });
    }

    /// <summary>A fortress of camp 2 (the player's) held by another player, about 11 m north.</summary>
    public static Fortress AllyFortress(ServerState s, Player p)
    {
        // The ally shares the player's camp 2, so the camp-only buttons of the info window apply
        // to his fortress.
        Player ally = s.CreatePlayer("13900000002");
        ally.Name = "Ally";
        ally.Camp = 2;
        Fortress f = new Fortress
        {
            Id = s.NextFortressId++, Name = "Tower", Description = "A tower", Lat = 0.0001, Camp = 2, Energy = 100,
            Creator = ally.Id, CreatorName = ally.Name, CreatorCamp = 2, Controller = ally.Id, ControllerName = ally.Name,
        };
        s.Fortresses.Add(f);
        return f;
    }

    /// <summary>The map role of a fortress, once its model is shown.</summary>
    public static FortressRole Role(int id)
    {
        FortressRole role = null;
        // Also waits for mCurEnterFortressID to equal id, so this suits only fortresses within
        // range; the out-of-reach test waits on the model alone.
        Play.Until(() => (role = DATA_FortressInfo.GetIns.mFortressRoleList.FirstOrDefault(r => r.mEntityInfo.id == id)) != null && role.mModelRole != null
            && DATA_FortressInfo.GetIns.mCurEnterFortressID == id);
        return role;
    }

    /// <summary>A finger tapping the screen where a thing of the scene shows.</summary>
    public static void Tap(Vector3 world)
    {
        Play.Until(() => !PCanvasMgr.GetIns.CheckGuiRaycastObjects());
        Vector3 screen = CameraCtrl.GetIns.mCamera3D.WorldToScreenPoint(world);
        UnityEngine.Input.SetMouse(screen, true);
        // The press is held for Play.Frames(0.05f) before release.
        Play.Frames(0.05f);
        UnityEngine.Input.SetMouse(screen, false);
        Play.Frames(0.05f);
    }

    /// <summary>A tap on the thing whose click box (a collider with a ColliderTrigger) is under model.</summary>
    public static void TapCollider(GameObject model)
    {
        // First throws if the model has no BoxCollider with a ColliderTrigger.
        BoxCollider box = model.GetComponentsInChildren<BoxCollider>(true).First(b => b.GetComponent<ColliderTrigger>() != null);
        Tap(box.transform.TransformPoint(box.center));
    }

    /// <summary>The main screen's terminal button, the terminal's bag button, the bag's key title, then the key's row.</summary>
    static void OpenKey(string fortressName)
    {
        Play.Click(UI_MainUI.GetIns.gameObject, "zhongduan_Button");
        Play.Until(() => UI_TerminalWindow.IsBuild && UI_TerminalWindow.GetIns.IsShow);
        Play.Click(UI_TerminalWindow.GetIns.gameObject, "fl_beibao");
        GameObject bag = Play.Find(UI_TerminalWindow.GetIns.gameObject, "beibao");
        UI_PackBagTitle keys = null;
        // Waits for the Key title to appear before clicking it, then for the row named after the
        // fortress.
        Play.Until(() => (keys = bag.GetComponentsInChildren<UI_PackBagTitle>().FirstOrDefault(t => t.mCurGroupKind == Table.EItemBagKind.Key)) != null);
        keys.GetComponent<Button>().onClick.Invoke();
        UI_PackBagItem row = null;
        Play.Until(() => (row = bag.GetComponentsInChildren<UI_PackBagItem>().FirstOrDefault(r => Play.Text(r.gameObject, "nametext") == fortressName)) != null);
        row.GetComponent<Button>().onClick.Invoke();
    }

    /// <summary>Waits until the player stands in the fortress's range, taps it and gets its info window.</summary>
    public static GameObject OpenInfo(int id)
    {
        // Role first waits for the player to be inside the fortress's range, then the tap opens
        // the window.
        TapCollider(Role(id).mModelRole.gameObject);
        Play.Until(() => UI_BStationNInfo.IsBuild && UI_BStationNInfo.GetIns.IsShow);
        return UI_BStationNInfo.GetIns.gameObject;
    }

    [Fact]
    public void TapAFortressShowsItsInfoOutputAndAttributes()
    {
        Fortress f = null;
        EnterAmong((s, p) =>
        {
            f = AllyFortress(s, p);
            // Far lies about 1.1 km north and gives the player a key of another camp fortress; the
            // wait below also expects the link button to be clickable.
            Fortress far = new Fortress { Id = s.NextFortressId++, Name = "Far", Lat = 0.01, Camp = 2 };
            s.Fortresses.Add(far);
            s.AddKey(p, far, 1);
        });

        GameObject info = OpenInfo(f.Id);
        Play.Until(() => Play.Text(info, "name") == "Tower" && Play.Text(Play.Find(info, "nr_Text02"), "Text01") == "5个" && Play.Clickable(info, "lj_botton"));
        Assert.Equal("1", Play.Text(info, "lv"));
        Assert.Equal("Ally", Play.Text(info, "name01"));
        Assert.Equal("A tower", Play.Text(info, "neirong"));
        GameObject output = Play.Find(info, "nr_Text02");
        Assert.Equal("每600分钟产出5个", Play.Text(output, "Text03"));
        Assert.Equal("Crystal", Play.Text(output, "Text05"));

        // Switching tabs shows the nr_Text01 attributes and hides the output panel.
        Play.Click(info, "fl_jz");
        GameObject detail = Play.Find(info, "nr_Text01");
        Assert.True(detail.activeSelf && !output.activeSelf);
        // The attributes panel shows 30 and 15, and the energy shows 100 of 1500.
        Assert.Equal("30", Play.Text(detail, "Text01"));
        Assert.Equal("15", Play.Text(detail, "Text02"));
        Assert.Equal("100", Play.Text(Play.Find(info, "nl_di03"), "Text01"));
        Assert.Equal("1500", Play.Text(Play.Find(info, "nl_di03"), "Text03"));
    }

    [Fact]
    public void AKeyInTheBagOpensTheReadOnlyDetailOfItsFortress()
    {
        Fortress f = null;
        EnterAmong((s, p) =>
        {
            f = AllyFortress(s, p);
            // At latitude 0.01 (about 1.1 km) the fortress is out of range, so its detail can only
            // open from the key.
            f.Lat = 0.01;
            s.AddKey(p, f, 2);
        });
        OpenKey("Tower");
        Play.Until(() => UI_FortressKeyDetail.IsBuild && UI_FortressKeyDetail.GetIns.IsShow);

        Play.Click(UI_FortressKeyDetail.GetIns.gameObject, "Button_xq");
        Play.Until(() => UI_BStationDetail.IsBuild && UI_BStationDetail.GetIns.IsShow);
        GameObject detail = UI_BStationDetail.GetIns.gameObject;
        Play.Until(() => Play.Text(detail, "name") == "Tower" && Play.Text(Play.Find(detail, "nr_Text02"), "Text01") == "5个"
            && Play.Text(Play.Find(detail, "nr_Text01"), "Text01") == "30");
        Assert.Equal("1", Play.Text(detail, "lv"));
        Assert.Equal("Ally", Play.Text(detail, "name01"));
        // shuliang shows the 2 keys in the bag.
        Assert.Equal("2", Play.Text(detail, "shuliang"));
        Assert.Equal("100", Play.Text(Play.Find(detail, "nl_di03"), "Text01"));
    }

    [Fact]
    public void ChargeAFortressOfTheCamp()
    {
        Fortress f = null;
        Player player = EnterAmong((s, p) => f = AllyFortress(s, p));
        GameObject info = OpenInfo(f.Id);
        Play.Until(() => Play.Clickable(info, "wx_botton"));

        Play.Click(info, "wx_botton");
        Play.Until(() => Tipped(Str(184)));
        Assert.False(UI_BStationNInfo.GetIns.IsShow);
        lock (GameServerHost.State.Lock)
        {
            // Charging raises the fortress from 100 to 112 energy, and the main screen's ar_nl
            // shows 588.
            Assert.Equal(112, f.Energy);
            Assert.Equal("588", Play.Text(Play.Find(UI_MainUI.GetIns.gameObject, "ar_nl"), "Text01"));
        }
    }

    [Fact]
    public void ChargingWithTooLittleEnergyShowsTheTipAndSendsNothing()
    {
        Fortress f = null;
        // With the player's energy at 5 the charge is refused.
        EnterAmong((s, p) => { f = AllyFortress(s, p); p.Energy = 5; });
        GameObject info = OpenInfo(f.Id);
        Play.Until(() => Play.Clickable(info, "wx_botton"));

        Play.Click(info, "wx_botton");
        // The tip Str(105) is checked right after the click, with no wait.
        Assert.True(Tipped(Str(105)));
        // One frame lets any request reach the server; the fortress energy must still be 100.
        Play.Frames(1);
        lock (GameServerHost.State.Lock)
        {
            Assert.Equal(100, f.Energy);
        }
    }

    [Fact]
    public void InstallACoreAndTheFortressLevelGrows()
    {
        Fortress f = null;
        EnterAmong((s, p) => f = AllyFortress(s, p));
        GameObject info = OpenInfo(f.Id);
        Play.Until(() => Play.Clickable(info, "lv_botton"));

        Play.Click(info, "lv_botton");
        GameObject core = Play.Find(info, "hexin");
        Play.Until(() => core.activeSelf);
        // The core section offers one Soil foundation.
        Assert.Equal("Soil foundation", Play.Text(core, "Text_name"));
        Assert.Equal("1", Play.Text(core, "Text_shuliang"));
        Play.Click(core, "sy_botton");
        // The level-up tip is Str(180) formatted with 2, waited for with a limit of 30.
        Play.Until(() => Tipped(string.Format(Str(180), 2)), 30);
        Assert.Equal(0, DATA_PlayerInfo.GetIns.GetPackItemNumByTid(ServerState.AddCoreItem, 0));

        // The window is opened again to read the new level.
        info = OpenInfo(f.Id);
        Play.Until(() => Play.Text(info, "lv") == "2");
        lock (GameServerHost.State.Lock)
        {
            Assert.Equal(2, f.Level);
        }
    }

    [Fact]
    public void CollectResourcesThenTheCooldownTips()
    {
        Fortress f = null;
        EnterAmong((s, p) => f = AllyFortress(s, p));
        GameObject info = OpenInfo(f.Id);
        Play.Until(() => Play.Clickable(info, "sj_botton"));

        Play.Click(info, "sj_botton");
        // The collect tip is Str(244) formatted with 100. The player then holds 1 key of this
        // fortress and 8 crystals.
        Play.Until(() => Tipped(string.Format(Str(244), 100)), 30);
        Play.Until(() => DATA_PlayerInfo.GetIns.GetPackItemNumByTid(ServerState.KeyItem, f.Id) == 1
            && DATA_PlayerInfo.GetIns.GetPackItemNumByTid(ServerState.CrystalItem, 0) == 8);

        info = OpenInfo(f.Id);
        // After collecting, the output shown is zero, and a second collect is refused.
        Play.Until(() => Play.Clickable(info, "sj_botton") && Play.Text(Play.Find(info, "nr_Text02"), "Text01") == "0个");
        Play.Click(info, "sj_botton");
        Play.Until(() => Tipped(Str(141)));
        // Str(226) holds a placeholder, so the tip is matched only on the text before its first
        // '{'.
        Assert.Contains(UI_SysMsgTip.GetIns.GetComponentsInChildren<UI_SysMsgTipItem>(true), t => t.mIsInUse && t.mTipStr.StartsWith(Str(226).Split('{')[0]));
    }

    [Fact]
    public void TheStorageCapShowsTheBonusOfTheFinishedBuildings()
    {
        Fortress f = null;
        EnterAmong((s, p) =>
        {
            f = AllyFortress(s, p);
            // Two buildings are added, and only the second has Status 1. The cap then shows 50
            // plus a bonus of 100; once the list is cleared, 50 alone.
            f.Buildings.Add(new Building { BuildId = 1, X = 3, Y = 0, Level = 1, Hp = 200, PlayerId = f.Controller });
            f.Buildings.Add(new Building { BuildId = 10, X = 0, Y = 4, Level = 1, Hp = 200, PlayerId = f.Controller, Status = 1 });
        });
        GameObject info = OpenInfo(f.Id);
        Play.Until(() => Play.Text(Play.Find(info, "nr_Text02"), "Text02") == "50(+100)个");

        Play.Click(info, "close_Button");
        lock (GameServerHost.State.Lock)
        {
            // Cleared under the Lock, and the window is closed and opened again to read the new
            // cap.
            f.Buildings.Clear();
        }
        info = OpenInfo(f.Id);
        Play.Until(() => Play.Text(Play.Find(info, "nr_Text02"), "Text02") == "50个");
    }

    [Fact]
    public void WalkingIntoANeutralFortressOccupiesItForTheCamp()
    {
        Fortress f = null;
        EnterAmong((s, p) =>
        {
            // Camp 3 is neutral, and the fortress stands about 11 m north, inside its range.
            f = new Fortress { Id = s.NextFortressId++, Name = "Ruin", Lat = 0.0001, Camp = 3 };
            s.Fortresses.Add(f);
        });

        FortressRole role = Role(f.Id);
        // Waits until mFCtrlOccupy is set on the client, then for tip Str(237) formatted with 10,
        // with a limit of 30.
        Play.Until(() => DATA_FortressInfo.GetIns.mFCtrlOccupy != null);
        Play.Until(() => Tipped(string.Format(Str(237), 10)), 30);
        // After occupation the fortress model is named FortressBlue and the camp is CampBlue; the
        // player gets a key of it, and the server records camp 2.
        Play.Until(() => role.mModelRole != null && role.mModelRole.name == "FortressBlue");
        Assert.Equal(ECampType.CampBlue, role.mEntityInfo.campType);
        Play.Until(() => DATA_PlayerInfo.GetIns.GetPackItemNumByTid(ServerState.KeyItem, f.Id) == 1);
        lock (GameServerHost.State.Lock)
        {
            Assert.Equal(2, f.Camp);
        }
    }

    [Fact]
    public void TappingANeutralFortressOutOfReachOpensItsInfo()
    {
        Fortress f = null;
        EnterAmong((s, p) =>
        {
            // At latitude 0.0006, about 67 m, the fortress is out of reach, so walking in never
            // occupies it; the wait below checks only for the model.
            f = new Fortress { Id = s.NextFortressId++, Name = "Ruin", Lat = 0.0006, Camp = 3 };
            s.Fortresses.Add(f);
        });
        FortressRole role = null;
        Play.Until(() => (role = DATA_FortressInfo.GetIns.mFortressRoleList.FirstOrDefault(r => r.mEntityInfo.id == f.Id)) != null && role.mModelRole != null);

        TapCollider(role.mModelRole.gameObject);
        Play.Until(() => UI_BStationNInfo.IsBuild && UI_BStationNInfo.GetIns.IsShow);
        Play.Until(() => Play.Text(UI_BStationNInfo.GetIns.gameObject, "name") == "Ruin");
        Assert.Equal(ECampType.CampNone, role.mEntityInfo.campType);
    }

    [Fact]
    public void TheCopyOfACampFortressShowsOnTheMapAndItsBuildingsOpenTheirDetail()
    {
        Fortress f = null;
        EnterAmong((s, p) =>
        {
            f = AllyFortress(s, p);
            // A single building with Hp 150, which the detail shows as 150 of 200.
            f.Buildings.Add(new Building { BuildId = 1, X = 3, Y = 0, Level = 1, Hp = 150, PlayerId = f.Controller });
        });

        StationCopyRole copy = null;
        // Waits for the copy role of this fortress and for exactly one clickable building under
        // its root.
        Play.Until(() => (copy = DATA_StationCopyInfo.GetIns.mStationCopyRoleList.FirstOrDefault(c => c.mCopyRoleID == f.Id)) != null
            && copy.mBuildObjRoot.GetComponentsInChildren<ColliderTrigger>().Length == 1);
        Assert.Equal(EStationCopyType.CampFortress, copy.mCopyRoleType);
        TapCollider(copy.mBuildObjRoot);
        Play.Until(() => UI_BuildingDetailOnMap.IsBuild && UI_BuildingDetailOnMap.GetIns.IsShow);
        GameObject detail = UI_BuildingDetailOnMap.GetIns.gameObject;
        Assert.Equal("Turret", Play.Text(detail, "name"));
        Assert.Equal("1级", Play.Text(detail, "lv"));
        Assert.Equal("150", Play.Text(detail, "Text01"));
        Assert.Equal("200", Play.Text(detail, "Text03"));
        Assert.Equal("强化基站", Play.Text(detail, "Text"));
    }
}
