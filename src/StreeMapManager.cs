/*
 * Keeps a 3x3 grid of street map tiles at zoom 17 around the player's tile, creating StreeMapTile
 * objects on demand and caching them by tile coordinate. Init must run first: it allocates the
 * nine-slot arrays and the dictionary, builds the building material and hides a line prefab that
 * serves as the road template. setPlayerInMapLatLon turns latitude and longitude into a tile
 * position and, only when that differs from the centre tile, calls getTile to clear tiles that
 * left the grid and reload the nine around the new centre. CloseMap stops further updates and
 * clears the current nine.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class StreeMapManager : PCompSingleTon<StreeMapManager>
{
    private const int TileZoom = 17;
    /// <summary>
    /// Tiles are never removed from this cache; cleared tiles stay and are reloaded if the grid
    /// returns to their coordinate.
    /// </summary>
    public Dictionary<Vector2, StreeMapTile> mMapTileDic;
    public StreeMapTile mCurMapTile = null;				//当前图块（中心图块）
    private Vector2 mTargetTilePos;						//中心图块位置
    private StreeMapTile mTarMapTile = null;			//目标图块（检测空图块使用）
    private StreeMapTile[] mMapTiles = null;			//图块组

    /// <summary>
    /// Slot 0 is the centre; slots 1 to 8 ring it starting at (x, y-1) and moving through x+1, y+1
    /// and x-1 back to (x-1, y-1).
    /// </summary>
    private Vector2[] mWtps = null;						//图块位置组
    private Vector2[] mLastWtps = null;                  //上次图块位置组

    private GameObject mTempLineObj = null;

    private Texture mMapBuildTex = null;                //建筑物纹理
    private Texture mMapLineTex = null;                 //道路纹理
    public Material mBuildingMaterial = null;
    public Material mLineMaterial = null;

    private string mHttpServerUrl = "http://192.168.199.86/map/";

    //为1时使用OSM的服务器返回数据。
    public int UseTSKind
    {
        get;
        set;
    }

    public string httpServerUrl
    {
        get
        {
            return mHttpServerUrl;
        }
    }
    public StreeMapLinePool mRoadPool;
    public StreeMapCirclePool mCirclePool;

    public string mLineTypeStr1 = "LineString";
    public string mLineTypeStr2 = "MultiLineString";
    public string mBuildTypeStr = "Polygon";
    private bool mEnableMap = true;
    public void Init()
    {
        mMapTileDic = new Dictionary<Vector2, StreeMapTile>();
        mMapTiles = new StreeMapTile[9];

        mWtps = new Vector2[9];
        mLastWtps = new Vector2[9];

        UseTSKind = 1;

        mMapBuildTex = Resources.Load("TestUI/Mapbuilding") as Texture;
        mMapLineTex = Resources.Load("TestUI/Mapline") as Texture;
        mBuildingMaterial = new Material(Shader.Find("Mobile/Unlit (Supports Lightmap)"));
        mBuildingMaterial.SetTexture("_MainTex",mMapBuildTex);

        Object resMapLinePre = Resources.Load("Prefab/MapLinePre");
        // Clones made by CreateNewLine copy this object, so they start inactive like it.
        mTempLineObj = Instantiate(resMapLinePre) as GameObject;


        mTempLineObj.SetActive(false);


        mLineMaterial = mTempLineObj.GetComponent<Renderer>().material;

        GameObject curMapTileObj = new GameObject("MapTile");
        curMapTileObj.transform.SetParent(this.transform, false);
        // Placeholder centre whose mWorldTilePos gives the first setPlayerInMapLatLon call
        // something to compare against; it is not added to mMapTileDic.
        mCurMapTile = curMapTileObj.AddComponent<StreeMapTile>();

        for (int i = 0; i < 9; i++)
        {
            mWtps[i] = new Vector2(0, 0);
            mLastWtps[i] = new Vector2(0, 0);
        }

    }

    public void SetHttpMapServer(string ip, int port)
    {
        if (UseTSKind == 0)
        {
            mHttpServerUrl = string.Format("http://{0}:{1}/map/", ip, port);
        }
        else
        {
            mHttpServerUrl = string.Format("http://{0}:{1}/osm/roads,buildings/", ip, port);
        }
    }

    //获取周围9个图块
    private void getTile(int zoom)
    {
        // The previous grid is kept so the first loop below can tell which old tiles are now
        // outside.
        mLastWtps[0] = mWtps[0];
        mLastWtps[1] = mWtps[1];
        mLastWtps[2] = mWtps[2];
        mLastWtps[3] = mWtps[3];
        mLastWtps[4] = mWtps[4];

        mLastWtps[5] = mWtps[5];
        mLastWtps[6] = mWtps[6];
        mLastWtps[7] = mWtps[7];
        mLastWtps[8] = mWtps[8];

        mWtps[0] = mTargetTilePos;
        mWtps[1].x = mWtps[0].x;
        mWtps[1].y = mWtps[0].y - 1;
        mWtps[2].x = mWtps[0].x + 1;
        mWtps[2].y = mWtps[0].y - 1;
        mWtps[3].x = mWtps[0].x + 1;
        mWtps[3].y = mWtps[0].y;

        mWtps[4].x = mWtps[0].x + 1;
        mWtps[4].y = mWtps[0].y + 1;
        mWtps[5].x = mWtps[0].x;
        mWtps[5].y = mWtps[0].y + 1;
        mWtps[6].x = mWtps[0].x - 1;
        mWtps[6].y = mWtps[0].y + 1;
        mWtps[7].x = mWtps[0].x - 1;
        mWtps[7].y = mWtps[0].y;
        mWtps[8].x = mWtps[0].x - 1;
        mWtps[8].y = mWtps[0].y - 1;

        //先摆设下周围没有了的空图块
        for (int nIndex = 0; nIndex < 9; nIndex++)
        {
            // An old slot lies outside when it is more than one tile from the new centre on either
            // axis; moving from (10,10) to (11,10) gives dx 2 for the three x=9 slots, so only
            // those are cleared.
            if ((System.Math.Abs(mLastWtps[nIndex].x - mWtps[0].x) > 1) || 
                (System.Math.Abs(mLastWtps[nIndex].y - mWtps[0].y) > 1))
            {
                if (mMapTileDic.TryGetValue(mLastWtps[nIndex], out mTarMapTile))
                {
                    mTarMapTile.ClearTile();
                }
            }
        }
        //摆设当前中心及周围图块
        for (int nIndex = 0; nIndex < 9; nIndex++)
        {
            Vector2 curTilePos = new Vector2(mWtps[nIndex].x, mWtps[nIndex].y);

            // A cached tile is reloaded in place; otherwise a new child object is created and
            // registered under this coordinate.
            if (mMapTileDic.TryGetValue(curTilePos, out mTarMapTile))
            {
                mTarMapTile.getTileA(curTilePos.x, curTilePos.y, zoom);
            }
            else
            {
                GameObject toAddTileObj = new GameObject("MapTile");
                toAddTileObj.transform.SetParent(this.transform, false);
                mTarMapTile = toAddTileObj.AddComponent<StreeMapTile>();
                mTarMapTile.getTileA(curTilePos.x, curTilePos.y, zoom);

                mMapTileDic.Add(curTilePos, mTarMapTile);
            }

            if (nIndex == 0)
            {
                mCurMapTile = mTarMapTile;
            }
        }
    }

    //设置当前位置（中心图块）
    public bool setPlayerInMapLatLon(float lat, float lon)
    {
        if(!mEnableMap)
        {
            return false;
        }
        mTargetTilePos = StreeMapGlobal.WorldToTilePos(lon, lat, TileZoom);
        // Comparing tile coordinates means moves within the same tile do not rebuild the grid;
        // true is returned only when getTile ran.
        if ((mTargetTilePos.x != mCurMapTile.mWorldTilePos.x) ||
            (mTargetTilePos.y != mCurMapTile.mWorldTilePos.y))
        {
            getTile(TileZoom);
            return true;
        }
        return false;
    }

    //获取当前中心图块中的经纬度
    public Vector2 GetCenterGPS()
    {
        return mCurMapTile.GetCenterGPS();
    }

    public GameObject CreateNewLine()
    {
        return Instantiate<GameObject>(mTempLineObj);
    }

    public void CloseMap()
    {
        mEnableMap = false;
        // Only the nine current slots are cleared, and since nothing here sets mEnableMap back to
        // true, later position updates return false.
        for (int nIndex = 0; nIndex < 9; nIndex++)
        {
            Vector2 curTilePos = new Vector2(mWtps[nIndex].x, mWtps[nIndex].y);
            if (mMapTileDic.TryGetValue(curTilePos, out mTarMapTile))
            {
                mTarMapTile.ClearTile();
            }
        }
    }
}
