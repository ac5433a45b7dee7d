using System.Linq;

using Games.UI;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The debug panel UI_TestGUICtrl, which the scene holds: the cheat window, the log switch, logout.
/// </summary>
public class DebugPanelTests
{
    /// <summary>
    /// The panel the program placed under the Canvas, collapsed: its switch shows its buttons.
    /// </summary>
    static GameObject OpenPanel()
    {
        GameObject panel = Play.Find(GameObject.Find("Canvas"), "TestGUI");
        Assert.False(Play.Find(panel, "CtrlRoot").activeSelf);
        Play.Click(panel, "Swtich");
        return panel;
    }

    static void Commit(GameObject cheat, string id, string num)
    {
        Play.Type(cheat, "IDInput", id);
        Play.Type(cheat, "NumInput", num);
        Play.Click(cheat, "Commit");
    }

    [Fact]
    public void TheCheatWindowGivesMoneyExperienceAndItems()
    {
        Player player = Play.EnterGame();
        GameObject main = UI_MainUI.GetIns.gameObject;
        Play.Frames(8);
        GameObject panel = OpenPanel();

        Play.Click(panel, "GlodFinger");
        Play.Until(() => UI_CheatWindow.IsBuild && UI_CheatWindow.GetIns.IsShow);
        GameObject cheat = UI_CheatWindow.GetIns.gameObject;
        int money = (int)DATA_PlayerInfo.GetIns.mData.attrib.money;
        Commit(cheat, "-2", "500");
        Play.Until(() => DATA_PlayerInfo.GetIns.mData.attrib.money >= money + 500
            && Play.Find(main, "god").GetComponentInChildren<Text>().text == DATA_PlayerInfo.GetIns.mData.attrib.money.ToString());
        int exp = (int)DATA_PlayerInfo.GetIns.mTData.currentExperience;
        Commit(cheat, "-1", "50");
        Play.Until(() => DATA_PlayerInfo.GetIns.mTData.currentExperience >= exp + 50);
        // The bar fills its frame (100 wide) as far as the experience goes toward the 100 level 1 needs.
        Assert.Equal(Mathf.Min((int)DATA_PlayerInfo.GetIns.mTData.currentExperience, 100) * 0.993f, Play.Find(main, "nl_tiao").GetComponent<RectTransform>().sizeDelta.x, 2);
        Commit(cheat, "2", "3");
        Play.Until(() =>
        {
            lock (GameServerHost.State.Lock)
            {
                return player.Bag.Any(b => b.TbId == 2);
            }
        });
        Play.Click(cheat, "Close");

        Play.Until(() => DATA_PlayerInfo.GetIns.mData.packages.BackPack.yesStackItems.Any(i => i != null && i.tbId == 2 && i.num >= 3));
        Assert.False(UI_CheatWindow.GetIns.IsShow);
    }

    [Fact]
    public void TheScanPlacesTheThingsNearByForItsEnergy()
    {
        // Besides the world seeded round the player (three items, a fortress key and an NPC copy
        // within 30 m), a crystal lies 1.1 km off, out of the terminal's view.
        Play.EnterGame(setup: p => GameServerHost.State.MapObjects.Add(new MapObj { Type = 3, Id = ServerState.CrystalItem, Lat = 0.01, DetectionIndex = 2, PosIndex = 1 }));
        Play.Until(() => DATA_SceneData.GetIns.mSceneObjList.Count == 6);
        int energy = DATA_PlayerInfo.GetIns.mTData.electricEnergy;

        Play.Click(OpenPanel(), "Scan");
        Play.Until(() => FortressTests.Tipped(FortressTests.Str(164)));
        Assert.Equal(energy - DATA_PlayerInfo.GetIns.mTBattleInfo.PerDetectEnergyUse, DATA_PlayerInfo.GetIns.mTData.electricEnergy);
        Play.Until(() => DATA_SceneData.GetIns.mSceneObjList.Count == 11);
        Assert.Equal(new[] { EEntitiesType.Item, EEntitiesType.Item, EEntitiesType.Item, EEntitiesType.Copy, EEntitiesType.FortressKey },
            DATA_SceneData.GetIns.mSceneObjList.Skip(6).Select(r => r.mEntityInfo.type));
    }

    [Fact]
    public void TheLogSwitchTurnsLoggingOnAndLogoutForgetsTheLogin()
    {
        Play.AtTheIdCard("13900000002");
        GameObject panel = OpenPanel();

        Play.Click(panel, "LogSwitch");
        Assert.True(Debuger.EnableLog);
        Assert.Equal(1, PlayerPrefs.GetInt("LOG"));

        Play.Click(panel, "Logout");
        GameObject box = UI_MessageBox.GetIns.gameObject;
        Assert.Equal("确认注销", Play.Text(box, "wenzi"));
        Play.Click(box, "quxiao_botton");
        Assert.False(PlayerPrefs.HasKey("LoginUniqueToken"));
    }
}
