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
    /// A returning player enters as in Play.EnterGame, with the server's world set up first if asked
    /// (the player stands at 0, 0), and closes the epic window the first visit opens.
    /// </summary>
    static Player Enter(Action<ServerState, Player> world = null)
    {
        Play.Start();
        Player player;
        lock (GameServerHost.State.Lock)
        {
            player = GameServerHost.State.CreatePlayer("13900000001");
            player.Name = "Hunter";
            player.Camp = 2;
            player.HasHead = true;
            player.HeadImage = "default";
            if (world != null)
            {
                world(GameServerHost.State, player);
            }
        }
        PlayerPrefs.SetString("LoginUniqueToken", player.Token);
        Play.Until(() => UI_IDCard.IsBuild && UI_IDCard.GetIns.IsShow && !Play.Find(UI_IDCard.GetIns.gameObject, "idka").GetComponent<Animator>().enabled);
        Play.DragDown(Play.Find(UI_IDCard.GetIns.gameObject, "idka_hd"));
        Play.Until(() => Global.GameState == EGameState.GAME_Gaming && UI_MainUI.IsBuild && UI_MainUI.GetIns.IsShow, 120);
        Play.Until(() => UI_EpicWindow.IsBuild && UI_EpicWindow.GetIns.IsShow);
        Play.Click(UI_EpicWindow.GetIns.gameObject, "CloseBtn");
        return player;
    }

    /// <summary>
    /// The seeded fixed fortress moved to about 220 m: farther than GlobalSetting FortressMinDis (50 m)
    /// and out of its attack range (FortressMiracle 100 m), where the player would occupy it.
    /// </summary>
    static void FortressesAway(ServerState s, Player p)
    {
        s.SeedWorld(0, 0);
        s.FindFortress(1).Lat = 0.002;
    }

    /// <summary>The player's own camp fortress "Tower" 30 m north with energy 100, and keys of it in his bag.</summary>
    static Fortress OwnFortressWithKeys(ServerState s, Player p, int keys)
    {
        Fortress f = new Fortress { Id = s.NextFortressId++, Name = "Tower", Lat = 0.0003, Camp = p.Camp, Controller = p.Id, ControllerName = p.Name, Energy = 100 };
        s.Fortresses.Add(f);
        s.AddKey(p, f, keys);
        return f;
    }

    /// <summary>A finger tapping the map where a world point shows.</summary>
    static void Tap(Vector3 world)
    {
        Vector3 screen = CameraCtrl.GetIns.mCamera3D.WorldToScreenPoint(world);
        Input.SetMouse(screen, true);
        Play.Frames(0.15f);
        Input.SetMouse(screen, false);
        Play.Frames(0.2f);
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
    static void OpenBagItem(string name, Table.EItemBagKind kind = Table.EItemBagKind.ALL)
    {
        Play.Click(UI_MainUI.GetIns.gameObject, "zhongduan_Button");
        Play.Until(() => UI_TerminalWindow.IsBuild && UI_TerminalWindow.GetIns.IsShow);
        Play.Click(UI_TerminalWindow.GetIns.gameObject, "fl_beibao");
        GameObject bag = Play.Find(UI_TerminalWindow.GetIns.gameObject, "beibao");
        if (kind != Table.EItemBagKind.ALL)
        {
            Play.Click(bag, "fl_xiaohao");
            bag.GetComponentsInChildren<UI_PackBagTitle>().First(t => t.mCurGroupKind == kind).GetComponent<Button>().onClick.Invoke();
        }
        UI_PackBagItem row = null;
        Play.Until(() => (row = bag.GetComponentsInChildren<UI_PackBagItem>().FirstOrDefault(r => Play.Text(r.gameObject, "nametext") == name)) != null);
        row.GetComponent<Button>().onClick.Invoke();
    }

    [Fact]
    public void CreateAFortressFromACoreInTheBag()
    {
        Player player = Enter(FortressesAway);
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

    [Fact]
    public void PickUpAFortressKeyOnTheMapAndInspectItInTheBag()
    {
        Enter(FortressesAway);
        SceneRole key = null;
        Play.Until(() => (key = DATA_SceneData.GetIns.mSceneObjList.FirstOrDefault(r => r.mEntityInfo.type == EEntitiesType.FortressKey && r.mIsLoadObj == 1)) != null);
        Tap(key.transform.position + Vector3.up * 3f);
        Play.Until(() => UI_FortressKeyDetail.IsBuild && UI_FortressKeyDetail.GetIns.IsShow);
        GameObject detail = UI_FortressKeyDetail.GetIns.gameObject;
        Play.Until(() => Play.Text(detail, "name") == "Miracle fortress");

        Play.Click(detail, "Button_sq");
        Play.Until(() => DATA_PlayerInfo.GetIns.GetPackItemNumByTid(ServerState.KeyItem, 1) == 1);
        Assert.False(UI_FortressKeyDetail.GetIns.IsShow);
        Assert.DoesNotContain(key, DATA_SceneData.GetIns.mSceneObjList);

        OpenBagItem("Miracle fortress", Table.EItemBagKind.Key);
        Play.Until(() => UI_FortressKeyDetail.GetIns.IsShow && Play.Text(Play.Find(detail, "nr_Text01"), "Text01") == "100");
        Assert.Equal("1", Play.Text(detail, "shuliang"));
        Assert.Equal("1", Play.Text(detail, "lv"));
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
        Play.Until(() => Tipped(Str(184)) && Play.Text(Play.Find(detail, "nl_di03"), "Text01") == "110");
        lock (GameServerHost.State.Lock)
        {
            Assert.Equal(110, tower.Energy);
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
        Assert.Equal("x3", Play.Text(divide, "NumText"));
        Play.Click(divide, "AddBtn");
        Play.Click(divide, "DivideBtn");

        Play.Until(() => DATA_PlayerInfo.GetIns.GetPackItemNumByTid(ServerState.KeyItem, tower.Id) == 1);
        Assert.True(Tipped(string.Format(Str(342), 2, "Crystal")));
        Assert.False(UI_FortressKeyDetail.GetIns.IsShow);
        lock (GameServerHost.State.Lock)
        {
            Assert.Equal(1, GameServerHost.State.KeyCount(player, tower.Id));
            Assert.Equal(5, GameServerHost.State.Count(player, ServerState.CrystalItem));
        }
    }
}
