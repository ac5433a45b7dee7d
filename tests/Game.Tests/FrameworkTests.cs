using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules the project's own framework classes carry: positions, tiles, views by key, the resource check.
/// </summary>
public class FrameworkTests
{
    [Fact]
    public void AGpsPointComesBackFromItsGamePosition()
    {
        // The map's root is the player's first fix; a point 0.009° north and 0.01° east of it.
        Common.GamePosRoot(40.00553, 116.34988, 0);

        Vector3 pos = Common.GamePosOfGps(40.01453, 116.35988);
        Vector2 gps = Common.GpsOfGamePos(pos.x, pos.z);

        Assert.InRange(pos.z, 995f, 1010f);   // about 1 km north, one game unit a metre
        Assert.InRange(pos.x, 845f, 860f);    // about 853 m east
        Assert.InRange(Math.Abs(gps.x - 40.01453), 0, 1e-5);
        Assert.InRange(Math.Abs(gps.y - 116.35988), 0, 1e-5);
    }

    [Fact]
    public void TheMapTileOfAPointHoldsItAndItsCentreLiesInIt()
    {
        const int zoom = 17;
        Vector2 tile = StreeMapGlobal.WorldToTilePos(116.34988, 40.00553, zoom);
        Assert.Equal(new Vector2(107897, 49618), tile);

        // The tile's centre as StreeMapTile finds it: the north-west corner in metres plus half the bounds.
        Rect bounds = StreeMapGlobal.TileBounds(tile, zoom);
        Vector2 corner = StreeMapGlobal.TileToWorldPos(tile.x, tile.y, zoom);
        Vector2 cornerMeters = StreeMapGlobal.LatLonToMeters(corner.y, corner.x);
        double lat = 0, lon = 0;
        StreeMapGlobal.MetersToLatLon(cornerMeters.x + bounds.width / 2, cornerMeters.y + bounds.height / 2, ref lat, ref lon);

        Assert.InRange(bounds.width, 305f, 306f);    // 2πR / 2^17 metres
        Assert.Equal(tile, StreeMapGlobal.WorldToTilePos(lon, lat, zoom));
        Assert.True(lon > corner.x && lat < corner.y);
    }

    [Fact]
    public void PResMgrGivesANewInstanceOfAViewEachTime()
    {
        Engine.Init();

        GameObject first = PResMgr.GetObj("uiwidget__ty_xinxitishi");
        GameObject second = PResMgr.GetObj("uiwidget__ty_xinxitishi");
        first.GetChild("wenzi", true).GetComponent<Text>().text = "first";

        Assert.NotSame(first, second);
        Assert.NotEqual("first", second.GetChild("wenzi", true).GetComponent<Text>().text);
    }

    [Fact]
    public void PResUpdateMgrListsTheBundlesThatChangedOnTheServer()
    {
        string persistent = Engine.Init();
        Directory.CreateDirectory(Path.Combine(persistent, "res"));
        File.WriteAllText(Path.Combine(persistent, "res", "reslist.txt"), "version\t1.0.0\nsame\t1.00\taaa\nchanged\t2.00\tbbb\n");
        GameServerHost.Start(GameServerHost.DefaultPort, Engine.Root);
        GameServerHost.Conditions.ServeRes("reslist.txt", Encoding.UTF8.GetBytes("version\t1.0.1\nsame\t1.00\taaa\nchanged\t3.00\tccc\nnew\t4.50\tddd\n"));
        PSysConfig.GetIns.mUseLocalRes = false;
        try
        {
            PResUpdateMgr.GetIns.Init();
            PResUpdateMgr.GetIns.StartCheckBundle();
            Assert.True(EngineHost.RunUntil(() => PResUpdateMgr.GetIns.mCheckBundleUpDone, 60));
            PResUpdateMgr.GetIns.StartCheckData();
        }
        finally
        {
            PSysConfig.GetIns.Init();
        }

        Assert.False(PResUpdateMgr.GetIns.mNeedUpBundle || PResUpdateMgr.GetIns.mIsTopVersionUp);
        Assert.True(PResUpdateMgr.GetIns.mNeedUpData);
        Assert.Equal(new[] { "changed update 3", "new add 4.5" },
            PResUpdateMgr.GetIns.mUpdateAbList.Select(b => b.strAssetName + " " + b.states + " " + b.iSizeKB.ToString(System.Globalization.CultureInfo.InvariantCulture)));
        Assert.Equal(7.5f, PResUpdateMgr.GetIns.mNeedDownLoadSize);
    }

    [Fact]
    public void TimesShowWholeHoursMinutesAndSeconds()
    {
        // Half an hour is still hour 0, and just under ten hours keeps two hour digits.
        Assert.Equal("00:30:00", Global.SecondToHMS(1800f));
        Assert.Equal("09:59:59", Global.SecondToHMS(35999f));
        Assert.Equal("00:30:00", Global.SecondToHMS(1800));
        Assert.Equal("09:59:59", Global.SecondToHMS(35999));
    }

    [Fact]
    public void NumbersReadTheSameOnADeviceWithADecimalComma()
    {
        CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        comma.NumberFormat.NumberGroupSeparator = ".";
        CultureInfo before = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = comma;
        try
        {
            // A table's dotted text, and a server number as JsonData writes it in this culture.
            Assert.Equal(0.5f, "0.5".ToFloat());
            Assert.Equal(116.34988, "116.34988".ToDouble());
            Assert.Equal(39.95, new LitJson.JsonData(39.95).ToString().ToDouble());
        }
        finally
        {
            CultureInfo.CurrentCulture = before;
        }
    }
}
