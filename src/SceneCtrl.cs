/*
 * Builds and maintains the map scene: fortresses, scanned pickups, the connection lines between
 * fortresses, the triangular cover areas and other players, all placed from latitude/longitude
 * through Common.GamePosOfGps. Server snapshots are staged in the add lists and reconciled by
 * LoadEntity, which updates and destroys existing objects before creating the leftovers. Push
 * messages (new fortress, new line, camp changes, level-ups) act directly on the shared role lists
 * held by the DATA_FortressInfo, DATA_SceneData and DATA_OtherPlayerInfo singletons. Each frame it
 * also turns press-and-hold input into a growing scan circle or a tap on a 3D object, and scrolls
 * the shared line and area materials.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 场景控制
/// </summary>
public class SceneCtrl : PCompSingleTon<SceneCtrl> {

    //临时根节点
    public GameObject mEntityRoot;

    /// <summary>
    /// Each root groups one kind of generated object, so whole categories can be hidden together by
    /// toggling one root (see OnEnterCopyHide).
    /// </summary>
    public GameObject mEntityModelRoot;
    public GameObject mLineModelRoot;
    public GameObject mAreaModelRoot;
    public GameObject mPlayerRoot;
    /// <summary>
    /// Holds the template objects whose materials are scrolled in FixedUpdate; they are parked at
    /// height 1000 so they stay out of the way.
    /// </summary>
    public GameObject mTempRoot;
    //点击扫描圈的开始时间
    private float mPressStart;
    /// <summary>
    /// Seconds spent in the current fill cycle of the scan circle; it restarts from 0 whenever the
    /// rate passes 1.
    /// </summary>
    private float mScanStartTime;
    //扫描圈变化倍速
    private float mTempScanCountRate;
    //策划说,手机上不调用UnityAPI TransformPoint, 或者 代码中做相同计算时, 手机上 卡帧
    private GameObject mTempObjForMath;

    /// <summary>
    /// Both flags are only set to false in the code shown here.
    /// </summary>
    public bool mIsLoadingScan;
    public bool mIsLoadingEntity;
    //添加据点，扫描，连线，区域，玩家
    public List<stEntitiesBase> mEntityAddList;

    /// <summary>
    /// Staging lists that are filled from server data and emptied by LoadScan and LoadEntity;
    /// anything still in them after reconciliation gets a new scene object.
    /// </summary>
    public List<stEntitiesBase> mScanAddList;
    public List<stLinesInfo> mLineAddList;
    public List<stAreasInfo> mAreaAddList;

    //镜头坐标
    private Vector3 mStartPos;

    //镜头偏移量
    private Vector3 mChangeVec;

    //蓝色挡风罩材质
    public Material mAreaBlueMat;

    /// <summary>
    /// Template object whose MeshRenderer material instance is kept in mAreaBlueMat; renderers
    /// handed this material through ChangeMeshMat scroll together with it.
    /// </summary>
    public GameObject mAreaBlue;

    //绿色挡风罩材质
    public Material mAreaGreenMat;

    public GameObject mAreaGreen;

    //蓝色线段材质
    public Material mLineBlueMat;

    public GameObject mLineBlue;

    //绿色线段材质
    public Material mLineGreenMat;

    public GameObject mLineGreen;

    //连线卡顿动画
    public GameObject mLineModel;

    //连线动画
    public GameObject mCtrlLineModel;

    /// <summary>
    /// Material instances of the two connection-line effects; FixedUpdate scrolls them vertically,
    /// unlike the horizontal scroll of the line and area materials.
    /// </summary>
    public Material mCtrlLineMat;
    public GameObject mCtrlLineModel2;
    public Material mCtrlLineMat2;

    /// <summary>
    /// Shared hand-off slot: CreatEntity and LoadScan leave the newly created object here, and the
    /// caller adds its role component right after, so nothing may call CreatEntity in between.
    /// </summary>
    public GameObject mTempAddObj;

    //发射器升级动画效果
    public GameObject mExpIconPar;

    /// <summary>
    /// File name relative to Application.persistentDataPath; UpPhoto joins the two to find the
    /// image to upload.
    /// </summary>
    public string mPhotoPath;

    /// <summary>
    /// Time.time of the last GetAroundInfo request.
    /// </summary>
    public float mResetTime;

    /// <summary>
    /// True only when the current press did not begin over a UI element; it gates both the
    /// hold-to-scan and the tap handling in UpdateCallback.
    /// </summary>
    private bool mCanCheckUp;
    /// <summary>
    /// True while a hold is charging the scan circle; releasing the press while it is true launches
    /// the scan.
    /// </summary>
    public bool mPreScan;

    //对角线一半的距离
    private Vector3 mVTempDisCheck;

    /// <summary>
    /// Scratch values reused by CheckFortressDis so the loop allocates nothing.
    /// </summary>
    private float mFTempDisCheck;

    /// <summary>
    /// Scan payload kept by OnGetScanInfo until OnGetScanData reads it 1.5 s later.
    /// </summary>
    private JsonData mScanDate;

    /// <summary>
    /// Toggled on each mobile OnApplicationPause call, so it relies on pause and resume calls
    /// strictly taking turns.
    /// </summary>
    public bool mIsPause;

    /// <summary>
    /// Time.realtimeSinceStartup at the moment of pausing, used to measure how long the app was
    /// away.
    /// </summary>
    private float mOldTime;
    public bool mIsGetCampAreaMsg;
    
    //缓存 点击发射扫描功能时. 射线检查的点
    private Vector3 mHitPoint;
    /// <summary>
    /// Reused ray and hit for the tap raycast in UpdateCallback.
    /// </summary>
    private Ray mTempRay;
    private RaycastHit mTempRayHit;

    private int mTempAreaIndex = 1;

    /// <summary>
    /// Builds the category roots, loads the template models and effects, and precomputes the scan
    /// growth factor; the roots must exist before any Load, Create or Add method runs.
    /// </summary>
    protected override void AwakeCallback ()
    {
        //初始化临时节点
        mEntityRoot = new GameObject ();
        mEntityRoot.name = "EntityRoot";
        mEntityRoot.transform.SetParent (this.transform, false);

        mEntityModelRoot = new GameObject ();
        mEntityModelRoot.name = "EntityModelRoot";
        mEntityModelRoot.transform.SetParent (this.transform, false);

        mLineModelRoot = new GameObject ();
        mLineModelRoot.name = "LineModelRoot";
        mLineModelRoot.transform.SetParent (this.transform, false);

        mAreaModelRoot = new GameObject ();
        mAreaModelRoot.name = "AreaModelRoot";
        mAreaModelRoot.transform.SetParent (this.transform, false);

        mPlayerRoot = new GameObject ();
        mPlayerRoot.name = "PlayerRoot";
        mPlayerRoot.transform.SetParent (this.transform, false);

        mTempRoot = new GameObject ();
        mTempRoot.name = "TempRoot";
        mTempRoot.transform.SetParent (this.transform, false);

        mTempObjForMath = new GameObject ();
        mTempObjForMath.name = "TempObjForMath";
        mTempObjForMath.transform.SetParent (this.transform, false);

        //初始化添加临时节点
        mEntityAddList = new List<stEntitiesBase> ();
        mLineAddList = new List<stLinesInfo> ();
        mAreaAddList = new List<stAreasInfo> ();
        mScanAddList = new List<stEntitiesBase> ();

        mIsLoadingEntity = false;
        mIsLoadingScan = false;

        //初始化蓝色挡风罩材质
        mAreaBlue = PResMgr.GetObj ("model__dt_quyu_blue");
        mAreaBlue.transform.eulerAngles = Vector3.zero;
        mAreaBlueMat = mAreaBlue.GetComponent<MeshRenderer> ().material;
        mAreaBlue.transform.position = Vector3.up * 1000f;
        mAreaBlue.name = "mAreaBlue";
        // Areas use layer 12 and lines use layer 9; the layer numbers are carried over from the
        // project setup as they are.
        mAreaBlue.layer = 12;
        mAreaBlue.transform.SetParent (mTempRoot.transform);

        //初始化绿色挡风罩材质
        mAreaGreen = PResMgr.GetObj ("model__dt_quyu_green");
        mAreaGreen.transform.eulerAngles = Vector3.zero;
        mAreaGreenMat = mAreaGreen.GetComponent<MeshRenderer> ().material;
        mAreaGreen.transform.position = Vector3.up * 1000f;
        mAreaGreen.name = "mAreaGreen";
        mAreaGreen.layer = 12;
        mAreaGreen.transform.SetParent (mTempRoot.transform);

        //初始化蓝色连线材质
        mLineBlue = PResMgr.GetObj ("model__dt_xian_blue");
        mLineBlue.transform.eulerAngles = Vector3.zero;
        mLineBlueMat = mLineBlue.GetComponent<MeshRenderer> ().material;
        mLineBlue.transform.position = Vector3.up * 1000f;
        mLineBlue.name = "mLineBlue";
        mLineBlue.layer = 9;
        mLineBlue.transform.SetParent (mTempRoot.transform);

        //初始化绿色连线材质
        mLineGreen = PResMgr.GetObj ("model__dt_xian_green");
        mLineGreen.transform.eulerAngles = Vector3.zero;
        mLineGreenMat = mLineGreen.GetComponent<MeshRenderer> ().material;
        mLineGreen.transform.position = Vector3.up * 1000f;
        mLineGreen.name = "mLineGreen";
        mLineGreen.layer = 9;

        mLineGreen.transform.SetParent (mTempRoot.transform);

        //发射器升级动画效果
        mExpIconPar = PResMgr.GetObj ("particle__tx_jyq");
        mExpIconPar.transform.SetParent (this.transform, false);
        mExpIconPar.SetActive (false);

        // This one comes from Resources and is instantiated, not fetched through PResMgr like the
        // others.
        Object obj = Resources.Load ("Prefab/FortressLine");
        mLineModel = GameObject.Instantiate (obj) as GameObject;

        mLineModel.transform.SetParent (mTempRoot.transform);

        mLineModel.SetActive (false);

        //连线动画
        mCtrlLineModel = PResMgr.GetObj ("particle__tx_rw_lianxian");
        mCtrlLineModel.transform.SetParent (this.transform, false);
        mCtrlLineMat = mCtrlLineModel.GetComponent<MeshRenderer> ().material;
        mCtrlLineModel.SetActive (false);
        //第二套连线动画
        mCtrlLineModel2 = PResMgr.GetObj ("particle__tx_rw_lianxian2");
        mCtrlLineModel2.transform.SetParent (this.transform, false);
        mCtrlLineMat2 = mCtrlLineModel2.GetComponent<MeshRenderer> ().material;
        mCtrlLineModel2.SetActive (false);

        // 1.02^4 ≈ 1.0824 is the growth factor for each 0.05 s of hold; see the scan-rate formula
        // in UpdateCallback.
        mTempScanCountRate = Mathf.Pow (1.02f, 4);
    }

    /// <summary>
    /// Scrolls the shared materials once per physics step. Areas move 0.001 per step and wrap at 10
    /// after 10000 steps (200 s at a 0.02 s step), lines move 0.01 and wrap after 1000 steps, and
    /// the two connection effects move 0.1 along y and wrap after 100 steps. Wrapping keeps the
    /// offset from growing without bound; a whole-number offset looks the same when the texture
    /// repeats. The null checks skip any material that was not set up.
    /// </summary>
    private void FixedUpdate ()
    {
        if (mAreaBlueMat != null)
        {
            mAreaBlueMat.mainTextureOffset += new Vector2 (0.001f, 0);
            if (mAreaBlueMat.mainTextureOffset.x >= 10)
            {
                mAreaBlueMat.mainTextureOffset = Vector2.zero;
            }
        }
        if (mAreaGreenMat != null)
        {
            mAreaGreenMat.mainTextureOffset += new Vector2 (0.001f, 0);
            if (mAreaGreenMat.mainTextureOffset.x >= 10)
            {
                mAreaGreenMat.mainTextureOffset = Vector2.zero;
            }
        }
        if (mLineBlueMat != null)
        {
            mLineBlueMat.mainTextureOffset += new Vector2 (0.01f, 0);
            if (mLineBlueMat.mainTextureOffset.x >= 10)
            {
                mLineBlueMat.mainTextureOffset = Vector2.zero;
            }
        }
        if (mLineGreenMat != null)
        {
            mLineGreenMat.mainTextureOffset += new Vector2 (0.01f, 0);
            if (mLineGreenMat.mainTextureOffset.x >= 10)
            {
                mLineGreenMat.mainTextureOffset = Vector2.zero;
            }
        }
        if (mCtrlLineMat != null)
        {
            mCtrlLineMat.mainTextureOffset += new Vector2 (0, 0.1f);
            if (mCtrlLineMat.mainTextureOffset.y >= 10)
            {
                mCtrlLineMat.mainTextureOffset = Vector2.zero;
            }
        }
        if (mCtrlLineMat2 != null)
        {
            mCtrlLineMat2.mainTextureOffset += new Vector2 (0, 0.1f);
            if (mCtrlLineMat2.mainTextureOffset.y >= 10)
            {
                mCtrlLineMat2.mainTextureOffset = Vector2.zero;
            }
        }
    }

    /// <summary>
    /// Handles the map's touch input: hold to charge and release to launch a scan, or tap quickly
    /// to select a 3D object. Nothing is processed inside a station copy or during battle.
    /// </summary>
    protected override void UpdateCallback ()
    {
        if (Main.Ins.mIsInStationCopy)
        {
            return;
        }

        //多指触摸时取消扫描
        if (Input.touchCount > 1)
        {
            mPreScan = false;

            PCompSingleTon<MainRole>.GetIns.mScanRate = 0;

            PCompSingleTon<MainRole>.GetIns.mPressScanImage.fillAmount = PCompSingleTon<MainRole>.GetIns.mScanRate;
            return;
        }

        if (!Main.Ins.mInputEnable)
        {
            mPreScan = false;

            PCompSingleTon<MainRole>.GetIns.mScanRate = 0;

            PCompSingleTon<MainRole>.GetIns.mPressScanImage.fillAmount = PCompSingleTon<MainRole>.GetIns.mScanRate;
            return;
        }

        if (!Main.Ins.mIsInBattle)
        {
            // A press that begins over UI sets mCanCheckUp to false, which blocks both charging
            // and tap handling until the next press.
            if (Input.GetMouseButtonDown (0))
            {
                mPressStart = Time.time;
                mStartPos = Input.mousePosition;

                if (PCanvasMgr.GetIns.CheckGuiRaycastObjects ())
                {
                    mCanCheckUp = false;
                }
                else
                {
                    mCanCheckUp = true;
                }
            }

            // mPressStart != 0 makes sure a press was recorded first; mIsScan stops a new charge
            // while a scan is already running.
            if (Input.GetMouseButton (0) && mCanCheckUp && !Main.Ins.mIsScan && mPressStart != 0)
            {
                // An open UI layer suspends charging without resetting it.
                if (PCanvasMgr.GetIns.mCurEnableLayer != EUIlayer.Hide)
                {
                    return;
                }

                // Charging begins only after a 0.1 s hold, so a quick tap never starts the scan
                // sound or the circle.
                if (Time.time - mPressStart > 0.1f)
                {
                    // The first qualifying frame only starts the sound and sets the rate to 0;
                    // growth begins on later frames.
                    if (!mPreScan)
                    {
                        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio ("sound__yx_tiance_xl", false, false);
                        PCompSingleTon<MainRole>.GetIns.mScanRate = 0;

                        mPreScan = true;

                        mScanStartTime = 0;
                    }
                    else
                    {
                        mScanStartTime += Time.deltaTime;

                        // rate = 0.2 × 1.0824^(t / 0.05), which starts at 0.2 and passes 1 when
                        // 1.0824^(t/0.05) > 5, that is t/0.05 ≈ 20.3, or about 1.02 s of holding.
                        PCompSingleTon<MainRole>.GetIns.mScanRate = 0.2f * Mathf.Pow (mTempScanCountRate, mScanStartTime / 0.05f);

                        // Past full size the circle restarts from 0 and the charge sound plays
                        // again, so holding keeps cycling about once a second.
                        if (PCompSingleTon<MainRole>.GetIns.mScanRate > 1)
                        {
                            PCompSingleTon<SoundCtrl>.GetIns.PlayAudio ("sound__yx_tiance_xl", false, false);
                            PCompSingleTon<MainRole>.GetIns.mScanRate = 0;

                            //重置开始计时
                            mScanStartTime = 0;
                        }

                        PCompSingleTon<MainRole>.GetIns.mPressScanImage.fillAmount = PCompSingleTon<MainRole>.GetIns.mScanRate;
                    }
                }
            }

            // On release a charged scan is launched first; the tap check below still runs
            // afterwards if the press was short.
            if (Input.GetMouseButtonUp (0) && mCanCheckUp)
            {
                if (mPreScan)
                {
                    PCompSingleTon<SoundCtrl>.GetIns.StopSoundByName ("yx_tiance_xl");
                    PCompSingleTon<SoundCtrl>.GetIns.PlayAudio ("sound__yx_tiance_fs", false, false);
                    Main.Ins.mIsScan = true;

                    // The scan radius is the charged fraction of the current table entry's
                    // launchRadius; for example, a rate of 0.5 with a launchRadius of 200 gives a
                    // distance of 100.
                    PCompSingleTon<DATA_PlayerInfo>.GetIns.mScanDis = PCompSingleTon<MainRole>.GetIns.mScanRate * PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData.launchRadius;

                    PCompSingleTon<MainRole>.GetIns.ShowScanPar ();

                    //扫描地图NPC
                    PCompSingleTon<MapCopyCtrl>.GetIns.ScanMapNpc ();

                    mPreScan = false;

                    PCompSingleTon<MainRole>.GetIns.mPressScanImage.fillAmount = 0;
                }
                else
                {
                    mPreScan = false;
                }

                // A press longer than 0.5 s is treated as a hold, not a tap.
                if (Time.time - mPressStart > 0.5f)
                {
                    return;
                }

                if (PCanvasMgr.GetIns.CheckGuiRaycastObjects ())
                {
                    return;
                }

                // Screen position with z = 0 is cast from the 3D camera; only colliders that have
                // a ColliderTrigger respond, and other hits are ignored silently.
                mHitPoint = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 0);
                mTempRay = PCompSingleTon<CameraCtrl>.GetIns.mCamera3D.ScreenPointToRay (mHitPoint);

                if (Physics.Raycast (mTempRay, out mTempRayHit))
                {
                    ColliderTrigger tempTrigger = mTempRayHit.transform.GetComponent<ColliderTrigger> ();
                    if (tempTrigger == null)
                    {
                        return;
                    }
                    tempTrigger.OnClickChose ();

                    PCompSingleTon<SoundCtrl>.GetIns.PlayAudio ("sound__yx_button", false, false);
                }
            }
        }
    }

    /// <summary>
    /// 加载扫描东西
    /// </summary>
    public void LoadScan ()
    {
        for (int i = 0; i < mScanAddList.Count; i++)
        {
            Vector3 tempPos = Common.GamePosOfGps (mScanAddList[i].latitude, mScanAddList[i].longitude);
            mTempAddObj = new GameObject ();
            mTempAddObj.transform.SetParent (mEntityRoot.transform, false);
            mTempAddObj.transform.position = tempPos;
            SceneRole tempRole = mTempAddObj.AddComponent<SceneRole> ();
            tempRole.mEntityInfo = mScanAddList[i];

            PCompSingleTon<DATA_SceneData>.GetIns.mSceneObjList.Add (tempRole);
        }
        mScanAddList.Clear ();
    }

    /// <summary>
    /// 加载实体
    /// </summary>
    public void LoadEntity ()
    {
        CancelInvoke ("OnGetScanData");
        //更新据点数据
        UpdateFortressRole ();
        UpdateLines ();
        UpdateAreas ();
        UpdateEntities ();

        for (int i = 0; i < mEntityAddList.Count; i++)
        {
            // Fortress entries stay in the list after UpdateFortressRole, so the IsHaveFortress
            // check is what prevents a duplicate fortress from being created.
            if (mEntityAddList[i].type == EEntitiesType.Fortress)
            {
                if (!PCompSingleTon<DATA_FortressInfo>.GetIns.IsHaveFortress (mEntityAddList[i].id))
                {
                    CreatEntity (i);
                    // The object name becomes the type name followed by the id, for example
                    // "Fortress" + "12".
                    mTempAddObj.name += mEntityAddList[i].id.ToString ();
                    FortressRole tempRole = mTempAddObj.AddComponent<FortressRole> ();
                    tempRole.mEntityInfo = mEntityAddList[i];
                    // Snapshot-loaded fortresses use animation kind 0, while CreatStation uses 1.
                    tempRole.mAnimKind = 0;

                    PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList.Add (tempRole);
                }
            }

            // The Copy, Item and FortressKey branches are identical: each creates a plain
            // SceneRole registered in mSceneObjList.
            if (mEntityAddList[i].type == EEntitiesType.Copy)
            {
                CreatEntity (i);
                SceneRole tempRole = mTempAddObj.AddComponent<SceneRole> ();
                tempRole.mEntityInfo = mEntityAddList[i];

                PCompSingleTon<DATA_SceneData>.GetIns.mSceneObjList.Add (tempRole);
            }

            if (mEntityAddList[i].type == EEntitiesType.Item)
            {
                CreatEntity (i);
                SceneRole tempRole = mTempAddObj.AddComponent<SceneRole> ();
                tempRole.mEntityInfo = mEntityAddList[i];

                PCompSingleTon<DATA_SceneData>.GetIns.mSceneObjList.Add (tempRole);
            }

            if (mEntityAddList[i].type == EEntitiesType.FortressKey)
            {
                CreatEntity (i);
                SceneRole tempRole = mTempAddObj.AddComponent<SceneRole> ();
                tempRole.mEntityInfo = mEntityAddList[i];

                PCompSingleTon<DATA_SceneData>.GetIns.mSceneObjList.Add (tempRole);
            }
        }

        mEntityAddList.Clear ();

        // By this point UpdateLines has removed every line entry that matched an existing line by
        // strKey, so each remaining entry becomes a new ConnectLine.
        for (int i = 0; i < mLineAddList.Count; i++)
        {
            GameObject tempLineObj = new GameObject ();
            tempLineObj.name = "Line";
            tempLineObj.transform.SetParent (mLineModelRoot.transform);
            ConnectLine tempLine = tempLineObj.AddComponent<ConnectLine> ();
            tempLine.mLineDate = mLineAddList[i];

            PCompSingleTon<DATA_SceneData>.GetIns.mLinesList.Add (tempLine);
        }

        mLineAddList.Clear ();

        // Remaining area entries are new for the same reason, since UpdateAreas has already
        // removed the matched ones.
        for (int i = 0; i < mAreaAddList.Count; i++)
        {
            GameObject tempAreaObj = new GameObject ();
            tempAreaObj.name = "Area";
            tempAreaObj.transform.SetParent (mAreaModelRoot.transform);
            ConnectArea tempArea = tempAreaObj.AddComponent<ConnectArea> ();
            tempArea.mAreaInfo = mAreaAddList[i];

            PCompSingleTon<DATA_SceneData>.GetIns.mAreasList.Add (tempArea);
        }

        mAreaAddList.Clear ();
    }

    /// <summary>
    /// Creates an empty object named after the entity type at the entry's GPS position and leaves
    /// it in mTempAddObj for the caller to finish.
    /// </summary>
    private void CreatEntity (int index)
    {
        Vector3 tempPos = Common.GamePosOfGps (mEntityAddList[index].latitude, mEntityAddList[index].longitude);
        mTempAddObj = new GameObject ();
        mTempAddObj.name = mEntityAddList[index].type.ToString ();
        mTempAddObj.transform.SetParent (mEntityRoot.transform, false);
        mTempAddObj.transform.position = tempPos;
    }

    //更新据点
    public void UpdateFortressRole ()
    {
        List<FortressRole> mDesFortressRole = new List<FortressRole> ();

        for (int i = 0; i < PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList.Count; i++)
        {
            bool tempFlag = false;
            for (int j = 0; j < mEntityAddList.Count; j++)
            {
                if (mEntityAddList[j].type == EEntitiesType.Fortress)
                {
                    if (mEntityAddList[j].id == PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList[i].mEntityInfo.id)
                    {
                        tempFlag = true;

                        PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList[i].UpdateFortress (mEntityAddList[j]);
                    }
                }
            }

            if (!tempFlag)
            {
                mDesFortressRole.Add (PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList[i]);
            }
        }

        for (int i = 0; i < mDesFortressRole.Count; i++)
        {
            mDesFortressRole[i].DestoryFortress ();
            PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList.Remove (mDesFortressRole[i]);
        }
    }

    //更新连线
    public void UpdateLines ()
    {
        List<ConnectLine> mDesLines = new List<ConnectLine> ();
        List<stLinesInfo> tempH = new List<stLinesInfo> ();

        for (int i = 0; i < PCompSingleTon<DATA_SceneData>.GetIns.mLinesList.Count; i++)
        {
            bool tempFlag = false;
            for (int j = 0; j < mLineAddList.Count; j++)
            {
                if (mLineAddList[j].strKey == PCompSingleTon<DATA_SceneData>.GetIns.mLinesList[i].mLineDate.strKey)
                {
                    tempFlag = true;
                    PCompSingleTon<DATA_SceneData>.GetIns.mLinesList[i].UpdateLine (mLineAddList[j].campType);
                    tempH.Add (mLineAddList[j]);
                    break;
                }
            }
            if (!tempFlag)
            {
                mDesLines.Add (PCompSingleTon<DATA_SceneData>.GetIns.mLinesList[i]);
            }
        }

        for (int i = 0; i < mDesLines.Count; i++)
        {
            mDesLines[i].DestoryLine ();
            PCompSingleTon<DATA_SceneData>.GetIns.mLinesList.Remove (mDesLines[i]);
        }

        // List.Remove drops the first element equal to the recorded one, after both loops have
        // finished.
        for (int i = 0; i < tempH.Count; i++)
        {
            mLineAddList.Remove (tempH[i]);
        }
    }

    //更新挡风罩
    public void UpdateAreas ()
    {
        List<ConnectArea> mDesAreas = new List<ConnectArea> ();
        List<stAreasInfo> mTempH = new List<stAreasInfo> ();

        for (int i = 0; i < PCompSingleTon<DATA_SceneData>.GetIns.mAreasList.Count; i++)
        {
            bool tempFlag = false;
            for (int j = 0; j < mAreaAddList.Count; j++)
            {
                if (mAreaAddList[j].strKey == PCompSingleTon<DATA_SceneData>.GetIns.mAreasList[i].mAreaInfo.strKey)
                {
                    tempFlag = true;
                    PCompSingleTon<DATA_SceneData>.GetIns.mAreasList[i].UpdateArea (mAreaAddList[j].campType);
                    mTempH.Add (mAreaAddList[j]);
                    break;
                }
            }
            if (!tempFlag)
            {
                mDesAreas.Add (PCompSingleTon<DATA_SceneData>.GetIns.mAreasList[i]);
            }
        }

        for (int i = 0; i < mDesAreas.Count; i++)
        {
            mDesAreas[i].DestoryArea ();
            PCompSingleTon<DATA_SceneData>.GetIns.mAreasList.Remove (mDesAreas[i]);
        }

        for (int i = 0; i < mTempH.Count; i++)
        {
            mAreaAddList.Remove (mTempH[i]);
        }
    }

    //更新其他
    public void UpdateEntities ()
    {
        List<SceneRole> mDesAreas = new List<SceneRole> ();
        List<stEntitiesBase> mTempH = new List<stEntitiesBase> ();

        for (int i = 0; i < PCompSingleTon<DATA_SceneData>.GetIns.mSceneObjList.Count; i++)
        {
            bool tempFlag = false;
            for (int j = 0; j < mEntityAddList.Count; j++)
            {
                if (PCompSingleTon<DATA_SceneData>.GetIns.mSceneObjList[i].mEntityInfo.id == mEntityAddList[j].id)
                {
                    if (PCompSingleTon<DATA_SceneData>.GetIns.mSceneObjList[i].mEntityInfo.detectionIndex == mEntityAddList[j].detectionIndex)
                    {
                        if (PCompSingleTon<DATA_SceneData>.GetIns.mSceneObjList[i].mEntityInfo.posIndex == mEntityAddList[j].posIndex)
                        {
                            tempFlag = true;
                            mTempH.Add (mEntityAddList[j]);
                            break;
                        }
                    }
                }
            }
            if (!tempFlag)
            {
                mDesAreas.Add (PCompSingleTon<DATA_SceneData>.GetIns.mSceneObjList[i]);
            }
        }

        for (int i = 0; i < mDesAreas.Count; i++)
        {
            mDesAreas[i].RemoveRole ();
            PCompSingleTon<DATA_SceneData>.GetIns.mSceneObjList.Remove (mDesAreas[i]);
        }

        for (int i = 0; i < mTempH.Count; i++)
        {
            mEntityAddList.Remove (mTempH[i]);
        }
    }

    //扫描周围信息
    public void OnGetScanInfo (JsonData data)
    {
        mScanDate = data;

        Invoke ("OnGetScanData", 1.5f);
    }

    /// <summary>
    /// Reads the "items", "copys" and "fortressKeys" arrays into scan entries, skipping any key
    /// whose value is not an array, and then creates them all through LoadScan.
    /// </summary>
    private void OnGetScanData ()
    {
        //道具
        JsonData arr = mScanDate["items"];

        if (arr.IsArray)
        {
            for (int i = 0; i < arr.Count; ++i)
            {
                stEntitiesBase tempSreachInfo = new stEntitiesBase ();
                tempSreachInfo.id = arr[i]["id"].ToInt ();
                tempSreachInfo.type = (EEntitiesType) (EEntitiesType.Item);
                tempSreachInfo.latitude = (arr[i]["latitude"].ToString ()).ToDouble (); //纬度ax
                tempSreachInfo.longitude = (arr[i]["longitude"].ToString ()).ToDouble (); //经度ay
                tempSreachInfo.detectionIndex = arr[i]["detectionIndex"].ToInt ();
                tempSreachInfo.posIndex = arr[i]["posIndex"].ToInt (); //放置点坐标
                tempSreachInfo.timeStamp = (arr[i]["timeStamp"].ToString ()).ToLong (); //时间
                PCompSingleTon<SceneCtrl>.GetIns.mScanAddList.Add (tempSreachInfo);
            }
        }

        //副本地图
        JsonData arrMap = mScanDate["copys"];

        if (arrMap.IsArray)
        {
            for (int i = 0; i < arrMap.Count; ++i)
            {
                stEntitiesBase tempSreachInfo = new stEntitiesBase ();
                tempSreachInfo.id = arrMap[i]["id"].ToInt ();
                tempSreachInfo.type = (EEntitiesType) (EEntitiesType.Copy);
                tempSreachInfo.latitude = (arrMap[i]["latitude"].ToString ()).ToFloat (); //纬度ax
                tempSreachInfo.longitude = (arrMap[i]["longitude"].ToString ()).ToFloat (); //经度ay
                tempSreachInfo.detectionIndex = arrMap[i]["detectionIndex"].ToInt ();
                tempSreachInfo.posIndex = arrMap[i]["posIndex"].ToInt (); //放置点坐标
                tempSreachInfo.timeStamp = (arrMap[i]["timeStamp"].ToString ()).ToLong (); //时间
                PCompSingleTon<SceneCtrl>.GetIns.mScanAddList.Add (tempSreachInfo);
            }
        }

        //钥匙
        JsonData arrKey = mScanDate["fortressKeys"];

        if (arrKey.IsArray)
        {
            for (int i = 0; i < arrKey.Count; ++i)
            {
                stEntitiesBase tempSreachInfo = new stEntitiesBase ();
                tempSreachInfo.id = arrKey[i]["id"].ToInt ();
                tempSreachInfo.type = (EEntitiesType) (EEntitiesType.FortressKey);
                tempSreachInfo.latitude = (arrKey[i]["latitude"].ToString ()).ToFloat (); //纬度ax
                tempSreachInfo.longitude = (arrKey[i]["longitude"].ToString ()).ToFloat (); //经度ay
                tempSreachInfo.detectionIndex = (arrKey[i]["detectionIndex"].ToString ()).ToInt ();
                tempSreachInfo.posIndex = arrKey[i]["posIndex"].ToInt (); //放置点坐标
                // Only key entries carry the id of the fortress they belong to.
                tempSreachInfo.fortressId = arrKey[i]["fortressId"].ToInt (); //放置的据点ID
                tempSreachInfo.timeStamp = (arrKey[i]["timeStamp"].ToString ()).ToLong (); //时间
                PCompSingleTon<SceneCtrl>.GetIns.mScanAddList.Add (tempSreachInfo);
            }
        }

        LoadScan ();
    }

    //镜头动画
    //镜头动画到发射器方位
    public void SelfCreateLineAndAreaAnim ()
    {
        StartCoroutine (_SelfCreateLineAndAreaAnim ());
    }

    IEnumerator _SelfCreateLineAndAreaAnim ()
    {
        yield return new WaitForEndOfFrame ();
        selfCreateLineAndAreaAnim ();
    }

    /// <summary>
    /// Replaces whatever is in the camera queue with two moves and turns input off until AnimEnd.
    /// Both targets sit back from the start fortress along the camera root's forward direction:
    /// first at the minimum height over 1 s, which triggers SelfCreateLineAndArea when it ends,
    /// then at the maximum height over 2.5 s. The line endpoints come from
    /// DATA_PlayerInfo.mCreateLineInfo, so that has to be filled in before this runs.
    /// </summary>
    void selfCreateLineAndAreaAnim ()
    {
        PCompSingleTon<CameraCtrl>.GetIns.mCameraAnimList.Clear ();
        PCompSingleTon<CameraCtrl>.GetIns.mCurAnimTime = 0;

        Main.Ins.mInputEnable = false;

        Vector3 tempOldTarPos = Common.GamePosOfGps (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreateLineInfo.slatitude, PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreateLineInfo.slongitude);
        Vector3 tempNewTarPos = Common.GamePosOfGps (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreateLineInfo.elatitude, PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreateLineInfo.elongitude);

        mTempObjForMath.transform.forward = tempNewTarPos - tempOldTarPos;
        mTempObjForMath.transform.position = tempOldTarPos;

        stCameraAnim tempAnimInfo = new stCameraAnim ();
        tempAnimInfo.AnimTime = 1f;
        tempAnimInfo.TargetPos = tempOldTarPos - PCompSingleTon<CameraCtrl>.GetIns.mCamera3DRoot.transform.forward * PGlobalSetting.GetIns.mCameraMinHeight;
        tempAnimInfo.RotateAngle = 0;
        tempAnimInfo.OnEndAction = SelfCreateLineAndArea;

        stCameraAnim tempAnimInfo1 = new stCameraAnim ();
        tempAnimInfo1.AnimTime = 2.5f;
        tempAnimInfo1.TargetPos = tempOldTarPos - PCompSingleTon<CameraCtrl>.GetIns.mCamera3DRoot.transform.forward * PGlobalSetting.GetIns.mCameraMaxHeight;
        tempAnimInfo1.RotateAngle = 0;

        PCompSingleTon<CameraCtrl>.GetIns.mCameraAnimList.Add (tempAnimInfo);
        PCompSingleTon<CameraCtrl>.GetIns.mCameraAnimList.Add (tempAnimInfo1);
    }

    /// <summary>
    /// Starts the animated line and one animated area for each pending area, with each area's info
    /// reset for the animation against the new line. Input comes back 3 s later, which is 0.5 s
    /// after the 2.5 s camera pull-back if that starts at once.
    /// </summary>
    public void SelfCreateLineAndArea ()
    {
        CreateNewLine (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreateLineInfo);
        for (int i = 0; i < PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreateAreaInfoList.Count; i++)
        {
            CreateNewArea (PCompSingleTon<DATA_FortressInfo>.GetIns.ResetAreaInfoForAnim (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreateAreaInfoList[i], PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreateLineInfo));
        }

        Invoke ("AnimEnd", 3);
    }

    private void AnimEnd ()
    {
        Main.Ins.mInputEnable = true;
    }

    /// <summary>
    /// Registers a permanent area under mAreaModelRoot; it is also the callback that
    /// CreateNewArea's animation calls when it finishes.
    /// </summary>
    public void CreateArea (stAreasInfo areainfo)
    {
        GameObject tempAreaObj = new GameObject ();
        tempAreaObj.name = "Area";
        tempAreaObj.transform.SetParent (mAreaModelRoot.transform);
        ConnectArea tempArea = tempAreaObj.AddComponent<ConnectArea> ();
        tempArea.mAreaInfo = areainfo;

        PCompSingleTon<DATA_SceneData>.GetIns.mAreasList.Add (tempArea);
    }

    //创建挡风罩
    public void CreateNewArea (stAreasInfo areainfo)
    {
        GameObject tempAreaObj = new GameObject ();
        ConnectAreaAnim tempArea = tempAreaObj.AddComponent<ConnectAreaAnim> ();
        tempArea.mAreaInfo = areainfo;
        tempArea.OnCreateAreaDone = CreateArea;
    }

    /// <summary>
    /// Places a fortress built by a player straight away, with animation kind 1 and no duplicate
    /// check.
    /// </summary>
    public void CreatStation (stEntitiesBase info)
    {
        Vector3 tempPos = Common.GamePosOfGps (info.latitude, info.longitude);
        GameObject tempObj = new GameObject ();
        tempObj.name = EEntitiesType.Fortress.ToString () + info.id.ToString ();
        tempObj.transform.SetParent (mEntityRoot.transform, false);
        tempObj.transform.position = tempPos;

        FortressRole tempRole = tempObj.AddComponent<FortressRole> ();
        tempRole.mEntityInfo = info;
        tempRole.mAnimKind = 1;

        PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList.Add (tempRole);
    }

    /// <summary>
    /// Registers a permanent line under mLineModelRoot; it is also the callback that the
    /// ConnectLineAnim in CreateNewLine calls when it finishes.
    /// </summary>
    public void CreateLine (stLinesInfo lineInfo)
    {
        GameObject tempLineObj = new GameObject ();
        tempLineObj.name = "Line";
        tempLineObj.transform.SetParent (mLineModelRoot.transform);
        ConnectLine tempLine = tempLineObj.AddComponent<ConnectLine> ();
        tempLine.mLineDate = lineInfo;

        PCompSingleTon<DATA_SceneData>.GetIns.mLinesList.Add (tempLine);
    }

    //创建连线
    public void CreateNewLine (stLinesInfo lineInfo)
    {
        //播放创建连线动画
        PCompSingleTon<StationCopyCtrl>.GetIns.PlayFortressCreateLinePar (PCompSingleTon<DATA_FortressInfo>.GetIns.mCurClickFortressRole.transform.position);

        GameObject tempLineObj = new GameObject ();
        ConnectLineAnim tempLine = tempLineObj.AddComponent<ConnectLineAnim> ();
        tempLine.mLineDate = lineInfo;
        tempLine.OnCreateLineDone = CreateLine;
    }

    //请求周边信息
    public void GetAroundInfo ()
    {
        // Records the request time, then sends the player's GPS position, x as latitude and y as
        // longitude, as request 37.
        mResetTime = Time.time;

        JsonData tempData = new JsonData ();

        //纬度
        tempData["latitude"] = (double) PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSPos.x;
        tempData["longitude"] = (double) PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSPos.y;

        PCompSingleTon<GameClient>.GetIns.SendHttpReq (37, tempData);
    }

    /// <summary>
    /// Returns false as soon as any fortress is closer than mFortressMinDis, measured as game-space
    /// distance divided by mGPStoGameRate, and returns true for an empty list. For example, with a
    /// rate of 10, a fortress 50 units away counts as 5; against a minimum of 8 that gives false.
    /// </summary>
    public bool CheckFortressDis (Vector3 pos)
    {
        for (int i = 0; i < PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList.Count; i++)
        {
            mVTempDisCheck = PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList[i].transform.position - pos;
            mFTempDisCheck = mVTempDisCheck.magnitude / Common.mGPStoGameRate;
            if (mFTempDisCheck < PGlobalSetting.GetIns.mFortressMinDis)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Same rule as CheckFortressDis, but both points are converted back to GPS and measured with
    /// Global.GetDistance, passing the y components before the x components.
    /// </summary>
    public bool CheckFortressDisByLoLa (Vector3 pos)
    {
        Vector2 tempOldLaLo = new Vector2 ();
        Vector2 tempNewLaLo = new Vector2 ();

        for (int i = 0; i < PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList.Count; i++)
        {
            tempOldLaLo = Common.GpsOfGamePos (PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList[i].transform.position.x, PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList[i].transform.position.z);

            tempNewLaLo = Common.GpsOfGamePos (pos.x, pos.z);

            double tempDis = Global.GetDistance (tempOldLaLo.y, tempOldLaLo.x, tempNewLaLo.y, tempNewLaLo.x);

            if (tempDis < PGlobalSetting.GetIns.mFortressMinDis)
            {
                return false;
            }
        }
        return true;
    }

    //上传玩家头像
    public void UpPhoto ()
    {
        string tempPath = string.Empty;
        tempPath = Application.persistentDataPath + "/" + mPhotoPath;

        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            tempPath = Application.streamingAssetsPath + "/NormalHead.PNG";
        }

        GGUIBugLog.Log ("Path: " + tempPath);

        PCompSingleTon<SDK_QiNiu>.GetIns.OnQiniuUpSuc = null;
        PCompSingleTon<SDK_QiNiu>.GetIns.OnQiniuUpFail = null;
        PCompSingleTon<SDK_QiNiu>.GetIns.OnQiniuUpProgress = null;

        PCompSingleTon<SDK_QiNiu>.GetIns.UploadHeadPicToQiNiu (PCompSingleTon<DATA_PlayerInfo>.GetIns.mUpLoadFortressToken, tempPath, PCompSingleTon<DATA_PlayerInfo>.GetIns.mUpLoadFortressKey);

        PUISingleTon<UI_MessageTooltip>.GetIns.mType = EMSGTOOLTIPType.CheckStationPercent;

        PUISingleTon<UI_MessageTooltip>.GetIns.SetContentStr (365);

        PUISingleTon<UI_MessageTooltip>.GetIns.OpenUI ();
    }

    //添加其他玩家
    public void AddOtherPlayer (stOtherPlayerInfo info)
    {
        //判断是否已经添加过该玩家
        if (PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.CheckIsAddPlayer (info.playerId))
        {
            return;
        }

        GameObject mTempObj = new GameObject ();
        mTempObj.transform.SetParent (mPlayerRoot.transform, false);
        mTempObj.name = "OtherPlayer" + info.playerId.ToString ();

        PlayerRole mTempRole = mTempObj.AddComponent<PlayerRole> ();
        mTempRole.mPlayerInfo = info;

        PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerRoleList.Add (mTempRole);
    }

    //更新其他玩家
    public void UpOtherPlayer (stOtherPlayerInfo info)
    {
        // Only the first role with the matching id is updated; an unknown id does nothing.
        for (int i = 0; i < PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerRoleList.Count; i++)
        {
            if (PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerRoleList[i].mPlayerInfo.playerId == info.playerId)
            {
                PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerRoleList[i].UpPlayer (info);
                break;
            }
        }
    }

    //移除玩家
    public void RemovePlayer (int id)
    {
        for (int i = 0; i < PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerRoleList.Count; i++)
        {
            if (PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerRoleList[i].mPlayerInfo.playerId == id)
            {
                // RemoveAt followed by break is fine here because the loop stops right after the
                // index is removed.
                PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerRoleList[i].DestorySelf ();
                PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerRoleList.RemoveAt (i);
                break;
            }
        }
    }

    //据点内则隐藏线段和挡风罩
    public void OnEnterCopyHide ()
    {
        mLineModelRoot.SetActive (false);
        mAreaModelRoot.SetActive (false);
    }

    //据点外则显示挡风罩
    public void OnLeaveCopyShow ()
    {
        mLineModelRoot.SetActive (true);
        mAreaModelRoot.SetActive (true);
    }

    /// <summary>
    /// Assigns the same material to every MeshRenderer under obj, so they all follow the offset
    /// that FixedUpdate scrolls on that material.
    /// </summary>
    public void ChangeMeshMat (GameObject obj, Material mat)
    {
        MeshRenderer[] tempArr = obj.GetComponentsInChildren<MeshRenderer> ();
        for (int i = 0; i < tempArr.Length; i++)
        {
            tempArr[i].material = mat;
        }
    }

    //创造基站
    public void OnCreateStation (PlayerCreateFortressMsg msg)
    {
        stEntitiesBase tempInfo = new stEntitiesBase ();
        tempInfo.type = EEntitiesType.Fortress;
        tempInfo.id = msg.id;
        tempInfo.latitude = msg.latitude;
        tempInfo.longitude = msg.longitude;
        tempInfo.campType = (ECampType) (msg.camp);
        tempInfo.timeStamp = 0;

        CreatStation (tempInfo);
    }

    //基站
    public void OnCreateLines (PlayerLinkLineMsg msg)
    {
        stLinesInfo tempLine = new stLinesInfo ();
        tempLine.startId = msg.sFortress.fortressId;
        tempLine.slongitude = msg.sFortress.longitude;
        tempLine.slatitude = msg.sFortress.latitude;
        tempLine.endId = msg.eFortress.fortressId;
        tempLine.elatitude = msg.eFortress.latitude;
        tempLine.elongitude = msg.eFortress.longitude;
        tempLine.campType = (ECampType) (msg.camp);
        tempLine.strKey = PCompSingleTon<DATA_SceneData>.GetIns.MakeLineKey (tempLine.startId, tempLine.endId);

        CreateLine (tempLine);

        if (msg.areas != null && msg.areas.Length > 0)
        {
            for (int i = 0; i < msg.areas.Length; i++)
            {
                stAreasInfo tempArea = new stAreasInfo ();

                tempArea.FirId = msg.areas[i].one.fortressId;
                tempArea.latitude1 = msg.areas[i].one.latitude;
                tempArea.longitude1 = msg.areas[i].one.longitude;

                tempArea.SecId = msg.areas[i].two.fortressId;
                tempArea.latitude2 = msg.areas[i].two.latitude;
                tempArea.longitude2 = msg.areas[i].two.longitude;

                tempArea.ThirId = msg.areas[i].three.fortressId;
                tempArea.latitude3 = msg.areas[i].three.latitude;
                tempArea.longitude3 = msg.areas[i].three.longitude;

                tempArea.campType = (ECampType) (msg.areas[i].camp);

                tempArea.strKey = PCompSingleTon<DATA_SceneData>.GetIns.MakeAreaKey (tempArea.FirId, tempArea.SecId, tempArea.ThirId);

                if (!PCompSingleTon<DATA_SceneData>.GetIns.IsHaveArea (tempArea.strKey))
                {
                    CreateArea (tempArea);
                }
            }
        }
    }

    //据点阵营发生变化
    public void OnFortressCampChange (FortressCampChangeMsg msg)
    {
        if (PCompSingleTon<DATA_SceneData>.GetIns.IsContainByID (msg.fortressId))
        {
        }

        //据点
        for (int i = 0; i < PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList.Count; i++)
        {
            if (msg.fortressId == PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList[i].mEntityInfo.id)
            {
                PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList[i].UpdateFortress ((ECampType) (msg.camp));
            }
        }

        //线段
        List<ConnectLine> mDesLine = new List<ConnectLine> ();
        for (int i = 0; i < PCompSingleTon<DATA_SceneData>.GetIns.mLinesList.Count; i++)
        {
            if (msg.fortressId == PCompSingleTon<DATA_SceneData>.GetIns.mLinesList[i].mLineDate.startId || msg.fortressId == PCompSingleTon<DATA_SceneData>.GetIns.mLinesList[i].mLineDate.endId)
            {
                mDesLine.Add (PCompSingleTon<DATA_SceneData>.GetIns.mLinesList[i]);
            }
        }

        for (int i = 0; i < mDesLine.Count; i++)
        {
            PCompSingleTon<DATA_SceneData>.GetIns.mLinesList.Remove (mDesLine[i]);
            mDesLine[i].DestoryLine ();
        }

        //挡风罩
        List<ConnectArea> mDesArea = new List<ConnectArea> ();
        for (int i = 0; i < PCompSingleTon<DATA_SceneData>.GetIns.mAreasList.Count; i++)
        {
            if (msg.fortressId == PCompSingleTon<DATA_SceneData>.GetIns.mAreasList[i].mAreaInfo.FirId || msg.fortressId == PCompSingleTon<DATA_SceneData>.GetIns.mAreasList[i].mAreaInfo.SecId || msg.fortressId == PCompSingleTon<DATA_SceneData>.GetIns.mAreasList[i].mAreaInfo.ThirId)
            {
                mDesArea.Add (PCompSingleTon<DATA_SceneData>.GetIns.mAreasList[i]);
            }
        }

        for (int i = 0; i < mDesArea.Count; i++)
        {
            PCompSingleTon<DATA_SceneData>.GetIns.mAreasList.Remove (mDesArea[i]);
            mDesArea[i].DestoryArea ();
        }
    }

    //征服某个据点时，程序自动生成连线，把没用的删除
    public void OnOutAreaFortressChange (FortressLinkLineLessMsg msg)
    {
        if (PCompSingleTon<DATA_SceneData>.GetIns.IsContainByID (msg.fortressId))
        {
        }

        //线段
        List<ConnectLine> mDesLine = new List<ConnectLine> ();
        for (int i = 0; i < PCompSingleTon<DATA_SceneData>.GetIns.mLinesList.Count; i++)
        {
            if (msg.fortressId == PCompSingleTon<DATA_SceneData>.GetIns.mLinesList[i].mLineDate.startId || msg.fortressId == PCompSingleTon<DATA_SceneData>.GetIns.mLinesList[i].mLineDate.endId)
            {
                mDesLine.Add (PCompSingleTon<DATA_SceneData>.GetIns.mLinesList[i]);
            }
        }

        for (int i = 0; i < mDesLine.Count; i++)
        {
            PCompSingleTon<DATA_SceneData>.GetIns.mLinesList.Remove (mDesLine[i]);
            mDesLine[i].DestoryLine ();
        }

        //挡风罩
        List<ConnectArea> mDesArea = new List<ConnectArea> ();
        for (int i = 0; i < PCompSingleTon<DATA_SceneData>.GetIns.mAreasList.Count; i++)
        {
            if (msg.fortressId == PCompSingleTon<DATA_SceneData>.GetIns.mAreasList[i].mAreaInfo.FirId || msg.fortressId == PCompSingleTon<DATA_SceneData>.GetIns.mAreasList[i].mAreaInfo.SecId || msg.fortressId == PCompSingleTon<DATA_SceneData>.GetIns.mAreasList[i].mAreaInfo.ThirId)
            {
                mDesArea.Add (PCompSingleTon<DATA_SceneData>.GetIns.mAreasList[i]);
            }
        }

        for (int i = 0; i < mDesArea.Count; i++)
        {
            PCompSingleTon<DATA_SceneData>.GetIns.mAreasList.Remove (mDesArea[i]);
            mDesArea[i].DestoryArea ();
        }
    }

    //攻占据点
    public void OnOccupaFortress (OccupationFortressMsg msg)
    {
        //据点
        for (int i = 0; i < PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList.Count; i++)
        {
            if (msg.fortressId == PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList[i].mEntityInfo.id)
            {
                PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList[i].UpdateFortress ((ECampType) (msg.camp));
            }
        }
    }

    /// <summary>
    /// For each listed fortress, recolours its role and every line or area that touches it,
    /// skipping lines and areas whose stored camp already equals the new one. A null id array does
    /// nothing.
    /// </summary>
    public void OnPlayerCampUpdate (PlayerUpdateCampMsg msg)
    {
        //据点
        if (msg.fortressIds != null)
        {
            for (int i = 0; i < msg.fortressIds.Length; i++)
            {
                for (int j = 0; j < PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList.Count; j++)
                {
                    if (msg.fortressIds[i] == PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList[j].mEntityInfo.id)
                    {
                        PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList[j].UpdateFortress ((ECampType) (msg.camp));
                    }
                }

                //线段
                for (int j = 0; j < PCompSingleTon<DATA_SceneData>.GetIns.mLinesList.Count; j++)
                {
                    if (msg.fortressIds[i] == PCompSingleTon<DATA_SceneData>.GetIns.mLinesList[j].mLineDate.startId || msg.fortressIds[i] == PCompSingleTon<DATA_SceneData>.GetIns.mLinesList[j].mLineDate.endId)
                    {
                        if (PCompSingleTon<DATA_SceneData>.GetIns.mLinesList[j].mLineDate.campType != (ECampType) (msg.camp))
                        {
                            PCompSingleTon<DATA_SceneData>.GetIns.mLinesList[j].UpdateLine ((ECampType) (msg.camp));
                        }
                    }
                }

                for (int j = 0; j < PCompSingleTon<DATA_SceneData>.GetIns.mAreasList.Count; j++)
                {
                    if (msg.fortressIds[i] == PCompSingleTon<DATA_SceneData>.GetIns.mAreasList[j].mAreaInfo.FirId || msg.fortressIds[i] == PCompSingleTon<DATA_SceneData>.GetIns.mAreasList[j].mAreaInfo.SecId || msg.fortressIds[i] == PCompSingleTon<DATA_SceneData>.GetIns.mAreasList[j].mAreaInfo.ThirId)
                    {
                        if (PCompSingleTon<DATA_SceneData>.GetIns.mAreasList[j].mAreaInfo.campType != (ECampType) (msg.camp))
                        {
                            PCompSingleTon<DATA_SceneData>.GetIns.mAreasList[j].UpdateArea ((ECampType) (msg.camp));
                        }
                    }
                }
            }
        }
    }

    //其他玩家修改头像
    public void OnOtherPlayerChangeHead (PlayerUpdateHeadImageMsg msg)
    {
        // Hands the new head image, player id and image version to DATA_OtherPlayerInfo to load.
        PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.LoadNetImage (msg.playerHeadImage, msg.playerId, msg.headImageVersion);
    }

    //基站升级
    public void OnStationLevelUp (AddFortressCoreChangeLevelMsg msg)
    {
        // Every fortress role with the id takes the new level.
        for (int i = 0; i < PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList.Count; i++)
        {
            if (msg.fortressId == PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList[i].mEntityInfo.id)
            {
                PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList[i].UpdateFortress (msg.fortressLevel);
            }
        }
    }

    /// <summary>
    /// Handles pause only on Android and iOS. It flips mIsPause instead of reading Unity's pause
    /// argument, so the first call counts as pausing. While paused the frame rate drops to 1 and
    /// location updates stop; the next call resumes.
    /// </summary>
    void OnApplicationPause ()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            mIsPause = !mIsPause;
            if (mIsPause)
            {
                Application.targetFrameRate = 1;
                mOldTime = Time.realtimeSinceStartup;
                PCompSingleTon<SDK_Location>.GetIns.StopLBS ();
                PCompSingleTon<SDK_Location>.GetIns.mIsGetLocation = false;
            }
            else
            {
                OnPauseResume ();
            }
        }
    }

    //获取阵营和挡风罩占比信息
    public void SendHttpReqGetCampAreaMsg ()
    {
        // Sends request 114 with an empty JSON body.
        JsonData tempData = new JsonData ();

        PCompSingleTon<GameClient>.GetIns.SendHttpReq (114, tempData);
    }

    /// <summary>
    /// Brings back 30 fps and location updates. After more than 30 s away, mReGPSCount is set to
    /// 10.
    /// </summary>
    private void OnPauseResume ()
    {
        Application.targetFrameRate = 30;
        PCompSingleTon<SDK_Location>.GetIns.StartLBS ();

        GGUIBugLog.Log ("pause 2");

        float tempPauseTime = Time.realtimeSinceStartup - mOldTime;

        GGUIBugLog.Log ("pauseTime  = " + tempPauseTime.ToString ());

        if (tempPauseTime > 30)
        {
            PCompSingleTon<SDK_Location>.GetIns.mReGPSCount = 10;
        }
    }

    //清空周边
    public void ClearAround ()
    {
        //据点
        for (int i = 0; i < PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList.Count; i++)
        {
            PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList[i].DestoryFortress ();
        }

        for (int i = 0; i < PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressModelRoleList.Count; i++)
        {
            Destroy (PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressModelRoleList[i]);

        }

        PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList.Clear ();
        PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressModelRoleList.Clear ();

        //线段
        for (int i = 0; i < PCompSingleTon<DATA_SceneData>.GetIns.mLinesList.Count; i++)
        {
            PCompSingleTon<DATA_SceneData>.GetIns.mLinesList[i].DestoryLine ();
        }

        PCompSingleTon<DATA_SceneData>.GetIns.mLinesList.Clear ();

        //挡风罩
        for (int i = 0; i < PCompSingleTon<DATA_SceneData>.GetIns.mAreasList.Count; i++)
        {
            PCompSingleTon<DATA_SceneData>.GetIns.mAreasList[i].DestoryArea ();
        }

        PCompSingleTon<DATA_SceneData>.GetIns.mAreasList.Clear ();
    }
}
