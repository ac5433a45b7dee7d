using System;
using System.Linq;
using System.Net.Http;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

using GameServer;
using Player = GameServer.Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The main map: the surroundings placed by the around-info and the other players' pushes, the
/// steady polling shown on the main screen, its tabs and tips, the long-press scan, the map
/// monsters, picking things up and inspecting another player.
/// </summary>
public class MapTests
{
    /// <summary>
    /// Another player near by, on another phone: reports his position over HTTP with his token in
    /// the X-Token header, and holds a push socket while he is online.
    /// </summary>
    sealed class Neighbour
    {
        static readonly HttpClient sHttp = new HttpClient();

        public readonly Player Data;
        ClientWebSocket mSocket;

        public Neighbour(string phone, string name, int camp, int level)
        {
            lock (GameServerHost.State.Lock)
            {
                Data = GameServerHost.State.CreatePlayer(phone);
                Data.Name = name;
                Data.Camp = camp;
                Data.Level = level;
                Data.HasHead = true;
                Data.HeadImage = "default";
            }
        }

        public void GoOnline()
        {
            mSocket = new ClientWebSocket();
            mSocket.ConnectAsync(new Uri("ws://127.0.0.1:" + GameServerHost.DefaultPort + "/?token=" + Data.Token), CancellationToken.None).GetAwaiter().GetResult();
            SpinWait.SpinUntil(() => GameServerHost.Hub.IsOnline(Data.Id), 5000);
        }

        public void GoOffline()
        {
            mSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None).GetAwaiter().GetResult();
        }

        /// <summary>Command 2, as his own client sends it every few seconds.</summary>
        public void ReportPosition(double latitude, double longitude)
        {
            string json = new JsonObject { ["latitude"] = latitude, ["longitude"] = longitude, ["camp"] = Data.Camp, ["headImageVersion"] = 0 }.ToJsonString();
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, "http://127.0.0.1:" + GameServerHost.DefaultPort + "/g/2");
            request.Headers.Add("X-Token", Data.Token);
            request.Content = new StringContent(json, Encoding.UTF8);
            sHttp.SendAsync(request).GetAwaiter().GetResult();
        }
    }

    /// <summary>
    /// A returning player (the server's world set up first, if asked) drags his ID card down and
    /// closes the epic window the first visit opens once the entry animation is over. The desktop
    /// has no GPS fix, so he stands at 0,0 among the things the server seeds there; its neutral
    /// fortress is moved 300 m off, out of his reach, so it neither starts an occupation nor shoots
    /// the monsters coming for him.
    /// </summary>
    static Player EnterMap(Action<Player> world = null)
    {
        Player player = Play.EnterGame("13900000021", setup: p =>
        {
            GameServerHost.State.SeedWorld(0, 0);
            GameServerHost.State.FindFortress(1).Lat = 0.003;
            world?.Invoke(p);
        });
        Play.Until(() => UI_EpicWindow.IsBuild && UI_EpicWindow.GetIns.IsShow);
        Play.Click(UI_EpicWindow.GetIns.gameObject, "CloseBtn");
        return player;
    }

    static Fortress AddFortress(double latitude, double longitude, int camp)
    {
        Fortress f = new Fortress { Id = GameServerHost.State.NextFortressId++, Lat = latitude, Lng = longitude, Camp = camp };
        GameServerHost.State.Fortresses.Add(f);
        return f;
    }

    /// <summary>The compass turns the map north-up: the camera looks down on the player from above.</summary>
    static void TurnMapNorth()
    {
        Play.Click(UI_MainUI.GetIns.gameObject, "di02");
        Play.Frames(0.2f);
    }

    /// <summary>The right mouse button drags the map round the player a little.</summary>
    static void TurnMap()
    {
        Vector3 at = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        Input.SetMouse(at, true, 1);
        Play.Frames(0.05f);
        Input.SetMouse(at + Vector3.right * 150, true, 1);
        Play.Frames(0.05f);
        Input.SetMouse(at + Vector3.right * 150, false, 1);
        Play.Frames(0.05f);
    }

    /// <summary>
    /// A finger tapping thing where it shows at world, once no tip takes the touch, on a spot that
    /// nothing else on the map covers (an AR copy may stand in front); the map is turned round the
    /// player until one shows. The finger follows a thing that moves.
    /// </summary>
    static void Tap(MonoBehaviour thing, Func<Vector3> world)
    {
        Camera camera = CameraCtrl.GetIns.mCamera3D;
        Vector3 spot;
        for (int turn = 0; ; turn++)
        {
            Play.Until(() => !PCanvasMgr.GetIns.CheckGuiRaycastObjects(), 10);
            if (InSight(thing, world(), out spot))
            {
                break;
            }
            Assert.True(turn < 24, thing.name + " can't be tapped from any side");
            TurnMap();
        }
        Vector3 offset = spot - camera.WorldToScreenPoint(world());
        Input.SetMouse(spot, true);
        Play.Frames(0.1f);
        Input.SetMouse(camera.WorldToScreenPoint(world()) + offset, false);
        Play.Frames(0.2f);
    }

    /// <summary>The marker a map item shows 3 units above its spot.</summary>
    static void TapItem(int id)
    {
        SceneRole item = null;
        Play.Until(() => (item = DATA_SceneData.GetIns.mSceneObjList.FirstOrDefault(r => r.mEntityInfo.type == EEntitiesType.Item && r.mEntityInfo.id == id && r.mIsLoadObj == 1)) != null);
        Tap(item, () => item.transform.position + Vector3.up * 3f);
    }

    /// <summary>
    /// Whether the thing shows on the screen near world with nothing in front of it: a spot where a
    /// finger meets the click box that answers for it first.
    /// </summary>
    static bool InSight(MonoBehaviour thing, Vector3 world, out Vector3 spot)
    {
        return Play.SpotOf(world, hit => hit.transform.GetComponent<ColliderTrigger>()?.OnClickChoseCallBack?.Target == thing, out spot);
    }

    static string Str(int id)
    {
        return Table.StrDicManager.Instance.GetItem(id).Str;
    }

    static bool Tipped(int id)
    {
        return UI_SysMsgTip.GetIns.GetComponentsInChildren<UI_SysMsgTipItem>(true).Any(t => t.mIsInUse && t.mTipStr == Str(id));
    }

    static string Money()
    {
        return Play.Find(UI_MainUI.GetIns.gameObject, "god").GetComponentInChildren<Text>().text;
    }

    static string Energy()
    {
        return Play.Text(Play.Find(UI_MainUI.GetIns.gameObject, "ar_nl"), "Text01");
    }

    [Fact]
    public void TheAroundInfoPlacesFortressesLinesAreasAndItemsAndPushesBringAndTakeOtherPlayers()
    {
        Fortress a = null, b = null, c = null;
        Player player = EnterMap(p =>
        {
            a = AddFortress(0.0010, 0.0000, 2);
            b = AddFortress(0.0010, 0.0010, 2);
            c = AddFortress(0.0000, 0.0010, 2);
            GameServerHost.State.Lines.Add(new Line { Start = a.Id, End = b.Id, Camp = 2 });
            GameServerHost.State.Lines.Add(new Line { Start = b.Id, End = c.Id, Camp = 2 });
            GameServerHost.State.Lines.Add(new Line { Start = c.Id, End = a.Id, Camp = 2 });
            GameServerHost.State.Areas.Add(new Area { A = a.Id, B = b.Id, C = c.Id, Camp = 2 });
        });

        Assert.Equal(new[] { 1, a.Id, b.Id, c.Id }, DATA_FortressInfo.GetIns.mFortressRoleList.Select(f => f.mEntityInfo.id).OrderBy(i => i));
        Assert.Equal(3, DATA_SceneData.GetIns.mLinesList.Count);
        Assert.Equal(DATA_SceneData.GetIns.MakeAreaKey(a.Id, b.Id, c.Id), DATA_SceneData.GetIns.mAreasList.Single().mAreaInfo.strKey);
        lock (GameServerHost.State.Lock)
        {
            Assert.Equal(GameServerHost.State.MapObjects.Select(o => o.Id).OrderBy(i => i), DATA_SceneData.GetIns.mSceneObjList.Select(r => r.mEntityInfo.id).OrderBy(i => i));
        }
        // The position reports (2) tell the client the area the server files it under.
        Play.Until(() => DATA_PlayerInfo.GetIns.mCurGPSAreaIndex == player.AreaKey && player.AreaKey.Length > 0);

        Neighbour other = new Neighbour("13900000022", "Scout", 1, 3);
        other.GoOnline();
        other.ReportPosition(0.0002, 0.0001);
        PlayerRole role = null;
        Play.Until(() => (role = DATA_OtherPlayerInfo.GetIns.mPlayerRoleList.FirstOrDefault(r => r.mPlayerInfo.playerId == other.Data.Id)) != null, 5);
        Play.Frames(0.5f);
        Assert.Equal(Common.GamePosOfGps(0.0002f, 0.0001f, 0), role.transform.position);
        // A report from the same area comes as a move (1004): his marker walks there.
        other.ReportPosition(0.0004, 0.0001);
        Play.Until(() => (role.transform.position - Common.GamePosOfGps(0.0004f, 0.0001f, 0)).magnitude < 0.1f, 8);

        other.GoOffline();
        Play.Until(() => !DATA_OtherPlayerInfo.GetIns.mPlayerRoleList.Any(r => r.mPlayerInfo.playerId == other.Data.Id), 5);
    }

    [Fact]
    public void CampTerritoryAddressEnergySyncAndHeartbeat()
    {
        Player player = EnterMap(p =>
        {
            p.Energy = 15;
            Fortress a = AddFortress(0.0010, 0.0000, 1);
            Fortress b = AddFortress(0.0010, 0.0010, 2);
            Fortress c = AddFortress(0.0000, 0.0010, 2);
            Fortress d = AddFortress(-0.0010, 0.0010, 2);
            GameServerHost.State.Areas.Add(new Area { A = a.Id, B = b.Id, C = c.Id, Camp = 1 });
            GameServerHost.State.Areas.Add(new Area { A = a.Id, B = b.Id, C = d.Id, Camp = 2 });
            GameServerHost.State.Areas.Add(new Area { A = a.Id, B = c.Id, C = d.Id, Camp = 2 });
            GameServerHost.State.Areas.Add(new Area { A = b.Id, B = c.Id, C = d.Id, Camp = 2 });
        });
        GameObject main = UI_MainUI.GetIns.gameObject;

        Play.Until(() => Play.Text(main, "lv_shuzhi") == "25.0%" && Play.Text(main, "lan_shuzhi") == "75.0%", 20);
        string address = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.0000},{1:0.0000}", player.Lat, player.Lng);
        Play.Until(() => Play.Text(main, "quyu") == "当前区域:" + address, 20);

        // The server's energy changed (low energy keeps the monsters away from it meanwhile).
        lock (GameServerHost.State.Lock)
        {
            player.Energy = 10;
        }
        Play.Until(() => Energy() == "10", 40);
        Assert.Equal(10, DATA_PlayerInfo.GetIns.mTData.electricEnergy);

        // A heartbeat goes out every 10 s; the next one waits until the answer to the last is in.
        GameServerHost.Conditions.NoReplyCmd = 87;
        GameServerHost.Conditions.NoReply = true;
        Play.Until(() => !DATA_PlayerInfo.GetIns.mIsCanUpOnline, 15);
        GameServerHost.Conditions.NoReply = false;
        Play.Until(() => DATA_PlayerInfo.GetIns.mIsCanUpOnline, 5);
    }

    [Fact]
    public void TheTabsOpenChatContactsTerminalAndHunterInfoAndTheMapTabClosesThem()
    {
        EnterMap();
        GameObject main = UI_MainUI.GetIns.gameObject;

        Play.Click(main, "xiaoxi_Button");
        Assert.True(UI_ChatWindow.GetIns.IsShow);
        Play.Click(main, "tongxunlu_Button");
        Assert.True(UI_ContactWindow.GetIns.IsShow);
        Assert.False(UI_ChatWindow.GetIns.IsShow);
        Play.Click(main, "zhongduan_Button");
        Assert.True(UI_TerminalWindow.GetIns.IsShow);
        Assert.False(UI_ContactWindow.GetIns.IsShow);
        Play.Click(main, "geren_Button");
        Assert.True(UI_HunterInfo.GetIns.IsShow);
        Assert.False(UI_TerminalWindow.GetIns.IsShow);
        Assert.False(Play.Find(main, "ar_zhinanzhen").activeSelf);

        Play.Click(main, "map_Button");
        Assert.False(UI_HunterInfo.GetIns.IsShow);
        Assert.True(Play.Find(main, "ar_zhinanzhen").activeInHierarchy);
    }

    [Fact]
    public void TheCompassEnergyBarAndTheGpsLowEnergyAndFlightTips()
    {
        EnterMap(p => p.Energy = 15);
        GameObject main = UI_MainUI.GetIns.gameObject;

        TurnMapNorth();
        Assert.Equal(EForwardState.North, Main.Ins.mForwardState);
        Assert.True(CameraCtrl.GetIns.mCamera3D.transform.position.y > MainRole.GetIns.transform.position.y);

        GameObject bar = Play.Find(main, "ar_nl");
        Play.Click(main, "ar_nl");
        Assert.True(Play.Find(bar, "Text01").activeInHierarchy);
        Assert.Equal("15", Play.Text(bar, "Text01"));
        Assert.Equal(DATA_PlayerInfo.GetIns.mTBattleInfo.MaxEnergy.ToString(), Play.Text(bar, "Text03"));
        Play.Click(main, "ar_nl");
        Assert.False(Play.Find(bar, "Text01").activeInHierarchy);

        // No satellites on a desktop: the signal shows red and its tip can be asked for.
        Play.Click(main, "gps");
        Assert.True(Play.Find(main, "di").activeInHierarchy);
        Assert.Equal(Str(348), Play.Text(main, "wenzi"));

        Button[] warnings = GameObject.FindObjectsOfType<Button>().Where(w => w.name.StartsWith("stand07") && w.gameObject.activeInHierarchy).ToArray();
        Assert.Single(warnings);
        warnings[0].onClick.Invoke();
        Assert.True(Tipped(187));

        // The server tells the next position report that the player moves too fast to be walking.
        GameServerHost.Conditions.TrajectoryStatus = 2;
        GameServerHost.Conditions.SetNextStatus(2, 279);
        Play.Until(() => Main.Ins.mPlayerTrajectoryStatus == 2, 10);
        Play.Frames(0.1f);
        Button flight = GameObject.FindObjectsOfType<Button>().Single(w => w.name.StartsWith("stand07") && w.gameObject.activeInHierarchy && w != warnings[0]);
        flight.onClick.Invoke();
        Assert.True(Tipped(336));
    }

    [Fact]
    public void HoldingAFingerOnTheMapScansAndTheMonstersInReachLockOn()
    {
        EnterMap();
        Vector3 spot = new Vector3(Screen.width / 2f, Screen.height * 0.4f, 0);
        Image ring = MainRole.GetIns.mPressScanImage;

        Input.SetMouse(spot, true);
        Play.Frames(0.9f);
        Assert.True(ring.fillAmount > 0.2f);
        float rate = MainRole.GetIns.mScanRate;
        Input.SetMouse(spot, false);
        Play.Frames(0.1f);

        Assert.True(Main.Ins.mIsScan);
        Assert.Equal(0, ring.fillAmount);
        float reach = rate * DATA_PlayerInfo.GetIns.mCurTbData.launchRadius;
        Assert.Equal(reach, DATA_PlayerInfo.GetIns.mScanDis);
        Assert.True(MainRole.GetIns.mPressScanTip.activeInHierarchy);
        Assert.Equal((rate * 100).ToString("f0") + "%" + reach.ToString("f0") + Str(261), MainRole.GetIns.mPressScanTipTxt.text);
        foreach (MonsterMapRole monster in MapCopyCtrl.GetIns.mMapNPCList.Cast<MonsterMapRole>().Where(m => !m.mIsDeath && m.mPosOffset.magnitude < reach))
        {
            Assert.Same(MainRole.GetIns.gameObject, monster.mAI.mTarget);
        }
        Play.Frames(2.5f);
        Assert.False(Main.Ins.mIsScan);
    }

    [Fact]
    public void MapMonstersComingForThePlayerAreShotDownForGoldAndExperience()
    {
        Player player = EnterMap();

        Play.Until(() =>
        {
            Play.FaceMonster();
            return player.Money > 1000 && player.Exp > 0;
        }, 120);
        Play.Until(() => Money() == player.Money.ToString() && DATA_PlayerInfo.GetIns.mTData.currentExperience == player.Exp, 10);
    }

    [Fact]
    public void MapMonstersReachingAnUnarmedPlayerDrainHisEnergy()
    {
        Player player = EnterMap(p => p.ArBar[0] = 0);
        GameObject flash = Play.Find(UI_MainUI.GetIns.gameObject, "jz_wangge");

        Play.Until(() => player.Energy < 600 && flash.activeSelf, 120);
        Play.Until(() => Energy() == player.Energy.ToString(), 5);
        Assert.Equal(player.Energy, DATA_PlayerInfo.GetIns.mTData.electricEnergy);
    }

    [Fact]
    public void TappingAMapMonsterShowsWhatItIs()
    {
        EnterMap();
        TurnMapNorth();
        MonsterMapRole monster = null;
        Play.Until(() => (monster = MapCopyCtrl.GetIns.mMapNPCList.Cast<MonsterMapRole>().FirstOrDefault(m => m.mIsLoadObj == 2 && !m.mIsDeath && InSight(m, m.mBattleRoleBase.transform.position, out _))) != null, 60);

        Tap(monster, () => monster.mBattleRoleBase.transform.position);

        Play.Until(() => UI_MapMonsterUI.IsBuild && UI_MapMonsterUI.GetIns.IsShow, 2);
        GameObject window = UI_MapMonsterUI.GetIns.gameObject;
        Assert.Equal(monster.mTbData.Name, Play.Text(window, "name"));
        Assert.Equal(monster.mTbData.Lev + "级", Play.Text(window, "lv"));
        Play.Click(window, "close_Button");
        Assert.False(UI_MapMonsterUI.GetIns.IsShow);
    }

    [Fact]
    public void TappingGoldAndAnEnergyFragmentPicksThemUp()
    {
        // With little energy left the monsters leave the player alone meanwhile.
        Player player = EnterMap(p => p.Energy = 15);
        TurnMapNorth();

        TapItem(ServerState.GoldItem);
        Play.Until(() => player.Money == 1010 && Money() == "1010", 10);
        Assert.Equal(1010, (int)DATA_PlayerInfo.GetIns.mData.attrib.money);

        TapItem(ServerState.EnergyFragmentItem);
        Play.Until(() => player.Energy == 35 && Energy() == "35", 10);
        Assert.Equal(35, DATA_PlayerInfo.GetIns.mTData.electricEnergy);
        lock (GameServerHost.State.Lock)
        {
            Assert.DoesNotContain(GameServerHost.State.MapObjects, o => o.Type == 3 && (o.Id == ServerState.GoldItem || o.Id == ServerState.EnergyFragmentItem));
        }
        Assert.DoesNotContain(DATA_SceneData.GetIns.mSceneObjList, r => r.mEntityInfo.type == EEntitiesType.Item && (r.mEntityInfo.id == ServerState.GoldItem || r.mEntityInfo.id == ServerState.EnergyFragmentItem));
    }

    [Fact]
    public void AnItemOnTheMapIsPickedUpThroughItsDetailsIntoTheBag()
    {
        Player player = EnterMap();
        TurnMapNorth();
        int before = DATA_PlayerInfo.GetIns.GetPackItemNumByTid(ServerState.CrystalItem);

        TapItem(ServerState.CrystalItem);
        Play.Until(() => UI_ItemDetail.IsBuild && UI_ItemDetail.GetIns.IsShow, 2);
        GameObject detail = UI_ItemDetail.GetIns.gameObject;
        Assert.Equal(Table.ItemManager.Instance.GetItem(ServerState.CrystalItem).Name, Play.Text(detail, "Text_name"));
        Play.Click(detail, "sq_botton");

        Play.Until(() => !UI_ItemDetail.GetIns.IsShow, 10);
        Assert.Equal(before + 1, DATA_PlayerInfo.GetIns.GetPackItemNumByTid(ServerState.CrystalItem));
        lock (GameServerHost.State.Lock)
        {
            Assert.Equal(before + 1, GameServerHost.State.Count(player, ServerState.CrystalItem));
        }
        Assert.DoesNotContain(DATA_SceneData.GetIns.mSceneObjList, r => r.mEntityInfo.type == EEntitiesType.Item && r.mEntityInfo.id == ServerState.CrystalItem);
    }

    [Fact]
    public void TappingAnotherPlayerShowsHisCard()
    {
        EnterMap();
        Neighbour other = new Neighbour("13900000023", "Scout", 1, 3);
        other.GoOnline();
        other.ReportPosition(0.0003, -0.0003);
        PlayerRole role = null;
        Play.Until(() => (role = DATA_OtherPlayerInfo.GetIns.mPlayerRoleList.FirstOrDefault(r => r.mPlayerInfo.playerId == other.Data.Id)) != null, 5);
        TurnMapNorth();

        Tap(role, () => role.mPlayerHead.transform.position);

        Play.Until(() => UI_OtherPlayerInfo.IsBuild && UI_OtherPlayerInfo.GetIns.IsShow && Play.Text(UI_OtherPlayerInfo.GetIns.gameObject, "wanjia_name") == "Scout", 5);
        GameObject card = UI_OtherPlayerInfo.GetIns.gameObject;
        Assert.Equal("3", Play.Text(card, "lv_shuzi"));
        Assert.Equal(Global.mGreenName, Play.Text(card, "Text01"));
    }

    [Fact]
    public void AnEnergyFragmentIsLeftLyingWhileTheEnergyIsFull()
    {
        EnterMap();
        TurnMapNorth();

        TapItem(ServerState.EnergyFragmentItem);

        Assert.True(Tipped(109));
        Play.Frames(1);
        Assert.Contains(DATA_SceneData.GetIns.mSceneObjList, r => r.mEntityInfo.type == EEntitiesType.Item && r.mEntityInfo.id == ServerState.EnergyFragmentItem);
        lock (GameServerHost.State.Lock)
        {
            Assert.Contains(GameServerHost.State.MapObjects, o => o.Id == ServerState.EnergyFragmentItem);
        }
    }
}
