using System;
using UnityEngine;

/// <summary>
/// GPS points and game positions. The game world is a flat map around a root point (GamePosRoot):
/// web-Mercator metres from the root, shrunk by cos(root latitude) to true metres near the root,
/// times mGPStoGameRate. x grows east, z grows north, y is the height given. Map tiles use the same
/// scale through GamePosByNorthAxis, so their roads line up with the GPS-placed objects.
/// </summary>
public static class Common
{
    static double mRootMx;
    static double mRootMy;
    static float mRootY;
    // Game units per Mercator metre: cos(root latitude) * mGPStoGameRate.
    static double mMercatorToGame = 1;

    /// <summary>
    /// Game units per real metre (PSysConfig RealToGameRate).
    /// </summary>
    public static float mGPStoGameRate
    {
        get { return PSysConfig.GetIns.mRealToGameRate; }
    }

    /// <summary>
    /// Makes (lat, lng) the game origin; y is the game height of the ground there.
    /// </summary>
    public static void GamePosRoot(double lat, double lng, float y)
    {
        StreeMapGlobal.LatLonToMeters(lat, lng, out mRootMx, out mRootMy);
        mRootY = y;
        mMercatorToGame = Math.Cos(lat * Math.PI / 180) * mGPStoGameRate;
    }

    public static Vector3 GamePosOfGps(double lat, double lng, float y = 0)
    {
        double mx, my;
        StreeMapGlobal.LatLonToMeters(lat, lng, out mx, out my);
        return new Vector3((float)((mx - mRootMx) * mMercatorToGame), mRootY + y, (float)((my - mRootMy) * mMercatorToGame));
    }

    /// <summary>
    /// The inverse of GamePosOfGps: x = latitude, y = longitude.
    /// </summary>
    public static Vector2 GpsOfGamePos(float x, float z)
    {
        double lat = 0, lng = 0;
        StreeMapGlobal.MetersToLatLon(mRootMx + x / mMercatorToGame, mRootMy + z / mMercatorToGame, ref lat, ref lng);
        return new Vector2((float)lat, (float)lng);
    }

    /// <summary>
    /// A game offset from a Mercator offset in metres north and east (as the map tiles give them).
    /// </summary>
    public static Vector3 GamePosByNorthAxis(float north, float east, float y)
    {
        return new Vector3((float)(east * mMercatorToGame), y, (float)(north * mMercatorToGame));
    }
}

/// <summary>
/// Web-Mercator (EPSG:3857) and slippy-map tile math, 256-pixel tiles. Tile y counts from the north.
/// </summary>
public static class StreeMapGlobal
{
    const int TileSize = 256;
    const double OriginShift = Math.PI * 6378137;

    /// <summary>
    /// Metres east (x) and north (y) of (0, 0).
    /// </summary>
    public static Vector2 LatLonToMeters(float lat, float lon)
    {
        double mx, my;
        LatLonToMeters(lat, lon, out mx, out my);
        return new Vector2((float)mx, (float)my);
    }

    internal static void LatLonToMeters(double lat, double lon, out double mx, out double my)
    {
        mx = lon * OriginShift / 180;
        my = Math.Log(Math.Tan((90 + lat) * Math.PI / 360)) / (Math.PI / 180) * OriginShift / 180;
    }

    public static void MetersToLatLon(double mx, double my, ref double lat, ref double lon)
    {
        lon = mx / OriginShift * 180;
        lat = 180 / Math.PI * (2 * Math.Atan(Math.Exp(my / OriginShift * Math.PI)) - Math.PI / 2);
    }

    public static Vector3 ToVector3xz(Vector2 v)
    {
        return new Vector3(v.x, 0, v.y);
    }

    /// <summary>
    /// The tile (x, y) holding the point at this zoom.
    /// </summary>
    public static Vector2 WorldToTilePos(double lon, double lat, int zoom)
    {
        double n = 1 << zoom;
        double latRad = lat * Math.PI / 180;
        double x = (lon + 180) / 360 * n;
        double y = (1 - Math.Log(Math.Tan(latRad) + 1 / Math.Cos(latRad)) / Math.PI) / 2 * n;
        return new Vector2((float)Math.Floor(x), (float)Math.Floor(y));
    }

    /// <summary>
    /// The north-west corner of a tile: x = longitude, y = latitude.
    /// </summary>
    public static Vector2 TileToWorldPos(float tileX, float tileY, int zoom)
    {
        double n = 1 << zoom;
        double lon = tileX / n * 360 - 180;
        double lat = 180 / Math.PI * Math.Atan(Math.Sinh(Math.PI - 2 * Math.PI * tileY / n));
        return new Vector2((float)lon, (float)lat);
    }

    /// <summary>
    /// A tile in metres: the position is its north-west corner and the height is negative (south),
    /// so center is the tile's middle.
    /// </summary>
    public static Rect TileBounds(Vector2 tile, int zoom)
    {
        double res = 2 * OriginShift / TileSize / (1 << zoom);
        double minX = tile.x * TileSize * res - OriginShift;
        double maxY = OriginShift - tile.y * TileSize * res;
        double size = TileSize * res;
        return new Rect((float)minX, (float)maxY, (float)size, (float)-size);
    }
}
