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
    static void Log(string s) { System.IO.File.AppendAllText("/tmp/fortress/log.txt", s + "\n"); }

    /// <summary>
    /// A returning player, as Play.EnterGame, whose map holds only the fortresses made by world
    /// (around his position, known once he has entered) instead of the server's seeded world.
    /// </summary>
    public static Player EnterAmong(Action<ServerState, Player> world)
    {
        Play.Start();
        Player player;
        lock (GameServerHost.State.Lock)
        {
            GameServerHost.State.WorldSeeded = true;
            player = GameServerHost.State.CreatePlayer("13900000001");
            player.Name = "Hunter";
            player.Camp = 2;
            player.HasHead = true;
            player.HeadImage = "default";
        }

        PlayerPrefs.SetString("LoginUniqueToken", player.Token);
        Play.Until(() => UI_IDCard.IsBuild && UI_IDCard.GetIns.IsShow && !Play.Find(UI_IDCard.GetIns.gameObject, "idka").GetComponent<Animator>().enabled);
        Play.DragDown(Play.Find(UI_IDCard.GetIns.gameObject, "idka_hd"));
        Play.Until(() => { lock (GameServerHost.State.Lock) { return player.Lat != 0; } });
        lock (GameServerHost.State.Lock)
        {
            world(GameServerHost.State, player);
        }
        Play.Until(() => Global.GameState == EGameState.GAME_Gaming && UI_MainUI.IsBuild && UI_MainUI.GetIns.IsShow, 120);
        return player;
    }

    /// <summary>A fortress of camp 2 (the player's) held by another player, about 11 m north.</summary>
    public static Fortress AllyFortress(ServerState s, Player p)
    {
        Player ally = s.CreatePlayer("13900000002");
        ally.Name = "Ally";
        ally.Camp = 2;
        Fortress f = new Fortress
        {
            Id = s.NextFortressId++, Name = "Tower", Description = "A tower", Lat = p.Lat + 0.0001, Lng = p.Lng, Camp = 2, Energy = 100,
            Creator = ally.Id, CreatorName = ally.Name, CreatorCamp = 2, Controller = ally.Id, ControllerName = ally.Name,
        };
        s.Fortresses.Add(f);
        return f;
    }

    /// <summary>The map role of a fortress, once its model is shown.</summary>
    public static FortressRole Role(int id)
    {
        FortressRole role = null;
        Play.Until(() => (role = DATA_FortressInfo.GetIns.mFortressRoleList.FirstOrDefault(r => r.mEntityInfo.id == id)) != null && role.mModelRole != null
            && DATA_FortressInfo.GetIns.mCurEnterFortressID == id);
        return role;
    }

    /// <summary>A finger tapping the screen where a thing of the scene shows.</summary>
    public static void Tap(Vector3 world)
    {
        Vector3 screen = CameraCtrl.GetIns.mCamera3D.WorldToScreenPoint(world);
        UnityEngine.Input.SetMouse(screen, true);
        Play.Frames(0.05f);
        UnityEngine.Input.SetMouse(screen, false);
        Play.Frames(0.05f);
    }

    public static void TapCollider(GameObject model)
    {
        BoxCollider box = model.GetComponentsInChildren<BoxCollider>(true).First(b => b.GetComponent<ColliderTrigger>() != null);
        Tap(box.transform.TransformPoint(box.center));
    }

    static GameObject OpenInfo(int id)
    {
        TapCollider(Role(id).mModelRole.gameObject);
        Play.Until(() => UI_BStationNInfo.IsBuild && UI_BStationNInfo.GetIns.IsShow);
        return UI_BStationNInfo.GetIns.gameObject;
    }

    [Fact]
    public void TapAFortressShowsItsInfoOutputAndAttributes()
    {
        Fortress f = null;
        EnterAmong((s, p) => f = AllyFortress(s, p));

        GameObject info = OpenInfo(f.Id);
        Play.Until(() => Play.Text(info, "name") == "Tower");
        Log("lv " + Play.Text(info, "lv") + " owner " + Play.Text(info, "name01") + " creator " + Play.Text(info, "name03"));
    }
}
