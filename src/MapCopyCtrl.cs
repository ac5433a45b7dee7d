/*
 * Spawns and tracks the map's wandering monsters and AR copy markers around the main role, and
 * hands out clones of effect templates for them. StartInit runs InitAwakes, which builds the
 * lists, loads each effect template as an inactive child and then sets mIsInitDone. FirstCreat
 * must come after that, since it fills mMapNPCList and mMapARCopyList and starts the two respawn
 * timers. FixedUpdate adds new batches whenever a timer runs out, at random points around the main
 * role that are redrawn until they pass the spacing and camera checks. ScanMapNpc turns monsters
 * inside the player's scan cone toward the main role and draws a target line to it.
 */
using UnityEngine;
using SystemAction = System.Action;
using System.Collections;
using System.Collections.Generic;
using Table;

public class MapCopyCtrl : PCompSingleTon<MapCopyCtrl> {
    public bool mIsMapNpcInView;
    public MonsterMapRole mCurInViewRole;

    public List<MonsterBase> mMapNPCList;
    public List<BattleRoleBase> mMapBattleRoleList;
    public List<ARCopyRole> mMapARCopyList;
    public List<ChestRole> mMapChestList;
    public GameObject mMapChestOpenPar;
    public GameObject mMapChestClosePar;
    public GameObject mMapNpcChosePar;
    public GameObject mMapNPCShowPar;
    public GameObject mMapNPCBornPar;
    public GameObject mMapNPCDiePar;
    public GameObject mMapNPCDispearPar;
    public GameObject mMapNPCTargetLine;
    public GameObject mLineBluePar;
    public GameObject mLineGreePar;
    /// <summary>
    /// Seconds between monster batches; it starts at 0 and FixedUpdate spawns nothing while it is
    /// 0, so respawning only begins once FirstCreate sets it.
    /// </summary>
    public float mNextCreateTime;
    /// <summary>
    /// Seconds between AR copy batches, with the same 0-means-off rule as mNextCreateTime.
    /// </summary>
    public float mNextCreateARCopyTime;
    /// <summary>
    /// Time.time of the last monster batch; the respawn wait is counted from here.
    /// </summary>
    public float mReCreateTime;
    public float mReCreateARCopyTime;
    private Rect mTempScreenRect;
    /// <summary>
    /// Scratch field that CheckIsOutCamera overwrites for every point it tests.
    /// </summary>
    private Vector3 mScreenPos;
    public MonsterMapRole mCurChoseRole;
    public ARCopyRole mCurChoseARCopy;
    /// <summary>
    /// Holds only the line from the latest ScanMapNpc lock-on; each new lock-on replaces the
    /// reference.
    /// </summary>
    LightningLine mLightningLine;

    /// <summary>
    /// Turns true only at the end of InitAwakes, so it can be polled before calling FirstCreat.
    /// </summary>
    public bool mIsInitDone = false;

    protected override void AwakeCallback()
    {
        mIsInitDone = false;
    }

    public void StartInit() {
        StartCoroutine(InitAwakes());
    }

    IEnumerator InitAwakes() {
        // The lists exist only from here on, so any spawn or scan before StartInit has run meets
        // null lists.
        mMapNPCList = new List<MonsterBase>();
        mMapBattleRoleList = new List<BattleRoleBase>();
        mMapChestList = new List<ChestRole>();
        mMapARCopyList = new List<ARCopyRole>();

        // Each effect is loaded once as a template, parented here with its local transform kept,
        // and deactivated so it does not play; the Show and Get methods clone these templates and
        // never hand out the templates themselves.
        mMapNPCBornPar = PResMgr.GetObj("particle__tx_mc_born01");
        mMapNPCBornPar.transform.SetParent(transform, false);
        mMapNPCBornPar.SetActive(false);

        mMapNPCDispearPar = PResMgr.GetObj("particle__tx_mc_gone01"); 
        mMapNPCDispearPar.transform.SetParent(transform, false);
        mMapNPCDispearPar.SetActive(false);

        mMapNPCDiePar = PResMgr.GetObj("particle__tx_mc_death01");
        mMapNPCDiePar.transform.SetParent(transform, false);
        mMapNPCDiePar.SetActive(false);

        mMapNPCTargetLine = PResMgr.GetObj("particle__tx_fxdr");
        mMapNPCTargetLine.transform.SetParent(transform, false);
        mMapNPCTargetLine.SetActive(false);

        mMapNPCShowPar = PResMgr.GetObj("particle__tx_guaiwukuang");
        mMapNPCShowPar.transform.SetParent(transform, false);
        mMapNPCShowPar.SetActive(false);

        mMapChestOpenPar = PResMgr.GetObj("particle__map_baoxiang01_open");
        mMapChestOpenPar.transform.SetParent(transform, false);
        mMapChestOpenPar.SetActive(false);

        mMapChestClosePar = PResMgr.GetObj("particle__map_baoxiang01_loop");
        mMapChestClosePar.transform.SetParent(transform, false);
        mMapChestClosePar.SetActive(false);

        mMapNpcChosePar = PResMgr.GetObj("particle__tx_guaiwusaomiao");
        mMapNpcChosePar.transform.SetParent(transform, false);
        mMapNpcChosePar.SetActive(false);

        mLineBluePar = PResMgr.GetObj("particle__tx_blued_lianxian");
        mLineBluePar.transform.SetParent(transform, false);
        mLineBluePar.SetActive(false);

        mLineGreePar = PResMgr.GetObj("particle__tx_green_lianxian");
        mLineGreePar.transform.SetParent(transform, false);
        mLineGreePar.SetActive(false);

        mNextCreateTime = 0;
        mNextCreateARCopyTime = 0;

        // The object named by StationCopyCtrl.mTempBullObj is loaded and destroyed straight away;
        // no reference to it is kept.
        GameObject preload = PResMgr.GetObj(PCompSingleTon<StationCopyCtrl>.GetIns.mTempBullObj);
        Destroy(preload);

        // mIsInitDone becomes true only after the end of the current frame, not in the frame
        // StartInit was called.
        yield return new WaitForEndOfFrame();

        mIsInitDone = true;
    }

    /// <summary>
    /// Both coroutines run side by side and each arms its own timer, so monster and AR copy
    /// respawns run independently.
    /// </summary>
    public void FirstCreat()
    {
        StartCoroutine(FirstCreate());
        StartCoroutine(FirstCreateARCoyp());
    }

    IEnumerator FirstCreate() {
        //可视内
        int monsterinviewcount = Random.Range(PGlobalSetting.GetIns.mMapNpcViewNumMin, PGlobalSetting.GetIns.mMapNpcViewNumMax + 1);
        // The int overload of Random.Range excludes its upper bound, so the +1 makes each max
        // setting reachable: with min 2 and max 4 the count is 2, 3 or 4.
        int monsteroutviewcount = Random.Range(PGlobalSetting.GetIns.mMapNpcOutViewNumMin, PGlobalSetting.GetIns.mMapNpcOutViewNumMax + 1);

        // These monsters are placed with GetPosInScreenRect and so start on screen; the second
        // loop uses GetPosInView, which keeps them within the view radius of the main role but
        // allows them off screen.
        for (int i = 0; i < monsterinviewcount; i++)
        {
            GameObject tempobj = new GameObject("MapNpc");
            tempobj.transform.SetParent(transform);
            tempobj.transform.position = GetPosInScreenRect();
            MonsterMapRole temprole = tempobj.AddComponent<MonsterMapRole>();
            mMapNPCList.Add(temprole);
        }

        //可视外
        for (int i = 0; i < monsteroutviewcount; i++) {
            GameObject tempobj = new GameObject("MapNpc");
            tempobj.transform.SetParent(transform);
            tempobj.transform.position = GetPosInView();
            MonsterMapRole temprole = tempobj.AddComponent<MonsterMapRole>();
            mMapNPCList.Add(temprole);
        }
        // FixedUpdate waits until Time.time passes mReCreateTime by this many seconds before the
        // next batch.
        mNextCreateTime = Random.Range(PGlobalSetting.GetIns.mMapNpcRCreateMinTime, PGlobalSetting.GetIns.mMapNpcRCreateMaxTime + 1);
        yield return new WaitForEndOfFrame();
        // mReCreateTime is set only after the frame ends, so the timer counts from one frame after
        // the first batch.
        mReCreateTime = Time.time; 
    }

    IEnumerator FirstCreateARCoyp()
    {
        //可视内
        int arCopyViewCount = Random.Range(PGlobalSetting.GetIns.mARCopyPerLoginCreateCopyMinNumOutView, PGlobalSetting.GetIns.mARCopyPerLoginCreateCopyMaxNumOutView + 1);
        // The first AR copy count uses its own min and max settings, with the same +1 for an
        // inclusive max.
        LoadARCopySceneRole(arCopyViewCount);

        mNextCreateARCopyTime = Random.Range(PGlobalSetting.GetIns.mARCopyPerCreateCopyMinTime, PGlobalSetting.GetIns.mARCopyPerCreateCopyMaxTime + 1);
        yield return new WaitForEndOfFrame();

        mReCreateARCopyTime = Time.time;
    }

    /// <summary>
    /// 刷新Creat
    /// </summary>
    void ReCreate() {
        // Each refresh adds a batch on top of the list, placed on screen with GetPosInScreenRect;
        // no entries are removed here.
        int monsteroutviewcount = Random.Range(PGlobalSetting.GetIns.mMapNpcRCreateMinNum, PGlobalSetting.GetIns.mMapNpcRCreateMaxNum + 1);

        for (int i = 0; i < monsteroutviewcount; i++)
        {
            GameObject tempobj = new GameObject("MapNpc");
            tempobj.transform.SetParent(transform);
            tempobj.transform.position = GetPosInScreenRect();
            MonsterMapRole temprole = tempobj.AddComponent<MonsterMapRole>();
            mMapNPCList.Add(temprole);
        }
    }

    void ReCreateARCopy()
    {
        int arCopyViewCount = Random.Range(PGlobalSetting.GetIns.mARCopyPerCreateCopyMinNum, PGlobalSetting.GetIns.mARCopyPerCreateCopyMaxNum + 1);
        LoadARCopySceneRole(arCopyViewCount);
    }

    /// <summary>
    /// Public entry that forces an AR copy batch without touching mReCreateARCopyTime, so the
    /// regular timer keeps its schedule.
    /// </summary>
    public void OnTestUIReCreateARCopy()
    {
        ReCreateARCopy();
    }

    void LoadARCopySceneRole(int createCount)
    {
        int arcopyId = 0;
        int tmpmincurlv = 0;
        int tmpMAXcurlv = 0;
        for (int i = 0; i < createCount; i++)
        {
            // The id range follows the player's level: with level 10, a minus value of 3 and a
            // plus value of 5, the bounds are 7 and 15, and since the int Random.Range excludes
            // its max, mID falls in 7 to 14. The bounds are clamped to at least 1 and at most 99.
            tmpmincurlv = Mathf.Max(1, PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level - PGlobalSetting.GetIns.mARCopyMinLevelMinusValue);
            tmpMAXcurlv = Mathf.Min(99, PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level + PGlobalSetting.GetIns.mARCopyMaxLevelPlusValue);
            arcopyId = Random.Range(tmpmincurlv, tmpMAXcurlv);
            GameObject tempObj = new GameObject();

            tempObj.transform.SetParent(transform);
            tempObj.transform.position = GetPosInScreenRect();
            ARCopyRole temprole = tempObj.AddComponent<ARCopyRole>();
            temprole.mID = arcopyId;
            mMapARCopyList.Add(temprole);
        }
     }

    void FixedUpdate()
    {
        // Example: with mReCreateTime at 100 and mNextCreateTime at 30, the first fixed step after
        // Time.time passes 130 spawns a batch, draws a new wait and restarts the count from that
        // moment.
        if (mNextCreateTime > 0 && Time.time - mReCreateTime > mNextCreateTime)
        {
            ReCreate();
            mNextCreateTime = Random.Range(PGlobalSetting.GetIns.mMapNpcRCreateMinTime, PGlobalSetting.GetIns.mMapNpcRCreateMaxTime + 1);
            
            mReCreateTime = Time.time;
        }

       // AR copies use the same scheme with their own pair of timer fields.
       if (mNextCreateARCopyTime > 0 && Time.time - mReCreateARCopyTime > mNextCreateARCopyTime)
        {
            ReCreateARCopy();
            mNextCreateARCopyTime = Random.Range(PGlobalSetting.GetIns.mARCopyPerCreateCopyMinTime, PGlobalSetting.GetIns.mARCopyPerCreateCopyMaxTime + 1);

            mReCreateARCopyTime = Time.time;
        }
    }

    /// <summary>
    /// Draws x and z uniformly in a square of half-width mDefaultViewRadius around the main role,
    /// at the role's height, and redraws until the point lies inside the circle of that radius and
    /// at least 1 unit from every monster. The loop has no retry limit and runs until such a point
    /// turns up.
    /// </summary>
    Vector3 GetPosInView() {
        Vector3 tempvv3 = new Vector3(Random.Range(-PCompSingleTon<CameraCtrl>.GetIns.mDefaultViewRadius,PCompSingleTon<CameraCtrl>.GetIns.mDefaultViewRadius), 0, Random.Range(-PCompSingleTon<CameraCtrl>.GetIns.mDefaultViewRadius, PCompSingleTon<CameraCtrl>.GetIns.mDefaultViewRadius));
        tempvv3 += PCompSingleTon<MainRole>.GetIns.transform.position;
        while (CheckRepeatPoint(tempvv3) || (!CheckInView(tempvv3))) {
            tempvv3 = new Vector3(Random.Range(-PCompSingleTon<CameraCtrl>.GetIns.mDefaultViewRadius, PCompSingleTon<CameraCtrl>.GetIns.mDefaultViewRadius), 0, Random.Range(-PCompSingleTon<CameraCtrl>.GetIns.mDefaultViewRadius, PCompSingleTon<CameraCtrl>.GetIns.mDefaultViewRadius));
            tempvv3 += PCompSingleTon<MainRole>.GetIns.transform.position;
        }
        return tempvv3;
    }

    /// <summary>
    /// Uses the same square sampling, but a point is rejected when it is within 1 unit of an AR
    /// copy or projects outside the screen of mCamera3D; the monster list is not consulted here.
    /// </summary>
    Vector3 GetPosInScreenRect()
    {
        Vector3 tempvv3 = new Vector3(Random.Range(-PCompSingleTon<CameraCtrl>.GetIns.mDefaultViewRadius, PCompSingleTon<CameraCtrl>.GetIns.mDefaultViewRadius), 0, Random.Range(-PCompSingleTon<CameraCtrl>.GetIns.mDefaultViewRadius, PCompSingleTon<CameraCtrl>.GetIns.mDefaultViewRadius));
        tempvv3 += PCompSingleTon<MainRole>.GetIns.transform.position;
        while (CheckARCopyRepeatPoint(tempvv3) || CheckIsOutCamera(tempvv3))
        {
            tempvv3 = new Vector3(Random.Range(-PCompSingleTon<CameraCtrl>.GetIns.mDefaultViewRadius, PCompSingleTon<CameraCtrl>.GetIns.mDefaultViewRadius), 0, Random.Range(-PCompSingleTon<CameraCtrl>.GetIns.mDefaultViewRadius, PCompSingleTon<CameraCtrl>.GetIns.mDefaultViewRadius));
            tempvv3 += PCompSingleTon<MainRole>.GetIns.transform.position;
        }

        return tempvv3;
    }

    /// <summary>
    /// Screen edges count as outside: an x or y of 0, or equal to Screen.width or Screen.height,
    /// returns true. Depth is not tested.
    /// </summary>
    bool CheckIsOutCamera(Vector3 pos)
    {
        mScreenPos = PCompSingleTon<CameraCtrl>.GetIns.mCamera3D.WorldToScreenPoint(pos);

        if (mScreenPos.x <= 0 || mScreenPos.y <= 0)
        {
            return true;
        }

        if (mScreenPos.x >= Screen.width || mScreenPos.y >= Screen.height)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Inclusive: a point exactly mDefaultViewRadius from the main role counts as in view.
    /// </summary>
    bool CheckInView(Vector3 pos)
    {
        if ((pos - PCompSingleTon<MainRole>.GetIns.transform.position).magnitude <= PCompSingleTon<CameraCtrl>.GetIns.mDefaultViewRadius)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Null entries are skipped, so destroyed monsters still in the list do not block a point.
    /// </summary>
    bool CheckRepeatPoint(Vector3 pos)
    {
        for (int i = 0; i < mMapNPCList.Count; i++)
        {
            if (mMapNPCList[i] != null)
            {
                if ((mMapNPCList[i].transform.position - pos).magnitude < 1)
                {
                    return true;
                }
            }
        }

        return false;
    }

    bool CheckARCopyRepeatPoint(Vector3 pos)
    {
        for (int i = 0; i < mMapARCopyList.Count; i++)
        {
            if (mMapARCopyList[i] != null)
            {
                if ((mMapARCopyList[i].transform.position - pos).magnitude < 1)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// The template is inactive, so these return inactive clones with no destroy delay attached;
    /// the caller activates them and decides how long they live.
    /// </summary>
    public GameObject GetChestOpenPar() {
        GameObject tempobj = GameObject.Instantiate(mMapChestOpenPar);
        return tempobj;
    }
    public GameObject GetChestClosePar() {
        GameObject tempobj = GameObject.Instantiate(mMapChestClosePar);
        return tempobj;
    }

    /// <summary>
    /// A clone is placed at pos, activated and given a PActionDestroy with a 3-second delay; the
    /// other Show methods below follow the same pattern with their own template.
    /// </summary>
    public void ShowShowPar(Vector3 pos) {
        GameObject tempobj = GameObject.Instantiate(mMapNPCShowPar);
        tempobj.AddComponent<PActionDestroy>().SetDelay(3f);
        tempobj.transform.position = pos;
        tempobj.SetActive(true);
    }

    public void ShowBornPar(Vector3 pos) {
        GameObject tempobj = GameObject.Instantiate(mMapNPCBornPar);
        tempobj.AddComponent<PActionDestroy>().SetDelay(3f);
        tempobj.transform.position = pos;
        tempobj.SetActive(true);
    }

    public void ShowDispearPar(Vector3 pos) {
        GameObject tempobj = GameObject.Instantiate(mMapNPCDispearPar);
        tempobj.AddComponent<PActionDestroy>().SetDelay(3f);
        tempobj.transform.position = pos;
        tempobj.SetActive(true);
    }

    public void ShowDiePar(Vector3 pos) {
        GameObject tempobj = GameObject.Instantiate(mMapNPCDiePar);
        tempobj.AddComponent<PActionDestroy>().SetDelay(3f);
        tempobj.transform.position = pos;
        tempobj.SetActive(true);
    }

    /// <summary>
    /// Builds a LightningLine on a new GameObject that uses the target-line template as its line
    /// model and runs between the two transforms; SwitchLine(true) is called before the start and
    /// end transforms are assigned, and the returned component is left to the caller.
    /// </summary>
    public LightningLine ShowTargetLine(Transform s,Transform e) { 
        GameObject tempobj = new GameObject();
        LightningLine templine = tempobj.AddComponent<LightningLine>();
        templine.mCreateLineModel = mMapNPCTargetLine;
        templine.mLineWidth = 0.25f;
        templine.SwitchLine(true);
        templine.mStarTrans = s;
        templine.mEndTrans = e;
        return templine;
    }

    /// <summary>
    /// Unlike the Show methods, this clone is not positioned; it is returned so the caller can
    /// place it.
    /// </summary>
    public GameObject ShowChoseMapNpcPar()
    {
        GameObject tempobj = GameObject.Instantiate(mMapNpcChosePar);
        tempobj.AddComponent<PActionDestroy>().SetDelay(3f);
        tempobj.SetActive(true);
        return tempobj;
    }

    /// <summary>
    /// Active clones with no destroy delay, so the caller owns their lifetime.
    /// </summary>
    public GameObject GetLineBluePar()
    {
        GameObject tempobj = GameObject.Instantiate(mLineBluePar);
        tempobj.SetActive(true);
        return tempobj;
    }

    public GameObject GetLineGreePar()
    {
        GameObject tempobj = GameObject.Instantiate(mLineGreePar);
        tempobj.SetActive(true);
        return tempobj;
    }

    public void ChoseNpc(MonsterMapRole npcrole)
    {
        mCurChoseRole = npcrole;
        ShowNpcRoleUI();
    }

    /// <summary>
    /// The monster UI opens only for a chosen role that is non-null and not dead; otherwise
    /// ChoseNpc just records the choice.
    /// </summary>
    void ShowNpcRoleUI()
    {
        if (mCurChoseRole != null && !mCurChoseRole.mIsDeath)
        {
            PUISingleTon<UI_MapMonsterUI>.GetIns.OpenUI();
        }
    }

    /// <summary>
    /// A living monster is locked on when its mPosOffset is shorter than mScanDis and its angle
    /// from the main role's forward is at most half of ViewRadius, so ViewRadius acts as the full
    /// cone width: 60 allows 30 degrees either side. Monsters already targeting the main role are
    /// skipped, so repeated scans do not replay the sound or add lines.
    /// </summary>
    public void ScanMapNpc()
    {
        for (int i = 0; i < mMapNPCList.Count; i++)
        {
            if (!mMapNPCList[i].mIsDeath)
            {
                if (mMapNPCList[i].mPosOffset.magnitude < PCompSingleTon<DATA_PlayerInfo>.GetIns.mScanDis)
                {

                    float tempAngle = Vector3.Angle(mMapNPCList[i].mPosOffset, PCompSingleTon<MainRole>.GetIns.transform.forward);
                    if (tempAngle <= PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData.ViewRadius * 0.5F && mMapNPCList[i].mAI.mTarget != PCompSingleTon<MainRole>.GetIns.gameObject)
                    {
                        // Locking on sets the AI target, cancels the monster's pending death
                        // invoke, plays its sound and draws a line from it to the main role.
                        mMapNPCList[i].mAI.SetTarget(PCompSingleTon<MainRole>.GetIns.gameObject);
                        mMapNPCList[i].CancelInvokeDeath();
                        mMapNPCList[i].PlaySoundMCJJS();

                        mLightningLine = PCompSingleTon<MapCopyCtrl>.GetIns.ShowTargetLine(mMapNPCList[i].transform, PCompSingleTon<MainRole>.GetIns.gameObject.transform);
                    }

                }
            }
        }
    }

}
