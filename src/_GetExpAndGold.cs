/*
 * Holds six Unity components. One moves a pop-up reward icon from a start point out to a random
 * midpoint and then in to a target, and destroys it on arrival. One counts a money text toward the
 * player's real money. One scales a bar with camera height, and one stretches a flat quad between
 * two transforms. One tells press, long press and release apart, and one keeps a 3x3 grid of map
 * tiles centred on the main role while switching between the normal, AR and station copy maps.
 * MainMap builds its tiles only when StartInit runs its coroutine, and mIsInitDone turns true
 * after that frame ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

#region GetExpAndGold
/// <summary>
/// SetPoses must run before Start, because Start reads minitpos to place the icon and build the
/// midpoint; without it both start from the zero vector.
/// </summary>
public class GetExpAndGold : MonoBehaviour  {
    public float mNeedTime;
    public Vector3 mTargetPos;
    public Vector3 mMidPos;
    private float mCurTime;
    private bool mIsStart;
    private Vector3 offset;
    private Vector3 minitpos = Vector3.zero;

	// Use this for initialization
	void Start () {
        // The flight is split 40/60 in time, so a value of 1.25 gives 0.5 s outward to the
        // midpoint and 0.75 s inward to the target.
        mNeedTime = Random.Range(1f, 1.5f);
        mCurTime = 0f;

        // The y term uses the int overload of Random.Range, whose upper bound is exclusive, so the
        // vertical offset is a whole number from -180 to 79.
        offset = new Vector3(Random.Range(-140f, 140f), Random.Range(-180 , 80 ), 0f );
        mMidPos = minitpos + offset;


        transform.localPosition = minitpos;

        // The icon stays hidden for a random 0 to 0.3 s, so icons spawned together do not all move
        // in step.
        gameObject.SetActive(false);
        Invoke("ActiveAnimator", Random.Range(0f, 0.3f));
	}

    private void ActiveAnimator()
    {
        mIsStart = true;
        gameObject.SetActive(true);
    }
	
	// Update is called once per frame
	void Update () {
        if (mIsStart)
        {
            mCurTime += Time.deltaTime;
            Vector3 pos = Vector3.zero;
            if (mCurTime < mNeedTime * 0.4f)
            {
                pos = Vector3.Lerp(minitpos, mMidPos, mCurTime / (mNeedTime * 0.4f));

            }
            else
            {
                // At mCurTime equal to 0.4 of mNeedTime this second lerp starts at t = 0, so the
                // path is continuous at the midpoint.
                pos = Vector3.Lerp(mMidPos, mTargetPos, (mCurTime - mNeedTime * 0.4f )/ ( mNeedTime * 0.6f));

            }
            transform.localPosition = pos;

            // Vector3.Lerp clamps t to 1, so the frame that passes mNeedTime still places the icon
            // exactly on mTargetPos before it is destroyed.
            if (mCurTime > mNeedTime)
            {
                OnMoveEnd();
                mIsStart = false;
            }
        }
	}

    private void OnMoveEnd()
    {
        Destroy(gameObject);
    }

    public void SetPoses(Vector3 initpos, Vector3 targetpos)
    {
        minitpos = initpos;
        mTargetPos = targetpos;
    }
}
#endregion GetExpAndGold
#region GoldChangeFluency
public class GoldChangeFluency : PMonoBase
{

    /// <summary>
    /// Text on the same GameObject; AwakeCallback must find it there before any update writes to
    /// it.
    /// </summary>
    UnityEngine.UI.Text mGold;

    int mRecordGold;
    int mTargetGold;

    bool mIsChange;

    protected override void AwakeCallback()
    {
        mGold = gameObject.GetComponent<UnityEngine.UI.Text>();
    }

    protected override void UpdateCallback()
    {
        if (mIsChange)
        {
            int money = (int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.attrib.money;
            // Example: start 100 and money 200. A shown value of 150 is still below money like the
            // start, so it steps on. A shown value of 205 is on the other side, so the else branch
            // runs.
            if (mTargetGold != money && (mTargetGold < money) == (mRecordGold < money))
            {
                // This runs while the shown value has not yet reached the real money. Each
                // frame moves the shown value by twice the gap times deltaTime, so at 60 fps a 100
                // gap moves about 3, and at least 1. Because the step is computed from mRecordGold,
                // the starting value, the step size does not shrink as the value nears the target.
                int step = (int)((money - mRecordGold) * Time.deltaTime * 2);
                mTargetGold += step != 0 ? step : System.Math.Sign(money - mRecordGold);
                mGold.text = mTargetGold.ToString();
            }
            else
            {
                // When the shown value reaches or passes the real money, the display snaps to the
                // real amount and the animation stops.
                mTargetGold = (int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.attrib.money;
                mGold.text = mTargetGold.ToString();
                mIsChange = false;
            }
        }

    }

    /// <summary>
    /// If no count is running, the count starts from the current real money. If one is running, it
    /// restarts from the currently shown value, so the text does not jump back. Example: money 100,
    /// call with 300: shown and record become 100, real money becomes 300, and the next frames step
    /// by about 400 times deltaTime.
    /// </summary>
    public void FluencySetMoney(int money)
    {
        if (!mIsChange)
        {
            mTargetGold = (int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.attrib.money;
        }
        mRecordGold = mTargetGold;
        mIsChange = true;
        PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.money = (SmartInt)money ;
    }
}
#endregion GoldChangeFluency
#region JinduTiaoOnMap
public class JinduTiaoOnMap : PMonoBase {


    private float mRecordCamH;
    private GameObject mJinduTiao;
    /// <summary>
    /// The bar scale ranges from mMinSize at the lowest camera height to mMaxSize at the highest.
    /// </summary>
    private float mMaxSize = 0.25f;
    private float mMinSize = 0.1f ;

	// Use this for initialization
    protected override void AwakeCallback()
    {
        mJinduTiao = gameObject;
        mRecordCamH = PCompSingleTon<CameraCtrl>.GetIns.mCameraLenght;

        // Linear map from camera height to scale. With heights 10 to 50 and camera at 30: 0.1 +
        // 0.15 / 40 * 20 = 0.175. Heights outside the range are not clamped, so they give scales
        // outside 0.1 to 0.25.
        mJinduTiao.transform.localScale = Vector3.one * (mMinSize + (mMaxSize - mMinSize) / ( PGlobalSetting.GetIns.mCameraMaxHeight - PGlobalSetting.GetIns.mCameraMinHeight) * (mRecordCamH - PGlobalSetting.GetIns.mCameraMinHeight));
    }
	
	// Update is called once per frame
	protected override void UpdateCallback()
    {
        // The scale is recomputed only while the bar is active and the camera length has changed
        // since the last recorded value.
        if (mJinduTiao.activeSelf)
        {
            if (PCompSingleTon<CameraCtrl>.GetIns.mCameraLenght != mRecordCamH)
            {
                mRecordCamH = PCompSingleTon<CameraCtrl>.GetIns.mCameraLenght;

                mJinduTiao.transform.localScale = Vector3.one * (mMinSize + (mMaxSize - mMinSize) / (PGlobalSetting.GetIns.mCameraMaxHeight - PGlobalSetting.GetIns.mCameraMinHeight) * (mRecordCamH - PGlobalSetting.GetIns.mCameraMinHeight));
            }
        }
	}
}
#endregion JinduTiaoOnMap
#region LightningLine
/// <summary>
/// Builds a textured quad from a copy of mCreateLineModel between mStarTrans and mEndTrans. The
/// quad is rebuilt whenever either end moves, and the whole object is destroyed when either end is
/// gone.
/// </summary>
public class LightningLine : PMonoBase {

    public Transform mStarTrans;
    public Transform mEndTrans;

    public GameObject mCreateLineModel;

    private GameObject mLineObj;
    private MeshFilter mLineMeshFilter;
    private MeshRenderer mLineMeshRender;
    private Mesh mLineMesh;

    public float mLineWidth = 1.5F;

    private Vector3 mStartPos;
    private Vector3 mEndPos;

    private bool mEnable;

    protected override void StartCallback()
    {
        mStartPos = mStarTrans.position;
        mEndPos = mEndTrans.position;

        mLineObj = GameObject.Instantiate(mCreateLineModel);
        mLineObj.SetActive(true);
        mLineObj.transform.SetParent(transform , false);
        mLineObj.transform.localPosition = Vector3.zero;
        mLineObj.transform.localEulerAngles = Vector3.zero;

        mLineMeshFilter = mLineObj.GetComponent<MeshFilter>();
        mLineMeshRender = mLineObj.GetComponent<MeshRenderer>();
        // Reading MeshFilter.mesh gives the filter its own mesh instance; ResetMesh copies that
        // mesh's triangle indices into each rebuilt mesh.
        mLineMesh = mLineMeshFilter.mesh;

        //关闭阴影
        mLineMeshRender.receiveShadows = false;
        mLineMeshRender.useLightProbes = false;
        mLineMeshRender.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        mLineMeshRender.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;

        ResetMesh();
    }
    protected override void UpdateCallback()
    {
        if (mStarTrans == null || mEndTrans == null)
        {
            DestoryLine();
            return;
        }

        // mEnable starts false, so the quad stays hidden until SwitchLine(true) is called.
        base.PSetActive(mLineObj, mEnable);

        if (!mEnable)
        {
            return;
        }

        // The mesh is rebuilt only when an end has moved, not every frame.
        if (mStarTrans.position != mStartPos || mEndPos != mEndTrans.position)
        {
            mStartPos = mStarTrans.position;
            mEndPos = mEndTrans.position;
            ResetMesh();
        }
    }

    private void ResetMesh()
    {
        float distance = (mStartPos - mEndPos).magnitude;
        Vector3 midPos = (mStartPos + mEndPos) / 2.0F;
        Vector3 dirVec = (mEndPos - mStartPos).normalized;
        // The cross product with world up gives a horizontal side vector. The quad spans
        // mLineWidth on each side, so its total width is twice mLineWidth, and it is lifted one
        // unit above the ends.
        Vector3 crossVec = Vector3.Cross(dirVec, Vector3.up);

        Vector3[] vecList = new Vector3[4];
        // Vertices are offsets from mLineObj's world position. Indices 0 and 2 lie at the end
        // point, and 3 and 1 at the start point; the copied triangles must fit this order.
        vecList[0] = dirVec * distance * 0.5f + Vector3.up - mLineWidth * crossVec + midPos - mLineObj.transform.position;
        vecList[2] = dirVec * distance * 0.5f + Vector3.up + mLineWidth * crossVec + midPos - mLineObj.transform.position;
        vecList[3] = -dirVec * distance * 0.5f + Vector3.up - mLineWidth * crossVec + midPos - mLineObj.transform.position;
        vecList[1] = -dirVec * distance * 0.5f + Vector3.up + mLineWidth * crossVec + midPos - mLineObj.transform.position;
        Vector2[] uvList = new Vector2[4];
        uvList[0] = new Vector2(0.0F, 0.0F);
        uvList[2] = new Vector2(1.0F, 0.0F);
        // The V coordinate is one tenth of the distance, so a 25-unit line gets a V range of 2.5.
        // With a repeating texture, the pattern repeats every ten units.
        uvList[3] = new Vector2(0.0F, distance * 0.1f);
        uvList[1] = new Vector2(1.0F, distance * 0.1f);

        // A new mesh is made each time the ends move, and the previous one is destroyed here.
        Mesh mesh = new Mesh();
        mesh.Clear();
        mesh.vertices = vecList;
        mesh.triangles = mLineMesh.triangles;
        mesh.uv = uvList;
        mLineMeshFilter.mesh = mesh;
        Destroy(mLineMesh);
        mLineMesh = mLineMeshFilter.mesh;
    }

    public void SwitchLine(bool val)
    {
        mEnable = val;
    }

    public void DestoryLine()
    {
        if (mLineObj != null)
        {
            Destroy(mLineObj);
            mLineObj = null;
        }
        // The object goes at the end of the frame; this frame's update must not draw it again.
        mEnable = false;

        Destroy(this.gameObject);
    }
}
#endregion LightningLine
#region LongPressBtn
/// <summary>
/// Sends OnPressDown on every press. OnLongPress fires once when the pointer is held past
/// mLongTime. OnPressUp fires only for a short press released without leaving the button.
/// </summary>
public class LongPressBtn : MonoBehaviour, UnityEngine.EventSystems.IPointerDownHandler, UnityEngine.EventSystems.IPointerUpHandler, UnityEngine.EventSystems.IPointerExitHandler
{
    public float mLongTime = 0.5f ;

    float mPressTime;

    public PAction OnPressDown;
    public PAction OnLongPress;
    public PAction OnPressUp;

    private bool mIsPointerDown;
    private bool mIsLongPress;
    private bool mIsExit;

    private void Update()
    {
        if (mIsPointerDown)
        {
            // mIsLongPress is set even when no handler exists or the pointer has left, so a
            // release after mLongTime never sends OnPressUp.
            if (Time.time - mPressTime > mLongTime)
            {
                if (!mIsLongPress)
                {
                    if (OnLongPress != null)
                    {
                        if (!mIsExit)
                        {
                            OnLongPress();
                        }
                    }
                    mIsLongPress = true;
                }
            }
        }
    }

    #region Interface
    public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (OnPressDown != null)
        {
            OnPressDown();
        }
        mIsPointerDown = true;
        mIsExit = false;
        mPressTime = Time.time;
        mIsLongPress = false;
    }

    public void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
    {
        mIsPointerDown = false;
        // Once the pointer has left the button during a press, release sends nothing. mIsExit is
        // reset only by the next press.
        if (mIsExit)
        {
            return;
        }
        if (!mIsLongPress)
        {
            if (OnPressUp != null)
            {
                OnPressUp();
            }
        }
    }

    public void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
    {
        mIsExit = true;
    }

    #endregion

    /// <summary>
    /// Returns true only while the pointer is down and has not left the button since the press.
    /// </summary>
    public bool IsPressing()
    {
        if(mIsPointerDown && !mIsExit)
        {
            return true;
        }
        return false;
    }
}
#endregion LongPressBtn
#region MainMap
/// <summary>
/// Keeps nine empty tiles of mMapSize units in a 3x3 grid around a centre tile. The grid moves as
/// the main role walks, and every second the player's GPS position is re-sent to StreeMapManager.
/// </summary>
public class MainMap : PCompSingleTon<MainMap>
{
    List<GameObject> mMapList;
    GameObject mNormalMapRoot;

    GameObject mCenterMap;

    public GameObject mMainARMap;
    public GameObject mMainARPar;

    public GameObject mStationCopyMap;

    private float mMapSize = 200f;

    private int mCenterIndex;

    private Rect mCenterRect;
    private Rect mCheckRect;

    private Vector2 mCheckPos;

    private Vector3 mOffset;

    private float mInitHeight = 1f;

    private float mCheckMapTime = 0f;

    public bool mIsInitDone = false;

    protected override void AwakeCallback()
    {
        SetAutoDestry(false);
        mIsInitDone = false;
        
    }
    
    public void StartInit()
    {
        StartCoroutine(InitAwakes());
    }

    /// <summary>
    /// Builds the tiles, loads the AR and station copy prefabs inactive, and sets up the street map
    /// server before mIsInitDone is set at the end of the frame.
    /// </summary>
    IEnumerator InitAwakes()
    {
        mNormalMapRoot = new GameObject();
        mNormalMapRoot.name = "NormalMapRoot";
        mNormalMapRoot.transform.SetParent(transform);
        mNormalMapRoot.transform.localPosition = Vector3.zero;

        mMapList = new List<GameObject>();

        // Nine tiles, one centre and eight neighbours; every loop over mMapList assumes this
        // count.
        for (int i = 0; i < 9; ++i)
        {
            var obj = new GameObject();
            obj.transform.SetParent(mNormalMapRoot.transform, false);
            obj.name += i.ToString();
            mMapList.Add(obj);
        }

        InitMap();

        Object temparobj = Resources.Load("Prefab/MapAR");
        mMainARMap = (GameObject)Instantiate(temparobj);
        mMainARMap.name = "MapAR";
        mMainARMap.transform.SetParent(transform);
        PGameObjectExtend.GSetActive(mMainARMap, false);

        Object temcpyobj = Resources.Load("Prefab/CopyMap");
        mStationCopyMap = (GameObject)Instantiate(temcpyobj);
        mStationCopyMap.name = "StationCopyMap";
        mStationCopyMap.transform.SetParent(transform);
        PGameObjectExtend.GSetActive(mStationCopyMap, false);

        StreeMapManager.GetIns.Init();
        StreeMapManager.GetIns.SetHttpMapServer(PSystemSetting.GetIns.mMapServerIP, PSystemSetting.GetIns.mMapServerPort);

        SetMap();

        yield return new WaitForEndOfFrame();

        mIsInitDone = true;
    }

    public void SetMap()
    {
        // Passes the x and y of the player's GPS position as the latitude and longitude pair.
        bool ret = StreeMapManager.GetIns.setPlayerInMapLatLon(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSPos.x, PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSPos.y);
    }

    public void InitMap()
    {
        mCenterMap = mMapList[0];
        // Tile 0 becomes the centre at the root's origin, lowered by mInitHeight.
        mCenterMap.transform.localPosition = new Vector3(0, -mInitHeight, 0);
        // The centre rect lies in world x/z, is mMapSize wide and is centred on the tile;
        // FixedUpdate compares the role's x/z against it.
        mCenterRect = new Rect(mCenterMap.transform.position.x - mMapSize / 2, mCenterMap.transform.position.z - mMapSize / 2, mMapSize, mMapSize);
        mCenterIndex = 0;
        ResetMap();
    }

    /// <summary>
    /// Skips the centre tile and gives the other eight tiles slots 0 to 7 in list order, placing
    /// each around the current centre.
    /// </summary>
    void ResetMap()
    {
        int addCount = 0;
        for (int i = 0; i < 9; ++i)
        {
            if (i == mCenterIndex)
            {
                continue;
            }
            SetMapPos(addCount, i);
            ++addCount;
        }
    }

    /// <summary>
    /// Slots 0 to 2 form the +z row from -x to +x, slots 3 and 4 sit left and right, and slots 5 to
    /// 7 form the -z row. Example: with the centre at (0, -1, 0), slot 0 goes to (-200, -1, 200).
    /// </summary>
    void SetMapPos(int index, int listIndex)
    {
        switch (index)
        {
            case 0:
                mMapList[listIndex].transform.localPosition = mCenterMap.transform.localPosition + new Vector3(-mMapSize, 0, mMapSize);
                break;

            case 1:
                mMapList[listIndex].transform.localPosition = mCenterMap.transform.localPosition + new Vector3(0, 0, mMapSize);
                break;

            case 2:
                mMapList[listIndex].transform.localPosition = mCenterMap.transform.localPosition + new Vector3(mMapSize, 0, mMapSize);
                break;

            case 3:
                mMapList[listIndex].transform.localPosition = mCenterMap.transform.localPosition + new Vector3(-mMapSize, 0, 0);
                break;

            case 4:
                mMapList[listIndex].transform.localPosition = mCenterMap.transform.localPosition + new Vector3(mMapSize, 0, 0);
                break;

            case 5:
                mMapList[listIndex].transform.localPosition = mCenterMap.transform.localPosition + new Vector3(-mMapSize, 0, -mMapSize);
                break;

            case 6:
                mMapList[listIndex].transform.localPosition = mCenterMap.transform.localPosition + new Vector3(0, 0, -mMapSize);
                break;

            case 7:
                mMapList[listIndex].transform.localPosition = mCenterMap.transform.localPosition + new Vector3(mMapSize, 0, -mMapSize);
                break;
        }
    }

    void FixedUpdate()
    {
        if (MainRole.IsBuild)
        {
            mCheckPos = new Vector2(MainRole.GetIns.transform.position.x, MainRole.GetIns.transform.position.z);

            // When the role leaves the centre rect, the neighbours are searched. Example: the
            // centre is at x 0 and the role reaches x 150, which lies in the tile at x 200 (rect
            // 100 to 300). That tile becomes the centre, and ResetMap lays the other eight around
            // it.
            if (!mCenterRect.Contains(mCheckPos))
            {
                bool isOutMap = false;

                for (int i = 0; i < 9; ++i)
                {
                    if (i == mCenterIndex)
                    {
                        continue;
                    }
                    mCheckRect = new Rect(mMapList[i].transform.position.x - mMapSize / 2, mMapList[i].transform.position.z - mMapSize / 2, mMapSize, mMapSize);

                    if (mCheckRect.Contains(mCheckPos))
                    {
                        isOutMap = true;

                        mCenterIndex = i;

                        mCenterMap = mMapList[i];
                        mCenterRect = mCheckRect;

                        break;
                    }
                }

                // If no neighbour holds the role, it moved more than one tile in a step. Tile 0 is
                // then moved to a multiple of mMapSize computed from the role's position, and the
                // grid is rebuilt around it.
                if (!isOutMap)
                {
                    mCenterMap = mMapList[0];
                    mCenterMap.transform.localPosition = new Vector3(System.Convert.ToInt32(mCheckPos.x / mMapSize + 0.5f) * mMapSize, -mInitHeight, System.Convert.ToInt32(mCheckPos.y / mMapSize + 0.5f) * mMapSize);
                    mCenterRect = new Rect(mCenterMap.transform.position.x - mMapSize / 2, mCenterMap.transform.position.z - mMapSize / 2, mMapSize, mMapSize);
                    mCenterIndex = 0;
                    ResetMap();
                }
                else
                {
                    ResetMap();
                }
            }
        }

        // 1秒检测下地图
        if (Time.time - mCheckMapTime > 1.0f)
        {
            SetMap();
            mCheckMapTime = Time.time;
        }
    }

    /// <summary>
    /// Hides the normal tiles and the street map by scaling the map to zero. It shows the AR map
    /// half a unit below the battle centre and places a newly created battle scene from PResMgr at
    /// the same spot.
    /// </summary>
    public void OnSwitchToReal()
    {
        PGameObjectExtend.GSetActive(mNormalMapRoot, false);

        StreeMapManager.GetIns.transform.localScale = Vector3.zero;

        PGameObjectExtend.GSetActive(mMainARMap, true);
        mMainARPar = PResMgr.GetObj(PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleCopyTbInfo.Res);
        mMainARPar.name = "MapARPar";
        mMainARPar.transform.SetParent(transform);
        mMainARMap.transform.position = PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleCenterPos + Vector3.down * 0.5f;
        mMainARPar.transform.position = mMainARMap.transform.position;
    }

    /// <summary>
    /// Reverses OnSwitchToReal. The battle scene is destroyed here, so each switch to real creates
    /// a fresh one.
    /// </summary>
    public void OnSwitchToUnReal()
    {
        PGameObjectExtend.GSetActive(mNormalMapRoot, true);

        StreeMapManager.GetIns.transform.localScale = Vector3.one;

        mMainARMap.SetActive(false);
        Destroy(mMainARPar);
        mMainARPar = null;
    }

    public void OnInStationCopy(Vector3 pos)
    {
        PGameObjectExtend.GSetActive(mNormalMapRoot, false);
        // The station copy map is placed two units below the given position while the normal tiles
        // are hidden.
        mStationCopyMap.transform.position = pos + Vector3.down * 2f;
        PGameObjectExtend.GSetActive(mStationCopyMap, true);
    }

    public void OnOutStationCopy()
    {
        PGameObjectExtend.GSetActive(mNormalMapRoot, true);
        PGameObjectExtend.GSetActive(mStationCopyMap, false);
    }
}
#endregion MainMap
