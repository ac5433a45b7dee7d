/*
 * Runs the game's AR battle end to end through its own UI, with input simulated and a game server
 * running in the same process. Each test enters the game with a player that may first be set up on
 * the server. It then opens an NPC copy's window by tapping the copy's marker on the map, and may
 * start the battle from there. The helpers build on one another: OpenCopyInfo gives the window
 * that StartBattle clicks, and Steer is called inside Play.Until loops so that it presses keys
 * each frame. Input is set first, then frames are advanced with Play.Frames or Play.Until, and
 * only after that is the game's state read. The server's Player objects are read under
 * GameServerHost.State.Lock once the game has run.
 */
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

public class ARBattleTests
{
    /// <summary>
    /// A returning player set up on the server by setup first, entering the main screen as
    /// Play.EnterGame does.
    /// </summary>
    static Player EnterWith(System.Action<Player> setup)
    {
        // setup is passed by name, so the account string is the only positional argument; the
        // Player that is returned is the server object the tests later change and check.
        return Play.EnterGame("13900000011", setup: setup);
    }

    /// <summary>The AR bar holding the given equipment, two of each in the bag.</summary>
    static void Equip(Player player, params int[] bar)
    {
        // Slot i of the AR bar gets bar[i], and a 0 leaves the slot empty and adds nothing. For
        // example, Equip(p, 1000002, 0, 0, 1000004) fills slots 0 and 3 and leaves slots 1 and 2
        // at 0.
        for (int i = 0; i < bar.Length; i++)
        {
            // An item that is already in the bag keeps its own count, so a stack added before
            // Equip is not raised to two.
            if (bar[i] > 0 && !player.Bag.Any(b => b.TbId == bar[i]))
            {
                // Each new bag entry takes the server's next index and moves it on, so every entry
                // gets a distinct index.
                player.Bag.Add(new BagItem { TbId = bar[i], Num = 2, Index = GameServerHost.State.NextIndex++ });
            }
            player.ArBar[i] = bar[i];
        }
    }

    /// <summary>
    /// A finger tapping the map where the marker named name shows at world, on a spot of it that
    /// nothing else on the map covers.
    /// </summary>
    static void Tap(Vector3 world, string name)
    {
        Vector3 screen;
        // Only a hit whose parent is named name counts, so the screen point chosen lies on that
        // marker and not on anything else the map shows there.
        Play.SpotOf(world, hit => hit.transform.parent != null && hit.transform.parent.name == name, out screen);
        // The press is held over several frames before release, and the wait afterwards gives the
        // game time to react before the caller checks the result.
        Input.SetMouse(screen, true);
        Play.Frames(0.15f);
        Input.SetMouse(screen, false);
        Play.Frames(0.2f);
    }

    /// <summary>
    /// Closes the first-time epic window (on the first visit) and, once nothing covers the map, taps
    /// the NPC copy the around-info placed (turning the map north with the compass first when the
    /// copy is not on screen); the copy's window opens.
    /// </summary>
    static GameObject OpenCopyInfo(bool first = true)
    {
        if (first)
        {
            CloseEpic();
        }
        // The tap below must reach the 3D map, so this waits until no GUI raycast target is still
        // in the way.
        Play.Until(() => !PCanvasMgr.GetIns.CheckGuiRaycastObjects());
        SceneRole copy = null;
        // copy is assigned inside the condition, so it holds the first loaded Copy object
        // (mIsLoadObj == 1) as soon as one exists.
        Play.Until(() => (copy = DATA_SceneData.GetIns.mSceneObjList.FirstOrDefault(r => r.mEntityInfo.type == EEntitiesType.Copy && r.mIsLoadObj == 1)) != null);
        // The tap aims 3 units above the copy's origin, which is where its marker sits.
        Vector3 mark = copy.transform.position + Vector3.up * 3f;
        Vector3 screen = CameraCtrl.GetIns.mCamera3D.WorldToScreenPoint(mark);
        // A z of 0 or less means the point is behind the camera; a point outside the screen
        // rectangle is also treated as off screen.
        if (screen.z <= 0 || screen.x < 0 || screen.x > Screen.width || screen.y < 0 || screen.y > Screen.height)
        {
            // di02 is the compass button, and the half second allows the map's turn before the
            // point is tapped.
            Play.Click(UI_MainUI.GetIns.gameObject, "di02");
            Play.Frames(0.5f);
        }
        Tap(mark, "Copy");
        Play.Until(() => UI_ARCopyInfo.IsBuild && UI_ARCopyInfo.GetIns.IsShow, 5);
        return UI_ARCopyInfo.GetIns.gameObject;
    }

    static GameObject StartBattle(bool first = true)
    {
        Play.Click(OpenCopyInfo(first), "tz_botton");
        // The battle counts as started only once the AR screen shows, the controller has finished
        // entering and at least one enemy has loaded, so callers can read the monsters right away.
        Play.Until(() => UI_MainAR.GetIns.IsShow && ARCopyCtrl.GetIns.mIsEnterDone && DATA_ARCopyinfo.GetIns.mEnemyLoadedlist.Count > 0);
        return UI_MainAR.GetIns.gameObject;
    }

    /// <summary>
    /// A desktop player turning the view with the keys (Q/E turn, Z/X tilt) towards the nearest
    /// living monster; called once a frame.
    /// </summary>
    static void Steer(bool turn = true)
    {
        // The target is the living monster with the smallest mPosOffset magnitude, with null
        // entries skipped. With no such monster, to is the current forward direction, so yaw and
        // pitch are 0 and all four keys are released.
        MonsterBase target = DATA_ARCopyinfo.GetIns.mEnemyRoleClientList.Where(m => m != null && !m.mIsDeath)
            .OrderBy(m => m.mPosOffset.magnitude).FirstOrDefault();
        Transform view = CameraCtrl.GetIns.mCamera3DRoot.transform;
        Vector3 to = target == null ? view.forward : target.transform.position - view.position;
        // yaw is the signed shortest angle from the view's heading to the target's bearing. For
        // example, a heading of 350 and a bearing of 10 give +20, which presses E.
        float yaw = Mathf.DeltaAngle(view.eulerAngles.y, Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg);
        // In Unity a positive x angle looks down, hence the minus sign. A target 45° above a level
        // view gives a pitch of -45, which presses Z.
        float pitch = Mathf.DeltaAngle(view.eulerAngles.x, -Mathf.Atan2(to.y, new Vector2(to.x, to.z).magnitude) * Mathf.Rad2Deg);
        // The 0.5° dead band stops the keys from flicking on and off once the view is on target;
        // with turn false, all four keys are released.
        Input.SetKey(KeyCode.E, turn && yaw > 0.5f);
        Input.SetKey(KeyCode.Q, turn && yaw < -0.5f);
        Input.SetKey(KeyCode.X, turn && pitch > 0.5f);
        Input.SetKey(KeyCode.Z, turn && pitch < -0.5f);
    }

    /// <summary>The first-time epic window closed.</summary>
    static void CloseEpic()
    {
        Play.Until(() => UI_EpicWindow.IsBuild && UI_EpicWindow.GetIns.IsShow);
        Play.Click(UI_EpicWindow.GetIns.gameObject, "CloseBtn");
    }

    static bool TipShown(int strId)
    {
        string str = Table.StrDicManager.Instance.GetItem(strId).Str;
        // A tip counts as shown only when an item that is in use carries exactly the string
        // table's text for strId.
        return UI_SysMsgTip.GetIns.GetComponentsInChildren<UI_SysMsgTipItem>().Any(t => t.mIsInUse && t.mTipStr == str);
    }

    [Fact]
    public void ViewACopysInfoAndTierRewards()
    {
        Play.EnterGame();
        GameObject info = OpenCopyInfo();
        Table.Copy copy = Table.CopyManager.Instance.GetItem(1);

        Assert.Equal(copy.Name, Play.Text(info, "name"));
        Assert.Equal(copy.ChallengeLevel.ToString(), Play.Text(info, "fb_lv01"));
        Assert.Equal(Table.StrDicManager.Instance.GetItem(113).Str, Play.Text(info, "fb_renshu"));
        // The window opens on the S tier, and the S button carries the xz mark.
        Assert.Equal("S级", Play.Text(info, "neirong01"));
        Assert.True(Play.Find(Play.Find(info, "s_button"), "xz").activeSelf);

        // Choosing B swaps the tier text, shows the kill count from the rating row (copy.RateID,
        // 30) and takes the mark off S.
        Play.Click(info, "b_button");
        Assert.Equal("B级", Play.Text(info, "neirong01"));
        Assert.Equal("杀怪总数：" + Table.CopyBattleRatingManager.Instance.GetItem(copy.RateID, 30).KillMonster, Play.Text(info, "neirong03"));
        Assert.False(Play.Find(Play.Find(info, "s_button"), "xz").activeSelf);
        Play.Click(info, "c_button");
        Assert.Equal(Table.StrDicManager.Instance.GetItem(116).Str, Play.Text(info, "neirong02"));
        // The C tier shows no icon in the fourth reward slot.
        Assert.False(Play.Find(Play.Find(info, "gezi04"), "icon").activeSelf);

        // Tapping the first reward's icon opens the item detail for the copy's CopyDetailAwards1.
        Play.Click(Play.Find(info, "gezi01"), "icon");
        Play.Until(() => UI_ItemDetail.IsBuild && UI_ItemDetail.GetIns.IsShow, 5);
        Assert.Equal(Table.ItemManager.Instance.GetItem(copy.CopyDetailAwards1).Name, Play.Text(UI_ItemDetail.GetIns.gameObject, "Text_name"));
    }

    [Fact]
    public void StartTheChallengeOpensTheARBattle()
    {
        Player player = Play.EnterGame();
        Play.Click(OpenCopyInfo(), "tz_botton");
        Play.Until(() => UI_MainAR.IsBuild && UI_MainAR.GetIns.IsShow && ARCopyCtrl.GetIns.mIsEnterDone);

        Assert.False(UI_ARCopyInfo.GetIns.IsShow);
        Assert.True(Main.Ins.mIsInBattle && Main.Ins.mIsReal);
        Assert.False(UI_MainUI.GetIns.mUIRoot.activeSelf);
        // The server keeps BattleFlag as a string, hence the ToString.
        Assert.Equal(player.BattleFlag, DATA_ARCopyinfo.GetIns.mArBattleFlag.ToString());
        Assert.Equal(1, DATA_ARCopyinfo.GetIns.mBattleNpc.id);
        // One client monster is expected for each MobNum of the first row of brush 1.
        Assert.Equal(Table.CopyBrushManager.Instance.GetItemByBrushID(1)[0].MobNum, DATA_ARCopyinfo.GetIns.mEnemyRoleClientList.Count);
        Assert.Equal(ETermianlItemType.ARRemoteMain, ARCopyCtrl.GetIns.mWeaponType);
        // The battle's HP starts at the player's energy on the server.
        Assert.Equal(player.Energy, DATA_PlayerInfo.GetIns.mCurHp);
    }

    [Fact]
    public void SwitchWeaponsAndTheRealCamera()
    {
        EnterWith(p => Equip(p, 1000002, 1000003, 1000001));
        GameObject ar = StartBattle();
        GameObject bar = Play.Find(ar, "zhandou");
        // A gun shown with the phone held upright sits where its table row places it upright.
        Table.Equip[] guns = { Table.EquipManager.Instance.GetItem(1000002), Table.EquipManager.Instance.GetItem(1000003) };
        string[] upright = guns.Select(g => g.ARCopyPortraitPos).ToArray();
        foreach (Table.Equip gun in guns)
        {
            gun.ARCopyPortraitPos = "0.2,-0.4,1|0,0,0|1,1,1";
        }
        // Portrait makes the game place the guns by ARCopyPortraitPos, which is why both rows were
        // set to place above.
        Screen.orientation = ScreenOrientation.Portrait;
        GameObject view = CameraCtrl.GetIns.mCamera3DRoot;
        Vector3 place = new Vector3(0.2f, -0.4f, 1f);
        // The table rows are shared with other tests, so finally restores them even when an assert
        // fails.
        try
        {
            Play.Until(() => Play.Clickable(Play.Find(bar, "wuqi03"), "ditu02"));
            Play.Click(Play.Find(bar, "wuqi03"), "ditu02");
            Assert.Equal(ETermianlItemType.ARRemoteSecondary, ARCopyCtrl.GetIns.mWeaponType);
            Assert.Equal(place, Play.Find(view, "WeaponCannon").transform.localPosition);
            Assert.True(Play.Find(Play.Find(bar, "wuqi03"), "ditu").activeSelf);
            Assert.False(Play.Find(ar, "yuan").activeSelf);
            // Just after a switch the other weapon slots are not clickable, hence the waits before
            // each following click.
            Assert.False(Play.Clickable(Play.Find(bar, "wuqi02"), "ditu02"));

            Play.Until(() => Play.Clickable(Play.Find(bar, "wuqi02"), "ditu02"), 5);
            Play.Click(Play.Find(bar, "wuqi02"), "ditu02");
            Assert.Equal(ETermianlItemType.ARCloseWeapon, ARCopyCtrl.GetIns.mWeaponType);
            Assert.True(Play.Find(ar, "yuan").activeSelf);
            Play.Until(() => Play.Clickable(Play.Find(bar, "wuqi01"), "ditu02"), 5);
            Play.Click(Play.Find(bar, "wuqi01"), "ditu02");
            Assert.Equal(ETermianlItemType.ARRemoteMain, ARCopyCtrl.GetIns.mWeaponType);
            Assert.Equal(place, Play.Find(view, "WeaponGun").transform.localPosition);
            Assert.False(Play.Find(Play.Find(bar, "wuqi02"), "ditu").activeSelf);
        }
        finally
        {
            guns[0].ARCopyPortraitPos = upright[0];
            guns[1].ARCopyPortraitPos = upright[1];
        }

        // The toggle flips mIsUseCamera between 0 and 1 and saves it under CameraUSE. When it is
        // 1, the off button is clicked and the value becomes 0.
        int camera = DATA_PlayerInfo.GetIns.mIsUseCamera;
        Play.Click(ar, camera == 1 ? "Button_off_di" : "Button_on_di");
        Assert.Equal(1 - camera, DATA_PlayerInfo.GetIns.mIsUseCamera);
        Assert.Equal(1 - camera, PlayerPrefs.GetInt("CameraUSE"));
        Assert.True(Play.Find(ar, camera == 1 ? "Button_on_di" : "Button_off_di").activeSelf);
    }

    [Fact]
    public void UseTheSkillsWithTheirCooldowns()
    {
        Player player = EnterWith(p =>
        {
            // Equip puts two of each skill in the bag, so after one use each skill's button should
            // read 1. The energy of 300 is the base the heal is measured from.
            Equip(p, 1000002, 0, 0, 1000004, 1000007, 1000005, 1000006);
            p.Energy = 300;
        });
        GameObject bar = Play.Find(StartBattle(), "zhandou");

        Play.Click(Play.Find(bar, "wuqi04"), "ditu02");
        // Fury doubles the hurt rate, and its button then stays disabled during the cooldown.
        Assert.Equal(2, DATA_ARCopyinfo.GetIns.mBattleHurtRate);
        Assert.Equal("1", Play.Text(Play.Find(bar, "wuqi04"), "Text"));
        Assert.False(Play.Clickable(Play.Find(bar, "wuqi04"), "ditu02"));
        Play.Click(Play.Find(bar, "wuqi05"), "ditu02");
        Assert.True(DATA_ARCopyinfo.GetIns.mBattleDefend);
        Play.Click(Play.Find(bar, "wuqi07"), "ditu02");
        // The heal adds the item's CurEnergy to the 300 set above.
        Assert.Equal(300 + Table.EquipManager.Instance.GetItem(1000005).CurEnergy, DATA_PlayerInfo.GetIns.mCurHp);
        // By the time both cooldowns have ended, the fury and defend effects have worn off as
        // well.
        Play.Until(() => Play.Clickable(Play.Find(bar, "wuqi04"), "ditu02") && Play.Clickable(Play.Find(bar, "wuqi05"), "ditu02"), 5);
        Assert.Equal(1, DATA_ARCopyinfo.GetIns.mBattleHurtRate);
        Assert.False(DATA_ARCopyinfo.GetIns.mBattleDefend);

        // The rocket: the button arms it, a tap on a monster launches it.
        Play.Click(Play.Find(bar, "wuqi06"), "ditu02");
        Assert.True(DATA_ARCopyinfo.GetIns.mIsPreUseSp02);
        // Steering goes on each frame until the game picks a target monster; Steer(false) then
        // releases the keys so the view holds still for the tap.
        Play.Until(() => { Steer(); return DATA_ARCopyinfo.GetIns.mTargetMonster != null; }, 10);
        Steer(false);
        Transform monster = DATA_ARCopyinfo.GetIns.mTargetMonster.transform;
        // Pressing and releasing at the monster's current screen point launches the armed rocket.
        Input.SetMouse(CameraCtrl.GetIns.mCamera3D.WorldToScreenPoint(monster.position), true);
        Play.Frames(0.05f);
        Input.SetMouse(CameraCtrl.GetIns.mCamera3D.WorldToScreenPoint(monster.position), false);
        // At 30 frames a second the rocket may circle a monster standing still until it moves.
        Play.Until(() => DATA_ARCopyinfo.GetIns.mBattleHitCount > 0, 20);
        Assert.False(DATA_ARCopyinfo.GetIns.mIsPreUseSp02);
        Assert.Equal("1", Play.Text(Play.Find(bar, "wuqi06"), "Text"));
        lock (GameServerHost.State.Lock)
        {
            // Each skill was used once, so one of its two remains in the bag.
            Assert.All(new[] { 1000004, 1000007, 1000005, 1000006 }, id => Assert.Equal(1, player.Bag.Single(b => b.TbId == id).Num));
        }
    }

    [Fact]
    public void FightingKillsTheMonstersAndWinsTheBattle()
    {
        Player player = Play.EnterGame();
        int money = player.Money;
        StartBattle();
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

        // Holding the right mouse button fires on the desktop; the view is turned onto each monster.
        Vector3 centre = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        Input.SetMouse(centre, true, 1);
        // Firing and steering go on until the first kill, after which two monsters are left in the
        // client list.
        Play.Until(() => { Steer(); return DATA_ARCopyinfo.GetIns.mBattleKillCount == 1; }, 30);
        Assert.Equal(2, DATA_ARCopyinfo.GetIns.mEnemyRoleClientList.Count);
        Play.Until(() => { Steer(); return UI_BattleWin.GetIns.IsShow; }, 60);
        Input.SetMouse(centre, false, 1);
        Steer(false);
        Assert.Equal(3, DATA_ARCopyinfo.GetIns.mBattleKillCount);
        Assert.True(DATA_ARCopyinfo.GetIns.mBattleHitCount >= 3);

        GameObject win = UI_BattleWin.GetIns.gameObject;
        Play.Until(() => Play.Clickable(win, "gezi06"), 10);
        // Graded S to C by the first of the copy's rating rows the fight met (else C), over the
        // battle's length; gold and exp are the copy's, times the grade's bonus.
        DATA_ARCopyinfo ar = DATA_ARCopyinfo.GetIns;
        Table.Copy copy = Table.CopyManager.Instance.GetItem(1);
        Table.CopyBattleRating[] rows = new[] { 10, 20, 30, 50 }.Select(l => Table.CopyBattleRatingManager.Instance.GetItem(copy.RateID, l)).ToArray();
        int time = ar.mBattleResult.time;
        // The recorded time can be at most the measured wall time plus one second of slack.
        Assert.InRange(time, 0, clock.Elapsed.TotalSeconds + 1);
        // The minutes part of the time text is "00" under a minute and otherwise the bare count;
        // for example, 75 s gives "1:".
        Assert.StartsWith((time / 60 == 0 ? "00" : (time / 60).ToString()) + ":", Play.Text(Play.Find(win, "zd_xinxi"), "nr_Text02"));
        // The rows for levels 10, 20, 30 and 50 map to S, A, B and C. The grade is the first row
        // whose time, kills, energy loss and hit rate are all met, so if only the 30 row is met,
        // the grade is index 2 (B).
        int grade = System.Array.FindIndex(rows, r => time < r.CleanTime && ar.mBattleKillCount >= r.KillMonster && ar.mBattleHurtAccum < r.EnergyLoss && ar.mBattleHitRate >= r.HitRate);
        // When no row is met, the grade falls back to C, index 3.
        grade = grade < 0 ? 3 : grade;
        Assert.Same(SpriteIconManger.GetIns.GetSprite("sprite__sl_" + "sabc"[grade]), Play.Find(win, "pingji").GetComponent<UnityEngine.UI.Image>().sprite);
        // The cast truncates, so a Money of 105 with a Bonus of 1.5 gives 157.
        int reward = (int)(copy.Money * rows[grade].Bonus);
        Assert.Equal(reward.ToString(), Play.Text(win, "nr_Text01"));
        Assert.Equal(reward.ToString(), Play.Text(win, "nr_Text02"));
        Assert.True(Play.Find(Play.Find(win, "gezi01"), "icon").activeSelf);
        // One card is clicked for each grade step above C: S opens gezi06 to gezi09 (four cards),
        // and C opens gezi06 only.
        for (int card = 6; card < 10 - grade; card++)
        {
            Play.Until(() => Play.Clickable(win, "gezi0" + card), 10);
            Play.Click(win, "gezi0" + card);
        }
        Play.Until(() => Play.Clickable(win, "queren_botton"), 10);
        Play.Click(win, "queren_botton");
        // Back on the map, real camera mode is off, the AR controller has left and the main UI
        // root shows again.
        Play.Until(() => !Main.Ins.mIsReal && !ARCopyCtrl.GetIns.mIsEnterDone && UI_MainUI.GetIns.mUIRoot.activeSelf, 10);

        Assert.False(Main.Ins.mIsInBattle);
        lock (GameServerHost.State.Lock)
        {
            Assert.Equal(money + reward, player.Money);
            // After a win no type 7 map object is left, whereas the defeat test below still finds
            // one.
            Assert.DoesNotContain(GameServerHost.State.MapObjects, o => o.Type == 7);
            // The client's crystal count must match the server's count.
            Assert.Equal(GameServerHost.State.Count(player, ServerState.CrystalItem), DATA_PlayerInfo.GetIns.GetPackItemNumByTid(ServerState.CrystalItem));
        }
    }

    [Fact]
    public void LeavingTheBattleShowsTheDefeatAndReturnsToTheMap()
    {
        Player player = Play.EnterGame();
        GameObject ar = StartBattle();
        lock (GameServerHost.State.Lock)
        {
            // Energy is lowered on the server during the battle. The check after leaving expects
            // the server's energy to equal the client's HP.
            player.Energy = 1;
        }

        Play.Click(ar, "ar_Button");
        GameObject box = UI_MessageBox.GetIns.gameObject;
        // Leaving first asks for confirmation, showing string 289.
        Assert.Equal(Table.StrDicManager.Instance.GetItem(289).Str, Play.Text(box, "wenzi"));
        Play.Click(box, "queren_botton");
        Play.Until(() => UI_BattleFail.IsBuild && UI_BattleFail.GetIns.IsShow, 10);
        Assert.False(UI_MainAR.GetIns.IsShow);
        Play.Until(() => Play.Clickable(UI_BattleFail.GetIns.gameObject, "close_Button"), 5);
        Play.Click(UI_BattleFail.GetIns.gameObject, "close_Button");
        Play.Until(() => !Main.Ins.mIsReal && !ARCopyCtrl.GetIns.mIsEnterDone && UI_MainUI.GetIns.mUIRoot.activeSelf, 10);

        Assert.False(Main.Ins.mIsInBattle);
        Assert.Empty(DATA_ARCopyinfo.GetIns.mEnemyRoleClientList);
        lock (GameServerHost.State.Lock)
        {
            Assert.Equal(DATA_PlayerInfo.GetIns.mCurHp, player.Energy);
            Assert.Contains(GameServerHost.State.MapObjects, o => o.Type == 7);
        }
    }

    [Fact]
    public void TheLastFuryChargeEndsAfterItsTime()
    {
        EnterWith(p =>
        {
            // The single charge is added before Equip, so Equip keeps it at one instead of adding
            // two.
            p.Bag.Add(new BagItem { TbId = 1000006, Num = 1, Index = GameServerHost.State.NextIndex++ });
            Equip(p, 1000002, 0, 0, 0, 0, 0, 1000006);
            // Defend is equipped with no charge left in the bag.
            p.ArBar[3] = 1000004;
        });
        GameObject bar = Play.Find(StartBattle(), "zhandou");
        // The defend slot holds an item with no bag entry, so its button stays disabled.
        Assert.False(Play.Clickable(Play.Find(bar, "wuqi05"), "ditu02"));
        GameObject fury = Play.Find(bar, "wuqi04");

        Play.Click(fury, "ditu02");
        Assert.Equal(2, DATA_ARCopyinfo.GetIns.mBattleHurtRate);
        Assert.Equal("0", Play.Text(fury, "Text"));
        // The hurt rate goes back to 1 when the effect's time runs out, and with no charge left
        // the button stays disabled.
        Play.Until(() => DATA_ARCopyinfo.GetIns.mBattleHurtRate == 1, 5);
        Assert.False(Play.Clickable(fury, "ditu02"));
    }

    [Fact]
    public void APlayerWhoseEnergyRunsOutInTheNextBattleSeesTheDefeat()
    {
        EnterWith(p =>
        {
            p.Energy = 5;
            // A second type 7 object is added to the server map, so there is a copy to fight after
            // the first one is left.
            GameServerHost.State.MapObjects.Add(new MapObj { Type = 7, Id = 1, Lat = 0.0002, Lng = -0.0002, DetectionIndex = 1, PosIndex = 6 });
        });
        // A first battle, left at once; the second copy is fought next.
        Play.Click(StartBattle(), "ar_Button");
        Play.Click(UI_MessageBox.GetIns.gameObject, "queren_botton");
        Play.Until(() => UI_BattleFail.IsBuild && UI_BattleFail.GetIns.IsShow && Play.Clickable(UI_BattleFail.GetIns.gameObject, "close_Button"), 10);
        Play.Click(UI_BattleFail.GetIns.gameObject, "close_Button");
        Play.Until(() => !Main.Ins.mIsReal && UI_MainUI.GetIns.mUIRoot.activeSelf, 10);
        // The map's markers show again on the next physics step.
        Play.Frames(0.2f);
        // first is false because the epic window only shows on the first visit and is not closed
        // again.
        StartBattle(false);

        // The player fires while no monster comes for him; a monster once hit fires back from range.
        Vector3 centre = new Vector3(Screen.width / 2, Screen.height / 2, 0);
        Play.Until(() =>
        {
            // While any monster has an AI target, the mouse and keys are released, so the 5 energy
            // runs out through the monsters' attacks alone.
            bool chased = DATA_ARCopyinfo.GetIns.mEnemyRoleClientList.Any(m => m != null && m.mAI.mTarget != null);
            Input.SetMouse(centre, !chased, 1);
            Steer(!chased);
            return UI_BattleFail.GetIns.IsShow;
        }, 60);
        Input.SetMouse(centre, false, 1);
        Assert.Equal(0, DATA_PlayerInfo.GetIns.mCurHp);
        Assert.False(UI_MainAR.GetIns.IsShow);
    }

    [Fact]
    public void WithoutAMainWeaponTheChallengeIsRefused()
    {
        // Slot 0 is left empty, so the player has no main weapon.
        Player player = EnterWith(p => p.ArBar[0] = 0);
        GameObject info = OpenCopyInfo();

        Play.Click(info, "tz_botton");
        // The refusal shows tip 296, leaves the window open and clickable, and does not change
        // BattleFlag on the server.
        Play.Until(() => TipShown(296), 5);
        Assert.True(UI_ARCopyInfo.GetIns.IsShow && Play.Clickable(info, "tz_botton"));
        Assert.False(Main.Ins.mIsInBattle);
        Assert.Equal("0", player.BattleFlag);
    }
}
