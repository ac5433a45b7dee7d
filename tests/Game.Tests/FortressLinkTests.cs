using System;
using System.Linq;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

/// <summary>
/// Fortress creation, station review, links and areas, fortress keys, and other players' map changes.
/// </summary>
public class FortressLinkTests
{
    readonly ITestOutputHelper o;
    public FortressLinkTests(ITestOutputHelper o) { this.o = o; }

    /// <summary>
    /// Play.EnterGame with the world the server shows the player made first: the seeded fixed fortress
    /// moved to about 90 m, farther than the fortress minimum distance (GlobalSetting FortressMinDis 50).
    /// </summary>
    static Player EnterAwayFromFortresses()
    {
        Play.Start();
        Player player;
        lock (GameServerHost.State.Lock)
        {
            GameServerHost.State.SeedWorld(0, 0);
            GameServerHost.State.FindFortress(1).Lat = 0.0008;
            player = GameServerHost.State.CreatePlayer("13900000001");
            player.Name = "Hunter";
            player.Camp = 2;
            player.HasHead = true;
            player.HeadImage = "default";
        }
        PlayerPrefs.SetString("LoginUniqueToken", player.Token);
        Play.Until(() => UI_IDCard.IsBuild && UI_IDCard.GetIns.IsShow && !Play.Find(UI_IDCard.GetIns.gameObject, "idka").GetComponent<Animator>().enabled);
        Play.DragDown(Play.Find(UI_IDCard.GetIns.gameObject, "idka_hd"));
        Play.Until(() => Global.GameState == EGameState.GAME_Gaming && UI_MainUI.IsBuild && UI_MainUI.GetIns.IsShow, 120);
        return player;
    }

    static bool Tipped(string text)
    {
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
    static void OpenBagItem(string name)
    {
        Play.Click(UI_MainUI.GetIns.gameObject, "zhongduan_Button");
        Play.Until(() => UI_TerminalWindow.IsBuild && UI_TerminalWindow.GetIns.IsShow);
        Play.Click(UI_TerminalWindow.GetIns.gameObject, "fl_beibao");
        GameObject bag = Play.Find(UI_TerminalWindow.GetIns.gameObject, "beibao");
        UI_PackBagItem row = null;
        Play.Until(() => (row = bag.GetComponentsInChildren<UI_PackBagItem>().FirstOrDefault(r => Play.Text(r.gameObject, "nametext") == name)) != null);
        row.GetComponent<Button>().onClick.Invoke();
    }

    [Fact]
    public void CreateAFortressFromACoreInTheBag()
    {
        Player player = EnterAwayFromFortresses();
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

        Play.Until(() => DATA_FortressInfo.GetIns.mFortressRoleList.Any(f => f.mEntityInfo.id == 100001 && f.mModelRole != null)
            && DATA_PlayerInfo.GetIns.GetPackItemNumByTid(ServerState.FortressCoreItem, 0) == 0);
        Assert.False(UI_CreateStation.GetIns.IsShow);
        Assert.True(Tipped(string.Format(Str(324), 1)));
        lock (GameServerHost.State.Lock)
        {
            Fortress made = GameServerHost.State.FindFortress(100001);
            Assert.Equal("Tower", made.Name);
            Assert.Equal("By the river", made.Description);
            Assert.Equal(player.Camp, made.Camp);
            Assert.Equal(0, GameServerHost.State.Count(player, ServerState.FortressCoreItem));
        }
    }

    [Fact]
    public void ApplyForAStationReviewUploadsThePhotoAndSendsTheText()
    {
        EnterAwayFromFortresses();
        Play.Click(UI_MainUI.GetIns.gameObject, "sq_jz");
        Play.Until(() => UI_CheckStation.IsBuild && UI_CheckStation.GetIns.IsShow);
        GameObject review = UI_CheckStation.GetIns.gameObject;

        Play.Click(review, "by_botton");
        TakePhoto();
        Play.Until(() => !Play.Find(review, "tianjia").activeSelf);
        Play.Type(review, "name", "Tower");
        Play.Type(review, "neirong", "By the river");
        Play.Click(review, "sq_botton");

        Play.Until(() => Tipped(Str(363)));
        Assert.False(UI_CheckStation.GetIns.IsShow);
        lock (GameServerHost.State.Lock)
        {
            string sent = Assert.Single(GameServerHost.State.StationReviews);
            Assert.Contains("Tower", sent);
            Assert.Contains("By the river", sent);
        }
        Assert.True(GameServerHost.HasPicture(DATA_PlayerInfo.GetIns.mUpLoadFortressKey));
    }
}
