/*
 * Drives one fortress marker on the map: it polls the server for the fortress level, builds or
 * borrows a 3D model for it, and runs the attack AI both on the open map and inside a station copy
 * battle. Ids below 100000 build their own model through LoadMiracle. Higher ids only set up their
 * AI in LoadFortress and borrow a shared model in FixedUpdate while the main role is within camera
 * view radius. FixedUpdate also tracks whether the main role stands inside this fortress's attack
 * range, which drives the range effects, copy requests and occupy requests held in the shared
 * DATA_FortressInfo. Camp and level changes arrive through the UpdateFortress overloads, which
 * release the model and restart the level poll so the model is rebuilt for the new state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class FortressRole : PMonoBase 
{
    /// <summary>
    /// Server entity data; its id picks the model path (below 100000 builds its own model,
    /// otherwise a borrowed one) and its campType is compared against mCampType to detect ownership
    /// changes.
    /// </summary>
    public stEntitiesBase mEntityInfo;

    /// <summary>
    /// Current level, or -1 while the level is unknown and RequireLevel is still polling; the range
    /// pulse in FixedUpdate needs a value above 0.
    /// </summary>
    public int mStationLevel;

    /// <summary>
    /// Camp the current model and AI were built for; it is copied from mEntityInfo only when
    /// LoadMiracle or LoadFortress runs, so between an UpdateFortress call and the reload it still
    /// holds the previous camp.
    /// </summary>
    private ECampType mCampType = ECampType.CampNone;

    public Table.Fortress mStationTbData;

    public Table.FortressMiracle mMiracleTbData;

    public FortressModelRole mModelRole;

    /// <summary>
    /// Borrowed-model state for ids above 100000: 0 while no AI is ready, 1 once LoadFortress
    /// finished and a model may be borrowed, 2 after LoadFortressObj has taken one.
    /// </summary>
    public int mLoadModel;

    /// <summary>
    /// Offset from the main role to this fortress, refreshed each FixedUpdate and measured against
    /// both camera view radius and attack range.
    /// </summary>
    public Vector3 mPosOffset;

    public bool mIsInView;

    /// <summary>
    /// Pending action kind (0 to 4) that FortressPlayAction runs once the model is ready;
    /// FortressPlayAction resets it to 0 so each kind plays once.
    /// </summary>
    public int mAnimKind;

    private BattleRoleBase mBattleRole;

    /// <summary>
    /// AI used only during a station copy battle, created in OnEnterCopy and dropped in
    /// OnLeaveCopy.
    /// </summary>
    public AIBuildBase mBuildAI;

    /// <summary>
    /// AI used on the open map, rebuilt by each LoadMiracle or LoadFortress call with this
    /// fortress's own table data.
    /// </summary>
    public AIBuildBase mBuildAIMap;

    private float mSyncRate = 1.0f;
    /// <summary>
    /// mSyncTime holds the last time the blood bar was turned toward the camera; mSyncRate limits
    /// that to once per second.
    /// </summary>
    private float mSyncTime;
    //显示范围特效
    private float mShowRangeTime;
    /// <summary>
    /// Random gap of 3 to 8 seconds before the next range pulse, counted from mShowRangeTime.
    /// </summary>
    private float mShowRangeDeltaTime;

    public int mResourceNum;

    public GameObject AttackStartGO;

    /// <summary>
    /// One lightning line shared by the map AI and the copy AI, created on the first attack start
    /// and reused afterwards.
    /// </summary>
    private LightningLine mLightningLine;

    /// <summary>
    /// Level starts unknown and a request goes out 0.5 seconds after start and then every 3
    /// seconds, until OnGetFortressLevel cancels the repeat.
    /// </summary>
    protected override void StartCallback()
    {
        this.mStationLevel = -1;
        this.InvokeRepeating(RequireLevel, 0.5f, 3);
    }

    private void RequireLevel()
    {
        // The server answer is expected to come back through OnGetFortressLevel, which ends the
        // polling.
        JsonData data = new JsonData();
        data["fortressId"] = this.mEntityInfo.id;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(88, data, null);
    }

    public void OnGetFortressLevel(int level)
    {
        // Canceling the repeat here is what stops RequireLevel; every path that sets the level
        // back to -1 restarts it.
        this.mStationLevel = level;
        this.CancelInvoke(RequireLevel);
        // Ids below 100000 read the FortressMiracle table and derive a Fortress row from it; other
        // ids read FortressManager's entry 1 at the reported level.
        if (this.mEntityInfo.id < 100000)
        {
            this.mMiracleTbData = Table.FortressMiracleManager.Instance.GetItem(this.mEntityInfo.id);
            this.mStationTbData = Table.FortressMiracleManager.Instance.MakeTempFortressTbInfo(this.mMiracleTbData);
        }
        else
            this.mStationTbData = Table.FortressManager.Instance.GetItem(1, level);

        if (mEntityInfo.id < 100000)
            StartCoroutine(LoadMiracle());
        else
            StartCoroutine(LoadFortress());
    }

    IEnumerator LoadMiracle()
    {
        // Clearing the map AI first keeps FixedUpdate from running the old AI during the frame
        // this coroutine waits.
        this.mBuildAIMap = null;
        mCampType = this.mEntityInfo.campType;

        
        // Each call builds a new holder object under this fortress for the model; the release
        // paths destroy it through DestorySelf.
        GameObject mgameobject = new GameObject();
        mgameobject.transform.SetParent(transform, false);
        mModelRole = mgameobject.AddComponent<FortressModelRole>();

        // Blue and green camps load the camp-suffixed prefab plus a looping effect and a range
        // effect tinted in the camp color; any other camp gets the plain prefab, white color and
        // no range effect.
        if (this.mEntityInfo.campType == ECampType.CampBlue)
        {
            mModelRole.mMobObj = PResMgr.GetObj(this.mStationTbData.Model + "_blue");

            mModelRole.mMobObj.transform.SetParent(mModelRole.transform, false);
            mModelRole.mMobObj.transform.localEulerAngles = new Vector3(0, 90, 0);
            mModelRole.gameObject.name = "FortressBlue";
            mModelRole.mNormalLoopPar = PResMgr.GetObj("particle__jz_jizhan01_loop_qiji");
            mModelRole.mNormalLoopPar.transform.SetParent(mModelRole.mMobObj.transform, false);
            Global.ChangeParColor(mModelRole.mNormalLoopPar, Global.ViewCircleBlue);
            if (mModelRole.mRangePar == null)
            {
                mModelRole.mRangePar = PResMgr.GetObj("particle__tx_jz_cx_lv01");
                mModelRole.mRangePar.transform.SetParent(mModelRole.mMobObj.transform, false);
                mModelRole.mRangeParSystem = mModelRole.mRangePar.GetComponent<ParticleSystem>();
                mModelRole.mRangeParSystemC = this.PGetChild(mModelRole.mRangePar, "quan", true).GetComponent<ParticleSystem>();
            }
            Global.ChangeParColor(mModelRole.mRangePar, Global.ViewCircleBlue);
            mModelRole.mTempRangeColor = Global.ViewCircleBlue;
        }
        else if (this.mEntityInfo.campType == ECampType.CampGreen)
        {
            mModelRole.mMobObj = PResMgr.GetObj(this.mStationTbData.Model + "_green");

            mModelRole.mMobObj.transform.SetParent(mModelRole.transform, false);
            mModelRole.mMobObj.transform.localEulerAngles = new Vector3(0, 90, 0);
            mModelRole.gameObject.name = "FortressGreen";
            mModelRole.mNormalLoopPar = PResMgr.GetObj("particle__jz_jizhan01_loop_qiji");
            mModelRole.mNormalLoopPar.transform.SetParent(mModelRole.mMobObj.transform, false);
            Global.ChangeParColor(mModelRole.mNormalLoopPar, Global.ViewCircleGreen);
            if (mModelRole.mRangePar == null)
            {
                mModelRole.mRangePar = PResMgr.GetObj("particle__tx_jz_cx_lv01");
                mModelRole.mRangePar.transform.SetParent(mModelRole.mMobObj.transform, false);
                mModelRole.mRangeParSystem = mModelRole.mRangePar.GetComponent<ParticleSystem>();
                mModelRole.mRangeParSystemC = this.PGetChild(mModelRole.mRangePar, "quan", true).GetComponent<ParticleSystem>();
            }
            Global.ChangeParColor(mModelRole.mRangePar, Global.ViewCircleGreen);
            mModelRole.mTempRangeColor = Global.ViewCircleGreen;
        }
        else
        {
            // Without a range effect here, the range pulse in FixedUpdate never fires for this
            // model because it requires mRangePar.
            mModelRole.mMobObj = PResMgr.GetObj(this.mStationTbData.Model);
            mModelRole.mMobObj.transform.SetParent(mModelRole.transform, false);
            mModelRole.mMobObj.transform.localEulerAngles = new Vector3(0, 90, 0);
            mModelRole.gameObject.name = "BaseStop";
            mModelRole.mTempRangeColor = Global.ViewCircleWhite;
            mModelRole.mRangePar = null;
        }
        // Range size scales attack range by 170/60, so an attack range of 60 gives a size of 170.
        mModelRole.mTempRangeSize = this.mStationTbData.AttackRange;
        mModelRole.mTempRangeSize = mModelRole.mTempRangeSize * 170.0f / 60;
        if (mModelRole.mRangeParSystem != null)
        {
            mModelRole.mRangeParSystem.startSize = mModelRole.mTempRangeSize;

            // Inner ring size grows by 0.1 per 5 range above 40, so an attack range of 60 gives
            // 1.4 + 20 / 5 * 0.1 = 1.8.
            mModelRole.mRangeParSystemC.startSize = 1.4f + (this.mStationTbData.AttackRange - 40) / 5 * 0.1f;
        }
        if (mModelRole.mMobObj != null)
        {
            // The normal range effect is added for every camp, including a neutral one, and starts
            // playing at once with the size and color chosen above.
            mModelRole.mFortressNormalRangePar = PResMgr.GetObj("particle__tx_jz_cx_qiji");
            mModelRole.mFortressNormalRangePar.transform.SetParent(mModelRole.mMobObj.transform, false);
            mModelRole.mFNormalRangeParSys = this.PGetChild(mModelRole.mFortressNormalRangePar, "quan", true).GetComponent<ParticleSystem>();

            mModelRole.PlayFNormalLoopPar(mModelRole.mTempRangeSize, mModelRole.mTempRangeColor, transform.position);
        }

        // The model floats one unit above the fortress point, matching LoadFortressObj.
        mModelRole.transform.position = (transform.position + Vector3.up);

        // A trigger box 15 by 20 by 15, centered 10 units up, makes the model clickable through
        // OnChose and hittable through the BattleRoleBase, whose hurt callback is OnGetHurt.
        mModelRole.mColiderObj = new GameObject();
        mModelRole.mColiderObj.name = "center";
        mModelRole.mColiderObj.transform.SetParent(mModelRole.mMobObj.transform, false);
        mModelRole.mBoxCollider = mModelRole.mColiderObj.AddComponent<BoxCollider>();
        mModelRole.mBoxCollider.center = new Vector3(0, 10, 0);
        mModelRole.mBoxCollider.size = new Vector3(15, 20, 15);
        mModelRole.mBoxCollider.isTrigger = true;
        ColliderTrigger temptrigger = mModelRole.mColiderObj.AddComponent<ColliderTrigger>();
        temptrigger.OnClickChoseCallBack = this.OnChose;
        mBattleRole = mModelRole.mColiderObj.AddComponent<BattleRoleBase>();
        mBattleRole.OnGetHurt = OnGetHurt;
        mBattleRole.mBattleRoleType = EBattleRoleType.FortressRole;

        //动画组件
        mModelRole.mAnimator = mModelRole.mMobObj.GetComponent<Animator>();

        //生命条
        if (mModelRole.mBloodBar == null)
        {
            // The blood bar and the selection ring are placed on the shared 3D canvas at world
            // positions, so they are positioned here from the fortress point, not parented to the
            // model.
            mModelRole.mBloodBar = PResMgr.GetObj("uiwidget__jz_xuetiao");
            PCanvas3DMgr.GetIns.AddUIBlood(mModelRole.mBloodBar, 0.05f);
            mModelRole.mBloodImage = this.PGetChild(mModelRole.mBloodBar, "xuexiao01", true).GetComponent<RectTransform>();
            mModelRole.mBloodBar.transform.position = transform.position + Vector3.up * (this.mStationTbData.ModelHeight + 5);
        }
        // Hidden until a copy battle shows it through FixedUpdate or OnGetHurt.
        mModelRole.mBloodBar.SetActive(false);

        //连线选择
        if (mModelRole.mConnectChoseUI == null)
        {
            mModelRole.mConnectChoseUI = PResMgr.GetObj("uiwidget__tx_dituxuanzhe");
            PCanvas3DMgr.GetIns.AddUIBlood(mModelRole.mConnectChoseUI, 0.25f);
            mModelRole.mConnectChoseUI.transform.position = transform.position + Vector3.up * 3;
            mModelRole.mConnectChoseUI.transform.localEulerAngles = new Vector3(90, 0, 0);
        }
        mModelRole.mConnectChoseUI.SetActive(false);

        //地图AI
        this.mBuildAIMap = new AIAttackBuild();
        // The map AI receives half the attack speed, the full speed, half again, and the attack
        // range converted with mRealToGameRate.
        mBuildAIMap.Init();
        mBuildAIMap.InitData(this.mStationTbData.AttackSpeed / 2, this.mStationTbData.AttackSpeed, this.mStationTbData.AttackSpeed / 2, 
            this.mStationTbData.AttackRange * PSysConfig.GetIns.mRealToGameRate);
        mBuildAIMap.SetAIMaster(this.gameObject);
        this.mBuildAIMap.OnAttackStart = OnAttackStartMap;
        this.mBuildAIMap.OnAttacking = OnAttackingMap;
        this.mBuildAIMap.OnAttackEnd = OnAttackEndMap;

        // The attack origin object is created only once and reused, but its height is reset on
        // every load because a level change can change ModelHeight.
        if (AttackStartGO == null)
        {
            AttackStartGO = new GameObject("AttackPos");
            AttackStartGO.transform.SetParent(this.transform);
        }
        AttackStartGO.transform.position = transform.position + Vector3.up * this.mStationTbData.ModelHeight;

        //攻击特效
        if (this.mEntityInfo.campType != ECampType.CampNone)
        {
            // Shoot, hit and attack-audio effects exist only for owned camps, so a neutral model
            // has none of them.
            mModelRole.mShootPar = PResMgr.GetObj("particle__tx_jz_jg_star");
            mModelRole.mShootPar.transform.SetParent(mModelRole.transform, false);
            mModelRole.mShootPar.SetActive(false);
            mModelRole.mHitPar = PResMgr.GetObj("particle__tx_jz_jg_hit");
            mModelRole.mHitPar.transform.SetParent(mModelRole.transform, false);
            mModelRole.mHitPar.SetActive(false);

            mModelRole.mAttackAudio = PResMgr.GetObj("particle__yx_jz_fy_002_star");
            mModelRole.mAttackAudio.transform.SetParent(mModelRole.transform, false);
            mModelRole.mAttackAudio.SetActive(false);
        }

        // Waiting until the end of the frame lets the new objects finish setup before the pending
        // action uses the model's Animator.
        yield return new WaitForEndOfFrame();
        this.mIsInView = true;
        FortressPlayAction(this.mAnimKind);
    }

    /// <summary>
    /// Builds only the attack origin and map AI; the model itself is borrowed later by FixedUpdate
    /// when mLoadModel becomes 1 and the main role is within view radius.
    /// </summary>
    IEnumerator LoadFortress()
    {
        this.mBuildAIMap = null;
        mCampType = this.mEntityInfo.campType;
        if (this.AttackStartGO == null)
        {
            this.AttackStartGO = new GameObject("AttackPos");
            this.AttackStartGO.transform.SetParent(this.transform);
        }
        this.AttackStartGO.transform.position = transform.position + Vector3.up * this.mStationTbData.ModelHeight; 
        //地图AI
        this.mBuildAIMap = new AIAttackBuild();
        mBuildAIMap.Init();
        mBuildAIMap.InitData(this.mStationTbData.AttackSpeed / 2, this.mStationTbData.AttackSpeed, this.mStationTbData.AttackSpeed / 2, 
            this.mStationTbData.AttackRange * PSysConfig.GetIns.mRealToGameRate);
        mBuildAIMap.SetAIMaster(this.gameObject);
        this.mBuildAIMap.OnAttackStart = OnAttackStartMap;
        this.mBuildAIMap.OnAttacking = OnAttackingMap;
        this.mBuildAIMap.OnAttackEnd = OnAttackEndMap;
        yield return new WaitForEndOfFrame();
        // Setting mLoadModel to 1 is the signal FixedUpdate waits for before borrowing a model.
        this.mLoadModel = 1;
        this.mIsInView = true;
    }

    private void LoadFortressObj()
    {
        // Borrows a model for this camp and level from the shared DATA_FortressInfo; the model is
        // flagged mIsUsing while held and unflagged when released.
        mModelRole = PCompSingleTon<DATA_FortressInfo>.GetIns.GetFortressModel(this.mEntityInfo.campType, this.mStationLevel);
        mModelRole.transform.position = transform.position + Vector3.up;
        PSetActive(mModelRole.gameObject, true);
        // The borrowed model's blood bar, selection ring and shoot effect are moved to this
        // fortress each time, since the same model can be handed to other fortresses.
        mModelRole.mBloodBar.transform.position = transform.position + Vector3.up * (this.mStationTbData.ModelHeight + 5);
        mModelRole.mConnectChoseUI.transform.position = transform.position + Vector3.up * 3;

        if (mModelRole.mShootPar != null)
            mModelRole.mShootPar.transform.position = transform.position + Vector3.up * this.mStationTbData.ModelHeight;

        mModelRole.mIsUsing = true;
        mModelRole.OnChoseModel = OnChose;
        // The hurt callback goes to the battle role that belongs to the borrowed model, not to one
        // created here.
        mBattleRole = mModelRole.mBattleRole;
        mBattleRole.OnGetHurt = OnGetHurt;
        FortressPlayAction(this.mAnimKind);
    }

    /// <summary>
    /// Plays the visual and sound for one action kind: 0 idle loop, 1 creation, 2 recharge, 3
    /// destruction, 4 upgrade; Animator clips are played only for ids below 100000, which own their
    /// model.
    /// </summary>
    public void FortressPlayAction(int animkind)
    {
        if (animkind == 0)
        {
            // Neutral fortresses go to the stop loop and owned ones to the running loop.
            if (this.mEntityInfo.id < 100000)
            {
                if (this.mCampType == ECampType.CampNone)
                    this.PlayStopLoop();
                else
                    this.PlayLoop();
            }
        }
        else if (animkind == 1)			//出生动画
        {
            PCompSingleTon<StationCopyCtrl>.GetIns.PlayFortressCreatePar(transform.position);
            PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__dt_jizhan_start");

            if (this.mEntityInfo.id < 100000)
            {
                mModelRole.mAnimator.Play("jz_qiji_001_star");

                // The loop clip follows the creation clip after 4 seconds; PlayLoop checks for a
                // null model in case it was released in between.
                this.Invoke(PlayLoop, 4.0f);
            }
        }
        else if (animkind == 2)
        {
            // The recharge effect color follows the camp of the station last clicked, taken from
            // mCurClickStationData.
            if (PCompSingleTon<DATA_FortressInfo>.GetIns.mCurClickStationData.camp == ECampType.CampBlue)
            {
                PCompSingleTon<StationCopyCtrl>.GetIns.PlayRehargeEff_B(transform.position);
            }
            else
            {
                PCompSingleTon<StationCopyCtrl>.GetIns.PlayRehargeEff_G(transform.position);
            }
        }
        else if (animkind == 3)
        {
            PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_jizhan_boom_blue");

            if (this.mEntityInfo.campType == ECampType.CampBlue)
                PCompSingleTon<StationCopyCtrl>.GetIns.PlayFortressDeadParBlue(transform.position);
            else if (this.mEntityInfo.campType == ECampType.CampGreen)
                PCompSingleTon<StationCopyCtrl>.GetIns.PlayFortressDeadParGree(transform.position);
            else
                PCompSingleTon<StationCopyCtrl>.GetIns.PlayFortressDeadParWhite(transform.position);

            if (this.mEntityInfo.id < 100000)
            {
                // The destruction clip plays and the stop loop follows after 4 seconds; the caller
                // schedules OnFortressDead after 3 seconds, and PlayStopLoop returns early if the
                // model is gone by then.
                mModelRole.mAnimator.Play("jz_qiji_001_star-1");
                this.Invoke(PlayStopLoop, 4.0f);
            }
        }
        else if (animkind == 4)
        {
            PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__dt_jizhan_up");
            if (this.mEntityInfo.campType == ECampType.CampBlue)
                PCompSingleTon<StationCopyCtrl>.GetIns.PlayFortressUpParBlue(transform.position);
            else if (this.mEntityInfo.campType == ECampType.CampGreen)
                    PCompSingleTon<StationCopyCtrl>.GetIns.PlayFortressUpParGree(transform.position);
            else
                PCompSingleTon<StationCopyCtrl>.GetIns.PlayFortressUpParWhite(transform.position);
        }
        // Reset after any kind, including unknown values, so the action is not repeated by the
        // next load.
        this.mAnimKind = 0;
    }

    private void PlayLoop()
    {
        // Guarded because Invoke can fire after the model was released.
        if (this.mEntityInfo.id < 100000 && mModelRole != null)
        {
            mModelRole.mAnimator.Play("jz_blue_lv10");
        }
    }

    private void PlayStopLoop()
    {
        if (this.mEntityInfo.id < 100000 && mModelRole != null)
        {
            mModelRole.mAnimator.Play("jz_qiji_001_zl_stop");
        }
    }

    /// <summary>
    /// Runs 3 seconds after a fortress becomes neutral, letting the destruction action show before
    /// the model is released.
    /// </summary>
    private void OnFortressDead()
    {
        this.mStationLevel = -1;
        this.mLoadModel = 0;
        // Own-model ids destroy the model; borrowed models are unflagged and hidden so they can be
        // reused.
        if (this.mEntityInfo.id < 100000)
        {
            if (mModelRole != null)
            {
                mModelRole.DestorySelf();
                mModelRole = null;
            }
        }
        else
        {
            if (mModelRole != null)
            {
                mModelRole.mIsUsing = false;
                mModelRole.gameObject.SetActive(false);
                mModelRole = null;
            }
        }
        this.mAnimKind = 0;
        // Restarting the level poll makes the fortress rebuild once the server reports a level for
        // the new state.
        this.InvokeRepeating(RequireLevel, 0.5f, 3);
        PCompSingleTon<DATA_StationCopyInfo>.GetIns.ClearCopyRole(this.mEntityInfo.id);
        // If the main role stands in this fortress's range, the shared range effects are turned
        // off because they belonged to this fortress.
        if (PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressID == this.mEntityInfo.id)
        {
            PCompSingleTon<StationCopyCtrl>.GetIns.StopFNormalLoopPar();
            PCompSingleTon<StationCopyCtrl>.GetIns.mStationRangePar.SetActive(false);
        }
    }

    public void OnChose()
    {
        // Clicks are ignored during battle or a station copy; otherwise the selection is recorded
        // before opening the info UI, which reads it.
        if (Main.Ins.mIsInBattle)
            return;
     
        if (Main.Ins.mIsInStationCopy)
            return;

        PCompSingleTon<DATA_FortressInfo>.GetIns.mCurClickFortressRole = this;
        PCompSingleTon<DATA_FortressInfo>.GetIns.mCurClickFortressID = this.mEntityInfo.id;
        PUISingleTon<UI_BStationNInfo>.GetIns.OpenUI();
    }

    /// <summary>
    /// Damage taken during a copy battle is applied to the chosen station's shared electricEnergy,
    /// not to a value held by this fortress.
    /// </summary>
    public void OnGetHurt(int val, int critical)
    {
        // Once energy is at or below 0 further hits are ignored, which also stops the defeat
        // sequence from running again.
        if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationData.electricEnergy <= 0)
            return;

        if (!this.mModelRole.mBloodBar.activeSelf)
            this.mModelRole.mBloodBar.SetActive(true);

        // Net change is defence plus av7 minus incoming damage: defence 20, av7 5 and damage 40
        // give -15.
        val = PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationTbData.DefenceValue + PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av7 - val;

        if (critical > 0)
        {
            // Critical is a percentage using integer math: -15 with 150 gives -2250 / 100 = -22.
            val = val * critical / 100;

            PCompSingleTon<StationCopyCtrl>.GetIns.ShowCriticalBuildHit(transform.position + Vector3.up * 2);
        }
        else
        {
            PCompSingleTon<StationCopyCtrl>.GetIns.ShowNormalBuildHit(transform.position + Vector3.up * 2);
        }

        // A zero or positive result becomes -1, so every hit removes at least 1 energy; damage 10
        // against defence 25 would give 15, which becomes -1.
        if (val >= 0)
            val = -1;

        PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationData.electricEnergy += val;

        // Bar width is energy over maximum energy plus av5, times full width: energy 78 of 100
        // with av5 0 and width 200 gives 156.
        this.mModelRole.mBloodImage.sizeDelta = new Vector2((int)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationData.electricEnergy / 
            ((float)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationTbData.MaxEnergy + PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av5)
            * this.mModelRole.mBloodWidth, this.mModelRole.mBloodImage.sizeDelta.y);

        // mIsBattleWin is set as soon as energy runs out, so the builds are cleared after 2
        // seconds and the result UI opens after 5 seconds only once.
        if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationData.electricEnergy <= 0 && !PCompSingleTon<DATA_StationCopyInfo>.GetIns.mIsBattleWin)
        {
            PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationData.electricEnergy = 0;
            PCompSingleTon<DATA_StationCopyInfo>.GetIns.mIsBattleWin = true;
            PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyState = EStationCopyState.Leave;
            PCompSingleTon<StationCopyCtrl>.GetIns.PlayFortressDead(transform.position);
            PCompSingleTon<StationCopyCtrl>.GetIns.LeaveCopyClearPar();
            this.Invoke(this.OnFortressCopyDeadBuild, 2.0f);
            this.Invoke(this.OnFortressCopyDead, 5.0f);
        }
    }

    private void OnFortressCopyDeadBuild()
    {
        PCompSingleTon<StationCopyCtrl>.GetIns.ClearBuilds();
    }

    private void OnFortressCopyDead()
    {
        PUISingleTon<UI_MainStationCopy>.GetIns.OnStationCopyResult();
    }

    /// <summary>
    /// Registers this fortress's battle role with the copy and builds a copy AI from the chosen
    /// station's table data, using the same half, full, half speed pattern as the map AI.
    /// </summary>
    public void OnEnterCopy()
    {
        PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCopyBattleRoleList.Add(mBattleRole);
        mBuildAI = new AIAttackBuild();
        mBuildAI.Init();
        mBuildAI.InitData(PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationTbData.AttackSpeed / 2, PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationTbData.AttackSpeed, PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationTbData.AttackSpeed / 2,
            PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationTbData.AttackRange * PSysConfig.GetIns.mRealToGameRate);
        mBuildAI.SetAIMaster(this.gameObject);
        this.mBuildAI.OnAttackStart = OnAttackStart;
        this.mBuildAI.OnAttacking = OnAttacking;
        this.mBuildAI.OnAttackEnd = OnAttackEnd;
    }

    /// <summary>
    /// Dropping mBuildAI stops the copy branch of FixedUpdate from updating it; the lightning line
    /// and shoot effect are cleared so nothing stays visible after leaving.
    /// </summary>
    public void OnLeaveCopy()
    {
        this.mBuildAI = null;
        if (this.mLightningLine != null)
        {
            mLightningLine.DestoryLine();
        }
        if (mModelRole != null)
            mModelRole.mShootPar.SetActive(false);
        PCompSingleTon<StationCopyCtrl>.GetIns.LeaveCopyClearPar();
    }

    /// <summary>
    /// Links the lightning line from the attack origin to the current target; a new line is created
    /// only on the first attack, later attacks retarget it.
    /// </summary>
    void OnAttackStart()
    {
        if (mBuildAI.mCurTarget != null)
        {
            if (this.mLightningLine != null)
            {
                mLightningLine.mStarTrans = AttackStartGO.transform;
                mLightningLine.mEndTrans = mBuildAI.mCurTarget.transform;
                mLightningLine.SwitchLine(true);
            }
            else
            {
                GameObject lineobj = new GameObject();
                this.mLightningLine = lineobj.AddComponent<LightningLine>();
                // A new line is switched on before its ends are set; they are filled in on the
                // following lines.
                this.mLightningLine.mLineWidth = 12.0f;
                this.mLightningLine.mCreateLineModel = PCompSingleTon<StationCopyCtrl>.GetIns.mLightningPar;
                this.mLightningLine.SwitchLine(true);
                this.mLightningLine.mStarTrans = AttackStartGO.transform;
                this.mLightningLine.mEndTrans = mBuildAI.mCurTarget.transform;
            }
            if (this.mModelRole != null)
            {
                this.PSetActive(mModelRole.mShootPar, true);
                this.PSetActive(mModelRole.mAttackAudio, true);
            }
        }

    }

    /// <summary>
    /// Called during an attack with a value from the AI; the body does nothing with it.
    /// </summary>
    void OnAttacking(float val)
    {
        if (mBuildAI.mCurTarget != null)
        {
        }
    }

    /// <summary>
    /// At the end of each copy attack the target takes the chosen station's AttackValue plus av6,
    /// with 0 passed as the second argument.
    /// </summary>
    void OnAttackEnd()
    {
        if (mBuildAI.mCurTarget != null)
        {
            mBuildAI.mCurTarget.GetHurt(PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationTbData.AttackValue + 
                PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av6, 0);
            if (this.mModelRole != null)
            {
                // The hit effect is moved onto the target and shown, with a 0.5 second delay set
                // on the PActionUnActive component added to it only once.
                mModelRole.mHitPar.transform.position = mBuildAI.mCurTarget.transform.position;
                this.PSetActive(mModelRole.mHitPar, true); 
                this.PAddComponentOnce<PActionUnActive>(mModelRole.mHitPar).SetDelay(0.5f);
            }
        }


    }

    /// <summary>
    /// Same line handling as OnAttackStart, but the target comes from the map AI.
    /// </summary>
    void OnAttackStartMap()
    {
        if (mBuildAIMap.mCurTarget != null)
        {
            if (this.mLightningLine != null)
            {
                mLightningLine.mStarTrans = AttackStartGO.transform;
                mLightningLine.mEndTrans = mBuildAIMap.mCurTarget.transform;
                mLightningLine.SwitchLine(true);
            }
            else
            {
                GameObject lineobj = new GameObject();
                this.mLightningLine = lineobj.AddComponent<LightningLine>();
                this.mLightningLine.mLineWidth = 12.0f;
                this.mLightningLine.mCreateLineModel = PCompSingleTon<StationCopyCtrl>.GetIns.mLightningPar;
                this.mLightningLine.SwitchLine(true);
                this.mLightningLine.mStarTrans = AttackStartGO.transform;
                this.mLightningLine.mEndTrans = mBuildAIMap.mCurTarget.transform;
            }
            if (this.mModelRole != null)
            {
                this.PSetActive(mModelRole.mShootPar, true);
                this.PSetActive(mModelRole.mAttackAudio, true);
            }
        }

    }

    /// <summary>
    /// Called during a map attack with a value from the AI; the body does nothing with it.
    /// </summary>
    void OnAttackingMap(float val)
    {
        if (mBuildAIMap.mCurTarget != null)
        {
        }
    }

    /// <summary>
    /// Map damage uses this fortress's own AttackValue; MAPMonster targets also receive this
    /// fortress's battle role as the damage source.
    /// </summary>
    void OnAttackEndMap()
    {
        if (mBuildAIMap.mCurTarget != null)
        {
            if (mBuildAIMap.mCurTarget.mBattleRoleType == EBattleRoleType.MAPMonster)
                mBuildAIMap.mCurTarget.GetHurtByObj(this.mStationTbData.AttackValue, 0, mBattleRole);
            else
                mBuildAIMap.mCurTarget.GetHurt(this.mStationTbData.AttackValue, 0);

            if (this.mModelRole != null)
            {
                mModelRole.mHitPar.transform.position = mBuildAIMap.mCurTarget.transform.position;
                this.PSetActive(mModelRole.mHitPar, true);
                this.PAddComponentOnce<PActionUnActive>(mModelRole.mHitPar).SetDelay(0.5f);
            }
        }
    }

    /// <summary>
    /// Shows the selection ring in the connect color; the three connect methods do nothing while no
    /// model is loaded.
    /// </summary>
    public void OnOpenConnectUI()
    {
        if (mModelRole != null)
        {
            mModelRole.mConnectChoseUI.SetActive(true);
            this.mModelRole.mConnectChoseUI.SetImageColorChilds(Global.KeyConnectColor);
        }
    }
    /// <summary>
    /// Shows the selection ring in the chosen color instead.
    /// </summary>
    public void OnChosedConnectUI()
    {
        if (mModelRole != null)
        {
            mModelRole.mConnectChoseUI.SetActive(true);
            this.mModelRole.mConnectChoseUI.SetImageColorChilds(Global.KeyConnectChoseColor);
        }
    }

    public void OnCloseConnectUI()
    {
        if (mModelRole != null)
            mModelRole.mConnectChoseUI.SetActive(false);
    }

    /// <summary>
    /// Runs each physics step in four stages: map AI, model borrowing and range entry, battle
    /// visibility, then copy logic and range pulses; most stages after the borrowing stage need a
    /// loaded model, which the early returns make sure of.
    /// </summary>
    void FixedUpdate()
    {

        mPosOffset = transform.position - MainRole.GetIns.transform.position;
        // The map AI runs only outside battles and copies, for owned fortresses, and after a load
        // has built it.
        if (!Main.Ins.mIsInBattle && !Main.Ins.mIsInStationCopy && this.mCampType != ECampType.CampNone && this.mBuildAIMap != null)
        {
            this.mBuildAIMap.UpdateAI();
            // State 0 of the AI hides the shoot effect and attack audio.
            if (this.mBuildAIMap.mState == 0)
            {
                if (mModelRole != null)
                {
                    this.PSetActive(mModelRole.mShootPar, false);
                    this.PSetActive(mModelRole.mAttackAudio, false);
                }
            }

                // The target list is copied from the map's battle role list whenever the two
                // counts differ; a change that keeps the count the same does not trigger a copy.
                if (mBuildAIMap.mTargetList.Count != PCompSingleTon<MapCopyCtrl>.GetIns.mMapBattleRoleList.Count)
                {
                    mBuildAIMap.mTargetList.Clear();
                    for (int i = 0; i < PCompSingleTon<MapCopyCtrl>.GetIns.mMapBattleRoleList.Count; ++i)
                    {
                        mBuildAIMap.mTargetList.Add(PCompSingleTon<MapCopyCtrl>.GetIns.mMapBattleRoleList[i]);
                    }
                }
        }

        // Borrowed-model ids load a model when the main role comes within camera view radius and
        // release it when it moves out, setting mLoadModel back to 1 so a later return loads
        // again.
        if (mEntityInfo.id > 100000)
        {
            if (mPosOffset.magnitude <= PCompSingleTon<CameraCtrl>.GetIns.mMaxViewRadius)
            {
                if (mModelRole == null)
                {
                    if (mLoadModel == 1)
                    {
                        // Setting 2 before loading keeps the next steps from borrowing a second
                        // model.
                        mLoadModel = 2;
                        this.LoadFortressObj();
                    }
                    return;
                }
            }
            else
            {
                if (mModelRole == null)
                {
                    return;
                }
                // Releasing only unflags and forgets the model; the model object itself is not
                // deactivated here.
                this.mModelRole.mIsUsing = false;
                this.mModelRole = null;
                this.mLoadModel = 1;
                return;
            }
        }
        else
        {
            // Own-model ids simply wait for LoadMiracle to finish.
            if (mModelRole == null)
            {
                return;
            }
        }

        // Only one fortress at a time is recorded as entered; entry is tested against raw
        // AttackRange, not the value scaled by mRealToGameRate used for the AI.
        if (PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressID != mEntityInfo.id)
        {
            if (mPosOffset.magnitude <= this.mStationTbData.AttackRange)
            {
                PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressID = this.mEntityInfo.id;
                PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressRole = this;
                PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressRolePos = transform.localPosition;
                // Entering an owned fortress shows the shared range effects and, outside battle
                // and with no living copy role for this id, sends request 99.
                if (mEntityInfo.campType != ECampType.CampNone)
                {
                    PCompSingleTon<StationCopyCtrl>.GetIns.PlayFNormalLoopPar(mModelRole.mTempRangeSize, this.mModelRole.mTempRangeColor, this.transform.position);
                    PCompSingleTon<StationCopyCtrl>.GetIns.SetRangeParInCopy((float)this.mStationTbData.AttackRange);
                    PCompSingleTon<StationCopyCtrl>.GetIns.PlayRangParEnter();

                    if (!Main.Ins.mIsInBattle && !PCompSingleTon<DATA_StationCopyInfo>.GetIns.IsHaveCopyRoleAlive(mEntityInfo.id))
                    {
                        JsonData data = new JsonData();
                        data["fortressId"] = this.mEntityInfo.id;
                        PCompSingleTon<GameClient>.GetIns.SendHttpReq(99, data, null);
                    }
                }
                else
                {
                    // Entering a neutral fortress sends occupy request 116 with the GPS position,
                    // only when power is not low, no other player is within attack range, no
                    // occupy controller exists and mCanCheckOccupy allows it.
                    if (!PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsLowPower)
                    {
                        bool isPlayerProtect = false;
                        for (int i = 0; i < PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerRoleList.Count; ++i)
                        {
                            if ((PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerRoleList[i].transform.position - this.transform.position).magnitude <= mStationTbData.AttackRange)
                            {
                                isPlayerProtect = true;
                                break;
                            }
                        }
                        if (!isPlayerProtect)
                        {
                            if (PCompSingleTon<DATA_FortressInfo>.GetIns.mFCtrlOccupy == null && PCompSingleTon<DATA_FortressInfo>.GetIns.mCanCheckOccupy)
                            {
                                // The flag is cleared before sending so the request goes out once
                                // per entry; leaving the range sets it back to true.
                                PCompSingleTon<DATA_FortressInfo>.GetIns.mCanCheckOccupy = false;
                                JsonData data = new JsonData();
                                data["fortressId"] = this.mEntityInfo.id;
                                data["latitude"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSPos.x;
                                data["longitude"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSPos.y;
                                PCompSingleTon<GameClient>.GetIns.SendHttpReq(116, data, null);
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // Leaving the range clears the entered record, stops the shared range effects and
            // allows the next occupy check.
            if (mPosOffset.magnitude > this.mStationTbData.AttackRange)
            {
                PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressID = 0;
                PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressRole = null;
                PCompSingleTon<StationCopyCtrl>.GetIns.StopFNormalLoopPar();
                PCompSingleTon<StationCopyCtrl>.GetIns.mStationRangePar.SetActive(false);
                PCompSingleTon<DATA_FortressInfo>.GetIns.mCanCheckOccupy = true;
            }
        }

        // Outside a copy, the model is hidden during battle and shown again afterwards, with
        // mIsInView tracking which state was last applied.
        if (!Main.Ins.mIsInStationCopy)
        {
            if (Main.Ins.mIsInBattle)
            {
                if (mIsInView)
                {
                    mModelRole.gameObject.SetActive(false);
                    mIsInView = false;
                }
            }
            else
            {
                if (!this.mIsInView)
                {
                    this.mModelRole.gameObject.SetActive(true);
                    this.mIsInView = true;
                }
            }
        }

        //副本逻辑
        if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mIsInBattle && PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyState != EStationCopyState.Leave)
        {
            // Copy logic runs while the copy battle is on and not leaving; mBuildAI is null until
            // OnEnterCopy creates it.
            if (this.mBuildAI != null)
            {

                this.mBuildAI.UpdateAI();
                if (this.mBuildAI.mState == 0)
                {
                    if (mModelRole != null)
                    {
                        this.PSetActive(mModelRole.mShootPar, false);
                        this.PSetActive(mModelRole.mAttackAudio, false);
                    }
                }
            }

            // The blood bar is turned to face the camera at most once per mSyncRate seconds.
            if (Time.time - this.mSyncTime > mSyncRate)
            {
                this.mModelRole.mBloodBar.transform.forward = PCompSingleTon<CameraCtrl>.GetIns.mCamera3D.transform.forward;
                this.mSyncTime = Time.time;
            }
            // The bar is shown in the Fix state and hidden in every state other than Battle, where
            // it keeps whatever OnGetHurt set.
            if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyState == EStationCopyState.Fix)
            {
                if (!this.mModelRole.mBloodBar.activeSelf)
                    this.mModelRole.mBloodBar.SetActive(true);
            }
            else
            {
                if (this.mModelRole.mBloodBar.activeSelf && PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCurCopyState != EStationCopyState.Battle)
                    this.mModelRole.mBloodBar.SetActive(false);
            }
        }
        else
        {
            // Outside a copy battle the blood bar, shoot effect and attack audio are hidden.
            if (this.mModelRole.mBloodBar.activeSelf)
            {
                this.mModelRole.mBloodBar.SetActive(false);
            }
            if (mModelRole != null)
            {
                this.PSetActive(mModelRole.mShootPar, false);
                this.PSetActive(mModelRole.mAttackAudio, false);
            }

        }

        //显示范围
        if (mModelRole.mMobObj != null && mModelRole.mMobObj.activeSelf && mModelRole.mRangePar != null
            && ((Time.time - this.mShowRangeTime) > this.mShowRangeDeltaTime)
            && !Main.Ins.mIsInStationCopy
            && mStationLevel > 0)
        {
            // A range pulse plays every 3 to 8 seconds for a leveled, visible model with a range
            // effect, except while the main role stands inside this fortress's range, where the
            // shared range effects are shown instead.
            if (PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressID != mEntityInfo.id)
            {
                mModelRole.mRangeParSystem.Play();
                mShowRangeTime = Time.time;
                mShowRangeDeltaTime = Random.Range(3.0f, 8.0f);
            }
        }
    }

    /// <summary>
    /// Creates the single occupy controller at this fortress with its range, height and camp; while
    /// it exists, FixedUpdate sends no new occupy request for any fortress.
    /// </summary>
    public void OnPreControl()
    {
        if (PCompSingleTon<DATA_FortressInfo>.GetIns.mFCtrlOccupy == null)
        {
            GameObject obj = new GameObject("FCtrl_Qccupy");
            PCompSingleTon<DATA_FortressInfo>.GetIns.mFCtrlOccupy = obj.AddComponent<FCtrl_Occupy>();
            PCompSingleTon<DATA_FortressInfo>.GetIns.mFCtrlOccupy.transform.position = this.transform.position;
            PCompSingleTon<DATA_FortressInfo>.GetIns.mFCtrlOccupy.mRange = mStationTbData.AttackRange;
            PCompSingleTon<DATA_FortressInfo>.GetIns.mFCtrlOccupy.mHeight = mStationTbData.ModelHeight;
            PCompSingleTon<DATA_FortressInfo>.GetIns.mFCtrlOccupy.mCampType = this.mEntityInfo.campType;
        }
    }

    /// <summary>
    /// Applies new entity data; a camp change either plays destruction and defers the release, or
    /// releases the model now and restarts level polling.
    /// </summary>
    public void UpdateFortress(stEntitiesBase newinfo)
    {
        this.mEntityInfo = newinfo;
        if (newinfo.campType != this.mCampType)
        {
            // Becoming neutral plays the destruction action now and calls OnFortressDead after 3
            // seconds, keeping the model until then, and returns.
            if (newinfo.campType == ECampType.CampNone)
            {
                this.mAnimKind = 3;
                this.FortressPlayAction(3);
                this.Invoke(OnFortressDead, 3);
                return;
            }
            else
            {
                // Gaining a camp from neutral queues the creation action for the next load.
                if (this.mCampType == ECampType.CampNone)
                    this.mAnimKind = 1;
            }

            // Level becomes unknown and load state resets, so FixedUpdate borrows nothing until
            // the new level rebuilds the AI.
            this.mStationLevel = -1;
            this.mLoadModel = 0;
            if (this.mEntityInfo.id < 100000)
            {
                if (mModelRole != null)
                {
                    mModelRole.DestorySelf();
                    mModelRole = null;
                }
            }
            else
            {
                if (mModelRole != null)
                {
                    mModelRole.mIsUsing = false;
                    mModelRole.gameObject.SetActive(false);
                    mModelRole = null;
                }
            }
            this.InvokeRepeating(RequireLevel, 0.5f, 3);
            PCompSingleTon<DATA_StationCopyInfo>.GetIns.ClearCopyRole(this.mEntityInfo.id);

        }
        else
        {
            // With the same camp, the main role inside this range triggers request 99 again
            // outside battle and copy, when no copy role for this id is alive.
            if (PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressID == mEntityInfo.id)
            {
                if (!Main.Ins.mIsInBattle && !Main.Ins.mIsInStationCopy
                    && !PCompSingleTon<DATA_StationCopyInfo>.GetIns.IsHaveCopyRoleAlive(mEntityInfo.id))
                {
                    JsonData data = new JsonData();
                    data["fortressId"] = this.mEntityInfo.id;
                    PCompSingleTon<GameClient>.GetIns.SendHttpReq(99, data, null);
                }
            }
        }
    }

    /// <summary>
    /// Camp-only update; unlike the overload taking full entity data, the neutral case does not
    /// return, so the model is released here and OnFortressDead still runs 3 seconds later.
    /// </summary>
    public void UpdateFortress(ECampType newtype)
    {
        this.mEntityInfo.campType = newtype;
        if (newtype != this.mCampType)
        {
            if (newtype == ECampType.CampNone)
            {
                this.mAnimKind = 3;
                this.FortressPlayAction(3);
                this.Invoke(OnFortressDead, 3);
            }
            else
            {
                if (this.mCampType == ECampType.CampNone)
                    this.mAnimKind = 1;
            }

            this.mStationLevel = -1;
            this.mLoadModel = 0;
            if (this.mEntityInfo.id < 100000)
            {
                if (mModelRole != null)
                {
                    mModelRole.DestorySelf();
                    mModelRole = null;
                }
            }
            else
            {
                if (mModelRole != null)
                {
                    mModelRole.mIsUsing = false;
                    mModelRole.gameObject.SetActive(false);
                    mModelRole = null;
                }
            }
            this.InvokeRepeating(RequireLevel, 0.5f, 3);
            PCompSingleTon<DATA_StationCopyInfo>.GetIns.ClearCopyRole(this.mEntityInfo.id);
            // mCampType still holds the previous camp here, so the entered record is cleared when
            // a fortress that was neutral gains a camp while the main role stands in its range.
            if (PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressID == mEntityInfo.id && mCampType == ECampType.CampNone)
            {
                PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressID = 0;
                PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressRole = null;
            }
            
        }
    }

    /// <summary>
    /// Rebuilds for a new level: the model is released, polling stops, and mAnimKind 4 queues the
    /// upgrade action.
    /// </summary>
    public void UpdateFortress(int level)
    {
        if (this.mEntityInfo.id < 100000)
        {
            if (mModelRole != null)
            {
                mModelRole.DestorySelf();
                mModelRole = null;
            }
        }
        else
        {
            if (mModelRole != null)
            {
                mModelRole.mIsUsing = false;
                mModelRole.gameObject.SetActive(false);
                mModelRole = null;
            }
        }

        this.mStationLevel = level;
        this.CancelInvoke(RequireLevel);
        this.mStationTbData = Table.FortressManager.Instance.GetItem(1, level);

        //播放升级动画
        this.mAnimKind = 4;
        // LoadMiracle plays the queued action at its end; for borrowed-model ids it plays when
        // LoadFortressObj takes a model.
        if (mEntityInfo.id < 100000)
            StartCoroutine(LoadMiracle());
        else
            StartCoroutine(LoadFortress());
    }


    /// <summary>
    /// Releases the model in the same way as the other paths, then destroys this fortress's own
    /// object.
    /// </summary>
    public void DestoryFortress()
    {
        if (this.mEntityInfo.id < 100000)
        {
            if (mModelRole != null)
            {
                mModelRole.DestorySelf();
                mModelRole = null;
            }
        }
        else
        {
            if (mModelRole != null)
            {
                mModelRole.mIsUsing = false;
                mModelRole.gameObject.SetActive(false);
                mModelRole = null;
            }
        }

        Destroy(this.gameObject);
    }
}
