using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.IO;


public class StreeMapTile : MonoBehaviour
{
    public bool mIsMapOn;

    //服务器获得的mapData
    private JSONObject mMapData;
    private bool mIsLoadTile;
    private Rect mMapRect;
    //地图块的参照点 GPS坐标 （如北纬39...，东经118...）
    private double mGetLatitude, mGetLongitude;
    //地图块的参照点 内部世界坐标
    private Vector2 mGetWorldTilePos;
    //地图块的中心点 GPS坐标 （如北纬39...，东经118...）
    private double mCentLatitude, mCentLongitude;
    //地图块的中心点 3D世界坐标
    private Vector3 mCenterGamePos;
    //地图在世界地图的块坐标
    public Vector2 mWorldTilePos;
    private int mZoom;
    //该地图块下所有的Buildings
    private List<GameObject> mBuildings;

    //客户端路径name
    private string appMapPathName;
    private string tempUrl;
    private string appMapDicectoryPath;

    private StreamReader tempreader;
    private StreamWriter tempwriter;
    private string tempreaderStr;
    private float tempdisx;					//临时 距离
    private float tempdisy;
    private bool mStartCheck;               //开始进行距离检测与销毁
    private GameObject mRoadsMesh;
    private GameObject mBuildsMesh;
    private Mesh mRoadMesh;

    Color mHighwayColor = new Color(37.0f / 255.0f, 44.0f / 255.0f, 64.0f / 255.0f);
    Color mRoadColor = new Color(20.0f / 255.0f, 23.0f / 255.0f, 32.0f / 255.0f);
    public void Awake()
    {
        mBuildings = new List<GameObject>();
        mGetWorldTilePos = new Vector2(0, 0);
        mRoadsMesh = null;
    }

    public Vector2 GetCenterGPS() { return new Vector2((float)mCentLatitude, (float)mCentLongitude); }

    //使用地图块中心的GPS坐标
    public void getTileA(float x, float y, int zoom)
    {
        mGetWorldTilePos.x = x;
        mGetWorldTilePos.y = y;
        if (!mIsLoadTile && !mIsMapOn)
        {
            LoadTile(new Vector2(x, y), new Vector2(0, 0), zoom);
        }
    }
    //瓦片转换
    private void LoadTile(Vector2 realPos, Vector2 worldCenter, int zoom)
    {
        if (mMapData != null)
        {
            CreateMap();
        }
        else
        {
            StartCoroutine(IELoadTile(realPos, worldCenter, zoom));
        }
    }

    public void ClearTile()
    {
        for (int i = 0; i < mBuildings.Count; i++)
        {
            Destroy((mBuildings[i]));
        }
        Destroy(mRoadsMesh);
        Destroy(mRoadMesh);
        Destroy(mBuildsMesh);
        mBuildsMesh = null;
        mBuildings.Clear();
        mIsMapOn = false;
    }

    protected IEnumerator IELoadTile(Vector2 realPos, Vector2 worldCenter, int zoom)
    {
        mIsLoadTile = true;
        bool dataok = true;

        //在client获得的地图，
        appMapPathName = string.Format("{0}/{1}{2}/{3}_{4}", Application.persistentDataPath, "map", zoom, realPos.x, realPos.y);
        if (PCompSingleTon<StreeMapManager>.GetIns.UseTSKind == 0)
        {
            tempUrl = string.Format("{0}?zoom={1}&x={2}&y={3}",
                                    PCompSingleTon<StreeMapManager>.GetIns.httpServerUrl, zoom, realPos.x, realPos.y);
        }
        else
        {
            tempUrl = string.Format("{0}{1}/{2}/{3}.json",
                                    PCompSingleTon<StreeMapManager>.GetIns.httpServerUrl, zoom, realPos.x, realPos.y);
        }
        //client地图是否已下载
        if (File.Exists(appMapPathName))
        {
            tempreader = new StreamReader(appMapPathName, System.Text.Encoding.Default);
            tempreaderStr = tempreader.ReadToEnd();
            tempreader.Close();
            yield return new WaitForEndOfFrame();
            mMapData = new JSONObject(tempreaderStr);
        }
        else
        {
            WWW www = new WWW(tempUrl);
            yield return www;
            if (www.error == null)
            {
                appMapDicectoryPath = appMapPathName.Substring(0, appMapPathName.LastIndexOf("/") + 1);
                if (!Directory.Exists(appMapDicectoryPath))
                {
                    Directory.CreateDirectory(appMapDicectoryPath);
                }
                tempwriter = File.CreateText(appMapPathName);
                tempwriter.Write(www.text);
                tempwriter.Close();

                mMapData = new JSONObject(www.text);
            }
            else
            {
                dataok = false;
                mMapData = null;
            }
            www.Dispose();
        }
        mMapRect = StreeMapGlobal.TileBounds(realPos, zoom);
        mWorldTilePos = mGetWorldTilePos;

        this.gameObject.name = mWorldTilePos.ToString();
        Vector2 aa = StreeMapGlobal.TileToWorldPos(realPos.x, realPos.y, zoom);
        Vector2 centerbm = StreeMapGlobal.LatLonToMeters(aa.y, aa.x);
        float centX = centerbm.x + mMapRect.width / 2;
        float centY = centerbm.y + mMapRect.height / 2;

        //计算中心点GPS坐标
        StreeMapGlobal.MetersToLatLon(centX, centY, ref mCentLatitude, ref mCentLongitude);

        //确认世界坐标点
        mCenterGamePos = Common.GamePosOfGps(mCentLatitude, mCentLongitude, 0);
        this.transform.position = mCenterGamePos;
        if (dataok)
            CreateMap();

        mIsLoadTile = false;
        mIsMapOn = dataok;
        mStartCheck = true;
    }


    public void CreateMap()
    {
        if (mRoadsMesh == null)
        {
            CreateRoads(mMapData["roads"]);
        }
        
        if (mBuildsMesh == null)
        {
            CreateBuildings(mMapData["buildings"]);
        }

    }


    private void CreateBuildings(JSONObject mapData)
    {
        var featuresList = mapData["features"];
        if (featuresList.IsNull)
        {
            return;
        }

        if (featuresList.IsArray && featuresList.Count <= 0)
        {
            return;
        }

        mBuildsMesh = new GameObject("Builds");
        mBuildsMesh.transform.SetParent(transform, false);
        mBuildsMesh.layer = 9;


        for (int i = 0; i < featuresList.list.Count; i++)
        {
            JSONObject featurejson = featuresList.list[i];
            if (featurejson["geometry"]["type"].str == PCompSingleTon<StreeMapManager>.GetIns.mBuildTypeStr)
            {
                List<Vector3> vertlist = new List<Vector3>();
                for (int j = 0; j < featurejson["geometry"]["coordinates"][0].list.Count - 1; j++)
                {
                    JSONObject coord = featurejson["geometry"]["coordinates"][0].list[j];
                    Vector2 tempPos = StreeMapGlobal.LatLonToMeters(coord[1].f, coord[0].f);
                    tempPos = new Vector2(tempPos.x - mMapRect.center.x, tempPos.y - mMapRect.center.y);
                    Vector3 tempPos3 = StreeMapGlobal.ToVector3xz(tempPos);
                    tempPos3 = mCenterGamePos + Common.GamePosByNorthAxis(tempPos3.z, tempPos3.x, tempPos3.y);
                    vertlist.Add(tempPos3);
                }

                //所有顶点的平均值作为建筑中心
                Vector3 est_center = vertlist.Aggregate((acc, cur) => (acc + cur)) / vertlist.Count;
                StreeMapBuildingHolder _building = new StreeMapBuildingHolder(est_center, vertlist);
                for (int vidx = 0; vidx < vertlist.Count; vidx++)
                {
                    vertlist[vidx] = vertlist[vidx] - _building.Center;
                }
                GameObject building = _building.CreateModel(PCompSingleTon<StreeMapManager>.GetIns.mBuildingMaterial);
                building.name = "building";
                building.transform.SetParent(gameObject.transform);
                mBuildings.Add(building);
            }
        }
    }

    //创造Line
    private void CreateRoads(JSONObject mapData)
    {
        var featuresList = mapData["features"];
        if (featuresList.IsNull)
        {
            return;
        }

        if (featuresList.IsArray && featuresList.Count <= 0)
        {
            return;
        }

        mRoadsMesh = new GameObject("Roads");
        mRoadsMesh.transform.SetParent(transform, false);
        mRoadsMesh.layer = 9;

        int totalOriginalPointNum = 0, totalCircleNum = 0;                              //整个瓦片总计点数量
        List<List<Vector3>> verteslist = new List<List<Vector3>>();                     //存储该瓦片下每条路线的坐标 列表的 列表（由列表封装列表 是由列表封装点）
        for (int i = 0; i < featuresList.list.Count; i++)
        {
            JSONObject featurejson = featuresList.list[i];
            //每条数据下的所有路线 封装成 列表（每条数据只管理单条路线），然后装进 列表的列表（单列表只能是geomestry数据下的单条路线）
            List<Vector3> vertlist = new List<Vector3>();

            int id = featurejson["properties"]["id"].ToInt();
            string kind = featurejson["properties"]["kind"].str;
            //普通line
            int _type = 0;
            if (featurejson["geometry"]["type"].str == PCompSingleTon<StreeMapManager>.GetIns.mLineTypeStr1)
            {
                _type = 1;
                for (int j = 0; j < featurejson["geometry"]["coordinates"].list.Count; j++)
                {
                    JSONObject coord = featurejson["geometry"]["coordinates"][j];

                    Vector2 tempPos = StreeMapGlobal.LatLonToMeters(coord[1].f, coord[0].f);
                    tempPos = new Vector2
                        (tempPos.x - mMapRect.center.x, tempPos.y - mMapRect.center.y);

                    Vector3 tempPos3 = StreeMapGlobal.ToVector3xz(tempPos);
                    tempPos3 = mCenterGamePos + Common.GamePosByNorthAxis(tempPos3.z, tempPos3.x, tempPos3.y);                             //世界坐标
                    vertlist.Add(tempPos3);
                }
            }
            else if (featurejson["geometry"]["type"].str == PCompSingleTon<StreeMapManager>.GetIns.mLineTypeStr2)
            {   //多段线
                _type = 2;
                for (int k = 0; k < featurejson["geometry"]["coordinates"].list.Count; k++)
                {
                    for (int j = 0; j < featurejson["geometry"]["coordinates"][k].list.Count; j++)
                    {
                        JSONObject coord = featurejson["geometry"]["coordinates"][k][j];

                        //注意   latitude代表的是纬度   longtitude代表的是经度
                        //坐标系的单位为米 
                        Vector2 tempPos = StreeMapGlobal.LatLonToMeters(coord[1].f, coord[0].f);             //计算后的坐标位置
                        tempPos = new Vector2
                        (tempPos.x - mMapRect.center.x, tempPos.y - mMapRect.center.y);             //相对瓦片中心的偏移
                        Vector3 tempPos3 = StreeMapGlobal.ToVector3xz(tempPos);
                        tempPos3 = mCenterGamePos + Common.GamePosByNorthAxis(tempPos3.z, tempPos3.x, tempPos3.y);                             //世界坐标
                        vertlist.Add(tempPos3);
                    }
                }
            }
            else
            {
                //提示错误日志
                #if MY_DEBUG
                    Debuger.LogError("Unclear GeoRoad TpyeStr!!" + featurejson["geometry"]["type"].str);
                #endif
            }

            if (vertlist.Count == 0)
                continue;
            verteslist.Add(vertlist);
            totalOriginalPointNum += vertlist.Count - 1;
            if (vertlist.Count > 2)
                totalCircleNum += vertlist.Count - 2;                       //连续线段之间的衔接处需要额外填补
        }
        {
            CreateRoadsMesh(verteslist, totalOriginalPointNum, totalCircleNum);
        }
    }

    //创造行路
    private void CreateRoadsMesh(List<List<Vector3>> vertelist, int totalPointNum, int totalCircleSharePointNum)
    {
        Mesh mesh = new Mesh();
        mesh.Clear();
        mRoadMesh = mesh;

        MeshFilter mf = mRoadsMesh.AddComponent<MeshFilter>();
        MeshRenderer mr = mRoadsMesh.AddComponent<MeshRenderer>();

        mr.material = PCompSingleTon<StreeMapManager>.GetIns.mLineMaterial;
        mr.receiveShadows = false;
        mr.useLightProbes = false;
        mr.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        mr.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;


        float width = 8;

        Vector3 vertice1, vertice0;
        Vector3 vert0, vert1, vert2, vert3;
        Vector3 tempSec, tempPara, pa1, pa2, pa3, pa4;

        Vector3[] vertices = new Vector3[totalPointNum * 4 + vertelist.Count * 17];
        int[] triangles = new int[totalPointNum * 6 + totalCircleSharePointNum * 6 + vertelist.Count * 16 * 3];

        //每段的 原 首末坐标
        int denote = 0;
        List<Vector3> currVertLst;
        for (int i = 0; i < vertelist.Count; i++)
        {
            currVertLst = vertelist[i];
            for (int j = 1; j < currVertLst.Count; j++)
            {
                vertice0 = currVertLst[j - 1];
                vertice1 = currVertLst[j];

                tempSec = vertice1 - vertice0;
                tempPara = Vector3.Cross(tempSec, Vector3.up);

                pa1 = vertice0 + tempPara.normalized * width / 2;
                pa2 = vertice0 - tempPara.normalized * width / 2;
                pa3 = vertice1 + tempPara.normalized * width / 2;
                pa4 = vertice1 - tempPara.normalized * width / 2;

                vert0 = pa1;
                vert1 = pa2;
                vert2 = pa3;
                vert3 = pa4;

                //自身局部坐标
                vertices[denote * 4 + (j - 1) * 4] = transform.InverseTransformPoint(vert1);
                vertices[denote * 4 + (j - 1) * 4 + 1] = transform.InverseTransformPoint(vert2);
                vertices[denote * 4 + (j - 1) * 4 + 2] = transform.InverseTransformPoint(vert3);
                vertices[denote * 4 + (j - 1) * 4 + 3] = transform.InverseTransformPoint(vert0);

                //2个三角形
                triangles[denote * 6 + (j - 1) * 6] = denote * 4 + (j - 1) * 4;
                triangles[denote * 6 + (j - 1) * 6 + 1] = denote * 4 + (j - 1) * 4 + 1;
                triangles[denote * 6 + (j - 1) * 6 + 2] = denote * 4 + (j - 1) * 4 + 2;
                triangles[denote * 6 + (j - 1) * 6 + 3] = denote * 4 + (j - 1) * 4 + 1;
                triangles[denote * 6 + (j - 1) * 6 + 4] = denote * 4 + (j - 1) * 4;
                triangles[denote * 6 + (j - 1) * 6 + 5] = denote * 4 + (j - 1) * 4 + 3;
            }
            denote += currVertLst.Count - 1;
        }

        //填充复合路段  折线
        denote = 0;
        int denote1 = 0;
        {
            for (int i = 0; i < vertelist.Count; i++)
            {
                currVertLst = vertelist[i];
                if (currVertLst.Count > 2)
                {
                    //有连续线段 需要填补空隙
                    for (int j = 2; j < currVertLst.Count; j++)
                    {
                        int aaa = denote * 4 + (j - 2) * 4 + 2;
                        int bbb = denote * 4 + (j - 2) * 4 + 1;
                        int ccc = denote * 4 + (j - 1) * 4;
                        int ddd = denote * 4 + (j - 1) * 4 + 3;
                        triangles[totalPointNum * 6 + denote1 * 6 + (j - 2) * 6] = aaa;
                        triangles[totalPointNum * 6 + denote1 * 6 + (j - 2) * 6 + 1] = bbb;
                        triangles[totalPointNum * 6 + denote1 * 6 + (j - 2) * 6 + 2] = ddd;

                        triangles[totalPointNum * 6 + denote1 * 6 + (j - 2) * 6 + 3] = aaa;
                        triangles[totalPointNum * 6 + denote1 * 6 + (j - 2) * 6 + 4] = bbb;
                        triangles[totalPointNum * 6 + denote1 * 6 + (j - 2) * 6 + 5] = ccc;
                    }
                    denote1 += currVertLst.Count - 2;
                }
                denote += currVertLst.Count - 1;
            }
        }

        //每条路线的起点绘制一个圆形
        float detailLv = 16;
        float intervalAngle = 360 / detailLv;
        Quaternion qt = Quaternion.Euler(0, (intervalAngle), 0);
        for (int i = 0; i < vertelist.Count; i++)
        {
            currVertLst = vertelist[i];
            vertices[totalPointNum * 4 + i * 17] = Vector3.zero;
            vertices[totalPointNum * 4 + i * 17 + 1] = new Vector3(0, 0, width * 0.5f);
            for (int j = 2; j <= detailLv; j++)
            {
                // 上一个顶点位置 绕y轴旋转intervalAngle度，求出下一个顶点位置
                vertices[totalPointNum * 4 + i * 17 + j] = qt * vertices[totalPointNum * 4 + i * 17 + j - 1];
            }
            //矫正到起点坐标
            for (int j = 0; j <= detailLv; j++)
            {
                vertices[totalPointNum * 4 + i * 17 + j] = vertices[totalPointNum * 4 + i * 17 + j] + transform.InverseTransformPoint(currVertLst[0]);
            }

            for (int j = 0; j < detailLv - 1; j++)
            {
                triangles[totalPointNum * 6 + totalCircleSharePointNum * 6 + i * 16 * 3 + j * 3] = totalPointNum * 4 + i * 17;
                triangles[totalPointNum * 6 + totalCircleSharePointNum * 6 + i * 16 * 3 + j * 3 + 1] = totalPointNum * 4 + i * 17 + j + 1;
                triangles[totalPointNum * 6 + totalCircleSharePointNum * 6 + i * 16 * 3 + j * 3 + 2] = totalPointNum * 4 + i * 17 + j + 2;
            }
            //首尾闭合成一个圆（备注：0号中心点顶点也要一起连进去才有效）
            triangles[totalPointNum * 6 + totalCircleSharePointNum * 6 + i * 16 * 3 + 45] = totalPointNum * 4 + i * 17;
            triangles[totalPointNum * 6 + totalCircleSharePointNum * 6 + i * 16 * 3 + 45 + 1] = totalPointNum * 4 + i * 17 + 16;
            triangles[totalPointNum * 6 + totalCircleSharePointNum * 6 + i * 16 * 3 + 45 + 2] = totalPointNum * 4 + i * 17 + 1;
        }

        mesh.vertices = vertices;
        mesh.triangles = triangles;

        mf.mesh = mesh;
    }

    void OnDestroy()
    {
        Destroy(mRoadMesh);
    }

    void FixedUpdate()
    {
        if (mStartCheck)
        {
            tempdisx = mWorldTilePos.x - PCompSingleTon<StreeMapManager>.GetIns.mCurMapTile.mWorldTilePos.x;
            tempdisy = mWorldTilePos.y - PCompSingleTon<StreeMapManager>.GetIns.mCurMapTile.mWorldTilePos.y;
            if ((tempdisx > 0 ? tempdisx : -tempdisx) > 3 || (tempdisy > 0 ? tempdisy : -tempdisy) > 3)
            {
                if (PCompSingleTon<StreeMapManager>.GetIns.mMapTileDic.ContainsKey(mWorldTilePos))
                {
                    PCompSingleTon<StreeMapManager>.GetIns.mMapTileDic.Remove(mWorldTilePos);
                }
                Destroy(gameObject);
            }
        }
    }
}
