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
        Play.Start();
        Player player;
        lock (GameServerHost.State.Lock)
        {
            player = GameServerHost.State.CreatePlayer("13900000016");
            player.Name = "Hunter";
            player.Camp = 2;
            player.HasHead = true;
            player.HeadImage = "default";
            if (setup != null)
            {
                setup(player);
            }
        }
        PlayerPrefs.SetString("LoginUniqueToken", player.Token);
        Play.Until(() => UI_IDCard.IsBuild && UI_IDCard.GetIns.IsShow && !Play.Find(UI_IDCard.GetIns.gameObject, "idka").GetComponent<Animator>().enabled);
        Play.DragDown(Play.Find(UI_IDCard.GetIns.gameObject, "idka_hd"));
        Play.Until(() => Global.GameState == EGameState.GAME_Gaming && UI_MainUI.IsBuild && UI_MainUI.GetIns.IsShow, 120);
        Play.Click(UI_MainUI.GetIns.gameObject, "zhongduan_Button");
        Play.Until(() => UI_TerminalWindow.IsBuild && UI_TerminalWindow.GetIns.IsShow);
        return player;
    }

    static GameObject Window
    {
        get { return UI_TerminalWindow.GetIns.gameObject; }
    }

    static bool Tipped(string tip)
    {
        return UI_SysMsgTip.GetIns.GetComponentsInChildren<UI_SysMsgTipItem>(true).Any(t => t.mIsInUse && t.mTipStr == tip);
    }

    static string Str(int id)
    {
        return StrDicManager.Instance.GetItem(id).Str;
    }

    [Fact]
    public void SwitchTheEquipmentPage()
    {
        EnterTerminal();
        GameObject page = Play.Find(Window, "qianghua");
        Assert.Equal("装备", Play.Text(page, "zhong_Text03"));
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
        Assert.Equal((row.AttackValue + rifle.AttackValue).ToString(), Play.Text(info, "Text01"));
        Assert.Equal("0.2", Play.Text(info, "Text02"));
        Assert.Equal(row.DefenceValue.ToString(), Play.Text(info, "Text03"));
        Assert.Equal(row.MaxEnergy.ToString(), Play.Text(info, "Text04"));
        Assert.Equal(row.ViewRadius.ToString(), Play.Text(info, "Text08"));
        Assert.Equal(row.StrengthenModNum.ToString(), Play.Text(info, "Text07"));

        Play.Click(info, "ButtonBack");
        Assert.Equal(Vector3.zero, info.transform.localScale);
    }
}
