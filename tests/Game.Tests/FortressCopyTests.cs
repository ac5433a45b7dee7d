using System.Linq;

using GameServer;
using Player = GameServer.Player;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs in the copy of a fortress: the player enters it from the fortress's info window and builds,
/// upgrades, repairs and fights among its buildings.
/// </summary>
public class FortressCopyTests
{
    static void Log(string s) { System.IO.File.AppendAllText("/tmp/fortress/log.txt", s + "\n"); }

    /// <summary>The player's own fortress "Home" (level 2) about 11 m north, with a turret 15 m east of its centre.</summary>
    static Fortress OwnFortress(ServerState s, Player p)
    {
        Fortress f = new Fortress
        {
            Id = s.NextFortressId++, Name = "Home", Lat = 0.0001, Camp = p.Camp, Level = 2, Energy = 100,
            Creator = p.Id, CreatorName = p.Name, CreatorCamp = p.Camp, Controller = p.Id, ControllerName = p.Name,
        };
        f.Buildings.Add(new Building { BuildId = 1, X = 3, Y = 0, Level = 1, Hp = 200, PlayerId = p.Id });
        s.Fortresses.Add(f);
        return f;
    }

    /// <summary>The fortress's info window, its enter button, then yes in the box that asks.</summary>
    static GameObject EnterCopy(int id)
    {
        GameObject info = FortressTests.OpenInfo(id);
        Play.Until(() => Play.Clickable(info, "ck_botton"));
        Play.Click(info, "ck_botton");
        Play.Until(() => UI_MessageBox.IsBuild && UI_MessageBox.GetIns.IsShow);
        Assert.Equal(FortressTests.Str(217), Play.Text(UI_MessageBox.GetIns.gameObject, "wenzi"));
        Play.Click(UI_MessageBox.GetIns.gameObject, "queren_botton");
        Play.Until(() => UI_MainStationCopy.IsBuild && UI_MainStationCopy.GetIns.IsShow);
        return UI_MainStationCopy.GetIns.gameObject;
    }

    /// <summary>Where the cell of a server index shows in the copy.</summary>
    static Vector3 Cell(int x, int y)
    {
        return DATA_StationCopyInfo.GetIns.GetPosByCellIndex(DATA_StationCopyInfo.GetIns.ServerIndexToClient(new Vector2(x, y)));
    }

    /// <summary>A finger pressing a building card, pulling it up out of the list and letting go over a world point.</summary>
    static void DragOnto(UI_BuildItem card, Vector3 world)
    {
        PointerEventData finger = new PointerEventData(null);
        card.OnPointerDown(finger);
        Vector3 screen = CameraCtrl.GetIns.mCamera3D.WorldToScreenPoint(world);
        UnityEngine.Input.SetMouse(screen, true);
        finger.delta = new Vector2(0, 300);
        card.OnDrag(finger);
        Play.Frames(0.1f);
        UnityEngine.Input.SetMouse(screen, false);
        card.OnPointerUp(finger);
        Play.Frames(0.1f);
    }

    [Fact]
    public void EnterTheCopyOfAnOwnFortressAmongItsBuildings()
    {
        Fortress f = null;
        FortressTests.EnterAmong((s, p) => f = OwnFortress(s, p));

        GameObject copy = EnterCopy(f.Id);
        Assert.True(Main.Ins.mIsInStationCopy);
        Assert.Equal(EStationCopyType.SelfFortress, DATA_StationCopyInfo.GetIns.mCurCopyType);
        Assert.True(Play.Clickable(copy, "Button_jianzao") && Play.Clickable(copy, "Button_weixiu"));
        Assert.False(Play.Find(copy, "Button_gongji").activeSelf);
        Play.Until(() => DATA_StationCopyInfo.GetIns.mCopyBuildList.Count == 1 && DATA_StationCopyInfo.GetIns.mBagBuildInfoList.Any(b => b.tbInfo.ID == 7011 && b.count == 2));
        Assert.Equal(1, DATA_StationCopyInfo.GetIns.mCopyBuildList[0].mBuildInfo.buildId);
    }

    [Fact]
    public void PlaceABuildingFromTheDefenceTabAndItsConstructionFinishes()
    {
        Fortress f = null;
        FortressTests.EnterAmong((s, p) => f = OwnFortress(s, p));
        GameObject copy = EnterCopy(f.Id);
        Play.Until(() => DATA_StationCopyInfo.GetIns.mBagBuildInfoList.Count > 0);

        Application.logMessageReceived += (m, st, t) => { if (t == LogType.Exception || t == LogType.Error) Log(m + "\n" + st); };
        Play.Click(copy, "Button_jianzao");
        Play.Frames(1);
        Log("cards " + string.Join(",", copy.GetComponentsInChildren<UI_BuildItem>(true).Select(c => (c.mBagInfo.tbInfo == null ? "null" : c.mBagInfo.tbInfo.ID.ToString()) + "/" + c.gameObject.activeSelf + "/" + c.mBagInfo.type)) + " use " + DATA_StationCopyInfo.GetIns.mBagBuildUseList.Count + " bag " + string.Join(",", DATA_StationCopyInfo.GetIns.mBagBuildInfoList.Select(b => b.tbInfo.ID + "x" + b.count)));
        UI_BuildItem card = null;
        Play.Until(() => (card = copy.GetComponentsInChildren<UI_BuildItem>(true).FirstOrDefault(c => c.mBagInfo.tbInfo.ID == 7011)) != null && card.gameObject.activeSelf);
        Play.Click(copy, "jj_Button");
        Assert.False(card.gameObject.activeSelf);
        Play.Click(copy, "fy_Button");
        Assert.True(card.gameObject.activeSelf);
        Assert.Equal("2", Play.Text(card.gameObject, "Text01"));

        DragOnto(card, Cell(0, 4));
        Building placed = null;
        Play.Until(() => DATA_StationCopyInfo.GetIns.mCopyBuildList.Count == 2);
        lock (GameServerHost.State.Lock)
        {
            placed = f.Buildings.Single(b => b.X == 0 && b.Y == 4);
            Assert.Equal(1, placed.Status);
        }
        CopyBuildBase built = DATA_StationCopyInfo.GetIns.mCopyBuildList[1];
        Assert.Equal(ECopyBuildingState.Constructing, built.mCopyBuildState);

        Play.Until(() => built.mCopyBuildState == ECopyBuildingState.Normal, 120);
        Play.Until(() => { lock (GameServerHost.State.Lock) { return placed.Status == 0; } });
    }
}
