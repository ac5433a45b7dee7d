/*
 * UI tests of the terminal window. Each test enters the game as the same returning player, opens
 * the terminal from the main screen and drives buttons by their object names. Helpers locate the
 * window, pick a chooser card by its shown name, look for a live system tip and fetch string-table
 * entries. Assertions compare the UI with table rows, with the client data in DATA_PlayerInfo and
 * with the server's Player. Server changes go through the setup callback before entry, or under
 * GameServerHost.State.Lock while the game runs.
 */
using System;
using System.Linq;

using GameServer;
using Table;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Equipment and terminal: the terminal window's level-up, stats, AR gear and strengthening modules.
/// </summary>
public class TerminalTests
{
    /// <summary>
    /// A returning player set up on the server first, entering the main screen as Play.EnterGame
    /// does, then opening the terminal from the main screen.
    /// </summary>
    static Player EnterTerminal(Action<Player> setup = null)
    {
        Player player = Play.EnterGame("13900000016", setup: setup);
        Play.Click(UI_MainUI.GetIns.gameObject, "zhongduan_Button");
        // IsBuild is tested first, so the short-circuit keeps GetIns from being read before the
        // window exists.
        Play.Until(() => UI_TerminalWindow.IsBuild && UI_TerminalWindow.GetIns.IsShow);
        return player;
    }

    static GameObject Window
    {
        get { return UI_TerminalWindow.GetIns.gameObject; }
    }

    /// <summary>The card of the chooser showing the given name: tapped, then the choice confirmed.</summary>
    static void Choose(string name)
    {
        GameObject chooser = Play.Find(Window, "zd_tanchulan");
        UI_EquipChoseItem card = null;
        // Polled because the chooser fills in over frames; the assignment inside the lambda keeps
        // the matched card for the tap below, matched by the exact text of its Text child.
        Play.Until(() => (card = chooser.GetComponentsInChildren<UI_EquipChoseItem>().FirstOrDefault(c => Play.Text(c.gameObject, "Text") == name)) != null);
        card.GetComponent<Button>().onClick.Invoke();
        Play.Click(chooser, "Button_gh");
    }

    static bool Tipped(string tip)
    {
        // The true argument includes inactive tip items, and only items still in use count, so
        // tips that are no longer in use do not match.
        return UI_SysMsgTip.GetIns.GetComponentsInChildren<UI_SysMsgTipItem>(true).Any(t => t.mIsInUse && t.mTipStr == tip);
    }

    static string Str(int id)
    {
        // Tests compare against string-table entries instead of literal text, so they follow
        // whatever the table holds.
        return StrDicManager.Instance.GetItem(id).Str;
    }

    [Fact]
    public void SwitchTheEquipmentPage()
    {
        EnterTerminal();
        GameObject page = Play.Find(Window, "qianghua");
        Assert.Equal("装备", Play.Text(page, "zhong_Text03"));
        // The ar section is shown and hidden by scale (one or zero), while zd is toggled with
        // activeSelf.
        Assert.Equal(Vector3.one, Play.Find(page, "ar").transform.localScale);

        Play.Click(page, "fl_jz");
        Assert.Equal("终端强化", Play.Text(page, "zhong_Text03"));
        Assert.Equal("装备", Play.Text(page, "zuo_Text01"));
        Assert.True(Play.Find(page, "zd").activeSelf);
        Assert.Equal(Vector3.zero, Play.Find(page, "ar").transform.localScale);

        Play.Click(page, "fl_ar");
        Assert.Equal("装备", Play.Text(page, "zhong_Text03"));
        Assert.False(Play.Find(page, "zd").activeSelf);
        Assert.Equal(Vector3.one, Play.Find(page, "ar").transform.localScale);
    }

    [Fact]
    public void ViewTheTerminalStats()
    {
        EnterTerminal();
        Play.Click(Window, "xinxi_botton");
        GameObject info = Play.Find(Window, "xiangqing");
        Assert.Equal(Vector3.one, info.transform.localScale);
        Terminal row = TerminalManager.Instance.GetItem(1, 1);
        Equip rifle = EquipManager.Instance.GetItem(1000002);
        // Shown attack is the level-1 terminal row plus the attack of the rifle, equip 1000002,
        // that the player starts with.
        Assert.Equal((row.AttackValue + rifle.AttackValue).ToString(), Play.Text(info, "Text01"));
        Assert.Equal("0.2", Play.Text(info, "Text02"));
        Assert.Equal(row.DefenceValue.ToString(), Play.Text(info, "Text03"));
        Assert.Equal(row.MaxEnergy.ToString(), Play.Text(info, "Text04"));
        Assert.Equal(row.ViewRadius.ToString(), Play.Text(info, "Text08"));
        Assert.Equal(row.StrengthenModNum.ToString(), Play.Text(info, "Text07"));

        Play.Click(info, "ButtonBack");
        Assert.Equal(Vector3.zero, info.transform.localScale);
    }

    [Fact]
    public void LevelUpTheTerminalDirectlyThenThroughTheUpgradePanel()
    {
        // With this setup (level 4, 900 experience, 300 energy), the tishi marker on sj_botton is
        // expected active.
        Player player = EnterTerminal(p => { p.Level = 4; p.Exp = 900; p.Energy = 300; });
        Assert.True(Play.Find(Play.Find(Window, "sj_botton"), "tishi").activeSelf);
        Play.Click(Window, "xinxi_botton");
        GameObject info = Play.Find(Window, "xiangqing");
        Assert.Equal("900", Play.Text(info, "Text04"));
        GameObject modules = Play.Find(Play.Find(Window, "qianghua"), "zd");
        Play.Click(Window, "fl_jz");
        // Before the level-up, slot gezi03 still shows string 220.
        Assert.Equal(Str(220), Play.Text(Play.Find(modules, "gezi03"), "Text"));

        // Level 4 needs no materials: the request goes at once.
        Play.Click(Window, "sj_botton");
        // Waits for two tips: string 259 formatted with the new level "5", and string 260.
        Play.Until(() => Tipped(string.Format(Str(259), "5")) && Tipped(Str(260)));
        // Text04 is the max-energy stat (900 at level 4, now 1000), and Text07 is the module-slot
        // count, now 3, which is why gezi03 can be unlocked next.
        Assert.Equal("1000", Play.Text(info, "Text04"));
        Assert.Equal("3", Play.Text(info, "Text07"));
        // Refilled from 300 (a map monster's hit may have taken a little since).
        Assert.InRange((int)DATA_PlayerInfo.GetIns.mTData.electricEnergy, 900, 1000);
        Assert.Equal(5, player.Level);
        // The slot the new level opens is unlocked with a tap.
        Play.Click(Play.Find(modules, "gezi03"), "icon");
        // One frame lets the slot redraw after the tap before its Text child is checked.
        Play.Frames(1);
        Assert.False(Play.Find(modules, "gezi03").GetChild("Text", true).activeSelf);

        // Level 5 takes materials: the upgrade panel shows them first.
        Play.Click(Window, "sj_botton");
        GameObject panel = Play.Find(Window, "sj_tanchulan");
        // The counts read held/needed: 3 crystals held against 2 needed, so 3 − 2 = 1 remains
        // after the upgrade, as the wait below checks.
        Assert.Equal("Crystal", Play.Text(Play.Find(panel, "gezi01"), "Text"));
        Assert.Equal("3/2", Play.Text(Play.Find(panel, "gezi01"), "Text01"));
        Assert.Equal("100", Play.Text(panel, "Text04"));
        Play.Click(panel, "Button_sj");
        Play.Until(() => Tipped(string.Format(Str(259), "6")) && DATA_PlayerInfo.GetIns.GetPackItemNumByTid(ServerState.CrystalItem, 0) == 1);
        Assert.Equal("1100", Play.Text(info, "Text04"));
        Assert.Equal(6, player.Level);
        Assert.Equal(0, GameServerHost.State.Count(player, 303));
    }

    [Fact]
    public void EquipArGearFromTheChooserAndFromTheBag()
    {
        Player player = EnterTerminal(p =>
        {
            // One item goes in through AddItem; the other is inserted at the front of the bag by
            // hand, taking its index from the server's counter.
            GameServerHost.State.AddItem(p, 1000003, 1);
            p.Bag.Insert(0, new BagItem { TbId = 1000008, Num = 1, Index = GameServerHost.State.NextIndex++ });
        });
        GameObject ar = Play.Find(Play.Find(Window, "qianghua"), "ar");
        // Per these tests, gezi10 maps to ArBar[1] and gezi09 to ArBar[0].
        Assert.False(Play.Find(Play.Find(ar, "gezi10"), "icon").activeSelf);

        Play.Click(ar, "gezi10");
        Choose("Launcher");
        // Both the tip and the slot icon must appear before the server's bar is checked.
        Play.Until(() => Tipped(Str(266)) && Play.Find(Play.Find(ar, "gezi10"), "icon").activeSelf);
        Assert.Equal(1000003, player.ArBar[1]);

        // An occupied slot is changed (119) when gear of its kind is equipped from the bag.
        Play.Click(Window, "fl_beibao");
        GameObject bag = Play.Find(Window, "beibao");
        UI_PackBagItem row = null;
        // Finds the bag row by its displayed name, polling until the bag page lists it.
        Play.Until(() => (row = bag.GetComponentsInChildren<UI_PackBagItem>().FirstOrDefault(r => Play.Text(r.gameObject, "nametext") == "Heavy rifle")) != null);
        row.GetComponent<Button>().onClick.Invoke();
        Play.Click(UI_ItemDetail.GetIns.gameObject, "sy_botton");
        // Waits on the client copy of the bar, then checks that the server's bar agrees.
        Play.Until(() => DATA_PlayerInfo.GetIns.mTData.arEquipmentBar[0].equipmentId == 1000008);
        Assert.Equal(1000008, player.ArBar[0]);
    }

    [Fact]
    public void TakeArGearOff()
    {
        Player player = EnterTerminal();
        GameObject icon = Play.Find(Play.Find(Play.Find(Window, "qianghua"), "gezi09"), "icon");
        Assert.True(icon.activeSelf);

        // Invoking onClick directly opens the item detail for the equipped rifle.
        icon.GetComponent<Button>().onClick.Invoke();
        Assert.Equal("Rifle", Play.Text(UI_ItemDetail.GetIns.gameObject, "Text_name"));
        Play.Click(UI_ItemDetail.GetIns.gameObject, "sy_botton");
        // Taking gear off asks first: the box shows string 290 and has to be confirmed.
        Assert.Equal(Str(290), Play.Text(UI_MessageBox.GetIns.gameObject, "wenzi"));
        Play.Click(UI_MessageBox.GetIns.gameObject, "queren_botton");

        Play.Until(() => Tipped(Str(267)));
        Assert.False(icon.activeSelf);
        Assert.Equal(0, player.ArBar[0]);
        // The terminal data asked for again shows no weapon's DPS.
        Play.Until(() => Play.Text(Window, "zd_Text02") == Str(224));
    }

    [Fact]
    public void FitAndRemoveAStrengtheningModule()
    {
        Player player = EnterTerminal();
        GameObject modules = Play.Find(Play.Find(Window, "qianghua"), "zd");
        Play.Click(Window, "fl_jz");
        // The DPS text is recorded so it can be seen to change when the module is fitted and to
        // return to the same value when it is removed.
        string dps = Play.Text(Window, "zd_Text02");
        // Level 1 opens one slot: the second takes no module yet.
        Play.Click(modules, "gezi02");
        // The sign checked is that the chooser panel's mIsShow stays false.
        Assert.False(UI_TerminalWindow.GetIns.mEquipChosePanel.mIsShow);

        Play.Click(modules, "gezi01");
        Choose("Attack module");
        Play.Until(() => Tipped(Str(266)) && Play.Find(Play.Find(modules, "gezi01"), "icon").activeSelf);
        Assert.Equal(1000020, player.Strengthen[0]);
        Assert.NotEqual(dps, Play.Text(Window, "zd_Text02"));

        Play.Click(Play.Find(modules, "gezi01"), "icon");
        Play.Click(UI_ItemDetail.GetIns.gameObject, "sy_botton");
        // Removing a module confirms with string 132, not the 290 used for AR gear.
        Assert.Equal(Str(132), Play.Text(UI_MessageBox.GetIns.gameObject, "wenzi"));
        Play.Click(UI_MessageBox.GetIns.gameObject, "queren_botton");
        Play.Until(() => !Play.Find(Play.Find(modules, "gezi01"), "icon").activeSelf);
        Assert.Equal(0, player.Strengthen[0]);
        Assert.Equal(dps, Play.Text(Window, "zd_Text02"));
    }

    [Fact]
    public void FittingAModuleTheServerNoLongerHoldsShowsItsTip()
    {
        Player player = EnterTerminal();
        GameObject modules = Play.Find(Play.Find(Window, "qianghua"), "zd");
        Play.Click(Window, "fl_jz");
        Play.Click(modules, "gezi01");
        // The module is taken on the server under its lock after the chooser is open, so the
        // client still offers a card the server no longer holds.
        lock (GameServerHost.State.Lock)
        {
            GameServerHost.State.TakeItem(player, 1000020, 1);
        }

        Choose("Attack module");

        // The server refuses the fit: the client shows tip 337 and leaves both the slot icon and
        // terminalStrengthen[0] empty.
        Play.Until(() => Tipped(Str(337)));
        Assert.False(Play.Find(Play.Find(modules, "gezi01"), "icon").activeSelf);
        Assert.Equal(0, DATA_PlayerInfo.GetIns.mTData.terminalStrengthen[0]);
    }
}
