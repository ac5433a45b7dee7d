/*
 * Checks the records, epic story and rank list windows opened from the info window. Counters and
 * rival players are put into the server's state, under its lock, before the window is opened. Each
 * test waits with Play.Until for the window and for its data before reading texts, since the
 * values come from server replies. One test makes the server hold back a command's reply to check
 * the failure box, and clears that flag at the end, since GameServerHost.Conditions is shared by
 * every test that follows.
 */
using System.Linq;

using GameServer;
using Table;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Records, the epic story and the rank lists, reached from the hunter's info window.
/// </summary>
public class RecordTests
{
    /// <summary>The main screen's player tab.</summary>
    static GameObject OpenInfo()
    {
        Play.Click(UI_MainUI.GetIns.gameObject, "geren_Button");
        Play.Until(() => UI_HunterInfo.IsBuild && UI_HunterInfo.GetIns.IsShow);
        return UI_HunterInfo.GetIns.gameObject;
    }

    static string Counter(GameObject window, string title)
    {
        // Each counter's value is the sz_Text child of its title element.
        return Play.Text(Play.Find(window, title), "sz_Text");
    }

    [Fact]
    public void TheRecordsShowTheCountersTheServerHolds()
    {
        Player player = Play.EnterGame();
        lock (GameServerHost.State.Lock)
        {
            player.Records["pathTotalLength"] = 12345;
            player.Records["visitFortressTotal"] = 7;
            player.Records["controlFortressNum"] = 2;
            player.Records["createLinkNum"] = 4;
            player.Records["destructionEnemyLinkNum"] = 3;
            player.Records["controlAreaMaxTime"] = 600;
        }

        Play.Click(OpenInfo(), "fl_zhanji");
        // Waiting for title_Text02 to read 7 means the reply has been applied before the other
        // counters are read.
        Play.Until(() => UI_AchievementWindow.IsBuild && UI_AchievementWindow.GetIns.IsShow && Counter(UI_AchievementWindow.GetIns.gameObject, "title_Text02") == "7");

        GameObject records = UI_AchievementWindow.GetIns.gameObject;
        // pathTotalLength 12345 shows as 12.35, that is divided by 1000 with two decimals.
        Assert.Equal("12.35", Counter(records, "title_Text01"));
        // Counters in one block are joined with newlines; controlFortressNum 2 comes first and
        // createLinkNum 4 fourth, the rest at zero.
        Assert.Equal("2\n0.000\n0\n4\n0\n0.00\n0.000", Counter(records, "title_Text03"));
        // destructionEnemyLinkNum 3 is the second value, and this text ends with a newline.
        Assert.Equal("0\n3\n0\n", Counter(records, "title_Text04"));
        // controlAreaMaxTime 600 shows as 10, divided by 60.
        Assert.Equal("0\n0\n10", Counter(records, "title_Text05"));
        Assert.Equal(7, (int)DATA_PlayerInfo.GetIns.mData.recordInfo.visitFortressTotal);
    }

    [Fact]
    public void TheRecordsWaitForTheServerThenTellTheNetworkFailed()
    {
        Play.EnterGame();
        // Command 89, the one the records button sends, gets no reply while NoReply is set.
        GameServerHost.Conditions.NoReplyCmd = 89;
        GameServerHost.Conditions.NoReply = true;

        GameObject info = OpenInfo();
        // The wait indicator follows one request at a time: the info window's own request first.
        Play.Until(() => !UI_WaitNetConnet.GetIns.isShowing);
        Play.Click(info, "fl_zhanji");
        Play.Until(() => UI_MessageBox.IsBuild && UI_MessageBox.GetIns.IsShow);

        // The box shows dictionary item 100 run through DivideDescription, and the counter stays
        // empty.
        Assert.Equal(Global.DivideDescription(StrDicManager.Instance.GetItem(100).Str), Play.Text(UI_MessageBox.GetIns.gameObject, "wenzi"));
        Assert.Equal(string.Empty, Counter(UI_AchievementWindow.GetIns.gameObject, "title_Text02"));
        Play.Click(UI_MessageBox.GetIns.gameObject, "queren_botton");
        // Dismissing the box leaves the wait indicator hidden.
        Assert.False(UI_WaitNetConnet.GetIns.isShowing);
        // The conditions belong to the server host, so the flag is cleared for the next test.
        GameServerHost.Conditions.NoReply = false;
    }

    [Fact]
    public void TheEpicStoryOpensByItselfAfterTheFirstLoginAndFromTheInfoWindow()
    {
        Play.EnterGame();
        // With no ShowEpicOnce flag saved, the epic window opens by itself after entering the
        // game.
        Play.Until(() => UI_EpicWindow.IsBuild && UI_EpicWindow.GetIns.IsShow);
        GameObject epic = UI_EpicWindow.GetIns.gameObject;
        string last = EpicStrManager.Instance.GetItem(4).Str;
        // The text is printed over time; once it reads item 4, the last line, printing is done.
        Play.Until(() => Play.Text(epic, "PrintDownText") == last);

        Assert.Equal("Epic page 1, line 1\nEpic page 1, line 2", Play.Text(epic, "PrintUpText"));
        Play.Until(() => epic.GetComponentsInChildren<UI_EpicItem>().Length == 2);
        // The items pair the lines: the first and third go to js_ss_text, the second and fourth to
        // nr_Text01.
        Assert.Equal(new[] { "Hunter one", "Hunter three" }, epic.GetComponentsInChildren<UI_EpicItem>().Select(i => Play.Text(i.gameObject, "js_ss_text")));
        Assert.Equal(new[] { "Hunter two", "Hunter four" }, epic.GetComponentsInChildren<UI_EpicItem>().Select(i => Play.Text(i.gameObject, "nr_Text01")));
        // Showing the story once saves the Y flag.
        Assert.Equal("Y", PlayerPrefs.GetString("ShowEpicOnce"));

        Play.Click(epic, "CloseBtn");
        // Closing destroys the window, so IsBuild turns false.
        Play.Until(() => !UI_EpicWindow.IsBuild);
        Play.Click(OpenInfo(), "fl_shishi");
        Play.Until(() => UI_EpicWindow.IsBuild && Play.Text(UI_EpicWindow.GetIns.gameObject, "PrintDownText") == last);
    }

    [Fact]
    public void TheRankListsShowMyRankThenTheTopList()
    {
        Player player = Play.EnterGame();
        lock (GameServerHost.State.Lock)
        {
            // A rival in camp 1 with 5 fortresses created ranks above the player's 2.
            Player rival = GameServerHost.State.CreatePlayer("13900000002");
            rival.Name = "Rival";
            rival.Camp = 1;
            rival.Records["createFortressNum"] = 5;
            player.Records["createFortressNum"] = 2;
        }

        Play.Click(OpenInfo(), "fl_phb");
        // Waits until all four groups exist; group 0 lists createFortressNum.
        Play.Until(() => UI_RankListWindow.IsBuild && UI_RankListWindow.GetIns.IsShow && UI_RankListWindow.GetIns.mListGroups.Count == 4);
        UI_RankListGroup approve = UI_RankListWindow.GetIns.mListGroups[0];
        Play.Until(() => approve.GetComponentsInChildren<UI_RankListItem>().Length == 2);

        // A rank reads item 246, the number, then item 247; a value reads the number, a space,
        // then item 249.
        string rank = StrDicManager.Instance.GetItem(246).Str;
        string rankEnd = StrDicManager.Instance.GetItem(247).Str;
        string unit = " " + StrDicManager.Instance.GetItem(249).Str;
        Assert.Equal(StrDicManager.Instance.GetItem(361).Str, Play.Text(approve.gameObject, "bt_Text"));
        UI_RankListItem[] rows = approve.GetComponentsInChildren<UI_RankListItem>();
        Assert.Equal(new[] { "Rival", "Hunter" }, rows.Select(r => Play.Text(r.gameObject, "nr_Text")));
        Assert.Equal(new[] { rank + 1 + rankEnd, rank + 2 + rankEnd }, rows.Select(r => Play.Text(r.gameObject, "mingci")));
        Assert.Equal(new[] { "5" + unit, "2" + unit }, rows.Select(r => Play.Text(r.gameObject, "shuzi")));
        // The player's own row, the second one, carries the xz_zj marker.
        Assert.True(Play.Find(rows[1].gameObject, "xz_zj").activeSelf);

        UI_RankListGroup level = UI_RankListWindow.GetIns.mListGroups[1];
        // The second group shows the player's own rank directly: first, at level 1.
        Assert.Equal(rank + 1 + rankEnd, Play.Text(level.gameObject, "mingci"));
        Assert.Equal("1 " + StrDicManager.Instance.GetItem(248).Str, Play.Text(level.gameObject, "shuzi"));
    }
}
