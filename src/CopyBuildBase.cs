/*
 * Runs one building placed in a fortress copy: it loads the building's table row, spawns its
 * model, blood bar, click trigger and battle role, and keeps them in step with the stored build
 * record. StartCallback calls CreateBuild once, and that sets mBuildDone, after which FixedUpdate
 * aims the bar at the camera, redraws its width, runs the attack AI during battle and sends
 * buildStatusDone when a build or upgrade timer runs out. Damage arrives through the battle role's
 * OnGetHurt into OnHitted. A building at or below zero hp reports its destruction, frees its grid
 * blocks and tears itself down in two timed stages. Clicks reach OnChosed, which, depending on
 * copy state and type, requests a repair, fills the upgrade cost fields for the level-up UI, or
 * opens the detail view. Shared state lives in the DATA_StationCopyInfo singleton: the battle role
 * list, the build list, grid occupancy and mChosedCopyBuild.
 */
using UnityEngine;
using UnityEngine.Events;
using LitJson;
using Table;

/// <summary>
/// 副本基地基础
/// </summary>
public class CopyBuildBase : PCompBase
{
    /// <summary>
    /// Server record for this building. The class treats indexpos as a client grid index, hp is the
    /// live value changed by hits and updates, and buildStatus 1 or 2 selects which finish effect
    /// FixedUpdate plays when the timer ends.
    /// </summary>
    public stStationBuildInfo mBuildInfo;       //副本基地建筑数据
    /// <summary>
    /// Table row for the current buildId and level. It supplies the model, HP cap, attack, defence,
    /// build area and upgrade costs, and it is reloaded when the level changes.
    /// </summary>
    public Building mTableBuildInfo;            //建筑表数据
    private string mModelName;
    public bool mIsNewBuild;                    //是否新建筑

    /// <summary>
    /// Full width of the fill image in UI units, reached when hp equals HPmax plus the av5 bonus.
    /// </summary>
    private float mBloodWidth = 106.3f;
    /// <summary>
    /// Stays false until CreateBuild has finished, so FixedUpdate does nothing while mBloodBar,
    /// mBloodImage and the table row are still unset.
    /// </summary>
    private bool mBuildDone;

    public GameObject mBuildModObj;
    private GameObject mColliderObj;
    private ColliderTrigger mCLTigger;
    private BoxCollider mBoxCollider;
    private GameObject mBuildBaseObj;
    private Animator mAnimator;

    private RectTransform mBloodImage;
    private GameObject mBloodBar;

    //--------------------
    //升级素材拥有数量
    public int mUpNeed1HaveNum;
    public int mUpNeed2HaveNum;
    public int mUpNeed3HaveNum;
    //升级是否可能 0不可升级,1一个可升级,2二个可升级,3三个可升级
    public int mIsCanUp;
    //升级需要素材数量
    public int mUpNeedCount1;       //需求数量
    /// <summary>
    /// OnChosed resets these three to 0 and sets one to 1 only when its upgrade slot has an item id
    /// above zero, so each acts as a flag for a used slot rather than an amount.
    /// </summary>
    public int mUpNeedCount2;       //需求数量
    public int mUpNeedCount3;       //需求数量
    /// <summary>
    /// Text built by OnChosed as the item name, a colon, then held/needed, for example Name:3/5.
    /// </summary>
    public string mUpTipStr1;
    public string mUpTipStr2;
    public string mUpTipStr3;

    /// <summary>
    /// Time.time of the last time the bar was aimed; with mSyncRate at 1 the bar is turned toward
    /// the camera at most about once per second.
    /// </summary>
    private float mSyncTime;                //刷新渲染
    private float mSyncRate = 1;            //渲染时间
    /// <summary>
    /// Set when the bar width must be recomputed; FixedUpdate redraws once and clears it.
    /// </summary>
    private bool mNeedRefresh;              //刷新渲染
    /// <summary>
    /// Created only for table rows with AV0 equal to 1 and null for other buildings; the three
    /// attack callbacks are wired only when it exists.
    /// </summary>
    public AIBuildBase mBuildAI;            //战斗AI
    private BattleRoleBase mBattleRole;     //战斗角色
    /// <summary>
    /// Effect whose asset depends on BuildId: for BuildId 1 it is a trail stretched toward the
    /// target during attacks, and for the other listed ids it is a loop placed at the model.
    /// </summary>
    private GameObject mLoopPar;            //骡子特效
    private GameObject mShootPar;           //射击特效
    private GameObject mLvUpEff;            //升级特效
    private GameObject mLvUpEffTxt;
    /// <summary>
    /// Construction effects: 02 is made by DelayPlayBuildingEff and later swapped for 03 in
    /// FinishConstructEff.
    /// </summary>
    public GameObject mBuilding01Eff;        //建造开始
    public GameObject mBuilding02Eff;        //建造进行
    public GameObject mBuilding03Eff;        //建造完成

    /// <summary>
    /// Upgrade effects, written by DoUpdateEff on the chosen build; FinishUpdateEff swaps 02 for
    /// 03.
    /// </summary>
    public GameObject mBuildingUp01Eff;       //建造开始
    public GameObject mBuildingUp02Eff;       //建造进行
    public GameObject mBuildingUp03Eff;       //建造完成

    /// <summary>
    /// Cast from buildStatus. Any value other than Normal makes FixedUpdate watch the server timer
    /// and makes AddAITarget drop targets.
    /// </summary>
    public ECopyBuildingState mCopyBuildState;
    /// <summary>
    /// Built on the first lightning attack of BuildId 3 and reused after that.
    /// </summary>
    private LightningLine mLightningLine;

    protected override void StartCallback()
    {
        // Cleared before setup so FixedUpdate stays idle until CreateBuild reaches its end.
        mBuildDone = false;
        CreateBuild();
    }

    /// <summary>
    /// Fixed aiming rotations: after LookAt the model is turned 90 degrees about Y, and the base
    /// child is pinned at -90 about X so it keeps its angle.
    /// </summary>
    Vector3 mTempv1 = new Vector3(0, 90, 0);
    Vector3 mTempv2 = new Vector3(-90, 0, 0);

    //创建基地
    private void CreateBuild()
    {
        // The level comes from the server record. Model, BuildArea and AV0 are read from this row
        // below without a null check, so the row has to exist.
        mTableBuildInfo = Singleton<BuildingManager>.Instance.GetItem(mBuildInfo.buildId, mBuildInfo.level);    //载入表数据
        mCopyBuildState = (ECopyBuildingState)mBuildInfo.buildStatus;
        //血条
        mBloodBar = PResMgr.GetObj("uiwidget__jz_xuetiao");
        // The bar is a widget on the 3D canvas; its child xuexiao01 is the fill whose width
        // follows hp.
        PCanvas3DMgr.GetIns.AddUIBlood(mBloodBar, 0.05f);
        mBloodImage = base.PGetChild(mBloodBar, "xuexiao01").GetComponent<RectTransform>();

        //建筑
        mBuildModObj = PResMgr.GetObj(this.mTableBuildInfo.Model);
        // Models of all buildings share the copy controller's root object.
        mBuildModObj.transform.SetParent(PCompSingleTon<StationCopyCtrl>.GetIns.mBuildObjRoot.transform);

        // Tints the model by the chosen fortress camp; a camp that is none of the three checked
        // colours keeps its default materials.
        if ((int)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationData.camp == (int)EPlayerColor.WhiteCamp)
        {
            PCompSingleTon<SceneCtrl>.GetIns.ChangeMeshMat(mBuildModObj, PCompSingleTon<DATA_PlayerInfo>.GetIns.mWhiteMat);
        }
        else if ((int)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationData.camp == (int)EPlayerColor.BlueCamp)
        {
            PCompSingleTon<SceneCtrl>.GetIns.ChangeMeshMat(mBuildModObj, PCompSingleTon<DATA_PlayerInfo>.GetIns.mBlueMat);
        }
        else if ((int)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationData.camp == (int)EPlayerColor.GreenCamp)
        {
            PCompSingleTon<SceneCtrl>.GetIns.ChangeMeshMat(mBuildModObj, PCompSingleTon<DATA_PlayerInfo>.GetIns.mGreenMat);
        }

        // Kept hidden; ShowObj, scheduled at the end of setup, makes it visible three seconds
        // later.
        mBuildModObj.SetActive(false);

        //碰撞检测
        mColliderObj = new GameObject();
        // A small trigger box on a child named center catches clicks and also carries the battle
        // role, so selection and hits go through one object.
        mColliderObj.name = "center";
        mColliderObj.transform.SetParent(mBuildModObj.transform, false);
        mBoxCollider = mColliderObj.AddComponent<BoxCollider>();
        mBoxCollider.center = new Vector3(0, 0.05f, 0);
        mBoxCollider.size = new Vector3(0.1f, 0.1f, 0.1f);
        mBoxCollider.isTrigger = true;
        mCLTigger = mColliderObj.AddComponent<ColliderTrigger>();
        mCLTigger.OnClickChoseCallBack = new PAction(OnChosed);

        //地基
        mBuildBaseObj = base.PGetChild(mBuildModObj, "dz");

        //战斗逻辑
        mBattleRole = mColliderObj.AddComponent<BattleRoleBase>();
        mBattleRole.mBattleRoleType = EBattleRoleType.FortressBuild;
        // Incoming damage is routed to OnHitted with the raw attack value and a critical
        // percentage.
        mBattleRole.OnGetHurt = new PAction<int, int>(OnHitted);
        // Added to the shared battle role list; InvokeHideObj and DestorySelf remove it again.
        PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCopyBattleRoleList.Add(mBattleRole);

        //初始化位置
        this.transform.position = PCompSingleTon<DATA_StationCopyInfo>.GetIns.GetCenterPos(mBuildInfo.indexpos, mTableBuildInfo.BuildArea, 1.5f);
        // The position comes from GetCenterPos using the grid index and the building's area. Model
        // and component share it, and the bar sits 6 units above, hidden until FixedUpdate or a
        // hit shows it.
        mBuildModObj.transform.position = this.transform.position;
        mBloodBar.transform.position = this.transform.position + Vector3.up * 6;
        mBloodBar.SetActive(false);

        //记录占位
        PCompSingleTon<DATA_StationCopyInfo>.GetIns.SetBlockHasBuild(mBuildInfo.indexpos, mTableBuildInfo.BuildArea);

        if (mTableBuildInfo.AV0 == 1)     //如果是攻击建筑,开启攻击逻辑
        {
            mBuildAI = new AIAttackBuild();
            mBuildAI.Init();
            // InitData receives half the attack speed, the full attack speed, half again, and the
            // attack range scaled by mRealToGameRate into game units.
            mBuildAI.InitData(mTableBuildInfo.AttackSpeed / 2f, mTableBuildInfo.AttackSpeed, mTableBuildInfo.AttackSpeed / 2f, mTableBuildInfo.AttackRange * PSysConfig.GetIns.mRealToGameRate);
            mBuildAI.SetAIMaster(gameObject);

            mBuildAI.OnAttackStart = new PAction(OnAttackStart);
            mBuildAI.OnAttacking = new PAction<float>(OnAttacking);
            mBuildAI.OnAttackEnd = new PAction(OnAttackEnd);
            // Attack buildings need an Animator on the model root with loop and attack states.
            mAnimator = mBuildModObj.GetComponent<Animator>();
            mAnimator.Play("loop");
            LoadAttackPar();
        }
        else    //非攻击建筑
        {
            mBuildAI = null;
            LoadNormalPar();
        }

        // Both flags are set only here, so the first FixedUpdate after setup draws the bar width.
        mNeedRefresh = true;
        mBuildDone = true;       
        // The model appears three seconds later, the same delay that CreatEff uses for the
        // construction effect.
        Invoke(new UnityAction(ShowObj), 3f);
    }

    //副本建建造外效
    public void CreatEff()
    {
        //缓示建筑物出现
        Invoke(new UnityAction(DelayPlayBuildingEff), 3f);
    }
    //缓示建筑物出现
    public void DelayPlayBuildingEff()
    {
        // The in-progress effect is made at the model, parented to this object and left inactive
        // by UnderConstructionEff; FinishConstructEff later replaces it.
        mBuilding02Eff = UnderConstructionEff(this.mBuildModObj.transform.position);
    }
    //建筑物缓示截束，正式升级建筑物
    private void SetEffToBuilding()
    {
        // Moves the running construction effect under the model so it follows the model's
        // transform.
        mBuilding02Eff.transform.SetParent(mBuildModObj.transform);
    }

    //显示建筑
    public void ShowObj()
    {
        mBuildModObj.SetActive(true);
    }

    /// <summary>
    /// Each physics step aims the bar, redraws it on request, sets its visibility from the copy
    /// state, ticks the AI and checks the build timer.
    /// </summary>
    private void FixedUpdate()
    {
        if (!mBuildDone)
        {
            return;
        }

        // The bar copies the 3D camera's forward vector so it faces the view, throttled by
        // mSyncRate.
        if (Time.time - mSyncTime > mSyncRate)
        {
            mBloodBar.transform.forward = PCompSingleTon<CameraCtrl>.GetIns.mCamera3D.transform.forward;
            mSyncTime = Time.time;
        }

        if (mNeedRefresh)                       //刷新建筑和血条数据
        {
            // Width is hp divided by (HPmax + av5), times the full width. For example, hp 500 with
            // HPmax 900 and av5 100 gives 0.5 × 106.3 ≈ 53.2. UpdateData, UpdateHP and OnHitted
            // use the same formula.
            mBloodImage.sizeDelta = new Vector2((float)mBuildInfo.hp / (float)(mTableBuildInfo.HPmax + PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av5) * mBloodWidth, mBloodImage.sizeDelta.y);
            mNeedRefresh = false;
        }

        //有怪的时候,血条隐藏
        if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyState == EStationCopyState.Fix)
        {
            if (!mBloodBar.activeSelf)
            {
                mBloodBar.SetActive(true);
            }
        }
        else
        {
            // In Fix state the bar is forced on, in Battle it stays as hits left it, and in any
            // other state it is hidden.
            if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyState != EStationCopyState.Battle)
            {
                if (mBloodBar.activeSelf)
                {
                    mBloodBar.SetActive(false);
                }
            }
        }

        // The AI runs only while a battle is flagged and the copy is not in Leave state; buildings
        // without an AI are skipped.
        if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mIsInBattle && PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyState != EStationCopyState.Leave)
        {
            if (this.mBuildAI != null)
            {
                this.mBuildAI.UpdateAI();
            }
        }

        //如果正在建造或者升级
        if (this.mCopyBuildState != ECopyBuildingState.Normal)
        {
            // The expression is at most zero once ServerSecond reaches timeStamp, so timeStamp
            // works as the finish time; for example, timeStamp 1000 passes when the server second
            // is 1000 or later.
            if( 0 - (PCompSingleTon<PSTime>.GetIns.ServerSecond() - this.mBuildInfo.timeStamp) <= 0)
            {
                print(mBuildInfo.buildStatus);
                // Status 1 plays the construction finish effect and status 2 the upgrade finish
                // effect; any other non-zero value skips the effect but still reports.
                if (this.mBuildInfo.buildStatus == 1)
                {
                    FinishConstructEff();
                }
                else if (this.mBuildInfo.buildStatus == 2)
                {
                    print("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
                    FinishUpdateEff();
                }
                // Reports the finished timer with the full build record, converting the grid index
                // back to server coordinates; no response handler is passed.
                JsonData mlData = new JsonData();
                mlData["fortressId"] = (int)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationData.id;
                Vector2 entrypos3 = PCompSingleTon<DATA_StationCopyInfo>.GetIns.ClientIndexToServer(mBuildInfo.indexpos);
                JsonData poslist = new JsonData();
                poslist["x"] = entrypos3.x;
                poslist["y"] = entrypos3.y;
                JsonData builddata1 = new JsonData();
                builddata1["buildId"] = mBuildInfo.buildId;
                builddata1["pos"] = poslist;
                builddata1["level"] = mBuildInfo.level;
                builddata1["hp"] = mBuildInfo.hp;
                builddata1["playerId"] = mBuildInfo.playerId;
                builddata1["buildStatus"] = mBuildInfo.buildStatus;
                builddata1["timeStamp"] = mBuildInfo.timeStamp;
                mlData["buildInfo"] = builddata1;
                PCompSingleTon<GameClient>.GetIns.SendHttpReq((int)EFortressPveOpCmd.buildStatusDone, mlData, null);
                // Resetting both fields makes the report fire once; without it every physics step
                // would send the request again.
                mBuildInfo.buildStatus = 0;
                mCopyBuildState = ECopyBuildingState.Normal;
            }
        }
    }

    //副本建建造截束动画
    public void FinishConstructEff()
    {
        // Expects mBuilding02Eff from DelayPlayBuildingEff. The finish effect is placed where that
        // effect was and removes itself after 3 seconds, and the old effect is destroyed.
        mBuilding03Eff = ConstructionCompleteEff(this.mBuilding02Eff.transform.position);        
        mBuilding03Eff.AddComponent<PActionDestroy>().SetDelay(3);
        mBuilding02Eff.SetActive(false);
        GameObject.Destroy(this.mBuilding02Eff);
    }

    //副本建建造截束动画
    public void FinishUpdateEff()
    {
        // The same swap for upgrades, using mBuildingUp02Eff written by DoUpdateEff.
        mBuildingUp03Eff = ConstructionCompleteEff(this.mBuildingUp02Eff.transform.position);
        mBuildingUp03Eff.AddComponent<PActionDestroy>().SetDelay(3);
        mBuildingUp02Eff.SetActive(false);
        GameObject.Destroy(this.mBuildingUp02Eff);
    }

    //刷新基地数据
    public void UpdateData(stStationBuildInfo info)
    {
        // The table row is reloaded only on a level change, using the current buildId, before the
        // record is replaced.
        if (info.level != mBuildInfo.level)
        {
            mTableBuildInfo = Singleton<BuildingManager>.Instance.GetItem(mBuildInfo.buildId, info.level);    //载入表数据
        }
        mBuildInfo = info;
        // Incoming records use server grid coordinates; converting keeps indexpos in the client
        // form that the rest of the class expects.
        mBuildInfo.indexpos = PCompSingleTon<DATA_StationCopyInfo>.GetIns.ServerIndexToClient(info.indexpos);
        mCopyBuildState = (ECopyBuildingState)mBuildInfo.buildStatus;
        // Redraws the bar at once instead of waiting on mNeedRefresh.
        mBloodImage.sizeDelta = new Vector2((float)mBuildInfo.hp / (float)(mTableBuildInfo.HPmax + PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av5) * mBloodWidth, mBloodImage.sizeDelta.y);
    }

    //刷新HP
    public void UpdateHP(int val)
    {
        // Takes the value as given and redraws the bar at once.
        mBuildInfo.hp = val;
        mBloodImage.sizeDelta = new Vector2((float)mBuildInfo.hp / (float)(mTableBuildInfo.HPmax + PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av5) * mBloodWidth, mBloodImage.sizeDelta.y);
    }

    //添加targetAI
    public void AddAITarget(BattleRoleBase role)
    {
        // Targets are passed on only when the building is in Normal state and has an AI; during
        // build or upgrade they are dropped, not queued.
        if (mCopyBuildState == ECopyBuildingState.Normal)       //建造中不启动AI
        {
            if (mBuildAI != null)
            {
                mBuildAI.AddAITarget(role);
            }
        }
    }

    //升级
    public void UpdateLevel(int val, int hp)
    {
        // Changes data only. The bar is not redrawn here, so its width changes on the next
        // UpdateHP, UpdateData or hit.
        mBuildInfo.level = val;
        mBuildInfo.hp = hp;
        mTableBuildInfo = Singleton<BuildingManager>.Instance.GetItem(mBuildInfo.buildId, mBuildInfo.level);    //载入表数据
    }

    //升级动画
    public void UpdateLvUpEffect()
    {
        // A level-up burst is parented to the model and destroyed after 5 seconds, and floating
        // text with the new level appears 4 units above the building.
        mLvUpEff = PResMgr.GetObj("particle__tx_jzsj");
        mLvUpEff.transform.SetParent(mBuildModObj.transform, false);
        mLvUpEff.PlayParticle();
        mLvUpEff.AddComponent<PActionDestroy>().SetDelay(5);

        mLvUpEffTxt = PResMgr.GetObj("uiwidget__zy_jianzhu_text");
        PCanvas3DMgr.GetIns.AddUI(mLvUpEffTxt, 0.05f);
        mLvUpEffTxt.transform.position = this.transform.position + Vector3.up * 4f;
        mLvUpEffTxt.AddComponent<UpTxtTip>().SetTip(mBuildInfo.level.ToString());
    }

    //隐藏自己
    private void InvokeHideObj()
    {
        // First teardown stage after death: destroy the loop effect, leave the battle role list
        // and hide the model and bar. SelfDesroty destroys the objects 5 seconds later.
        GameObject.Destroy(mLoopPar);
        PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCopyBattleRoleList.Remove(mBattleRole);
        mBuildModObj.SetActive(false);
        mBloodBar.SetActive(false);

        Invoke(new UnityAction(SelfDesroty), 5f);
    }

    /// <summary>
    /// Final stage: destroys the model, the bar and this component's game object.
    /// </summary>
    private void SelfDesroty()
    {
        GameObject.Destroy(mBuildModObj);
        GameObject.Destroy(mBloodBar);
        GameObject.Destroy(gameObject);
    }

    public void DestorySelf()
    {   
        // Cancels both pending teardown stages so they cannot run after this, then tears
        // everything down at once.
        CancelInvoke(new UnityAction(InvokeHideObj));
        CancelInvoke(new UnityAction(SelfDesroty));

        PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCopyBattleRoleList.Remove(mBattleRole);
        GameObject.Destroy(mLoopPar);
        GameObject.Destroy(mBuildModObj);
        GameObject.Destroy(mBloodBar);
        GameObject.Destroy(gameObject);
    }

    //受击
    private void OnHitted(int val, int critical)
    {
        // Hits on a building already at or below zero hp are ignored, so the death logic below
        // runs once.
        if (mBuildInfo.hp <= 0)
        {
            return;
        }

        if (!mBloodBar.activeSelf)  //触发出血条
        {
            mBloodBar.SetActive(true);
        }

        // The result is defence plus the av7 bonus minus the attack, so a stronger attack gives a
        // more negative value. For example, defence 10, av7 0 and attack 30 give -20.
        val = mTableBuildInfo.DefenceValue + PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av7 - val;

        if (critical > 0)
        {
            // Critical is a percentage with integer division: -20 with critical 150 becomes
            // -20*150/100 = -30.
            val = val * critical / 100;
            PCompSingleTon<StationCopyCtrl>.GetIns.ShowCriticalBuildHit(transform.position + Vector3.up * 2);
        }
        else
        {
            PCompSingleTon<StationCopyCtrl>.GetIns.ShowNormalBuildHit(transform.position + Vector3.up * 2);
        }

        // A zero or positive result means defence covered the attack. For example, attack 5
        // against defence 10 gives 5, which becomes -1, so every hit removes at least 1 hp.
        if (val >= 0)       //保底伤害
        {
            val = -1;
        }

        // hp may end below zero; the check below treats any value at or below zero as death.
        mBuildInfo.hp = mBuildInfo.hp + val;
        mBloodImage.sizeDelta = new Vector2((float)mBuildInfo.hp / (float)(mTableBuildInfo.HPmax + PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av5) * mBloodWidth, mBloodImage.sizeDelta.y);

        if (mBuildInfo.hp <= 0)  //0表示死亡
        {
            // On death the server receives buildDestroy1, carrying only the id, the server
            // position and the level.
            Vector2 entrypos3 = PCompSingleTon<DATA_StationCopyInfo>.GetIns.ClientIndexToServer(mBuildInfo.indexpos);
            JsonData poslist = new JsonData();
            poslist["x"] = entrypos3.x;
            poslist["y"] = entrypos3.y;
            JsonData buildData = new JsonData();
            buildData["buildId"] = mBuildInfo.buildId;
            buildData["pos"] = poslist;
            buildData["level"] = mBuildInfo.level;
            JsonData mydata = new JsonData();
            mydata["fortressId"] = (int)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationData.id;
            mydata["buildInfo"] = buildData;
            PCompSingleTon<GameClient>.GetIns.SendHttpReq((int)EFortressPveOpCmd.buildDestroy1, mydata, null);

            //基地死亡逻辑
            PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCopyBuildList.Remove(this);
            
            // The death effect matches the camp, the same way the material was chosen in
            // CreateBuild.
            if ((int)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationData.camp == ((int)EPlayerColor.WhiteCamp))
            {                
                //基地死亡特效 
                PCompSingleTon<StationCopyCtrl>.GetIns.PlayBuildDeathWhite(mBuildModObj.transform.position);
            }
            else if ((int)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationData.camp == ((int)EPlayerColor.BlueCamp))
            {
                //基地死亡特效
                PCompSingleTon<StationCopyCtrl>.GetIns.PlayBuildDeathBlue(mBuildModObj.transform.position);
            }
            else if ((int)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationData.camp == ((int)EPlayerColor.GreenCamp))
            {
                //基地死亡特效
                PCompSingleTon<StationCopyCtrl>.GetIns.PlayBuildDeathGree(mBuildModObj.transform.position);
            }

            // Hiding waits 0.1 seconds, while the grid blocks marked in CreateBuild are cleared at
            // once.
            Invoke(new UnityAction(InvokeHideObj), 0.1f);
            PCompSingleTon<DATA_StationCopyInfo>.GetIns.SetBlockNoBuild(mBuildInfo.indexpos, mTableBuildInfo.BuildArea);
        }
    }


    //基地点中回调
    private bool mIsCanClk = true;
    /// <summary>
    /// Click handler wired to the collider trigger. mIsCanClk blocks repeat clicks for 0.5 seconds
    /// after a repair request, and ReClkAble lifts the block.
    /// </summary>
    private void OnChosed()
    {   
        if (mIsCanClk)
        {
            if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyState == EStationCopyState.Fix)
            {
                // In Fix state, a click on BuildId 40 does nothing.
                if (mTableBuildInfo.BuildId == 40)
                {
                    return;
                }
                if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyType == EStationCopyType.NpcFortress)
                {
                    // Below the table HPmax alone, without av5, the click requests a repair with
                    // buildStatusCDone.
                    if (mBuildInfo.hp < mTableBuildInfo.HPmax)
                    {
                        JsonData mydata = new JsonData();
                        mydata["fortressId"] = (int)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationData.id;
                        Vector2 entrypos3 = PCompSingleTon<DATA_StationCopyInfo>.GetIns.ClientIndexToServer(mBuildInfo.indexpos);
                        JsonData poslist = new JsonData();
                        poslist["x"] = entrypos3.x;
                        poslist["y"] = entrypos3.y;
                        JsonData builddata1 = new JsonData();
                        builddata1["buildId"] = mBuildInfo.buildId;
                        builddata1["pos"] = poslist;
                        builddata1["level"] = mBuildInfo.level;
                        builddata1["hp"] = mBuildInfo.hp;
                        builddata1["playerId"] = mBuildInfo.playerId;
                        builddata1["buildStatus"] = mBuildInfo.buildStatus;
                        builddata1["timeStamp"] = mBuildInfo.timeStamp;
                        mydata["buildInfo"] = builddata1;
                        PCompSingleTon<GameClient>.GetIns.SendHttpReq((int)EFortressPveOpCmd.buildStatusCDone, mydata, null);
                        mIsCanClk = false;
                        Invoke(new UnityAction(ReClkAble), 0.5f);
                    }
                    else
                    {
                        // At full hp, BuildId 50 and buildings at the global level cap show a
                        // message instead of the upgrade panel.
                        if (mTableBuildInfo.BuildId == 50)
                        {
                            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage((int)EUIDes.fortressTowerLvMax);
                            return;
                        }

                        //判断是否5星,5星应该不能升级
                        if (mBuildInfo.level >= PGlobalSetting.GetIns.mFortressBuildingLevelMax)
                        {
                            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage((int)EUIDes.fortressLvLimit);
                            return;
                        }

                        // Counts satisfied upgrade slots. An unused slot (id 0 or less) counts as
                        // met, and a used one counts only when the held amount reaches the need.
                        // For example, slot 1 at 4 of 5, slot 2 unused and slot 3 at 2 of 2 give
                        // 2.
                        mIsCanUp = 0;
                        mUpNeedCount1 = 0;
                        mUpNeedCount2 = 0;
                        mUpNeedCount3 = 0;

                        //获取升级所需要数量,并和背包需要数量进行比较,显示Text对比数量
                        if (mTableBuildInfo.UpgradeItemId1 > 0)
                        {
                            mUpNeed1HaveNum = PCompSingleTon<DATA_PlayerInfo>.GetIns.GetPackItemNumByTid(mTableBuildInfo.UpgradeItemId1);
                            mUpTipStr1 = Singleton<ItemManager>.Instance.GetItem(mTableBuildInfo.UpgradeItemId1).Name;
                            mUpTipStr1 += ":" + mUpNeed1HaveNum + "/" + mTableBuildInfo.UpgradeItemNum1;
                            if (mUpNeed1HaveNum >= mTableBuildInfo.UpgradeItemNum1)
                            {
                                mIsCanUp++;
                            }
                            mUpNeedCount1 = 1;
                        }
                        else
                        {
                            mIsCanUp++;
                        }

                        if (mTableBuildInfo.UpgradeItemId2 > 0)
                        {
                            mUpNeed2HaveNum = PCompSingleTon<DATA_PlayerInfo>.GetIns.GetPackItemNumByTid(mTableBuildInfo.UpgradeItemId2);
                            mUpTipStr2 = Singleton<ItemManager>.Instance.GetItem(mTableBuildInfo.UpgradeItemId2).Name;
                            mUpTipStr2 += ":" + mUpNeed2HaveNum + "/" + mTableBuildInfo.UpgradeItemNum2;
                            if (mUpNeed2HaveNum >= mTableBuildInfo.UpgradeItemNum2)
                            {
                                mIsCanUp++;
                            }
                            mUpNeedCount2 = 1;
                        }
                        else
                        {
                            mIsCanUp++;
                        }

                        if (mTableBuildInfo.UpgradeItemId3 > 0)
                        {
                            mUpNeed3HaveNum = PCompSingleTon<DATA_PlayerInfo>.GetIns.GetPackItemNumByTid(mTableBuildInfo.UpgradeItemId3);
                            mUpTipStr3 = Singleton<ItemManager>.Instance.GetItem(mTableBuildInfo.UpgradeItemId3).Name;
                            mUpTipStr3 += ":" + mUpNeed3HaveNum + "/" + mTableBuildInfo.UpgradeItemNum3;
                            if (mUpNeed3HaveNum >= mTableBuildInfo.UpgradeItemNum3)
                            {
                                mIsCanUp++;
                            }
                            mUpNeedCount3 = 1;
                        }
                        else
                        {
                            mIsCanUp++;
                        }

                        // The level-up UI is opened only after this building becomes
                        // mChosedCopyBuild and all upgrade fields above are filled.
                        PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChosedCopyBuild = this;
                        PUISingleTon<UI_MainStationCopy>.GetIns.OnBuildLevelUp();
                    }
                }
                else if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyType == EStationCopyType.CampFortress)
                {
                    // Camp fortresses allow only repair; a building at full hp shows the
                    // CanNotUpgradeBulding message.
                    if (mBuildInfo.hp < mTableBuildInfo.HPmax)
                    {
                        JsonData mydata = new JsonData();
                        mydata["fortressId"] = (int)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationData.id;
                        Vector2 entrypos3 = PCompSingleTon<DATA_StationCopyInfo>.GetIns.ClientIndexToServer(mBuildInfo.indexpos);
                        JsonData poslist = new JsonData();
                        poslist["x"] = entrypos3.x;
                        poslist["y"] = entrypos3.y;
                        JsonData builddata1 = new JsonData();
                        builddata1["buildId"] = mBuildInfo.buildId;
                        builddata1["pos"] = poslist;
                        builddata1["level"] = mBuildInfo.level;
                        builddata1["hp"] = mBuildInfo.hp;
                        builddata1["playerId"] = mBuildInfo.playerId;
                        builddata1["buildStatus"] = mBuildInfo.buildStatus;
                        builddata1["timeStamp"] = mBuildInfo.timeStamp;
                        mydata["buildInfo"] = builddata1;
                        PCompSingleTon<GameClient>.GetIns.SendHttpReq((int)EFortressPveOpCmd.buildStatusCDone, mydata, null);
                        mIsCanClk = false;
                        Invoke(new UnityAction(ReClkAble), 0.5f);
                    }
                    //如果建筑物未被破坏
                    else
                    {
                        PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage((int)EUIDes.CanNotUpgradeBulding);
                    }
                }
            }
            else if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyState == EStationCopyState.Normal)
            {
                // Outside Fix, only Normal state reacts: for every copy type except EnemyFortress,
                // the detail view opens for this building.
                if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyType != EStationCopyType.EnemyFortress)     //打开界面
                {
                    PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChosedCopyBuild = this;
                    PUISingleTon<UI_MainStationCopy>.GetIns.ShowBuildingDetail();
                }
            }
        }
    }

    //开启可点中
    private void ReClkAble()
    {
        mIsCanClk = true;
    }

    //加载普通建筑的特效
    private void LoadNormalPar()
    {   
        //个建筑消耗不同的光特效
        if (mTableBuildInfo.BuildId == 10) //民居
        {
            // Each listed BuildId gets its loop effect under the shared build root at the model
            // position; for ids not listed, mLoopPar stays null.
            mLoopPar = PResMgr.GetObj("particle__jz_jj_001");
            mLoopPar.transform.SetParent(PCompSingleTon<StationCopyCtrl>.GetIns.mBuildObjRoot.transform, false);
            mLoopPar.transform.position = mBuildModObj.transform.position;
        }

        if (mTableBuildInfo.BuildId == 11) //农田
        {
            mLoopPar = PResMgr.GetObj("particle__jz_jj_001");
            mLoopPar.transform.SetParent(PCompSingleTon<StationCopyCtrl>.GetIns.mBuildObjRoot.transform, false);
            mLoopPar.transform.position = mBuildModObj.transform.position;
        }

        if (mTableBuildInfo.BuildId == 12) //矿场
        {
            mLoopPar = PResMgr.GetObj("particle__jz_jj_001");
            mLoopPar.transform.SetParent(PCompSingleTon<StationCopyCtrl>.GetIns.mBuildObjRoot.transform, false);
            mLoopPar.transform.position = mBuildModObj.transform.position;
        }

        if (mTableBuildInfo.BuildId == 13) //铁路
        {
            mLoopPar = PResMgr.GetObj("particle__jz_zc_001_loop");
            mLoopPar.transform.SetParent(PCompSingleTon<StationCopyCtrl>.GetIns.mBuildObjRoot.transform, false);
            mLoopPar.transform.position = mBuildModObj.transform.position;
        }

        if (mTableBuildInfo.BuildId == 14) //商店
        {
            mLoopPar = PResMgr.GetObj("particle__jz_zc_002_loop");
            mLoopPar.transform.SetParent(PCompSingleTon<StationCopyCtrl>.GetIns.mBuildObjRoot.transform, false);
            mLoopPar.transform.position = mBuildModObj.transform.position;
        }

        if (mTableBuildInfo.BuildId == 15) //兵营
        {
            mLoopPar = PResMgr.GetObj("particle__jz_zc_003_loop");
            mLoopPar.transform.SetParent(PCompSingleTon<StationCopyCtrl>.GetIns.mBuildObjRoot.transform, false);
            mLoopPar.transform.position = mBuildModObj.transform.position;
        }

        if (mTableBuildInfo.BuildId == 16) //材料场
        {
            mLoopPar = PResMgr.GetObj("particle__jz_zc_004_loop");
            mLoopPar.transform.SetParent(PCompSingleTon<StationCopyCtrl>.GetIns.mBuildObjRoot.transform, false);
            mLoopPar.transform.position = mBuildModObj.transform.position;
        }

        if (mTableBuildInfo.BuildId == 17) //宿舍
        {
            mLoopPar = PResMgr.GetObj("particle__jz_zc_005_x02");
            mLoopPar.transform.SetParent(PCompSingleTon<StationCopyCtrl>.GetIns.mBuildObjRoot.transform, false);
            mLoopPar.transform.position = mBuildModObj.transform.position;
        }

        if (mTableBuildInfo.BuildId == 50) //碉堡
        {
            mLoopPar = PResMgr.GetObj("particle__jz_zc_006_gh_t");
            mLoopPar.transform.SetParent(PCompSingleTon<StationCopyCtrl>.GetIns.mBuildObjRoot.transform, false);
            // BuildId 50 lifts its effect 2.5 units above the model.
            mLoopPar.transform.position = mBuildModObj.transform.position + Vector3.up * 2.5f;
        }
    }

    //加载攻击类建筑的特效
    private void LoadAttackPar()
    {
        //个建筑消耗不同的光特效
        if (mTableBuildInfo.BuildId == 1) //蜘蛛炮
        {
            // BuildId 1 gets a hidden trail and a hidden shot effect on the jz_fb_pao01_qw child;
            // OnAttackStart, OnAttacking and OnAttackEnd toggle them.
            mLoopPar = PResMgr.GetObj("particle__tx_jz_fy_001_dandao");
            mLoopPar.transform.SetParent(base.PGetChild(mBuildModObj, "jz_fb_pao01_qw").transform, false);
            mLoopPar.transform.localPosition = Vector3.zero;
            // The trail is turned -90 about Y; OnAttacking later stretches its Z scale toward the
            // target.
            mLoopPar.transform.localEulerAngles = new Vector3(0, -90, 0);

            mLoopPar.SetActive(false);

            mShootPar = PResMgr.GetObj("particle__tx_jz_fy_001_fashe_qw");
            mShootPar.transform.SetParent(base.PGetChild(mBuildModObj, "jz_fb_pao01_qw").transform, false);
            mShootPar.transform.localPosition = Vector3.zero;
            mShootPar.SetActive(false);
        }

        if (mTableBuildInfo.BuildId == 2) //机枪
        {
            // BuildId 2 has only a shot effect, shown during each attack by OnAttacking.
            mShootPar = PResMgr.GetObj("particle__jz_fy_002_pg");
            mShootPar.transform.SetParent(base.PGetChild(mBuildModObj, "jz_fb_pao02_pg").transform, false);
            mShootPar.transform.localPosition = Vector3.zero;
            mShootPar.SetActive(false);
        }

        if (mTableBuildInfo.BuildId == 3) //雷电发生器
        {
            // BuildId 3 uses the child object itself as the lightning start point instead of a
            // particle.
            mShootPar = base.PGetChild(mBuildModObj, "jz_fb_pao03_dx");
        }
    }

    //攻击开始
    private void OnAttackStart()
    {       
        // Aims the model with LookAt and then the 90 degree Y offset, while the base is reset to
        // its fixed angle so it does not turn with the model.
        mAnimator.Play("attack");
        if (mBuildAI.mCurTarget != null)
        {
            mBuildModObj.transform.LookAt(mBuildAI.mCurTarget.transform.position);
            mBuildModObj.transform.Rotate(mTempv1);
            mBuildBaseObj.transform.eulerAngles = mTempv2;

            //雷电不是动画里的
            if (mTableBuildInfo.BuildId == 3)
            {
                // For BuildId 3 a looping sound starts and the lightning line runs from the shot
                // child to the target. The line object is built on first use with width 12 and the
                // controller's lightning model.
                PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_jz_fy_002_loop");
                if (mLightningLine != null)
                {
                    mLightningLine.mStarTrans = mShootPar.transform;
                    mLightningLine.mEndTrans = mBuildAI.mCurTarget.transform;
                    mLightningLine.SwitchLine(true);
                }
                else
                {
                    GameObject lineObj = new GameObject();
                    mLightningLine = lineObj.AddComponent<LightningLine>();
                    mLightningLine.mLineWidth = 12f;
                    mLightningLine.mCreateLineModel = PCompSingleTon<StationCopyCtrl>.GetIns.mLightningPar;
                    mLightningLine.SwitchLine(true);
                    mLightningLine.mStarTrans = mShootPar.transform;
                    mLightningLine.mEndTrans = mBuildAI.mCurTarget.transform;
                }
            }
        }

        //蜘蛛炮直接出射击
        if (mTableBuildInfo.BuildId == 1)
        {
            // BuildId 1 fires its shot effect at the start of every attack, whether or not a
            // target is set.
            mShootPar.SetActive(true);
            mShootPar.PlayParticle();
        }
    }
    //攻击中
    private void OnAttacking(float val)
    {
        //蜘蛛炮护盾逻辑
        if (mTableBuildInfo.BuildId == 1 && !mLoopPar.activeSelf && val > 1f && mBuildAI.mCurTarget != null)
        {
            // Shown once per attack when val passes 1. Its Z scale is the distance times 0.002, so
            // a target 500 units away gives 1.0.
            mLoopPar.SetActive(true);
            mLoopPar.transform.localScale = new Vector3(1, 1, (mBuildAI.mCurTarget.transform.position - mBuildModObj.transform.position).magnitude * 0.002f);
        }

        //机枪出现射击子弹
        if (mTableBuildInfo.BuildId == 2 && !mShootPar.activeSelf && val > 0.05f)
        {
            // The gun's shot effect starts once val passes 0.05. With a target, a hit effect is
            // also sent, passing half the attack speed.
            mShootPar.SetActive(true);
            mShootPar.PlayParticle();
            if (mBuildAI.mCurTarget != null)
            {
                PCompSingleTon<StationCopyCtrl>.GetIns.ShowJQHit(mShootPar.transform.position, mBuildAI.mCurTarget.transform.position,mTableBuildInfo.AttackSpeed / 2f);
            }
        }

        //声东击西可能要用到
        if (mBuildAI.mCurTarget != null)
        {
            // Keeps the model tracking a moving target throughout the attack.
            mBuildModObj.transform.LookAt(mBuildAI.mCurTarget.transform.position);
            mBuildModObj.transform.Rotate(mTempv1);
            mBuildBaseObj.transform.eulerAngles = mTempv2;
        }
    }
    //攻击截止
    private void OnAttackEnd()
    {
        // Returns to the idle loop animation; damage is applied here at the end of the attack, not
        // at its start.
        mAnimator.Play("loop");

        //蜘蛛阻蔽出现爆炸
        if (mTableBuildInfo.BuildId == 1)
        {
            // BuildId 1 hides both effects and shows the impact effect at the target.
            mLoopPar.SetActive(false);
            mShootPar.SetActive(false);

            if (mBuildAI.mCurTarget != null)
            {
                PCompSingleTon<StationCopyCtrl>.GetIns.ShowJUJIHit(mBuildAI.mCurTarget.transform.position);
            }
        }

        //机枪阻蔽出现爆炸
        if (mTableBuildInfo.BuildId == 2)
        {
            mShootPar.SetActive(false);
        }

        if (mTableBuildInfo.BuildId == 3)
        {
            // BuildId 3 turns off the line and stops the loop sound started in OnAttackStart; this
            // needs mLightningLine to have been created there.
            mLightningLine.SwitchLine(false);
            PCompSingleTon<SoundCtrl>.GetIns.StopSoundByName("sound__yx_jz_fy_002_loop");
        }

        if (mBuildAI.mCurTarget != null)
        {
            // Damage is AttackValue plus the av6 bonus, passed with critical 0.
            mBuildAI.mCurTarget.GetHurt(mTableBuildInfo.AttackValue+PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av6, 0);
        }
    }


    ///////副本建筑粒子
    //建造开始动画
    public GameObject StartOfConstructionEff(Vector3 pos)
    {
        // Start effect: named, destroyed after 3 seconds, and active and playing at pos.
        GameObject eff = PResMgr.GetObj("particle__tx_jianzhu_jz_01");
        eff.name = "StartOfConstructionEff";
        eff.AddComponent<PActionDestroy>().SetDelay(3);
        eff.transform.position = pos;
        eff.SetActive(true);
        eff.PlayParticle();
        return eff;
    }

    //建造进行动画
    public GameObject UnderConstructionEff(Vector3 pos)
    {
        // In-progress effect: parented to this object and left inactive after PlayParticle, so it
        // is not shown until something activates it.
        GameObject eff = PResMgr.GetObj("particle__tx_jianzhu_jz_02");
        eff.transform.position = pos;
        eff.SetActive(false);
        eff.PlayParticle();
        eff.transform.SetParent(this.transform);
        return eff;
    }

    //建造完成动画
    public GameObject ConstructionCompleteEff(Vector3 pos)
    {
        // Finish effect: active and playing with no self-destroy; callers add PActionDestroy.
        GameObject eff = PResMgr.GetObj("particle__tx_jianzhu_jz_03");
        eff.transform.position = pos;
        eff.SetActive(true);
        eff.PlayParticle();
        return eff;
    }

    //升级开始动画
    public GameObject StartOfUpdateEff(Vector3 pos)
    {
        // Upgrade counterpart of StartOfConstructionEff, given the same object name.
        GameObject eff = PResMgr.GetObj("particle__tx_jz_sj01");
        eff.name = "StartOfConstructionEff";
        eff.AddComponent<PActionDestroy>().SetDelay(3);
        eff.transform.position = pos;
        eff.SetActive(true);
        eff.PlayParticle();
        return eff;
    }

    //升级进行动画
    public GameObject UnderUpdateEff(Vector3 pos)
    {
        // Upgrade counterpart of UnderConstructionEff, also inactive and parented to this object.
        GameObject eff = PResMgr.GetObj("particle__tx_jz_sj02");
        eff.transform.position = pos;
        eff.SetActive(false);
        eff.PlayParticle();
        eff.transform.SetParent(this.transform);
        return eff;
    }

    //升级完成动画
    public GameObject UpdateCompleteEff(Vector3 pos)
    {
        // Same pattern as ConstructionCompleteEff, using the upgrade asset.
        GameObject eff = PResMgr.GetObj("particle__tx_jz_sj03");
        eff.transform.position = pos;
        eff.SetActive(true);
        eff.PlayParticle();
        return eff;
    }

    /// <summary>
    /// 升级特效
    /// </summary>
    public void DoUpdateEff()
    {
        // Works on the shared mChosedCopyBuild, not on this instance: both upgrade effects are
        // placed at that building's position and stored on it, while UnderUpdateEff parents the
        // in-progress one to this object.
        PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChosedCopyBuild.mBuildingUp01Eff = StartOfUpdateEff(
            PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChosedCopyBuild.transform.position);

        PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChosedCopyBuild.mBuildingUp02Eff = UnderUpdateEff(
            PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChosedCopyBuild.transform.position);
    }
    //建筑物缓示截束，正式升级建筑物

    private void SetUpEffToBuilding()
    {
        // Moves the chosen building's in-progress upgrade effect under that building's transform.
        PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChosedCopyBuild.mBuildingUp02Eff.transform.SetParent(PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChosedCopyBuild.transform);
    }

}
