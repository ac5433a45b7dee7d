/*
 * A monster that spawns on the map near the player, fights, and despawns. StartCallback rolls its
 * level, table rows and lifetime, then LoadMobObj builds its model, blood bar and off-screen arrow
 * over a frame and sets mIsLoadObj to 2. Once BornDone clears mIsDeath, FixedUpdate drives
 * everything: it picks a target (the main role, or a fortress or point in the current area),
 * updates the AI, plays animations and places the arrow. Hits arrive through BattleRoleBase
 * callbacks into OnHitted or OnHittedByObj. Death comes from zero HP, leaving range or the
 * lifetime timer, and each of these ends in OnDeath and then RemoveMonster.
 */
using UnityEngine;
using System.Collections;
using Table;
using LitJson;

public class MonsterMapRole : MonsterBase
{
    /// <summary>
    /// 地图上的怪物的存活时间
    /// </summary>
    public float mLiveTime;
    /// <summary>
    /// Rolled within about ten levels of the player's level, then used to pick the NpcMap row and
    /// appended to the model object's name.
    /// </summary>
    public int mLevel;
    /// <summary>
    /// Supplies the combat and reward numbers (HP, defense, attack, crit, gold, exp, chest odds)
    /// for the rolled level.
    /// </summary>
    public NpcMap mTbData;
    /// <summary>
    /// Supplies the model id, the AI distances and speeds, and SeekRange, which FixedUpdate uses to
    /// detect the main role.
    /// </summary>
    public NpcModel mNpcTbInfo;
    /// <summary>
    /// 血量
    /// </summary>
    int mCurHp = 0;
    /// <summary>
    /// 加载obj状态
    /// 0 是准备；1是启动 2是有数据
    /// </summary>
    public int mIsLoadObj = 0;
    /// <summary>
    /// 本体
    /// </summary>
    GameObject mMobObj;
    /// <summary>
    /// 小怪箭头
    /// </summary>
    GameObject mMobUITip;
    /// <summary>
    /// 怪物被选中的特效
    /// </summary>
    GameObject mMobChosePar;
    /// <summary>
    /// 怪物动画
    /// </summary>
    Animator mAnimator;
    /// <summary>
    /// 血条
    /// </summary>
    RectTransform mBloodImage;
    /// <summary>
    /// 等级
    /// </summary>
    UnityEngine.UI.Text mBloodTxt;
    /// <summary>
    /// 默认特效
    /// </summary>
    GameObject mNormalPar;
    /// <summary>
    /// 怪物的碰撞块
    /// </summary>
    GameObject mColliderObj;
    /// <summary>
    /// Listens for clicks on the collider object and forwards them to OnChose.
    /// </summary>
    ColliderTrigger mCLTigger;
    /// <summary>
    /// Object坐标转换成屏幕中的坐标
    /// </summary>
    public Vector3 mScreenPos;
    /// <summary>
    /// 对应的包含了UIPos
    /// </summary>
    public Vector3 mScreenUIPos;
    /// <summary>
    /// 对于箭头的位置
    /// </summary>
    public Vector3 mScreenArrowPos;
    /// <summary>
    /// 临时箭头
    /// </summary>
    float mTempArrowRate;
    /// <summary>
    /// 伤害
    /// </summary>
    int mHurtValue;
    /// <summary>
    /// 暴击伤害
    /// </summary>
    int mCriticalValue;
    /// <summary>
    /// 攻击的间隔时间
    /// </summary>
    float mReShootTime = 0;
    /// <summary>
    /// 是否在等待强行死亡
    /// </summary>
    public bool mIsInvokingDeath;
    /// <summary>
    /// 当前区域的内容
    /// </summary>
    ConnectArea mInAreaRole;
    /// <summary>
    /// 目标据点
    /// </summary>
    FortressRole mTargetFortress;
    /// <summary>
    /// 临时目标
    /// </summary>
    GameObject mTempTarget;
    /// <summary>
    /// Time of the last billboard turn of the blood bar, so the turn runs at most every 0.5
    /// seconds.
    /// </summary>
    float mFrontSyncTime;
    /// <summary>
    /// 血条的左右的长度
    /// </summary>
    float mBloodBarWidth;
    /// <summary>
    /// 电击的粒子
    /// </summary>
    LightningLine mLightningLine;
    /// <summary>
    /// 是否是被玩家攻击过的
    /// </summary>
    bool mHitByPlayer;
    /// <summary>
    /// Created the first time PlaySoundMCJJS runs and reused afterwards, so repeated target changes
    /// replay one AudioSource instead of spawning new objects.
    /// </summary>
    GameObject mMCJJSoundGO;
    AudioSource mMCJJAudioSource;
    /// <summary>
    /// Runs setup in this order: lifetime timer, level and table rows, HP, AI, then the
    /// asynchronous model load.
    /// </summary>
    protected override void StartCallback()
    {
        // Starts out dead so FixedUpdate and both hit handlers ignore the monster while it loads
        // and plays its birth animation. BornDone clears this flag.
        mIsDeath = true;

        // The lifetime is rolled once and stays fixed. Each later SetInvokeDeath reuses it, so
        // every restart of the idle timer runs the full lifetime again.
        mLiveTime = Random.Range(PGlobalSetting.GetIns.mMapNpcLiveMinTime, PGlobalSetting.GetIns.mMapNpcLiveMaxTime + 1);
        SetInvokeDeath();
        int tMinLevel = Mathf.Max(1, PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level - 10);
        int tMaxLevel = Mathf.Min(99, PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level + 10);
        // The integer Random.Range excludes its maximum. For a player at level 5, the minimum is
        // max(1, -5) = 1 and the maximum is 15, so mLevel falls in 1..14.
        mLevel = Random.Range(tMinLevel, tMaxLevel);
        mTbData = Singleton<NpcMapManager>.Instance.GetRandomItem(mLevel);
        mNpcTbInfo = Singleton<NpcModelManager>.Instance.GetItem(mTbData.NpcModelID);
        mCurHp = mTbData.HP;
        // The AI reports its state changes back through OnUnitStateChange. SetDate still has to
        // run in LoadMobObj before its distances are usable.
        mAI = new AIMonsterPassive();
        mAI.SetMaster(gameObject);
        mAI.OnUnitStateChange = OnUnitStateChange;
        mAI.Init();
        LoadMobModel();
    }
    /// <summary>
    /// 加载模型
    /// </summary>
    void LoadMobModel()
    {
        // State 1 means loading has started. FixedUpdate does nothing until the coroutine sets the
        // state to 2.
        mIsLoadObj = 1;
        StartCoroutine(LoadMobObj());
    }
    /// <summary>
    /// Builds the UI and model pieces first. After one frame it registers the monster as a battle
    /// target and starts the birth animation.
    /// </summary>
    IEnumerator LoadMobObj()
    {
        //血条
        mBloodBar = PResMgr.GetObj("uiwidget__map_guai_xuetiao");
        PCanvas3DMgr.GetIns.AddUIBlood(mBloodBar, 0.1f);
        mBloodImage = PGetChild(mBloodBar, "xuexiao01").GetComponent<RectTransform>();
        // Stores the full bar width so that later hits can scale it by the ratio of current HP to
        // maximum HP.
        mBloodBarWidth = mBloodImage.sizeDelta.x;
        mBloodTxt = PGetChild(mBloodBar, "lv").GetComponent<UnityEngine.UI.Text>();
        mBloodTxt.text = "lv." + mTbData.Lev.ToString();
        // The bar stays hidden until the first hit shows it. HideBlood hides it again five seconds
        // after the last hit.
        mBloodBar.SetActive(false);
        //小怪箭头
        mMobUITip = PResMgr.GetObj("uiwidget__tx_jtzx");
        PCanvasMgr.GetIns.AddUI(mMobUITip);
        mMobUITip.transform.localScale = Vector3.one;
        // Sibling index 0 draws the arrow beneath the other UI on the same canvas.
        mMobUITip.transform.SetSiblingIndex(0);
        mMobUITip.SetActive(false);
        //本体
        mMobObj = PResMgr.GetObj(mNpcTbInfo.ModelID);
        // The model is parented under this object, so the Destroy(gameObject) in RemoveMonster
        // also removes it.
        mMobObj.transform.SetParent(transform, false);
        mMobObj.name += mLevel.ToString();

        mAI.SetDate(mNpcTbInfo.MinAttackDistance, mNpcTbInfo.MaxAttackDistance, mNpcTbInfo.ChaseDistance, mNpcTbInfo.AttackRunTime, mNpcTbInfo.FindTargetTime,
            mNpcTbInfo.IdleRunTime, mNpcTbInfo.IdleTime, mNpcTbInfo.ChangeAttackCount, mNpcTbInfo.ChangeHitCount,
            mNpcTbInfo.RunSpeed, mNpcTbInfo.ChaseSpeed, mNpcTbInfo.AttackRunTime, mNpcTbInfo.LeaveHomeDistance);
        //碰撞块
        mColliderObj = mMobObj.GetComponentInChildren<SphereCollider>().gameObject;
        mBattleRoleBase = mColliderObj.AddComponent<BattleRoleBase>();
        mBattleRoleBase.OnGetHurt = OnHitted;
        mBattleRoleBase.OnGetHurtByObj = OnHittedByObj;
        mBattleRoleBase.mBattleRoleType = EBattleRoleType.MAPMonster;
        //添加选中监听事件
        mCLTigger = mColliderObj.AddComponent<ColliderTrigger>();
        mCLTigger.OnClickChoseCallBack = OnChose;
        mAnimator = mMobObj.GetComponent<Animator>();
        //默认攻击特效
        mNormalPar = PResMgr.GetObj("particle__tx_guaiwusaomiao02");
        mNormalPar.transform.SetParent(transform, false);

        // Registration into mMapBattleRoleList and the switch to state 2 wait until the end of the
        // frame.
        yield return new WaitForEndOfFrame();
        PCompSingleTon<MapCopyCtrl>.GetIns.mMapBattleRoleList.Add(mBattleRoleBase);
        mIsLoadObj = 2;
        OnBorn();
    }
    /// <summary>
    /// Callback from the AI. It turns an idle monster with no target back into a timed despawn, and
    /// it keeps the idle effect and the target line in step with whether a target exists.
    /// </summary>
    public void OnUnitStateChange(int stateName,int value)
    {
        // When the monster is in state 1 with no target, this restarts the lifetime countdown.
        // SetInvokeDeath ignores the call if a countdown is already pending.
        if (mAI.State == 1 && mAI.mTarget == null)
        {
            SetInvokeDeath();
            if (mNormalPar != null)
            {
                mNormalPar.SetActive(true);
            }
        }
        //如果怪攻击的目标不为空
        if (mAI.mTarget!=null)
        {
            // The scan effect shows only while the monster has no target.
            PSetActive(mNormalPar, false);
        }
        else
        {
            // Losing the target also removes the lightning line drawn toward it.
            if (mLightningLine!=null)
            {
                mLightningLine.DestoryLine();
            }
        }
    }   
    /// <summary>
    /// 被击中回调
    /// </summary>
    /// <param name="val"></param>
    public override void OnHitted(int val, int critical)
    {
        // Handles a hit routed with no attacker object. This path retargets the monster to the
        // main role and marks it as hit by the player, which later makes OnHittedByObj grant
        // rewards on a kill.
        if (mIsDeath)
            return;
        // OnHittedByObj reads this flag to decide whether a kill pays gold and exp.
        mHitByPlayer = true;
        // The first aggro draws a target line and cancels the lifetime timer, so a monster that is
        // fighting does not despawn.
        if (mAI.mTarget == null)
        {
            mAI.SetTarget(PCompSingleTon<MainRole>.GetIns.gameObject);
            mLightningLine = PCompSingleTon<MapCopyCtrl>.GetIns.ShowTargetLine(transform,PCompSingleTon<MainRole>.GetIns.gameObject.transform);
            CancelInvokeDeath();
            PlaySoundMCJJS();
        }
        else if (mAI.mTarget != PCompSingleTon<MainRole>.GetIns.gameObject)//如果攻击目标和主角不是一个，主角攻击之后就转向主角。
        {
            mAI.SetTarget(PCompSingleTon<MainRole>.GetIns.gameObject);
            PlaySoundMCJJS();
        }
        // The AI receives the running hit count and reads it on its side.
        mAI.mHitCount++;

        // The integer range 0..2 selects exactly one of the three hit sounds.
        int a = Random.Range(0, 3);
        if (a == 0)
        {
            PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_hit01", false);
        }
        if (a == 1)
        {
            PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_hit02", false);
        }
        if (a == 2)
        {
            PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_hit03", false);
        }
        // The damage is the defense minus the hit value, so a stronger hit gives a negative
        // result. With defense 10 and a hit of 30, val becomes -20. A critical of 150 then gives
        // -20*150/100 = -30.
        val = mTbData.DefenseValue - val;
        if (critical > 0)
        {
            val = (val * critical) / 100;
            PCompSingleTon<StationCopyCtrl>.GetIns.ShowCriticalBuildHit(transform.position);
        }
        else
        {
            PCompSingleTon<StationCopyCtrl>.GetIns.ShowNormalBuildHit(transform.position);
        }
        // A hit that does not beat defense still deals 1 damage. With defense 10 and a hit of 5,
        // val is 5 and becomes -1.
        if (val >= 0)
        {
            val = -1;
        }
        // val is zero or negative at this point, so adding it lowers HP.
        mCurHp += val;
        mBloodBar.GSetActive(true);
        // The bar scales to the share of HP left. With HP 200, mCurHp 50 and a width of 100, the
        // bar is 25 wide.
        mBloodImage.sizeDelta = new Vector2((float)mCurHp / mTbData.HP * mBloodBarWidth, mBloodImage.sizeDelta.y);
        CancelInvoke("HideBlood");
        // Cancelling first restarts the five-second hide timer, so the bar stays up while hits
        // keep arriving.
        Invoke("HideBlood", 5);
        // On death, HP is clamped to 0 and the bar hidden at once. OnDeath then reads mCurHp <= 0
        // to pick the kill sound.
        if (mCurHp <= 0)
        {
            mCurHp = 0;
            mIsDeath = true;
            CancelInvoke("HideBlood");
            HideBlood();
            OnDeath();
            CreateChest();
            AddMoney(mTbData.Gold);
            AddExp(mTbData.Exp);
        }
    }
    /// <summary>
    /// Handles a hit from another battle role. Unlike OnHitted, it only targets the attacker when
    /// the monster has no target, shows no critical or normal hit effect, and grants gold and exp
    /// only if the main role has hit this monster before.
    /// </summary>
    public override void OnHittedByObj(int val, int critical, BattleRoleBase battlerole)
    {
        if (mIsDeath)
            return;
        // An existing target, including the main role, is kept. Only an idle monster turns toward
        // the attacker.
        if (mAI.mTarget == null)
        {
            mAI.SetTarget(battlerole.gameObject);
            PlaySoundMCJJS();
            mLightningLine = PCompSingleTon<MapCopyCtrl>.GetIns.ShowTargetLine(transform, battlerole.transform);
            CancelInvokeDeath();
        }
        mAI.mHitCount++;

        int a = Random.Range(0, 3);
        if (a == 0)
        {
            PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_hit01", false);
        }
        if (a == 1)
        {
            PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_hit02", false);
        }
        if (a == 2)
        {
            PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_hit03", false);
        }
        // This uses the same damage rule as OnHitted: defense minus the hit value, scaled by
        // critical percent, with at least 1 damage per hit.
        val = mTbData.DefenseValue - val;
        if (critical > 0)
        {
            val = (val * critical) / 100;
        }
        if (val >= 0)
        {
            val = -1;
        }
        mCurHp += val;
        mBloodBar.GSetActive(true);
        mBloodImage.sizeDelta = new Vector2((float)mCurHp / mTbData.HP * mBloodBarWidth, mBloodImage.sizeDelta.y);
        CancelInvoke("HideBlood");
        Invoke("HideBlood", 5);
        if (mCurHp <= 0)
        {
            mCurHp = 0;
            mIsDeath = true;
            CancelInvoke("HideBlood");
            HideBlood();
            OnDeath();
            CreateChest();
            // The chest still rolls on any kill, but the money and exp requests go out only if
            // OnHitted ran earlier.
            if (mHitByPlayer)
            {
                AddMoney(mTbData.Gold);
                AddExp(mTbData.Exp);
            }
        }
    }
    /// <summary>
    /// Run by Invoke, so it null-checks the bar because the timer can fire after RemoveMonster has
    /// destroyed it.
    /// </summary>
    void HideBlood()
    {
        if (mBloodBar!=null)
        {
            mBloodBar.GSetActive(false);
        }
    }
    /// <summary>
    /// Called each FixedUpdate while the AI is in state 6. The animation plays for any target, but
    /// damage and the attack sound apply only when the target is the main role.
    /// </summary>
    void AttackTarget()
    {
        // Attacks are throttled to one per AttackSpeed seconds. mReShootTime starts at 0, so the
        // first attack fires as soon as Time.time passes AttackSpeed.
        if (Time.time - mReShootTime>mTbData.AttackSpeed)
        {
            if (!mAnimator.GetCurrentAnimatorStateInfo(0).IsName("mc_att01"))
            {
                mAnimator.Play("mc_att01");
            }
            if (mAI.mTarget==PCompSingleTon<MainRole>.GetIns.gameObject)
            {
                PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_c002_att01", false);
                if (CheckCritical())
                {
                    mCriticalValue = mTbData.CriticalDamage;
                }
                else
                {
                    mCriticalValue = 0;
                }
                // Damage is AttackValue scaled by a roll from Accuracy to 100 percent. With
                // AttackValue 50 and Accuracy 80, the integer division gives 40..50.
                mHurtValue = mTbData.AttackValue*Random.Range(mTbData.Accuracy,101)/100;
                PCompSingleTon<MainRole>.GetIns.GetHurtInMap(mHurtValue, mCriticalValue);
            }       
            // The timer resets on every attack, including attacks on a target that takes no
            // damage.
            mReShootTime = Time.time;
        }
    }
    bool CheckCritical()
    {
        // The roll covers 0..100. With a CriticalRate of 20, values 0..20 count as critical, which
        // is 21 of the 101 outcomes.
        int tValue = Random.Range(0, 101);
        if (tValue <= mTbData.CriticalRate)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// The per-step driver. It returns early while the monster is dead or loading. Otherwise it
    /// handles mode hiding, targeting, view tracking, range death, the off-screen arrow, the AI and
    /// animation, and turning the bar to face the camera.
    /// </summary>
    void FixedUpdate()
    {
        if (mIsDeath)
        {
            return;
        }
        // mBloodBar, mColliderObj and mAnimator are used below and exist only after LoadMobObj
        // finishes.
        if (mIsLoadObj != 2)
        {
            return;
        }
        // The bar follows the collider, five units above it, because it lives on a separate canvas
        // and not under the monster.
        mBloodBar.transform.position = mColliderObj.transform.position + Vector3.up * 5;
        // In station-copy or real mode the monster is hidden and drops its target, but the AI
        // keeps updating and the lifetime timer is left as it is.
        if (Main.Ins.mIsInStationCopy||Main.Ins.mIsReal)
        {
            if (mAI.mTarget!=null)
            {
                mAI.UnSetTarget();
            }
            PSetActive(mMobObj, false);
            PSetActive(mNormalPar, false);
            PSetActive(mMobUITip, false);
            mAI.UpdateAI();
            if (mLightningLine!=null)
            {
                mLightningLine.DestoryLine();
            }
            return;
        }
        PSetActive(mMobObj, true);
        if (mAI.mTarget!=null)
        {
            PSetActive(mNormalPar, false);
        }
        else
        {
            PSetActive(mNormalPar, true);
        }
        //地图上的npc会搜寻主角或者附近的据点
        mPosOffset = transform.position - PCompSingleTon<MainRole>.GetIns.transform.position;
        // The first detection check uses SeekRange from the model table. The second, below, uses
        // the player's ViewRadius. The second runs only if the first left no target, and neither
        // runs in low-power mode.
        if (mPosOffset.magnitude <= mNpcTbInfo.SeekRange && mAI.mTarget==null&&!PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsLowPower)
        {
            mAI.SetTarget(PCompSingleTon<MainRole>.GetIns.gameObject);
            PlaySoundMCJJS();
            mLightningLine = PCompSingleTon<MapCopyCtrl>.GetIns.ShowTargetLine(transform, PCompSingleTon<MainRole>.GetIns.gameObject.transform);
            CancelInvokeDeath();
        }
        if (mPosOffset.magnitude<PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.ViewRadius&&mAI.mTarget==null&&!PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsLowPower)
        {
            //目标为主角
            mAI.SetTarget(PCompSingleTon<MainRole>.GetIns.gameObject);
            PlaySoundMCJJS();
            mLightningLine = PCompSingleTon<MapCopyCtrl>.GetIns.ShowTargetLine(transform, PCompSingleTon<MainRole>.GetIns.gameObject.transform);
            CancelInvokeDeath();
        }
        // MapCopyCtrl tracks one in-view monster at a time. The first monster inside ViewRadius
        // claims the slot and releases it when it moves out, and other monsters leave the slot
        // alone meanwhile.
        if (PCompSingleTon<MapCopyCtrl>.GetIns.mCurInViewRole != null)
        {
            if (PCompSingleTon<MapCopyCtrl>.GetIns.mCurInViewRole == this)
            {
                if (mPosOffset.magnitude >= PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.ViewRadius)
                {
                    PCompSingleTon<MapCopyCtrl>.GetIns.mIsMapNpcInView = false;
                    PCompSingleTon<MapCopyCtrl>.GetIns.mCurInViewRole = null;
                }
                else
                {
                    if (!PCompSingleTon<MapCopyCtrl>.GetIns.mIsMapNpcInView)
                    {
                        PCompSingleTon<MapCopyCtrl>.GetIns.mIsMapNpcInView = true;
                    }
                }
            }
        }
        else
        {
            // Claims the empty view slot when inside ViewRadius.
            if (mPosOffset.magnitude<PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.ViewRadius)
            {
                PCompSingleTon<MapCopyCtrl>.GetIns.mIsMapNpcInView = true;
                PCompSingleTon<MapCopyCtrl>.GetIns.mCurInViewRole = this;
            }
        }      
        // Without a target, the monster takes the first non-null area in mAreasList that contains
        // its position and aims at the nearest point of that area.
        if (mAI.mTarget==null)
        {
            for (int i = 0; i < PCompSingleTon<DATA_SceneData>.GetIns.mAreasList.Count; i++)
            {
                if (PCompSingleTon<DATA_SceneData>.GetIns.mAreasList[i] != null)
                {
                    if (PCompSingleTon<DATA_SceneData>.GetIns.mAreasList[i].IsInThisArea(transform.position))
                    {
                        mInAreaRole = PCompSingleTon<DATA_SceneData>.GetIns.mAreasList[i];
                        FindeAreaTarget();
                        break;
                    }
                }
            }
        }
        else if (mAI.mTarget == PCompSingleTon<MainRole>.GetIns.gameObject&&PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsLowPower)
        {
            // Low-power mode releases the main role as a target and clears the line.
            mAI.UnSetTarget();
            if (mLightningLine!=null)
            {
                mLightningLine.DestoryLine();
            }
        }
        // Distance is measured from the main role to the monster, using the offset computed
        // earlier in this step. Going past mMaxViewRadius kills the monster. OnDeath sets
        // mIsDeath, so later steps return at the top.
        if (CheckOutRange())
        {
            OnDeath();
            return;
        }
        // While the monster is off-screen, the arrow sits at the edge position that
        // CheckIsOutCamera computed, pointing outward along that vector.
        if (CheckIsOutCamera())
        {
            PSetActive(mMobUITip, true);
            mMobUITip.transform.localPosition = mScreenArrowPos;
            mMobUITip.transform.up = mScreenArrowPos;
        }
        else
        {
            // The arrow being active here means the monster has just come back on-screen, so the
            // show effect plays once before the arrow is hidden.
            if (mMobUITip.activeSelf)
            {
                PCompSingleTon<MapCopyCtrl>.GetIns.ShowShowPar(transform.position);
            }            
            PSetActive(mMobUITip, false);
        }
        mAI.UpdateAI();
        // AI state 6 attacks, and states 7 and 1 loop mc_anim. Each Play call is skipped while
        // that clip is already running, so it does not restart every step.
        if (mAI.State==6)
        {
            AttackTarget();
        }
        else if (mAI.State == 7)
        {
            if (!mAnimator.GetCurrentAnimatorStateInfo(0).IsName("mc_anim"))
            {
                mAnimator.Play("mc_anim");
            }
        }
        else if (mAI.State == 1)
        {
            if (!mAnimator.GetCurrentAnimatorStateInfo(0).IsName("mc_anim"))
            {
                mAnimator.Play("mc_anim");
            }
        }
        //每0.5秒钟让UI重新朝向镜头
        if (Time.time-mFrontSyncTime>=0.5)
        {
            // This re-checks that loading finished, although the early return above already
            // requires it.
            if (mIsLoadObj == 2)
            {
                mBloodBar.transform.forward = PCompSingleTon<CameraCtrl>.GetIns.mCamera3D.transform.forward;
            }         
            mFrontSyncTime = Time.time;
        }
    }
    #region BattleAction
    /// <summary>
    /// 出生入场
    /// </summary>
    void OnBorn()
    {
        // The birth effect is suppressed in station-copy and real modes, where the monster is
        // hidden anyway.
        if (!Main.Ins.mIsInStationCopy && !Main.Ins.mIsReal)
        {
            PCompSingleTon<MapCopyCtrl>.GetIns.ShowBornPar(transform.position);
        }
        mAnimator.Play("mc_born01");
        // After 0.7 seconds BornDone switches the animation and makes the monster active.
        Invoke("BornDone", 0.7f);
    }
    /// <summary>
    /// Clearing mIsDeath here is what lets FixedUpdate and the hit handlers start working.
    /// </summary>
    void BornDone()
    {
        mAnimator.Play("mc_anim");
        mIsDeath = false;
        mNormalPar.SetActive(true);
    }
    /// <summary>
    /// 找到区域的内容
    /// </summary>
    void FindeAreaTarget()
    {
        // Picks the nearest of the area's three points, keeping the earlier point on a tie. Any
        // finite distance beats MaxValue, so the first point is always the starting candidate.
        float mMinDis = float.MaxValue;
        int tMinId = 0;
        Vector3 mPos=Vector3.zero;
        if ((mInAreaRole.pos1 - transform.position).magnitude < mMinDis)
        {
            tMinId = mInAreaRole.mAreaInfo.FirId;
            mMinDis = (mInAreaRole.pos1 - transform.position).magnitude;
            mPos = mInAreaRole.pos1;
        }
        if ((mInAreaRole.pos2 - transform.position).magnitude < mMinDis)
        {
            tMinId = mInAreaRole.mAreaInfo.SecId;
            mMinDis = (mInAreaRole.pos2 - transform.position).magnitude;
            mPos = mInAreaRole.pos2;
        }
        if ((mInAreaRole.pos3 - transform.position).magnitude < mMinDis)
        {
            tMinId = mInAreaRole.mAreaInfo.ThirId;
            mMinDis = (mInAreaRole.pos3 - transform.position).magnitude;
            mPos = mInAreaRole.pos3;
        }
        // If a fortress exists for the nearest point's id, the monster targets it. Otherwise it
        // heads for a temporary GameObject placed at that point.
        if (PCompSingleTon<DATA_FortressInfo>.GetIns.IsHaveFortress(tMinId, out mTargetFortress))
        {
            mAI.SetTarget(mTargetFortress.gameObject);
            PlaySoundMCJJS();
            mLightningLine = PCompSingleTon<MapCopyCtrl>.GetIns.ShowTargetLine(transform, mTargetFortress.transform);
        }
        else
        {
            // This object is not a child of the monster. RemoveMonster destroys the one held in
            // mTempTarget.
            mTempTarget = new GameObject("TempTarget");
            mTempTarget.transform.position = mPos;
            mAI.SetTarget(mTempTarget);
            PlaySoundMCJJS();
            mLightningLine = PCompSingleTon<MapCopyCtrl>.GetIns.ShowTargetLine(transform, mTempTarget.transform);
        }
        CancelInvokeDeath();
    }

    /// <summary>
    /// 强行死亡
    /// </summary>
    public void SetInvokeDeath()
    {
        // The flag prevents stacked Invoke calls. Only one self-death timer can be pending at a
        // time, and CancelInvokeDeath clears the flag.
        if (mIsInvokingDeath)
        {
            return;
        }
        Invoke("SelfInvokeDeath", mLiveTime);
        mIsInvokingDeath = true;
    }
    /// <summary>
    /// 终止死亡
    /// </summary>
    public override void CancelInvokeDeath()
    {
        // Called whenever the monster gains a target, so a monster that is fighting does not
        // despawn. OnUnitStateChange re-arms the timer when the monster goes idle without a
        // target.
        CancelInvoke("SelfInvokeDeath");
        mIsInvokingDeath = false;
    }
    /// <summary>
    /// The timer's callback. mCurHp is still above 0 here, so OnDeath takes its despawn branch.
    /// </summary>
    void SelfInvokeDeath()
    {
        OnDeath();
    }
    /// <summary>
    /// 检测死亡
    /// 离开玩家距离
    /// </summary>
    bool CheckOutRange()
    {
        // mPosOffset must already be set by FixedUpdate in the same step.
        if (mPosOffset.magnitude > PCompSingleTon<CameraCtrl>.GetIns.mMaxViewRadius)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 判断是不是在视野里面
    /// </summary>
    bool CheckIsOutCamera()
    {
        // Also computes mScreenArrowPos as a side effect. FixedUpdate places the arrow there even
        // though the return value only says whether the monster is off-screen.
        mScreenPos = PCompSingleTon<CameraCtrl>.GetIns.mCamera3D.WorldToScreenPoint(transform.position);
        mScreenUIPos = PCommon.ConvertTo2DPos(new Vector2(mScreenPos.x, mScreenPos.y));
        // Stores the absolute slope of the monster's direction from the UI origin. It decides
        // whether the arrow hits a top or bottom edge or a side edge.
        mTempArrowRate = mScreenUIPos.y / mScreenUIPos.x;
        mTempArrowRate = mTempArrowRate > 0 ? mTempArrowRate : -mTempArrowRate;
        if (mTempArrowRate >= Global.ScreenRate)
        {
            // A steep direction meets the horizontal edge at y = H/2, so the distance along the
            // direction is 0.5*sqrt((H/r)^2 + H^2). The arrow is pulled 20 units inside that edge.
            // With H = 500 and r = 2, the distance is 0.5*sqrt(250^2 + 500^2) - 20 ≈ 259.5.
            mScreenArrowPos = (mScreenUIPos).normalized * (Mathf.Sqrt(PScreenSet.ScreenSize.y / mTempArrowRate * (PScreenSet.ScreenSize.y / mTempArrowRate) + (PScreenSet.ScreenSize.y) * (PScreenSet.ScreenSize.y)) * 0.5f - 20);
            //位置偏下
            if (mScreenArrowPos.y>0)
            {
                // The arrow is then moved 200 units toward the centre vertically, down when it is
                // near the top and up when it is near the bottom.
                mScreenArrowPos += Vector3.down * 200;
            }
            else
            {
                mScreenArrowPos += Vector3.up * 200;
            }
        }
        else
        {
            // A shallow direction meets a side edge at x = W/2, so the distance is
            // 0.5*sqrt((W*r)^2 + W^2) - 20.
            mScreenArrowPos = (mScreenUIPos).normalized * (Mathf.Sqrt((PScreenSet.ScreenSize.x * mTempArrowRate) * (PScreenSet.ScreenSize.x * mTempArrowRate) + (PScreenSet.ScreenSize.x) * (PScreenSet.ScreenSize.x)) * 0.5f - 20);
        }
        //在屏幕的外面
        if (mScreenPos.x<0||mScreenPos.y<0)
        {
            // Off-screen means outside the 0..Screen.width by 0..Screen.height pixel rectangle.
            return true;
        }
        if (mScreenPos.x > Screen.width || mScreenPos.y > Screen.height)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 超出死亡
    /// </summary>
    void OutRangeDeath()
    {
        // Sets the flag only, with no effects or removal, unlike OnDeath.
        mIsDeath = true;
    }
    /// <summary>
    /// 死亡
    /// </summary>
    void OnDeath()
    {
        // Reached from a kill, out of range or the lifetime timer. It frees the view slot, stops
        // being a battle target, plays effects, and then RemoveMonster runs after 0.7 seconds.
        mIsDeath = true;
        if (PCompSingleTon<MapCopyCtrl>.GetIns.mCurInViewRole==this)
        {
            PCompSingleTon<MapCopyCtrl>.GetIns.mIsMapNpcInView = false;
            PCompSingleTon<MapCopyCtrl>.GetIns.mCurInViewRole = null;
        }
        PCompSingleTon<MapCopyCtrl>.GetIns.mMapBattleRoleList.Remove(mBattleRoleBase);
        // A kill plays the death sound, with the death effect only outside station-copy and real
        // modes. A despawn skips the sound and always shows the effect.
        if (mCurHp <= 0)
        {
            PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_mc_die", false);
            if (!Main.Ins.mIsInStationCopy && !Main.Ins.mIsReal)
            {
                PCompSingleTon<MapCopyCtrl>.GetIns.ShowDiePar(transform.position);
            }
        }
        else
        {
            PCompSingleTon<MapCopyCtrl>.GetIns.ShowDiePar(transform.position);
        }
        mAnimator.Play("mc_die01");
        // The 0.7-second delay lets mc_die01 play before the object is destroyed.
        Invoke("DeathEnd", 0.7f);
    }
    void DeathEnd()
    {
        RemoveMonster();
    }
    /// <summary>
    /// 移除怪物
    /// </summary>
    public override void RemoveMonster()
    {
        // The UI pieces and the temporary target are attached to canvases or the scene root, not
        // under this object, so each must be destroyed explicitly.
        PCompSingleTon<MapCopyCtrl>.GetIns.mMapNPCList.Remove(this);
        if (mBloodBar!=null)
        {
            Destroy(mBloodBar);
        }
        if (mMobUITip!=null)
        {
            Destroy(mMobUITip);
        }
        if (mTempTarget!=null)
        {
            Destroy(mTempTarget);
        }
        // This also destroys the children: the model, the collider with its BattleRoleBase, the
        // scan effect, the selection effect and the sound object.
        Destroy(gameObject);
    }
    /// <summary>
    /// 創建寶箱
    /// </summary>
    void CreateChest()
    {
        // The roll covers 0..99, so ChestOdds acts as a percent. With a value of 30, rolls 0..29
        // drop a chest.
        int tValue = Random.Range(0, 100);
        if (tValue < mTbData.ChestOdds)
        {
            GameObject tChestGO = new GameObject("Chest");
            // The chest is parented to MapCopyCtrl rather than to the monster, so it survives the
            // monster's Destroy.
            tChestGO.transform.SetParent(PCompSingleTon<MapCopyCtrl>.GetIns.transform);
            tChestGO.transform.position = transform.position;
            ChestRole tRole = tChestGO.AddComponent<ChestRole>();
            tRole.ChestInfo = Singleton<ChestManager>.Instance.GetItem(mTbData.Chest);
            PCompSingleTon<MapCopyCtrl>.GetIns.mMapChestList.Add(tRole);
        }
    }
    void AddMoney(int money)
    {
        // Sends the gold amount as "addMoney" under request id 109, then plays the gold award at
        // the monster's position.
        JsonData msgData = new JsonData();
        msgData["addMoney"] = money;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(109, msgData);
        PUISingleTon<UI_MainUI>.GetIns.AwardGold(money, transform.position);
    }
    void AddExp(int exp)
    {
        JsonData msgData = new JsonData();
        msgData["addExp"] = exp;
        // The exp reward mirrors AddMoney: the "addExp" field goes out under request id 110,
        // followed by the exp award display.
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(110, msgData);
        PUISingleTon<UI_MainUI>.GetIns.AwardExp(exp, transform.position);
    }
    void OnChose()
    {
        // The selection effect becomes a child of the monster, so RemoveMonster destroys it with
        // the monster.
        mMobChosePar = PCompSingleTon<MapCopyCtrl>.GetIns.ShowChoseMapNpcPar();
        mMobChosePar.transform.SetParent(transform, false);
        PCompSingleTon<MapCopyCtrl>.GetIns.ChoseNpc(this);
    }
    public override void PlaySoundMCJJS()
    {
        // The sound object is created once and then replayed. A replay while the sound is still
        // playing restarts it.
        if (mMCJJSoundGO == null)
        {
            mMCJJSoundGO = PResMgr.GetObj("particle__tx_mc_jj");
            mMCJJSoundGO.transform.SetParent(transform, false);
            mMCJJAudioSource = mMCJJSoundGO.GetComponent<AudioSource>();
        }
        mMCJJAudioSource.Play();
    }
    #endregion
}
