/*
 * Drives the client against the local game server to check how it reacts to what the server does:
 * holding back a reply, answering with a chosen status, pushing a kick or closing the push socket.
 * Each test reaches a starting screen through Play and sets GameServerHost.Conditions before the
 * request it targets. It then waits for the message box through Box and compares its text with the
 * string table through Str. Confirming the box ends in a quit request, except for the late reply,
 * which returns to login.
 */
using System;
using System.Globalization;
using System.Linq;

using GameServer;
using Table;
using UnityEngine;
using Xunit;

/// <summary>
/// The network wait and errors, what the server can say (statuses and pushes), and the server clock.
/// </summary>
public class NetworkTests
{
    /// <summary>
    /// Waits until the message box is built and showing, so callers read its text only once it
    /// exists.
    /// </summary>
    static GameObject Box()
    {
        Play.Until(() => UI_MessageBox.IsBuild && UI_MessageBox.GetIns.IsShow);
        return UI_MessageBox.GetIns.gameObject;
    }

    static string Str(int id)
    {
        return StrDicManager.Instance.GetItem(id).Str;
    }

    [Fact]
    public void ALateReplyShowsTheWaitOverlayThenTheBoxWhichGoesBackToLogin()
    {
        Play.AtTheIdCard("13900000002");
        GameServerHost.Conditions.NoReplyCmd = 1;
        GameServerHost.Conditions.NoReply = true;
        GameObject overlay = Play.Find(UI_WaitNetConnet.GetIns.gameObject, "xt_duanxuan(Clone)");

        Play.DragDown(Play.Find(UI_IDCard.GetIns.gameObject, "idka_hd"));
        Play.Until(() => overlay.activeSelf, 10);
        // The wait overlay comes first; the box must not be up yet at this point.
        Assert.False(UI_MessageBox.IsBuild && UI_MessageBox.GetIns.IsShow);
        GameObject box = Box();
        Play.Until(() => Play.Text(box, "wenzi") == Global.DivideDescription(Str(100)), 40);

        Play.Click(box, "queren_botton");
        GameServerHost.Conditions.NoReply = false;

        Assert.Equal(EGameState.GAME_Login, Global.GameState);
        Assert.False(overlay.activeSelf);
    }

    [Fact]
    public void TheServerDroppingTheTokenShowsTheBoxAndQuits()
    {
        Play.Start();
        // The next answer to command 101 carries status 4. The stored token gives the client
        // something to drop, which the HasKey check below verifies.
        GameServerHost.Conditions.SetNextStatus(101, 4);
        PlayerPrefs.SetString("LoginUniqueToken", "dropped");

        GameObject box = Box();
        Assert.Equal(string.Format(Str(134), Str(269)), Play.Text(box, "wenzi"));
        Assert.False(PlayerPrefs.HasKey("LoginUniqueToken"));

        Play.Click(box, "queren_botton");
        Assert.True(EngineHost.QuitRequested);
    }

    [Theory]
    [InlineData(272, 327)]
    [InlineData(273, 331)]
    public void ABanOrAWarningShowsItsBoxAndQuits(int status, int text)
    {
        Play.Start();
        // Each status shows its own string: 272 shows 327 and 273 shows 331.
        GameServerHost.Conditions.SetNextStatus(101, status);
        PlayerPrefs.SetString("LoginUniqueToken", "warned");

        GameObject box = Box();
        Assert.Equal(Str(text), Play.Text(box, "wenzi"));

        Play.Click(box, "queren_botton");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void ATrajectoryStatusShowsItsTipOnTheMainScreen()
    {
        Play.EnterGame();
        Play.Until(() => !UI_IDCard.IsBuild);

        // The position report (command 2, every 5 s) gets status 279 with trajectory status 1.
        GameServerHost.Conditions.SetNextStatus(2, 279);

        Play.Until(() => UI_SysMsgTip.GetIns.GetComponentsInChildren<UI_SysMsgTipItem>(true).Any(t => t.mIsInUse && t.mTipStr == Str(335)), 20);
        Assert.Equal(1, Main.Ins.mPlayerTrajectoryStatus);
    }

    [Fact]
    public void AKickPushDropsTheTokenShowsTheTimeAndQuits()
    {
        Player player = Play.EnterGame();

        // The pushed time text fills string 134's placeholder.
        GameServerHost.Kick(player.Id, "12:30");

        GameObject box = Box();
        Assert.Equal(string.Format(Str(134), "12:30"), Play.Text(box, "wenzi"));
        Assert.False(PlayerPrefs.HasKey("LoginUniqueToken"));
        Play.Click(box, "queren_botton");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void TheServerClosingThePushSocketShowsItsBoxAndQuits()
    {
        Player player = Play.EnterGame();

        // Close code 3500 shows string 332.
        GameServerHost.CloseSocket(player.Id, 3500);

        GameObject box = Box();
        Assert.Equal(Str(332), Play.Text(box, "wenzi"));
        Play.Click(box, "queren_botton");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void TheMainScreenShowsTheServerClock()
    {
        Play.EnterGame();
        GameObject main = UI_MainUI.GetIns.gameObject;
        Play.Until(() => Play.Text(main, "time").EndsWith("(UTC+8)"));

        // The clock counts on from the server's time (UTC+8) in game seconds, which run ahead of real ones here.
        TimeSpan shown = TimeSpan.ParseExact(Play.Text(main, "time").Replace("(UTC+8)", string.Empty), "hh\\:mm\\:ss", CultureInfo.InvariantCulture);
        double ahead = (shown - DateTime.UtcNow.AddHours(8).TimeOfDay).TotalSeconds;
        // Wraps the difference into -43200..43200 seconds so a reading across midnight still
        // counts as near. For example, 00:00:10 shown against 23:59:50 gives -86380, and (-86380 +
        // 129600) % 86400 - 43200 = 20.
        ahead = (ahead + 86400 + 43200) % 86400 - 43200;
        Assert.InRange(ahead, -5, 120);
    }
}
