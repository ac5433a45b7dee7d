/*
 * Runs one monster in an AR battle, from setup and AI ticks to hits, attacks and teardown.
 * StartCallback reads the monster's Npc table row by table ID, creates a health bar and a
 * selection marker, picks an AI from the row's AI kind, then loads the model and its effects in
 * the LoadMobObj coroutine. Each FixedUpdate ticks the AI and updates the shared nearest-enemy
 * reference. Once mIsLoadObj reaches 2, it also places the bar, shows or hides the model by view
 * range, and runs melee or ranged attacks by AI state. Hits arrive through OnHitted; a death plays
 * effects, leaves the enemy list and calls RemoveModel three seconds later, and RemoveMonster
 * tears everything down.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MonsterRole : MonsterBase
{
	/// <summary>
	/// Must be assigned before StartCallback runs, because its tableID picks the Npc table row that
	/// every other setup step reads.
	/// </summary>
	public stClientMob mClientInfo;
    public Table.Npc mTbInfo;
    public Table.NpcModel mNpcTbInfo;

    public MonsterRole ()
	{
	}

    /// <summary>
    /// The order matters. mTbInfo has to exist before the AI is chosen, and the AI has to exist
    /// before LoadMobModel, because the coroutine calls mAI.SetDate before its first yield.
    /// </summary>
    protected override void StartCallback()
    {
        mBulletList = new List<GameObject>();
        mTbInfo = Table.NpcManager.Instance.GetItem(mClientInfo.tableID);
        mCurHp = mTbInfo.HP;
        mBloodBar = PResMgr.GetObj("uiwidget__ar_xuetiao");
        PCanvas3DMgr.GetIns.AddUIBlood(mBloodBar, 0.01f);
        mBloodImage = PGetChild(mBloodBar, "xuexiao01", true).GetComponent<Image>();
        mBloodBar.GSetActive(false);

        this.mSp2SelectUI = PResMgr.GetObj("uiwidget__tx_dituxuanzhe");
        PCanvas3DMgr.GetIns.AddUIBlood(this.mSp2SelectUI, 0.016f);
        mSp2SelectUI.transform.position = this.transform.position;
        mSp2SelectUI.transform.localEulerAngles = new Vector3(0, 90, 0);
        mSp2SelectUI.SetActive(false);

        this.mMobObj = null;
        this.mHitedPar = null;
        this.mDeathPar = null;
        this.mBornPar = null;
        this.mBodyPar = null;
        this.mRunPar = null;
        this.mFindPar = null; 
        // Four slots, one per foot bone. They are filled only for model kind 1 and stay null
        // otherwise, which the foot-effect methods check for.
        mRunFootPars = new GameObject[4];
        // AI kind 1 gets a passive AI, 2 an active AI and 3 a hornet AI. Any other value creates
        // no AI here.
        if (mTbInfo.AI == 1) {
            mAI = new AIMonsterPassive();
            this.mAI.SetMaster(this.gameObject);
            mAI.OnUnitStateChange = new OnUnitStateChangeDelegate(OnUnitStateChange);
            mAI.Init();
        } else if (mTbInfo.AI == 2) {
            mAI = new AIMonsterActive();
            this.mAI.SetMaster(this.gameObject);
            mAI.OnUnitStateChange = new OnUnitStateChangeDelegate(OnUnitStateChange);
            mAI.Init();
        } else if (mTbInfo.AI == 3) {
            mAI = new AIOneHornets();
            this.mAI.SetMaster(this.gameObject);
            mAI.OnUnitStateChange = new OnUnitStateChangeDelegate(OnUnitStateChange);
            mAI.Init();
            // Hands the hornet AI its group AI through mHornetAI, so mHornetAI has to be set
            // before start.
            this.mAI.SetHornetsAI(this.mHornetAI as AIHornets);
            mAI.RunSpeed = 5;
            // Unity's float Range includes both ends, so the speed lands between 5.1 and 6.5. For
            // example, a roll of 0.7 gives 5.7, which spreads hornets of one group apart.
            mAI.RunSpeed = mAI.RunSpeed + UnityEngine.Random.Range(0.1f, 1.5f);
            mAI.ReturnTeam();
        }


        mNpcTbInfo = Table.NpcModelManager.Instance.GetItem(mTbInfo.NpcModelID);
        LoadMobModel();
    }

	/// <summary>
	/// Read only in StartCallback, and only for AI kind 3.
	/// </summary>
	public UnitAI mHornetAI;

    private ColliderTrigger mCLTigger;
	public List<GameObject> mBulletList;
    private float mReShootTime;
    public Vector3 mTargetPosGame;
    /// <summary>
    /// 1 while loading, 2 once the model and effects exist, and back to 0 after RemoveModel. The
    /// model-dependent parts of FixedUpdate run only at 2.
    /// </summary>
    public int mIsLoadObj;

    private Image mBloodImage;
    private GameObject mMobObj;

    public GameObject mSp2SelectUI;
	private GameObject mHitedPar;
    private GameObject mHitedParRed;
    private GameObject mDeathPar;
    private GameObject mColliderObj;
    private GameObject mBornPar;
    private PParticleCom mBodyPar;
    private GameObject mAttackPar;
    private GameObject mRunPar;
    private GameObject[] mRunFootPars;
    private GameObject mIdlePar;
    private PParticleCom mFindPar;
    private Animator mAnimator;

    private int mCurHp;
    /// <summary>
    /// Time of the last facing update, used to limit those updates to one every 0.5 seconds.
    /// </summary>
    private float mFrontSyncTime;
    /// <summary>
    /// Copied from the NpcModel ID. Kind 1 has melee, foot and idle effects, kind 2 has ranged
    /// shots and an attack effect, and kind 3 gets no body loop or find marker.
    /// </summary>
    private int mModelKind;

    private int mHurtValue;
    private int mCriticalValue;
    /// <summary>
    /// Minimum number of seconds between ranged attack starts for model kind 2.
    /// </summary>
    private float mShootRate = 2;
    /// <summary>
    /// When false, FixedUpdate skips only the AI tick; positioning, visibility and attacks still
    /// run.
    /// </summary>
    private bool mIsUpAI = true;

    void FixedUpdate()
    {
        // Once the battle has ended, or this monster is dead, nothing below runs, including the
        // AI.
        if (PCompSingleTon<ARCopyCtrl>.GetIns.mIsBattleEnd) {
            return;
        }
        if (this.mIsDeath)
        {
            return;
        }
        // While the Sp02 skill is being aimed, the selection marker follows the monster 0.6 units
        // above it.
        if (PCompSingleTon<DATA_ARCopyinfo>.GetIns.mIsPreUseSp02) {
            this.mSp2SelectUI.transform.position = this.transform.position + Vector3.up * 0.6f;
        }

        if (mIsUpAI) {
            this.mAI.UpdateAI();
        }

		//计算与计算距离
        this.mPosOffset = this.transform.position - PCompSingleTon<MainRole>.GetIns.transform.position;
		//最近位置计算
        if (PCompSingleTon<DATA_ARCopyinfo>.GetIns.mMinDisEnemy == null)
        {
            // The nearest enemy is shared by all monsters. Each one compares itself to the current
            // holder's last stored offset. For example, a holder at 8 m is replaced by a monster
            // at 5 m. OnHitted clears the reference when its holder dies.
            PCompSingleTon<DATA_ARCopyinfo>.GetIns.mMinDisEnemy = this;
        }
        else
        {
            if (PCompSingleTon<DATA_ARCopyinfo>.GetIns.mMinDisEnemy.mPosOffset.magnitude > this.mPosOffset.magnitude)
            {
                PCompSingleTon<DATA_ARCopyinfo>.GetIns.mMinDisEnemy = this;
            }
        }


        // In real mode, an active AI (kind 2) with no target locks onto the main role. Outside
        // real mode, any existing target is dropped.
        if (mIsLoadObj == 2)
        {
            mBloodBar.transform.position = mColliderObj.transform.position + Vector3.up * 2.5f;
            if (Main.Ins.mIsReal) {
                if (mTbInfo.AI == 2 && mAI.mTarget == null) {
                    mAI.SetTarget(PCompSingleTon<MainRole>.GetIns.gameObject);
                }
            } else {
                if (mAI.mTarget != null) {
                    mAI.UnSetTarget();
                }
            }
        }
        if (mIsLoadObj == 2)
        {
			//AI状态
            if (this.mAI.State == 6)
            {
               // This is called on every tick in state 6; AttackTarget's own timers limit how
               // often anything happens.
               this.AttackTarget();
            }
            else
            {
                if (this.mAttackPar != null)
                    this.mAttackPar.GSetActive(false);
            }

			//AI状态
			if (this.mAI.State == 4)
            {
                // State 4 shows and plays the find marker, and any other state hides it. The null
                // check covers model kind 3, which has no marker.
                if (mFindPar != null) {
                    mFindPar.GSetActive(true);
                    mFindPar.PlayParticle();
                }
            }
            else
            {
                if (mFindPar != null)
                    mFindPar.GSetActive(false);
            }

            // Within view range, the model is shown only in real mode. Beyond it, the model is
            // always hidden, and mIsVisible follows the distance test alone.
            if (this.mPosOffset.magnitude < PCompSingleTon<DATA_PlayerInfo>.GetIns.mViewRange)
            {
                this.mIsVisible = true;
                if (Main.Ins.mIsReal) {
                    mMobObj.GSetActive(true);
                } else {
                    mMobObj.GSetActive(false);
                }
            }
            else
            {
                this.mIsVisible = false;
                mMobObj.GSetActive(false);
            }
            if (mMobObj != null)
                mMobObj.transform.position = this.transform.position;
        }
        // Every 0.5 seconds the bar turns to face the camera, and the model copies the root's
        // forward direction with y zeroed so it stays upright.
        if (Time.time - mFrontSyncTime >= 0.5f) {    
            if (mIsLoadObj == 2)
            { 
				mBloodBar.transform.forward = PCompSingleTon<CameraCtrl>.GetIns.mCamera3D.transform.forward;
				mMobObj.transform.forward = new Vector3(this.transform.forward.x, 0, this.transform.forward.z);
            }
            mFrontSyncTime = Time.time;
        }
    }

    private void LoadMobModel()
    {
		mIsLoadObj = 1;
        StartCoroutine(this.LoadMobObj());
    }

    /// <summary>
    /// StartCoroutine runs this body at once up to the yield, so the model and effects exist by the
    /// time StartCallback returns. The loaded state is set only after the end of that frame.
    /// </summary>
    private IEnumerator LoadMobObj()
    {
        mMobObj = PResMgr.GetObj(mNpcTbInfo.ModelID);
        mMobObj.transform.SetParent(this.transform, false);
        // Named from the AI kind and the root object's name, for example "2_" followed by the
        // root's name.
        mMobObj.name = mTbInfo.AI.ToString() + "_" + this.gameObject.name;
        this.mModelKind = mNpcTbInfo.ID;
        this.mAI.SetDate(mNpcTbInfo.MinAttackDistance, mNpcTbInfo.MaxAttackDistance, mNpcTbInfo.ChaseDistance, mNpcTbInfo.AttackRunTime, mNpcTbInfo.FindTargetTime, mNpcTbInfo.IdleRunTime, mNpcTbInfo.IdleTime, mNpcTbInfo.ChangeAttackCount, mNpcTbInfo.ChangeHitCount, mNpcTbInfo.RunSpeed, mNpcTbInfo.ChaseSpeed, mNpcTbInfo.AttackRunTime, mNpcTbInfo.LeaveHomeDistance);
        // The first BoxCollider in the model hosts the damage hooks and the hit effects, so the
        // model needs one.
        mColliderObj = mMobObj.GetComponentInChildren<BoxCollider>().gameObject;
        this.mBattleRoleBase = mColliderObj.AddComponent<BattleRoleBase>();
        // Both the BattleRoleBase damage callback and the trigger attack callback lead to
        // OnHitted.
        this.mBattleRoleBase.OnGetHurt = new PAction<int, int>(this.OnHitted);
        this.mBattleRoleBase.mBattleRoleType = EBattleRoleType.ARMonster;

        this.mCLTigger = this.mColliderObj.AddComponent<ColliderTrigger>();
        this.mCLTigger.AddName("PLAYERBULLET");
        this.mCLTigger.OnTriggerAttack = new PAction<int, int>(this.OnHitted);
        // Hornets also listen for contact with "PLAYER", which OnClTriggerEnter turns into a
        // self-destructing hit.
        if (mTbInfo.AI == 3) {
            this.mCLTigger.OnTargetEnterCallBack = new PAction<string>(OnClTriggerEnter);
            this.mCLTigger.AddName("PLAYER");
        }
        this.mAnimator = this.mMobObj.GetComponent<Animator>();

        #region 加载

        // Picks the death effect by model kind. Kinds 2 and 3 use the same asset.
        if (mModelKind == 1) {
            mDeathPar = PResMgr.GetObj("particle__c002_death01");
            mDeathPar.transform.SetParent(this.transform);
            mDeathPar.transform.localPosition = Vector3.zero;
            mDeathPar.GSetActive(false);
        }
        if (mModelKind == 2) {
            mDeathPar = PResMgr.GetObj("particle__c003_death01");
            mDeathPar.transform.SetParent(this.transform);
            mDeathPar.transform.localPosition = Vector3.zero;
            mDeathPar.GSetActive(false);
        }
        if (mModelKind == 3) {
            mDeathPar = PResMgr.GetObj("particle__c003_death01");
            mDeathPar.transform.SetParent(this.transform);
            mDeathPar.transform.localPosition = Vector3.zero;
            mDeathPar.GSetActive(false);
        }

        // Two hit effects are prepared here. OnHitted picks one according to the battle hurt rate.
        mHitedPar = PResMgr.GetObj("particle__hit_01");
        mHitedPar.transform.SetParent(this.mColliderObj.transform);
        mHitedPar.transform.localPosition = Vector3.zero;
        mHitedPar.GSetActive(false);
        mHitedParRed = PResMgr.GetObj("particle__hit_02");
        mHitedParRed.transform.SetParent(this.mColliderObj.transform);
        mHitedParRed.transform.localPosition = Vector3.zero;
        mHitedParRed.GSetActive(false);

        // The body loop and the find marker are created only for kinds other than 3. The marker
        // sits 6 units along local x from the collider.
        if (mModelKind != 3) {
            mBodyPar = PResMgr.GetParticleObj("particle__c002_c003_loop");
            this.mBodyPar.transform.SetParent(this.mColliderObj.transform);
            this.mBodyPar.transform.localPosition = Vector3.zero;
            this.mBodyPar.PlayParticle();

            this.mFindPar = PResMgr.GetParticleObj("particle__tx_tanhao");
            this.mFindPar.transform.SetParent(this.mColliderObj.transform);
            this.mFindPar.transform.localPosition = new Vector3(-6, 0, 0);
            this.mFindPar.GSetActive(false);
        }

        // Attached to Bone007. AttackTarget shows it when a shot starts, and FarShoot hides it
        // when the bullet leaves.
        if (mModelKind == 2) {
            this.mAttackPar = PResMgr.GetObj("particle__c003_att01_bone007");
            this.mAttackPar.transform.SetParent(PGetChild(this.mMobObj, "Bone007", true).transform);
            this.mAttackPar.transform.localPosition = Vector3.zero;
            this.mAttackPar.GSetActive(false);
        }
        if (mModelKind == 1) {
            // i from 0 to 3 picks the bones "IK Chain001" to "IK Chain004".
            for (int i = 0; i < 4; i++) {
                this.mRunFootPars[i] = PResMgr.GetObj("particle__c002_run");
                this.mRunFootPars[i].transform.SetParent(PGetChild(this.mMobObj, string.Format("IK Chain00{0}", i + 1), true).transform);
                this.mRunFootPars[i].transform.localPosition = Vector3.zero;
                this.mRunFootPars[i].GSetActive(false);
            }
        }
        if (mModelKind == 1) {
            mIdlePar = PResMgr.GetObj("particle__c002_saomiao_bone017");
            mIdlePar.transform.SetParent(PGetChild(this.mMobObj, "Bone017", true).transform, false);
            mIdlePar.transform.localPosition = Vector3.zero;
            mIdlePar.GSetActive(false);
        }
        if (mModelKind == 2) {
            mIdlePar = PResMgr.GetObj("particle__c004_saomiao_bone028");
            mIdlePar.transform.SetParent(PGetChild(this.mMobObj, "Bone028", true).transform, false);
            mIdlePar.transform.localPosition = Vector3.zero;
            mIdlePar.GSetActive(false);
        }

        #endregion
        // Only after the frame ends is the monster marked as loaded, added to the loaded list and
        // given its animator for the AI.
        yield return new WaitForEndOfFrame();
        this.mIsLoadObj = 2;
        PCompSingleTon<DATA_ARCopyinfo>.GetIns.mEnemyLoadedlist.Add(this);
        this.mAI.mAnimator = this.mAnimator;
    }

    public void SetPostion(Vector3 pos)
    {
        this.transform.position = pos;
    }

    public override void OnHitted(int val, int critical)
    {
        if (mIsDeath) {
            return;
        }

        #region 怪物受击表现

        // A passive AI (kind 1) with no target turns on the main role the first time it is hit.
        if (mTbInfo.AI == 1 && mAI.mTarget == null) {
            this.mAI.SetTarget(PCompSingleTon<MainRole>.GetIns.gameObject);
        }

        if (PUISingleTon<UI_MainAR>.IsBuild && PUISingleTon<UI_MainAR>.GetIns.IsShow) {
            PUISingleTon<UI_MainAR>.GetIns.OnHitTarget();
        }

        mAI.mHitCount++;
        // A battle hurt rate above 1 plays the first hit effect; any other rate plays the red one.
        if (PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleHurtRate > 1) {
            mHitedPar.GSetActive(true);
            mHitedPar.PlayParticle();
        } else {
            mHitedParRed.GSetActive(true);
            mHitedParRed.PlayParticle();
        }

        //击打音效
        int i = UnityEngine.Random.Range(0, 3);
        // The integer Range excludes its upper bound, so i is 0, 1 or 2, one per hit sound.
        if (i == 0) {
            PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_hit01");
        } else if (i == 1) {
            PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_hit02");
        } else if (i == 2) {
            PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_hit03");
        }

        //伤害结算
        val = mTbInfo.DefenseValue - val;
        // Defense is subtracted first, then a nonzero critical scales the result as a percentage.
        // For example, with defense 10 and a hit of 30 the result is -20. A critical of 150 makes
        // it -20*150/100 = -30, so 100 HP drops to 70 and the bar fill becomes 0.7.
        if (critical > 0) {
            val = val * critical / 100;
        }
        // A hit that does not beat defense, such as 5 against defense 10, still costs exactly 1
        // HP.
        if (val >= 0) {
            val = -1;
        }
        this.mCurHp += val;

        mBloodBar.GSetActive(true);
        this.mBloodImage.fillAmount = this.mCurHp / (float)mTbInfo.HP;

        CancelInvoke("HideBlood");
        // Each hit restarts a one-second timer, so the bar stays visible until one second after
        // the last hit.
        Invoke("HideBlood", 1);

        //死亡
        if (this.mCurHp <= 0)
        {
            // Setting mIsDeath stops FixedUpdate and ignores later hits. The monster leaves the
            // enemy list at once but stays in the loaded list until RemoveModel runs three seconds
            // later.
            this.mCurHp = 0;
            mIsDeath = true;
            PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleKillCount ++;
            CancelInvoke("HideBlood");
            HideBlood();
            if (PCompSingleTon<DATA_ARCopyinfo>.GetIns.mMinDisEnemy == this) {
                PCompSingleTon<DATA_ARCopyinfo>.GetIns.mMinDisEnemy = null;
            }
        
            // Only kinds 1 and 2 play the death animation and a death sound.
            if (mModelKind == 1) {
                mAnimator.Play("death01");
                PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_c002_death01");
            }
            if (mModelKind == 2) {
                mAnimator.Play("death01");
                PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_c003_death01");
            }

            mDeathPar.transform.position = mColliderObj.transform.position;
            mDeathPar.GSetActive(true);
            mDeathPar.PlayParticle();
        
            this.Invoke("RemoveModel", 3);
            //从敌人移除
            PCompSingleTon<DATA_ARCopyinfo>.GetIns.mEnemyRoleClientList.Remove( this);
        }


        #endregion
    }

    private void HideBlood()
    {
        if (mBloodBar != null)
            mBloodBar.GSetActive(false);
    }

    /// <summary>
    /// Destroys the model and every effect object, nulling each one so a second call does nothing.
    /// It also resets the load state, detaches the AI from the animator and the target, and cancels
    /// any pending shot. The health bar and the selection marker survive; RemoveMonster destroys
    /// them.
    /// </summary>
    private void RemoveModel()
    {
        
 
        if (this.mMobObj != null)
        {   
            Destroy(this.mMobObj);
            this.mMobObj = null;
        }
     
        if (this.mHitedPar != null)
        {
            Destroy(this.mHitedPar);
            this.mHitedPar = null;
        }
        if (this.mHitedParRed != null) {
            Destroy(this.mHitedParRed);
            this.mHitedParRed = null;
        }

        if (this.mDeathPar != null)
        {
            Destroy(this.mDeathPar);
            this.mDeathPar = null;
        }
        if (this.mBornPar != null) {
            Destroy(this.mBornPar);
            this.mBornPar = null;
        }
        if (this.mBodyPar != null) {
            Destroy(this.mBodyPar);
            this.mBodyPar = null;
        }
        if (this.mAttackPar != null) {
            Destroy(this.mAttackPar);
            this.mAttackPar = null;
        }
        if (this.mFindPar != null) {
            Destroy(this.mFindPar);
            this.mFindPar = null;
        }
        // All four foot slots are checked, since only kind 1 fills them.
        for (int i = 0; i < 4; i++) {
            if (this.mRunFootPars[i] != null) {
                Destroy(this.mRunFootPars[i]);
                this.mRunFootPars[i] = null;
            }
        }
        if (this.mIdlePar != null) {
            Destroy(this.mIdlePar);
            this.mIdlePar = null;
        }
        mIsLoadObj = 0;
        PCompSingleTon<DATA_ARCopyinfo>.GetIns.mEnemyLoadedlist.Remove(this);
        this.mAI.mAnimator = null;
        this.mAI.UnSetTarget();

        CancelInvoke("FarShoot");
        ClearBullet();
    }

    //彻底移除
    public override void RemoveMonster()
    {
        // Tears everything down: model and effects first, then the bar, the marker and the root
        // object.
        RemoveModel();
        Destroy(mBloodBar);
        Destroy(mSp2SelectUI);
        Destroy(this.gameObject);
    }

    //记录怪物选中的UI
    public override void ShowSp2SelectUI()
    {
        // The marker is shown only while the Sp02 skill is being aimed.
        if (PCompSingleTon<DATA_ARCopyinfo>.GetIns.mIsPreUseSp02)
        {
            this.mSp2SelectUI.SetActive(true);
        }
    }

    public override void HideSp2SelectUI()
    {
        // The marker is hidden only once aiming has ended, so hide calls made during aiming leave
        // it shown.
        if (!PCompSingleTon<DATA_ARCopyinfo>.GetIns.mIsPreUseSp02)
        {
            this.mSp2SelectUI.SetActive(false);
        }
    }

    private void AttackTarget()
    {
        // Kind 2 starts at most one ranged attack every mShootRate seconds, sharing mReShootTime
        // with the melee timer.
        if (mModelKind == 2 && Time.time - mReShootTime > mShootRate) {
            PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_c003_att01");
            // The projectile is fired 2 seconds after the attack effect starts.
            this.Invoke("FarShoot", 2);
            mAttackPar.GSetActive(true);
            mAttackPar.PlayParticle();
            mReShootTime = Time.time;
        }

        // Kind 1 deals melee damage directly to the main role at most once per second, with no
        // projectile.
        if (mModelKind == 1 && Time.time - mReShootTime > 1) {
            if (PCompSingleTon<MainRole>.IsBuild) {
                if (CheckCritical()) {
                    mCriticalValue = mTbInfo.CriticalDamage;
                } else {
                    mCriticalValue = 0;
                }
                // The integer Range gives a roll from Accuracy to 100 percent. For example,
                // AttackValue 40 with a roll of 80 deals 40*80/100 = 32.
                this.mHurtValue = this.mTbInfo.AttackValue * UnityEngine.Random.Range(mTbInfo.Accuracy, 101) / 100;
                PCompSingleTon<MainRole>.GetIns.GetHurt(this.mHurtValue, mCriticalValue);
            }
            PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_c002_att01");
            mReShootTime = Time.time;
        }
    }

    private void FarShoot()
    {
        // Runs only in real mode. Outside it, no bullet is fired, but the attack effect stays on
        // and the attack count is not raised.
        if (!Main.Ins.mIsReal) {
            return;
        }

        GameObject bullet = null;
        // Bullets are pooled. The first inactive one is reused, and a new one is created only when
        // all are in flight.
        for (int i = 0; i < mBulletList.Count; i++)
        {
            if (!mBulletList[i].activeSelf)
            {
                bullet = mBulletList[i];
                break;
            }
        }
        if (bullet == null)
        {
            bullet = PResMgr.GetObj("particle__c003_att01_zd");
            bullet.transform.position = this.mColliderObj.transform.position;
            this.mBulletList.Add(bullet);
            MonsterBullet mb = PAddComponentOnce<MonsterBullet>(bullet);
            if (Main.Ins.mIsReal) {
                mb.mShootTarget = PCompSingleTon<CameraCtrl>.GetIns.mCamera3DRoot.transform.position;
            } else {
                mb.mShootTarget = PCompSingleTon<MainRole>.GetIns.transform.position;
            }
            // Flight time is distance divided by 80, for example 40 m gives 0.5 s. The offset
            // comes from the last FixedUpdate.
            mb.mShootTime = (mPosOffset).magnitude / 80;
            mb.mColliderName = "PLAYER";

            //角色计算伤害
            if (CheckCritical()) {
                mCriticalValue = mTbInfo.CriticalDamage;
            } else {
                mCriticalValue = 0;
            }
            // Damage and critical are rolled when the bullet leaves and stored on it for when it
            // hits the player.
            this.mHurtValue = this.mTbInfo.AttackValue * UnityEngine.Random.Range(mTbInfo.Accuracy, 101) / 100;
            mb.mHurtValue = mHurtValue;
            mb.mCritical = mCriticalValue;
        }
        else
        {
            
            bullet.GSetActive(true);
            bullet.transform.position = this.mColliderObj.transform.position;
            MonsterBullet mb = PAddComponentOnce<MonsterBullet>(bullet);
            if (Main.Ins.mIsReal) {
                mb.mShootTarget = PCompSingleTon<CameraCtrl>.GetIns.mCamera3DRoot.transform.position;
            } else {
                mb.mShootTarget = PCompSingleTon<MainRole>.GetIns.transform.position;
            }
            mb.mShootTime = (mPosOffset).magnitude / 80;
            mb.mColliderName = "PLAYER";
            //角色计算伤害
            if (CheckCritical()) {
                mCriticalValue = mTbInfo.CriticalDamage;
            } else {
                mCriticalValue = 0;
            }
            this.mHurtValue = this.mTbInfo.AttackValue * UnityEngine.Random.Range(mTbInfo.Accuracy, 101) / 100;
            mb.mHurtValue = mHurtValue;
            mb.mCritical = mCriticalValue;
        }
        // After either branch, the bullet plays, the attack effect hides and the AI's attack count
        // goes up.
        bullet.PlayParticle();
        mAttackPar.GSetActive(false);
        mAI.mAttackCount ++;
    }

    //清空子弹
    private void ClearBullet()
    {
        // Destroys every pooled bullet, whether in flight or idle, and empties the pool.
        for (int i = 0; i < this.mBulletList.Count; i++)
        {
            Destroy(this.mBulletList[i]);
        }
        this.mBulletList.Clear();
    }

    public void OnBeginRun()
    {
    }

    public void OnUnitStateChange(int stateName, int value)
    {
        // State 3 plays or stops the foot effects in two pairs, 0 and 2 first, then 1 and 3 after
        // 0.2 seconds.
        if (stateName == 3) {
            if (value == 0) {
                //走前一路的脚步
                PlayerFootPar0And2();
                this.Invoke("PlayerFootPar1And3", 0.2f);
            } else if (value == 1) {
                //停前一路的脚步
                StopFootPar0And2();
                this.Invoke("StopFootPar1And3", 0.2f);
            }
        } else if (stateName == 1) {
            if (value == 0) {
                //开始行走
                if (mIdlePar != null && !mIdlePar.activeSelf) {
                    // In state 1, value 0 shows the idle effect and value 1 hides it. The
                    // activeSelf checks keep a repeated call from restarting it.
                    mIdlePar.GSetActive(true);
                    mIdlePar.PlayParticle();
                }
            } else if (value == 1) {
                //开始idle
                if (mIdlePar != null && mIdlePar.activeSelf) {
                    mIdlePar.GSetActive(false);
                }
            }
        }
    }

    void PlayerFootPar0And2()
    {
        // The activeSelf check keeps a repeated call from restarting an effect that is already
        // playing.
        if (mRunFootPars[0] != null && !mRunFootPars[0].activeSelf) {
            mRunFootPars[0].GSetActive(true);
            mRunFootPars[0].PlayParticle();
        }
        if (mRunFootPars[2] != null && !mRunFootPars[2].activeSelf) {
            mRunFootPars[2].GSetActive(true);
            mRunFootPars[2].PlayParticle();
        }
    }

    void PlayerFootPar1And3()
    {
        if (mRunFootPars[1] != null && !mRunFootPars[1].activeSelf) {
            mRunFootPars[1].GSetActive(true);
            mRunFootPars[1].PlayParticle();
        }
        if (mRunFootPars[3] != null && !mRunFootPars[3].activeSelf) {
            mRunFootPars[3].GSetActive(true);
            mRunFootPars[3].PlayParticle();
        }
    }

    void StopFootPar0And2()
    {
        if (mRunFootPars[0] != null && mRunFootPars[0].activeSelf) {
            mRunFootPars[0].GSetActive(false);
        }
        if (mRunFootPars[2] != null && mRunFootPars[2].activeSelf) {
            mRunFootPars[2].GSetActive(false);
        }
    }

    void StopFootPar1And3()
    {
        if (mRunFootPars[1] != null && mRunFootPars[1].activeSelf) {
            mRunFootPars[1].GSetActive(false);
        }
        if (mRunFootPars[3] != null && mRunFootPars[3].activeSelf) {
            mRunFootPars[3].GSetActive(false);
        }
    }

    private bool CheckCritical()
    {
        // The roll runs from 0 to 100 inclusive, 101 values. With a CriticalRate of 20, the rolls
        // 0 to 20 succeed, 21 chances in 101. A rate of 0 still succeeds on a roll of 0.
        int value = UnityEngine.Random.Range(0, 101);
        if (value <= mTbInfo.CriticalRate) {
            return true;
        }
        return false;
    }

	//碰撞进入
	public void OnClTriggerEnter(string name)
    {
        // After the battle ends, contact with the player does nothing.
        if (PCompSingleTon<ARCopyCtrl>.GetIns.mIsBattleEnd) {
            return;
        }

        if (name == "PLAYER") {
            if (CheckCritical()) {
                mCriticalValue = mTbInfo.CriticalDamage;
            } else {
                mCriticalValue = 0;
            }
            this.mHurtValue = this.mTbInfo.AttackValue * UnityEngine.Random.Range(mTbInfo.Accuracy, 101) / 100;
            
            if (PCompSingleTon<MainRole>.IsBuild) {
                PCompSingleTon<MainRole>.GetIns.GetHurt(this.mHurtValue, mCriticalValue);
            }
            // After damaging the player, the hornet destroys itself. The hit value HP+Defense
            // gives Defense-(HP+Defense) = -HP, so its HP reaches exactly 0.
            OnHitted(mTbInfo.HP + mTbInfo.DefenseValue, 0);
        }
    }
}
