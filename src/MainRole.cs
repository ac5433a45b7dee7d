/*
 * Drives the player's avatar on the world map and in combat instances: each frame it turns the
 * avatar toward the gyroscope heading, moves it by joystick or GPS, and keeps the view circle on
 * it. Timers measured with Time.time pace the server reports: position every 5 seconds, online
 * status every 10 and energy every 30, each sent through GameClient with a numeric request id. On
 * the map it fires automatically while a map NPC is in view, and it applies incoming damage in
 * three places. Map damage (GetHurtInMap) drains electricEnergy, while instance (OnGetHurtInCopy)
 * and AR (GetHurt) damage drain mCurHp. Shared state lives in the DATA_* singletons and Main.Ins,
 * which these methods both read and write.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using Table;

/// <summary>
/// Single instance, reached through GetIns; AwakeCallback builds every child object before
/// OnActiveComp and UpdateCallback use them.
/// </summary>
public class MainRole : PCompSingleTon<MainRole>
{
	//------主角运动--------
	private GameObject mMainRoleHead;
    public Image mPressScanImage;
    public GameObject mPressScanTip;
    public Text mPressScanTipTxt;
    /// <summary>
    /// Ground ring that follows the avatar; its scale shows the view radius (UpDateUI) and it is
    /// hidden in real (AR) mode.
    /// </summary>
    GameObject mViewCircle;
    /// <summary>
    /// Latest GPS destination handed to MoveCtrl.DOMOVES.
    /// </summary>
    Vector3 mTargetPos = Vector3.zero;
    Vector3 mLastPos = Vector3.up;
    private float mTempAngle;
    /// <summary>
    /// Set when a GPS tween starts; cleared by the tween's StopMove callback or by OnPauseBack.
    /// </summary>
    bool mIsGPSMoving;
    //探测碰撞体，NPC碰到会出侠客信息面板
    GameObject mARColliderObj;
    SphereCollider mARCollider;
    ColliderTrigger mColliderTrigger;
    MoveCtrl mMoveCtrl;
    public BattleRoleBase mBattleRole;
    //上次上传位置时间
    private float mUpPosTime;
    /// <summary>
    /// Left at 0 by Awake, so the first online report can go out as soon as 10 seconds of game time
    /// have run and the flag allows it.
    /// </summary>
    private float mUpOnLineTime;
    /// <summary>
    /// Set to Time.time in Awake, so the first energy sync waits a full 30 seconds.
    /// </summary>
    private float mSyncTEnergyTime;
    private float mUpPosRate = 5f;
    //世界坐标
    Vector3 mTempPos;

    //------ 战斗 ---------
    //上次射击的时间
    float mShootTime;
    //扫描范围比例
    public float mScanRate;
    private GameObject mScanParBlue;
    private GameObject mScanParGree;
    //脚步特效
    private GameObject mFootPar;
    /// <summary>
    /// Cached from mFootPar by UpDateCamp; Move toggles its loop flag instead of stopping it, so a
    /// finished walk lets current particles fade out.
    /// </summary>
    private ParticleSystem mFootParSys;

    //地盘特效
    private GameObject mAreaPar;
    private float mCampAreaTime;
    private float mSpeed;

    /// <summary>
    /// Builds the avatar's attachments once. The scan effects go under the scene's temp root rather
    /// than the avatar, so after they are placed they stay put while the player moves on.
    /// </summary>
    protected override void AwakeCallback()
    {
        mViewCircle = PResMgr.GetObj("particle__tx_gcq01");
        PCanvas3DMgr.GetIns.AddUI(mViewCircle, 0.05f);
        mViewCircle.transform.localEulerAngles = new Vector3(90f, 0f, 0f);
        mPressScanImage = PGetChild(mViewCircle, "tx_gcq_xuli").GetComponent<Image>();

        mPressScanTip = PResMgr.GetObj("uiwidget__map_jindutiao");
        PCanvas3DMgr.GetIns.AddUI(mPressScanTip, 0.15f);
        mPressScanTipTxt = mPressScanTip.GetComponentInChildren<Text>();
        // The scan progress widget starts hidden; ShowScanPar shows it and ReScan hides it.
        mPressScanTip.SetActive(false);
        
        mMainRoleHead = PResMgr.GetObj("model__zj_jiantou");
        mMainRoleHead.name = "MainRoleHead";
        mMainRoleHead.transform.SetParent(transform, false);
        mMainRoleHead.transform.localScale = Vector3.one * 0.5f;
        
		// Separate child holding the detection sphere (radius 3), so SwitchReal can raise or lower
		// it without moving the avatar.
		mARColliderObj = new GameObject();
		mARColliderObj.transform.SetParent(transform, false);
        mARCollider = mARColliderObj.AddComponent<SphereCollider>();
        mARCollider.radius = 3f;
        mARCollider.name = "PLAYER";
        mColliderTrigger = mARColliderObj.AddComponent<ColliderTrigger>();
        mColliderTrigger.OnTriggerEnterCallBack = OnClTriggerEnter;
        // Unity only raises trigger events when one of the two colliders has a Rigidbody; a
        // kinematic one without gravity allows this without physics moving the object.
        Rigidbody Rigid = mARColliderObj.AddComponent<Rigidbody>();
        Rigid.useGravity = false;
        Rigid.isKinematic = true;
        mMoveCtrl = gameObject.AddComponent<MoveCtrl>();
        //  基本战斗控制
        mBattleRole = gameObject.AddComponent<BattleRoleBase>();
        // Instance damage reaches OnGetHurtInCopy through this callback.
        mBattleRole.OnGetHurt = OnGetHurtInCopy;
        mBattleRole.mBattleRoleType = EBattleRoleType.MainPlayer;
        mBattleRole.IsEnable = true;
        mUpPosTime = 0f;
        mTempPos = new Vector3();
        mSyncTEnergyTime = Time.time;
        //射击范围特效
        mScanParBlue = PResMgr.GetObj("particle__tx_tiance_fs");
        mScanParBlue.transform.SetParent(PCompSingleTon<SceneCtrl>.GetIns.mTempRoot.transform, false);
        mScanParBlue.transform.localEulerAngles = new Vector3(90, 0, 0);
        mScanParBlue.transform.localPosition = Vector3.zero;
        mScanParBlue.SetActive(false);
        mScanParGree = PResMgr.GetObj("particle__tx_tiance2_fs");
        mScanParGree.transform.SetParent(PCompSingleTon<SceneCtrl>.GetIns.mTempRoot.transform, false);
        mScanParGree.transform.localEulerAngles = new Vector3(90, 0, 0);
        mScanParGree.transform.localPosition = Vector3.zero;
        mScanParGree.SetActive(false);
        //创建地盘特效
        mAreaPar = PResMgr.GetObj("particle__tx_map_particle");
        mAreaPar.transform.SetParent(transform, false);
    }

	/// <summary>
	/// Each activation rebuilds the camp foot effect, rescales the view circle and moves the audio
	/// listener under the avatar.
	/// </summary>
	protected override void OnActiveComp()
	{
		UpDateCamp();
        UpDateUI();
        SoundCtrl.GetIns.ChangeListenerParent(transform);
    }
    protected override void UpdateCallback()
    {
        // The gyro heading is refreshed before it is applied, so the avatar faces this frame's
        // direction before Move runs.
        SycnGyro();
        if (SystemInfo.supportsGyroscope)
        {
            gameObject.transform.forward = PCompSingleTon<DATA_PlayerInfo>.GetIns.mGyroFront;
        }
        Move();
        mViewCircle.transform.position = transform.position;
        mViewCircle.transform.localEulerAngles = new Vector3(90f, transform.eulerAngles.y, 0f);
        //定时上报在线（10秒）
        if (Time.time - mUpOnLineTime > 10f && PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsCanUpOnline)
        {
            JsonData mTempData = new JsonData();
            GameClient.GetIns.SendHttpReq(87, mTempData);
            mUpOnLineTime = Time.time;
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsCanUpOnline = false;
        }
        //限制ar能被传送时的额外结算
        if (!Main.Ins.mIsInBattle && !Main.Ins.mIsInStationCopy)
        {
            if (Time.time - mSyncTEnergyTime > 30f && PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsCanSyncEnergy)
            {
                JsonData mTempData = new JsonData();
                GameClient.GetIns.SendHttpReq(93, mTempData);
                mSyncTEnergyTime = Time.time;
                PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsCanSyncEnergy = false;
            }
            if (PCompSingleTon<MapCopyCtrl>.GetIns.mIsMapNpcInView == true && PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsLowPower==false)
            {
                FireOnMap();
            }
        }
        else
        {
            PCompSingleTon<MapCopyCtrl>.GetIns.mIsMapNpcInView = false;
        }
        // Keeps the visible scan tip facing the same way as the 3D camera.
        if (mPressScanTip.activeSelf)
        {
            mPressScanTip.transform.forward = CameraCtrl.GetIns.mCamera3D.transform.forward;
        }
    }
    private void FixedUpdate()
    {
        // Resets the trajectory status to 0 once more than 10 server seconds have passed since
        // Main.Ins.mPlayerStatusTimeStamp.
        if (Main.Ins.mPlayerTrajectoryStatus != 0 && PCompSingleTon<PSTime>.GetIns.ServerSecond() - 10 > Main.Ins.mPlayerStatusTimeStamp)
        {
            Main.Ins.mPlayerTrajectoryStatus = 0;
        }
    }
    //准备进入避难所
    public void OnTipToEnterStationCopy()
    {
        if (WindowManager.GetIns.mBaseLayerUIType != EUIType.UI_Main)
        {
            return;
        }
        if (Main.Ins.mIsConnectLine)
        {
            return;
        }
        UI_MessageBox.GetIns.mTipContent = EMSGBOX_CONTENT.DoubleBtn;
        UI_MessageBox.GetIns.SetContentStr(StrDicManager.Instance.GetItem(217).Str);
        UI_MessageBox.GetIns.OpenUI();
        UI_MessageBox.GetIns.OnConfirmClk = ApplyToEnterStationCopy;
    }
    /// <summary>
    /// Refuses entry with a tip when the fortress entered does not match the chosen station, or
    /// when electricEnergy is 0 or less. Otherwise it sends request 62 carrying the station id.
    /// </summary>
    void ApplyToEnterStationCopy()
    {
        //发送进入避难所的协议【协议传堡垒Id】
        if (PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressID != (int)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationData.id)
        {
            UI_SysMsgTip.GetIns.ShowMessage(StrDicManager.Instance.GetItem(297).Str);
            return;
        }
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.electricEnergy <= 0)
        {
            UI_SysMsgTip.GetIns.ShowMessage(121);
            return;
        }
        JsonData mTempData = new JsonData();
        mTempData["fortressId"] = (int)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationData.id;
        GameClient.GetIns.SendHttpReq(62, mTempData);
    }
    /// <summary>
    /// Revives the avatar for the instance; instance HP starts at the player's current
    /// electricEnergy.
    /// </summary>
    public void OnEnterStationCopy()
    {
        mBattleRole.IsEnable = true;
        PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsDead = false;
        PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.electricEnergy;
    }
    //当相位角色死亡时，结束据点攻防，主动退出战局
    private void OnDeadLeave()
    {
        PUISingleTon<UI_MainStationCopy>.GetIns.OnStationCopyResult();
    }

	//在地图里面开火,发射子弹
	private void FireOnMap()
    {
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[0].equipmentId > 0)
        {
            if (Time.time - mShootTime < PCompSingleTon<DATA_TerminalInfo>.GetIns.mMyMainWeaponTbInfo.AttackSpeed)
            {
                return;
            }
            GameObject mObjBullet = PResMgr.GetObj(PCompSingleTon<StationCopyCtrl>.GetIns.mTempBullObj);
            mObjBullet.name = "BULL";
            mObjBullet.SetActive(true);
            WeaponBullet mWpBullet = mObjBullet.AddComponent<WeaponBullet>();
            mWpBullet.mHitSize = 6f;
            // The bullet is given the map's list of battle roles as its possible targets.
            mWpBullet.mTargetRoleList = PCompSingleTon<MapCopyCtrl>.GetIns.mMapBattleRoleList;
            if (CheckCritical())
            {
                mWpBullet.mCriticalValue = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.CriticalDamage + PCompSingleTon<DATA_TerminalInfo>.GetIns.mMyMainWeaponTbInfo.CriticalDamage;
            }
            else
            {
                mWpBullet.mCriticalValue = 0;
            }
            // Damage is the player's attack plus the weapon's, scaled by a random percentage drawn
            // between the combined accuracy and 101, then divided by 100. Higher accuracy narrows
            // the spread toward full damage: attack 40+10 with accuracy 80 gives roughly 40 to 50.
            mWpBullet.mHurtValue = (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.AttackValue + PCompSingleTon<DATA_TerminalInfo>.GetIns.mMyMainWeaponTbInfo.AttackValue) * UnityEngine.Random.Range(PCompSingleTon<DATA_TerminalInfo>.GetIns.mMyMainWeaponTbInfo.Accuracy + PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.Accuracy, 101) / 100;
            mWpBullet.mShootStart = PCompSingleTon<MainRole>.GetIns.transform.position;
            // The aim point lies ViewRadius units straight ahead of the avatar; AttackTime sets
            // the flight time.
            mWpBullet.mShootTarget = PCompSingleTon<MainRole>.GetIns.transform.position + PCompSingleTon<MainRole>.GetIns.transform.forward.normalized * PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.ViewRadius;
            mWpBullet.mShootTime = PCompSingleTon<DATA_TerminalInfo>.GetIns.mMyMainWeaponTbInfo.AttackTime;
            PCompSingleTon<StationCopyCtrl>.GetIns.mFirPar.transform.position = mWpBullet.mShootStart;
            PGameObjectExtend.PlayParticle(PCompSingleTon<StationCopyCtrl>.GetIns.mFirPar);
            //播放音效
            if (Random.Range(0, 2) > 0)
            {
                SoundCtrl.GetIns.PlayAudio("sound__yx_map_w01_kq01");
            }
            else
            {
                SoundCtrl.GetIns.PlayAudio("sound__yx_map_w01_kq02");
            }
            mShootTime = Time.time;
        }
    }
    /// <summary>
    /// 检查是否要暴击
    /// </summary>
    private bool CheckCritical()
    {
        // The integer roll is 0 to 100 inclusive, so the chance is about (rate+1)/101. A combined
        // rate of 0 still crits on a roll of 0, and a rate of 100 or more always crits.
        int mTempVal = UnityEngine.Random.Range(0, 101);
        if (mTempVal <= PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.CriticalRate + PCompSingleTon<DATA_TerminalInfo>.GetIns.mMyMainWeaponTbInfo.CriticalRate)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 被伤害，
    /// </summary>
    private void OnGetHurtInCopy(int val, int critical)
    {
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsDead)
        {
            return;
        }
        val = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.DefenceValue - val;
        if (critical > 0)
        {
            val = val * critical / 100;
        }
        if (val >= 0)
        {
            val = -1;
        }
        PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp += val;
        // Reaching 0 HP disables the battle role and shows the instance result through
        // OnDeadLeave.
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp <= 0)
        {
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp = 0;
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsDead = true;
            mBattleRole.IsEnable = false;
            OnDeadLeave();
        }
        if (PUISingleTon<UI_MainStationCopy>.IsBuild && PUISingleTon<UI_MainStationCopy>.GetIns.IsShow)
        {
            PUISingleTon<UI_MainStationCopy>.GetIns.ResetEnergyBar();
        }
    }

	//更新视野范围
	public void UpDateUI()
    {
        // ViewRadius times 0.004 gives the ring scale: a radius of 500 gives a scale of 2.
        float mTempScale = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.ViewRadius;
        //转为1比当前地图范围的比值，再乘以3D视窗对于地图范围的比例
        mTempScale = mTempScale * 0.1f * 0.04f;
        //视野范围
        mViewCircle.transform.localScale = new Vector3(mTempScale, mTempScale, mTempScale);
    }
    //更新阵营颜色
    public void UpDateCamp()
    {
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp == EPLAYER_CAMP_TYPE.NULL)
        {
            mFootPar = PResMgr.GetObj("particle__tx_jiaobu01");
            mFootPar.transform.SetParent(transform, false);
        }
        else if (PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp == EPLAYER_CAMP_TYPE.BLUE)
        {
            mFootPar = PResMgr.GetObj("particle__tx_jiaobu01");
            mFootPar.transform.SetParent(transform, false);
        }
        else if (PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp == EPLAYER_CAMP_TYPE.RED)
        {
            mFootPar = PResMgr.GetObj("particle__tx_jiaobu02");
            mFootPar.transform.SetParent(transform, false);
        }
        mFootParSys = mFootPar.GetComponent<ParticleSystem>();
        PSetActive(mFootPar, false);
    }
    /// <summary>
    /// Chooses joystick or GPS movement. Any early return exits the whole method, so that frame
    /// also skips the position report and the GPS string refresh at the end.
    /// </summary>
    private void Move()
    {
        //判断是使用摇杆还和实际GPS位置
        if (Main.Ins.mIsUseJoystick)
        {
            if (!PUISingleTon<UI_MainUI>.IsBuild)
            {
                return;
            }
            if (WindowManager.GetIns.mBaseLayerUIType != EUIType.UI_Main)
            {
                return;
            }
            if (Main.Ins.mIsConnectLine)
            {
                return;
            }
            if (UI_TestMoveCtrl.TestCtrl == null)
            {
                return;
            }
            // In the Windows player and editor, the Horizontal axis moves along -z and the
            // Vertical axis along x, each at mSpeed units per second. Height is then forced back
            // to 0.
            if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
            {
                mTempPos.z = -Time.deltaTime * Input.GetAxis("Horizontal") * UI_TestMoveCtrl.TestCtrl.mSpeed;
                mTempPos.x = Time.deltaTime * Input.GetAxis("Vertical") * UI_TestMoveCtrl.TestCtrl.mSpeed;
                mTempPos.y = 0;
                mTempPos = gameObject.transform.position + mTempPos;
                if (CheckMoveEnale(mTempPos))
                {
                    gameObject.transform.position = mTempPos;
                    gameObject.transform.position = new Vector3(gameObject.transform.position.x, 0f, gameObject.transform.position.z);
                }
            }
            else
            {
                if (UI_TestMoveCtrl.TestCtrl.mIsMoving)
                {
                    // On other platforms the test controller's mPos works as a velocity and is
                    // scaled by frame time.
                    mTempPos = gameObject.transform.position + UI_TestMoveCtrl.TestCtrl.mPos * Time.deltaTime;
                    if (CheckMoveEnale(mTempPos))
                    {
                        gameObject.transform.position = mTempPos;
                        gameObject.transform.position = new Vector3(gameObject.transform.position.x, 0f, gameObject.transform.position.z);
                    }
                    if (mFootPar != null)
                    {
                        PSetActive(mFootPar, true);
                        if (mFootParSys.isStopped)
                        {
                            mFootParSys.loop = true;
                            mFootParSys.Play();
                        }
                        else
                        {
                            if (!mFootParSys.loop)
                            {
                                mFootParSys.loop = true;
                                mFootParSys.Play();
                            }
                        }
                    }
                }
                else if (mFootPar != null)
                {
                    if (!mFootParSys.isStopped)
                    {
                        mFootParSys.loop = false;
                    }
                }
            }
        }
        else
        {
            // Movement waits while a GPS retry count is pending or GPS has failed.
            if (PCompSingleTon<SDK_Location>.GetIns.mReGPSCount > 0)
            {
                return;
            }
            if (PUISingleTon<UI_MainUI>.GetIns.mIsGPSFailed)
            {
                return;
            }
            if (Main.Ins.mIsInStationCopy)
            {
                // Inside a station copy the GPS point is applied only if CheckMoveEnale accepts
                // it. A point outside the fortress range leaves both the avatar and mCurGPSPos
                // unchanged.
                Vector3 mTempPos = Common.GamePosOfGps(PCompSingleTon<SDK_Location>.GetIns.mOptimalGPSPos.x, PCompSingleTon<SDK_Location>.GetIns.mOptimalGPSPos.y, 0f);
                if (CheckMoveEnale(mTempPos))
                {
                    PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSPos = PCompSingleTon<SDK_Location>.GetIns.mOptimalGPSPos;
                    mIsGPSMoving = true;
                    mTargetPos = Common.GamePosOfGps(PCompSingleTon<SDK_Location>.GetIns.mOptimalGPSPos.x, PCompSingleTon<SDK_Location>.GetIns.mOptimalGPSPos.y, 0f);
                    // Tweens toward the GPS point at car speed times the location SDK's speed
                    // rate; StopMove runs when the tween ends.
                    mMoveCtrl.DOMOVES(mTargetPos, PGlobalSetting.GetIns.mPlayerCarSpeed * PCompSingleTon<SDK_Location>.GetIns.mSpeedRate, StopMove);
                    // Steps under one unit do not start the foot effect, so GPS jitter does not
                    // make a standing avatar look like it is walking.
                    if ((mTargetPos - transform.position).magnitude >= 1.0f)
                    {
                        if (mFootPar != null)
                        {
                            PSetActive(mFootPar, true);
                            if (mFootParSys.isStopped)
                            {
                                mFootParSys.loop = true;
                                mFootParSys.Play();
                            }
                            else
                            {
                                if (!mFootParSys.loop)
                                {
                                    mFootParSys.loop = true;
                                    mFootParSys.Play();
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSPos = PCompSingleTon<SDK_Location>.GetIns.mOptimalGPSPos;
                mIsGPSMoving = true;
                mTargetPos = Common.GamePosOfGps(PCompSingleTon<SDK_Location>.GetIns.mOptimalGPSPos.x, PCompSingleTon<SDK_Location>.GetIns.mOptimalGPSPos.y, 0f);
                mMoveCtrl.DOMOVES(mTargetPos, PGlobalSetting.GetIns.mPlayerCarSpeed * PCompSingleTon<SDK_Location>.GetIns.mSpeedRate, StopMove);
                if ((mTargetPos - transform.position).magnitude >= 1.0f)
                {
                    if (mFootPar != null)
                    {
                        PSetActive(mFootPar, true);
                        if (mFootParSys.isStopped)
                        {
                            mFootParSys.loop = true;
                            mFootParSys.Play();
                        }
                        else
                        {
                            if (!mFootParSys.loop)
                            {
                                mFootParSys.loop = true;
                                mFootParSys.Play();
                            }
                        }
                    }
                }
            }
        }
        // Reports position at most every mUpPosRate (5) seconds, and not while the scene is
        // paused.
        if (Time.time - mUpPosTime > mUpPosRate && !PCompSingleTon<SceneCtrl>.GetIns.mIsPause)
        {
            UpCurPlayerPos();
        }
        PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSStr = GetGPSStr(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSPos);

    }
    /// <summary>
    /// 发送角色位置给服务器
    /// </summary>
    public void UpCurPlayerPos()
    {
        JsonData mTempData = new JsonData();
        mTempData["latitude"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSPos.x;
        mTempData["longitude"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSPos.y;
        mTempData["camp"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.attrib.camp.ToInt();
        mTempData["headImageVersion"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.attrib.headImageVersion.ToInt();
        GameClient.GetIns.SendHttpReq(2, mTempData);
        mUpPosTime = Time.time;
        PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsCanUpPos = false;
    }
    /// <summary>
    /// Stores the current GPS position in the local track table, stamped with the device clock
    /// converted to a Unix timestamp.
    /// </summary>
    private void SaveTrack()
    {
        System.DateTime currentTime = System.DateTime.Now;
        int timestamp = PCompSingleTon<PSTime>.GetIns.DateTimeToUnixTimestamp(currentTime);
        PCompSingleTon<SQL_TrackManager>.GetIns.AddRecord(timestamp, PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSPos.x, PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSPos.y, 0);
    }
    private void StopMove()
    {
        mIsGPSMoving = false;

        if (mFootParSys != null)
        {
            mFootParSys.loop = false;
        }
    }
    private void StopParLoop()
    {
        if (mFootParSys != null)
        {
            mFootParSys.loop = false;
        }
    }
    /// <summary>
    /// When the device's up axis lies within 5 degrees of world down in either direction, its
    /// forward is used as the heading; otherwise its up is. The heading is then flattened to the
    /// ground plane. If flattening leaves a zero vector, world forward is used so transform.forward
    /// is never given zero.
    /// </summary>
    private void SycnGyro()
    {
        if (SystemInfo.supportsGyroscope)
        {
            
            mTempAngle = Vector3.Angle(PRealGyro.Ins.mGyoObj.transform.up, Vector3.down);
            if (mTempAngle < 5f || mTempAngle > 175f)
            {
                PCompSingleTon<DATA_PlayerInfo>.GetIns.mGyroFront = PRealGyro.Ins.mGyoObj.transform.forward;
            }
            else
            {
                PCompSingleTon<DATA_PlayerInfo>.GetIns.mGyroFront = PRealGyro.Ins.mGyoObj.transform.up;
            }
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mGyroFront.y = 0f;
            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mGyroFront == Vector3.zero)
            {
                PCompSingleTon<DATA_PlayerInfo>.GetIns.mGyroFront = Vector3.forward;
            }
        }
    }
    /// <summary>
    /// Each call shifts the collider by the full AR camera height, up in real mode and down
    /// otherwise. Calls must therefore alternate with changes to mIsReal, or the offset builds up.
    /// </summary>
    public void SwitchReal()
    {
        if (Main.Ins.mIsReal)
        {
            mMainRoleHead.SetActive(false);
            PGameObjectExtend.GSetActive(mViewCircle, false);
            mARColliderObj.transform.localPosition += Vector3.up * CameraCtrl.GetIns.mCameraARHeight;
        }
        else
        {
            mMainRoleHead.SetActive(true);
            PGameObjectExtend.GSetActive(mViewCircle, true);
            mARColliderObj.transform.localPosition -= Vector3.up * CameraCtrl.GetIns.mCameraARHeight;
        }
    }

    //在地图被攻击
    public void GetHurtInMap(int hurtval,int critical)
    {
        if (!PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsDead)
        {
            hurtval = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.DefenceValue - hurtval;
            if (critical > 0)
            {
                hurtval = hurtval * critical / 100;
            }
            if (hurtval >= 0)
            {
                hurtval = -1;
            }
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.electricEnergy += hurtval;
            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.electricEnergy <=0)
            {
                //死亡
                PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsDead = true;
                PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.electricEnergy = 0;
            }
            //只有电量还剩余的情况下才发送
            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.electricEnergy >0)
            {
                JsonData mTempData = new JsonData();
                mTempData["lessEnergy"] = -hurtval;
                GameClient.GetIns.SendHttpReq(111, mTempData);
            }
            PUISingleTon<UI_MainUI>.GetIns.UpDateUI();
            if (WindowManager.GetIns.mBaseLayerUIType == EUIType.UI_Main)
            {
                PSetActive(PUISingleTon<UI_MainUI>.GetIns.mBeHittedAmt.gameObject, true);
                // Each hit cancels the pending hide first, so repeated hits keep the hit overlay
                // up until 1.2 seconds after the last one.
                CancelInvoke(EndBeHittedEff);
                Invoke(EndBeHittedEff, 1.2f);
            }
            else
            {
                PSetActive(PUISingleTon<UI_MainUI>.GetIns.mBeHittedAmt.gameObject, false);
                CancelInvoke(EndBeHittedEff);
            }
        }
        else
        {
            //从小于等于0到大于0，才是解除死亡
            if(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.electricEnergy >0)
            {
                PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsDead = false;
            }
        }
    }
    private void EndBeHittedEff()
    {
        PGameObjectExtend.GSetActive(PUISingleTon<UI_MainUI>.GetIns.mBeHittedAmt.gameObject, false);
    }
    /// <summary>
    /// 被伤害
    /// </summary>
    public void GetHurt(int hurtval, int critical)
    {
        //是否减伤状态下
        if (PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleDefend)
        {
            //播放防御的声音
            SoundCtrl.GetIns.PlayAudio("sound__yx_ar_sk01_hit",false);
            //通知那边发生防御
            if (PUISingleTon<UI_MainAR>.IsBuild && PUISingleTon<UI_MainAR>.GetIns.IsShow)
            {
                PUISingleTon<UI_MainAR>.GetIns.OnDefendHarm();
            }
            return;
        }
        //显示中受伤
        if (PUISingleTon<UI_MainAR>.IsBuild && PUISingleTon<UI_MainAR>.GetIns.IsShow)
        {
            PUISingleTon<UI_MainAR>.GetIns.OnHarm();
        }
        if (!PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsDead)
        {
            hurtval = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.DefenceValue - hurtval;
            if (critical >0)
            {
                hurtval = hurtval * critical / 100;
            }
            if (hurtval >= 0)
            {
                hurtval = -1;
            }
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp += hurtval;
            // hurtval is negative here, so subtracting it adds the damage taken to the battle's
            // running total.
            PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleHurtAccum = PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleHurtAccum - hurtval;
            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp <= 0)
            {
                PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsDead = true;
                // The death reaction in the AR UI plays only in real mode, but HP is set to 0 and
                // the dead flag is set in every mode.
                if(Main.Ins.mIsReal  && PUISingleTon<UI_MainAR>.IsBuild && PUISingleTon<UI_MainAR>.GetIns.IsShow)
                {
                    PUISingleTon<UI_MainAR>.GetIns.OnDeathHarm();
                }
                PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp = 0;
            }
        }
    }
    /// <summary>
    /// Only the station copy check can reject a move: it rejects points beyond the chosen station's
    /// AttackRange from the fortress role. In battle the move is always allowed; the check only
    /// records when the point leaves the 100-unit radius around the battle center (first exit time)
    /// and clears that record on return.
    /// </summary>
    private bool CheckMoveEnale(Vector3 pos)
    {
        if (Main.Ins.mIsInStationCopy)
        {
            //检测玩家是否已经离开自身基地
            if ((pos - PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressRole.transform.position).magnitude > PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationTbData.AttackRange)
            {
                return false;
            }
        }
        //检查战斗时离开中心位置
        if (Main.Ins.mIsInBattle)
        {
            if((pos-PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleCenterPos).magnitude > 100f)
            {
                if(!PCompSingleTon<DATA_ARCopyinfo>.GetIns.mIsOutBattleRange)
                {
                    PCompSingleTon<DATA_ARCopyinfo>.GetIns.mIsOutBattleRange = true;
                    PCompSingleTon<DATA_ARCopyinfo>.GetIns.mOutStartTime = Time.time;
                }
            }
            else
            {
                if(PCompSingleTon<DATA_ARCopyinfo>.GetIns.mIsOutBattleRange)
                {
                    PCompSingleTon<DATA_ARCopyinfo>.GetIns.mIsOutBattleRange = false;
                    PCompSingleTon<DATA_ARCopyinfo>.GetIns.mOutStartTime = 0f;
                }
            }
        }
        return true;
    }
    //获取经纬度字符串
    private string GetGPSStr(Vector2 pos)
    {
        string mTempGStr1, mTempGStr2;
        float mTempVal1 = pos.x;
        float mTempVal2 = pos.y;
        int mLongDu = 0;
        int mLongFen = 0;
        float mLongMiao = 0;

        int mLatDu = 0;
        int mLatFen = 0;
        float mLatMiao = 0;
        if (mTempVal1 >= 0)
        {
            mTempGStr1 = "N";
        }
        else
        {
            mTempGStr1 = "S";
            mTempVal1 = -mTempVal1;
        }
        mLongDu = (int)mTempVal1;
        mLongFen = (int)((mTempVal1 - mLongDu) * 60);
        mLongMiao = ((mTempVal1 - mLongDu) * 60 - mLongFen) * 60;
        Global.mSb.Length = 0;
        Global.mSb.Append(mLongDu.ToString());
        Global.mSb.Append("°");
        Global.mSb.Append(mLongFen.ToString());
        Global.mSb.Append("'");
        mTempGStr1 += Global.mSb.ToString();

        if (mTempVal2 >= 0)
        {
            mTempGStr2 = "E";
        }
        else
        {
            mTempGStr2 = "W";
            mTempVal2 = -mTempVal2;
        }
        mLatDu = (int)mTempVal2;
        mLatFen = (int)((mTempVal2 - mLatDu) * 60);
        mLatMiao = ((mTempVal2 - mLatDu) * 60 - mLatFen) * 60;
        Global.mSb.Length = 0;
        Global.mSb.Append(mLatDu.ToString());
        Global.mSb.Append("°");
        Global.mSb.Append(mLatFen.ToString());
        Global.mSb.Append("'");
        mTempGStr2 += Global.mSb.ToString();

        Global.mSb.Length = 0;
        Global.mSb.Append(mTempGStr1);
        Global.mSb.Append(",");
        Global.mSb.Append(mTempGStr2);
        return Global.mSb.ToString();
    }
    public void OnClTriggerEnter()
    {
    }

    //显示扫描特效
    public void ShowScanPar()
    {
        mPressScanTip.SetActive(true);
        mPressScanTipTxt.text = (PCompSingleTon<MainRole>.GetIns.mScanRate * 100).ToString("f0") + "%"+ (PCompSingleTon<MainRole>.GetIns.mScanRate * PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData.launchRadius).ToString("f0")+StrDicManager.Instance.GetItem(261).Str;
        mPressScanTip.transform.forward = CameraCtrl.GetIns.mCamera3D.transform.forward;
        mPressScanTip.transform.position = PCompSingleTon<MainRole>.GetIns.transform.position;
        //显示什么颜色
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp == EPLAYER_CAMP_TYPE.BLUE)
        {
            mScanParBlue.transform.position = transform.position;
            mScanParBlue.transform.localEulerAngles = new Vector3(90, transform.localEulerAngles.y, 0f);
            mScanParBlue.SetActive(true);
            // The effect hides itself after 2.5 × mScanRate seconds, while ReScan runs after a
            // fixed 2 seconds.
            mScanParBlue.AddComponent<PActionUnActive>().SetDelay(2.5f * mScanRate);
            Invoke(ReScan, 2f);
        }
        else
        {
            mScanParGree.transform.position = transform.position;
            mScanParGree.transform.localEulerAngles = new Vector3(90, transform.localEulerAngles.y, 0f);
            mScanParGree.SetActive(true);
            mScanParGree.AddComponent<PActionUnActive>().SetDelay(2.5f * mScanRate);
            Invoke(ReScan, 2f);
        }
    }
    /// <summary>
    /// Clears the global scan flag so another scan can start, and hides the scan tip.
    /// </summary>
    private void ReScan()
    {
        Main.Ins.mIsScan = false;
        mPressScanTip.SetActive(false);
    }

    /// <summary>
    /// On return from pause outside a station copy, the avatar is placed directly on the raw
    /// location instead of tweening there. The camp area and surrounding data are then requested
    /// again for that position.
    /// </summary>
    public void OnPauseBack()
    {
        if(Main.Ins.mIsInStationCopy == false)
        {
            //防止位置错误，直接切换位置
            PCompSingleTon<SDK_Location>.GetIns.mOptimalGPSPos = PCompSingleTon<SDK_Location>.GetIns.mLocationPos;
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSPos = PCompSingleTon<SDK_Location>.GetIns.mLocationPos;
            mMoveCtrl.STOP();
            mIsGPSMoving = false;
            transform.position = Common.GamePosOfGps(PCompSingleTon<SDK_Location>.GetIns.mLocationPos.x, PCompSingleTon<SDK_Location>.GetIns.mLocationPos.y, 0f);
            //检查地盘并加载地盘范围,必须写再切换摄像机之前，否则发送的gps坐标会错误
            PCompSingleTon<SceneCtrl>.GetIns.SendHttpReqGetCampAreaMsg();
            //没有保护区，又自动重新拉取周围范围数据,应该检查附近数据是否有同步
            PCompSingleTon<SceneCtrl>.GetIns.GetAroundInfo();
        }
    }
}
