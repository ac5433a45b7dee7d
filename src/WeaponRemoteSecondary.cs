/*
 * Drives a charged cannon in the AR battle that fires one arcing shell per charge. SetData loads
 * the model, two charge effects, a muzzle light, a landing marker and a bullet root; ShowWeapon
 * places the model and aims the root at the screen centre. While fire is held, each enabled frame
 * starts a charge if none is running and schedules PlayShoot and PlayShootEnd by timer. Every
 * enabled frame also predicts the landing point and draws dotted trajectory markers. PlayShoot
 * spawns the shell and, through Shoot, hands it the damage and the same flight values the forecast
 * used; fury mode, when mBattleHurtRate exceeds 1, changes the effects and light colour.
 */
using Table;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class WeaponRemoteSecondary : PCompSingleTon<WeaponRemoteSecondary>
{
    public Table.Equip mEquipTbData;//装备表数据
    private GameObject mWeaponBaseObj;//武器模型

    private Animator mWeaponAntor;//武器

    /// <summary>
    /// mPar1 is the normal charge effect and mPar2 the fury one; both load the same resource.
    /// </summary>
    private GameObject mPar1;//武器特效
    private GameObject mPar2;//武器特效

    /// <summary>
    /// Flash light that turns on for 0.3 seconds per shot, coloured by mode.
    /// </summary>
    private GameObject mShootLight;//武器特效

    /// <summary>
    /// Fixed at 30 by SetData. It scales both the horizontal travel and the vertical launch speed.
    /// </summary>
    private float mShootSpeed;//发射速度
    private float mShootRange;//射击范围
    private int mHurtValue;//基础伤害值
    private int mCriticalValue;//暴击伤害值

    private Rect mShootArea;//射击范围
    /// <summary>
    /// The two explosion pools are chosen by mode in Shoot; an effect is reused once it is
    /// inactive.
    /// </summary>
    private List<GameObject> mBulletBoomList;//子弹特效对象池
    private List<GameObject> mBulletFuryBoomList;//子弹狂暴特效对象池

    private bool isEnable = false;
    
    /// <summary>
    /// Landing marker, moved every enabled frame to the predicted impact point.
    /// </summary>
    private GameObject mHitPointUI;
    //射击系统
    private GameObject mBulletPointObj;//子弹发射点
    /// <summary>
    /// The bullet root's forward with y set to zero. It is not normalised again, so its length is
    /// the cosine of the pitch.
    /// </summary>
    public Vector3 mHSpeed;
    /// <summary>
    /// Downward launch speed, equal to minus forward.y times mShootSpeed, so aiming up gives a
    /// negative value.
    /// </summary>
    public float mVSpeed;
    /// <summary>
    /// Seconds until the shell reaches world height 0, solved each frame in UpdateCallback.
    /// </summary>
    public float mHitTime;
    public List<GameObject> mTrajectoryList;//轨迹
    public int mTragectoryCount;//轨迹数量
    /// <summary>
    /// False from the start of a charge until PlayShootEnd, so holding fire does not restart the
    /// charge every frame.
    /// </summary>
    private bool isCanFire = true;//是否可以开炮

    public float mBulletSpeed = 1;//子弹速度
    /// <summary>
    /// Coefficient of t squared in the height formula y0 - mVSpeed*t - mGravity*t*t, not half an
    /// acceleration.
    /// </summary>
    public float mGravity = 2;//重力

    /// <summary>
    /// Muzzle light colours for normal and fury shots.
    /// </summary>
    Color mNormalColor = new Color(58.0f / 255.0f, 168.0f / 255.0f, 1.0f);
    Color mDoubleColor = new Color(148.0f / 255.0f, 48.0f / 255.0f, 40.0f / 255.0f);

    /// <summary>
    /// The pools are created here; SetData and the update assume they exist.
    /// </summary>
    protected override void AwakeCallback()
    {
        mBulletBoomList = new List<GameObject>();
        mBulletFuryBoomList = new List<GameObject>();
        mTrajectoryList = new List<GameObject>();
    }

    /// <summary>
    /// 设置武器数据
    /// </summary>
    /// <param name="data"></param>
    public void SetData(Table.Equip data)
    {
        mEquipTbData = data;

        // Reloading destroys the previous model and each effect loaded before, then creates new
        // ones.
        if (mWeaponBaseObj != null)
        {
            GameObject.Destroy(mWeaponBaseObj);
        }

        mWeaponBaseObj = PResMgr.GetObj("model__ar_wq_005");
        mWeaponBaseObj.name = "WeaponCannon";

        mWeaponAntor = mWeaponBaseObj.GetComponent<Animator>();

        mWeaponBaseObj.GSetActive(false);

        // A fixed launch speed; the equip AttackSpeed sets the charge timing instead.
        mShootSpeed = 30;
        mShootRange = DATA_PlayerInfo.GetIns.mTBattleInfo.ViewRadius;

        mShootArea.size = new Vector2(0.1f, 0.1f);
        mShootArea.center = new Vector2(0.5f, 0.5f);
        //特效引用
        if (mPar1 != null)
        {
            GameObject.Destroy(mPar1);
        }

        // Both charge effects sit at the model origin and stay hidden until a charge starts.
        mPar1 = PResMgr.GetObj("particle__ar_wq_005_fashe");
        mPar1.transform.SetParent(mWeaponBaseObj.transform, false);
        mPar1.GSetActive(false);

        if (mPar2 != null)
        {
            GameObject.Destroy(mPar2);
        }

        mPar2 = PResMgr.GetObj("particle__ar_wq_005_fashe");
        mPar2.transform.SetParent(mWeaponBaseObj.transform, false);
        mPar2.GSetActive(false);

        if (mShootLight != null)
        {
            GameObject.Destroy(mShootLight);
        }

        mShootLight = PResMgr.GetObj("particle__tx_wq_light");
        mShootLight.transform.SetParent(mWeaponBaseObj.transform, false);
        mShootLight.transform.localEulerAngles = Vector3.zero;
        // Light offset near the muzzle, in model space.
        mShootLight.transform.localPosition = new Vector3(0.0618f, -0.2f, 1.026f);

        mShootLight.GSetActive(false);

        //命中预测UI
        if (mHitPointUI == null)
        {
            mHitPointUI = PResMgr.GetObj("uiwidget__map_quyu");
            PCanvas3DMgr.GetIns.AddUI(mHitPointUI, 0.05f);
            mHitPointUI.GSetActive(false);
        }

        //射击系统
        if (mBulletPointObj != null)
        {
            GameObject.Destroy(mBulletPointObj);
        }
        // An empty object whose position and forward give the launch point and direction for the
        // forecast and for every shell.
        mBulletPointObj = new GameObject();
        mBulletPointObj.name = "BulletRoot";
        mBulletPointObj.transform.SetParent(mWeaponBaseObj.transform, false);
        mBulletPointObj.transform.localPosition = new Vector3(0.13f, -0.285f, 1.256f);//测试得出该位置

    }

    #region 武器
    /// <summary>
    /// 初始化武器位置
    /// </summary>
    public void InitWeaponObj()
    {
        List<Vector3> mPosList = new List<Vector3>();
        // Rows without '|' in DetailTipsPos return before the model is shown, placed or aimed.
        if (!Singleton<EquipManager>.Instance.GetItem(mEquipTbData.ID).DetailTipsPos.Contains("|"))
        {
            return;
        }

        mWeaponBaseObj.GSetActive(true);
        mWeaponBaseObj.transform.SetParent(CameraCtrl.GetIns.mCamera3DRoot.transform, false);

        //横竖屏检测
        if (Screen.orientation == ScreenOrientation.Landscape || Screen.orientation == ScreenOrientation.LandscapeRight)
        {

            // Groups 0, 1 and 2 give local position, Euler angles and scale, so at least three
            // x,y,z groups are needed.
            string[] posarr = Singleton<EquipManager>.Instance.GetItem(mEquipTbData.ID).ARCopyLandscapePos.Split('|');

            for (int i = 0; i < posarr.Length; i++)
            {
                string[] posarr2 = posarr[i].Split(',');
                Vector3 pos = new Vector3(posarr2[0].ToFloat(), posarr2[1].ToFloat(), posarr2[2].ToFloat());
                mPosList.Add(pos);
            }
            if (mPosList.Count > 0)
            {
                mWeaponBaseObj.transform.localPosition = mPosList[0];
                mWeaponBaseObj.transform.localEulerAngles = mPosList[1];
                mWeaponBaseObj.transform.localScale = mPosList[2];
            }
        }
        else
        {
            // Every non-landscape orientation uses the portrait string, with the same layout.
            string[] posarr = Singleton<EquipManager>.Instance.GetItem(mEquipTbData.ID).ARCopyPortraitPos.Split('|');

            for (int i = 0; i < posarr.Length; i++)
            {
                string[] posarr2 = posarr[i].Split(',');
                Vector3 pos = new Vector3(posarr2[0].ToFloat(), posarr2[1].ToFloat(), posarr2[2].ToFloat());
                mPosList.Add(pos);
            }
            if (mPosList.Count > 0)
            {
                mWeaponBaseObj.transform.localPosition = mPosList[0];
                mWeaponBaseObj.transform.localEulerAngles = mPosList[1];
                mWeaponBaseObj.transform.localScale = mPosList[2];
            }
        }

        // Aims at the world point 100 units along the view through the screen centre, so the shell
        // path starts toward the crosshair. This must follow the placement above, because placing
        // the model moves the root.
        mBulletPointObj.transform.forward = CameraCtrl.GetIns.mCamera3D.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 100)) - mBulletPointObj.transform.position;//设置炮弹射线
        // Clears the local roll and keeps only pitch and yaw.
        mBulletPointObj.transform.localEulerAngles = new Vector3(mBulletPointObj.transform.localEulerAngles.x, mBulletPointObj.transform.localEulerAngles.y, 0);

    }

    public void ShowWeapon()
    {
        // Drops a pending hide so that a quick close-then-show keeps the model visible.
        CancelInvoke(CloseWeaponEnd);
        DATA_ARCopyinfo.GetIns.mARCurWeaponData = mEquipTbData;
        mWeaponBaseObj.GSetActive(true);
        InitWeaponObj();
        mWeaponAntor.Play("ar_wq_005_stop");
        // Firing and the landing marker start after a one-second delay.
        Invoke(ShowWeaponEnd, 1f);
    }

    void ShowWeaponEnd()
    {
        isEnable = true;
        mHitPointUI.GSetActive(true);
    }

    public void CloseWeapon()
    {
        // Cancels the pending shot, charge end and enable. isCanFire is left as it is, and the
        // next enabled frame without fire input calls PlayShootEnd to restore it.
        CancelInvoke(PlayShoot);
        CancelInvoke(PlayShootEnd);
        CancelInvoke(ShowWeaponEnd);
        isEnable = false;
        mWeaponAntor.Play("ar_wq_005_stop");
        // Hides the model after one second.
        Invoke(CloseWeaponEnd, 1f);
        mPar1.GSetActive(false);
        mPar2.GSetActive(false);
        mHitPointUI.GSetActive(false);

        // Hides every trajectory marker.
        HideTrajectory();

    }

    void CloseWeaponEnd()
    {
        mWeaponBaseObj.GSetActive(false);
    }
    #endregion

    protected override void UpdateCallback()
    {
        // Gated by the real-mode flag and by the show delay.
        if (!Main.Ins.mIsReal)
        {
            return;
        }

        if (!isEnable)
        {
            return;
        }

        if (ARCopyCtrl.GetIns.mIsFire)
        {
            // The fury and normal branches differ only in which charge effect plays.
            if (DATA_ARCopyinfo.GetIns.mBattleHurtRate > 1)
            {
                if (isCanFire)
                {
                    isCanFire = false;
                    mPar2.GSetActive(true);
                    mPar2.PlayParticle();

                    SoundCtrl.GetIns.PlayAudio("sound__yx_ar_wq_003_born01", false, false);

                    mWeaponAntor.Play("ar_wq_005");

                    // Charge delay before the shell leaves: AttackSpeed minus 1.25 seconds,
                    // replaced by 1 when negative. AttackSpeed 3 fires at 1.75 s and ends at 3 s;
                    // AttackSpeed 1 gives -0.25, so it fires at 1 s and ends at 2.25 s.
                    float mAttTime = mEquipTbData.AttackSpeed - 1.25f;
                    if (mAttTime < 0)
                    {
                        mAttTime = 1f;
                    }
                    // Replaces any leftover timers before scheduling new ones.
                    CancelInvoke(PlayShoot);
                    Invoke(PlayShoot, mAttTime);
                    CancelInvoke(PlayShootEnd);
                    Invoke(PlayShootEnd, mAttTime + 1.25f);
                }
            }
            else
            {
                if (isCanFire)
                {
                    isCanFire = false;
                    mPar1.GSetActive(true);
                    mPar1.PlayParticle();

                    SoundCtrl.GetIns.PlayAudio("sound__yx_ar_wq_003_born01", false, false);

                    float mAttTime = mEquipTbData.AttackSpeed - 1.25f;
                    if (mAttTime < 0)
                    {
                        mAttTime = 1f;
                    }
                    mWeaponAntor.Play("ar_wq_005");
                    CancelInvoke(PlayShoot);
                    Invoke(PlayShoot, mAttTime);
                    CancelInvoke(PlayShootEnd);
                    Invoke(PlayShootEnd, mAttTime + 1.25f);
                }
            }

        }
        else
        {
            // Releasing fire mid-charge ends the charge at once. The pending PlayShoot still runs
            // but spawns nothing, because it checks the fire input again.
            if (!isCanFire)
            {
                PlayShootEnd();
            }
        }

        //命中预测UI
        //通过抛物线公式得到碰撞点
        mHSpeed = new Vector3(mBulletPointObj.transform.forward.normalized.x, 0,
            mBulletPointObj.transform.forward.normalized.z);
        // Height is modelled as y(t) = y0 - mVSpeed*t - mGravity*t*t, and horizontal travel as
        // mHSpeed*mShootSpeed*t.
        mVSpeed = -mBulletPointObj.transform.forward.y * mShootSpeed;

        // Positive root of mGravity*t*t + mVSpeed*t - y0 = 0, the time the shell reaches height 0.
        // Example: y0 = 1.5, a level aim (mVSpeed 0) and gravity 2 give sqrt(12)/4 ≈ 0.87 s.
        mHitTime = (-mVSpeed + Mathf.Sqrt(mVSpeed * mVSpeed + 4 * mGravity * mBulletPointObj.transform.position.y)) / (2 * mGravity);

        // Landing point at height 0: the start x and z plus the horizontal travel. In the example
        // above, a level aim lands about 0.87*30 ≈ 26 units ahead.
        mHitPointUI.transform.position = mHSpeed * mHitTime * mShootSpeed + 
            new Vector3(mBulletPointObj.transform.position.x, 0, mBulletPointObj.transform.position.z);

        DrawTrajectory();
    }

    private void DrawTrajectory()
    {
        //算路程
        float mLong = (mHSpeed * mHitTime * mShootSpeed).magnitude;//算距离
        // One marker per 5 units. The cast applies to mLong before the division, so 26 units gives
        // 26/5 = 5 markers, and under 5 units there are none.
        mTragectoryCount = (int)mLong / 5;

        // The pool only grows; surplus markers are hidden below.
        if (mTragectoryCount > mTrajectoryList.Count)
        {
            InitTrajectory(mTragectoryCount - mTrajectoryList.Count);
        }

        for (int i = 0; i < mTrajectoryList.Count; i++)
        {
            if (i < mTragectoryCount)
            {
                // Markers fill from the end of the list, and step i uses fraction i/count of the
                // flight. With 5 markers they sit at 0, 0.2, 0.4, 0.6 and 0.8 of the flight time,
                // with none at the landing point.
                mTrajectoryList[mTrajectoryList.Count - 1 - i].GSetActive(true);
                //算出每个线条的坐标
                float mTmpPer = (float)i / (float)mTragectoryCount;
                Vector3 mTmpPos = mHSpeed * mHitTime * mShootSpeed * mTmpPer;
                // Height from the same formula, at t = mHitTime times the fraction.
                mTmpPos.y = mBulletPointObj.transform.position.y - mVSpeed * mHitTime * mTmpPer - mGravity * mHitTime * mTmpPer * mHitTime * mTmpPer;

                mTrajectoryList[mTrajectoryList.Count - 1 - i].transform.position = mTmpPos + new Vector3(mBulletPointObj.transform.position.x, 0, mBulletPointObj.transform.position.z);
                // Scale grows with i, from 0.001 at the launch point up to 0.001*count near the
                // landing point.
                mTrajectoryList[mTrajectoryList.Count - 1 - i].transform.localScale = new Vector3(0.001f, 0.001f, 0.001f) * (i + 1);
                // Each marker faces along the camera's forward.
                mTrajectoryList[mTrajectoryList.Count - 1 - i].transform.forward = CameraCtrl.GetIns.mCamera3D.transform.forward;
            }
            else
            {
                mTrajectoryList[mTrajectoryList.Count - 1 - i].GSetActive(false);
            }
        }
    }

    /// <summary>
    /// Loads count markers and adds them to the 3D canvas and to the pool.
    /// </summary>
    private void InitTrajectory(int count)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject mTmpTrajectory = PResMgr.GetObj("uiwidget__ar_dianline");
            PCanvas3DMgr.GetIns.AddUIObj(mTmpTrajectory, 1);
            mTrajectoryList.Add(mTmpTrajectory);
        }
    }

    private void HideTrajectory()
    {
        for (int i = 0; i < mTrajectoryList.Count; i++)
        {
            mTrajectoryList[i].GSetActive(false);
        }
    }

    void PlayShoot()
    {
        // Spawns nothing when fire was released during the charge.
        if (ARCopyCtrl.GetIns.mIsFire)
        {
            //播放子弹特效
            GameObject mTmpObj = null;
            // Fury and normal shells differ only in the effect loaded and the light colour.
            if (DATA_ARCopyinfo.GetIns.mBattleHurtRate > 1)
            {
                mTmpObj = PResMgr.GetObj("particle__ar_wq_005_fashe_red_boom");
                mTmpObj.transform.SetParent(CameraCtrl.GetIns.mCamera3DRoot.transform, false);
                mTmpObj.name = "BOOM";
                // Starts at the same local offset numbers as the bullet root, but under the camera
                // root.
                mTmpObj.transform.localPosition = new Vector3(0.13f, -0.285f, 1.256f);
                mTmpObj.transform.localEulerAngles = new Vector3(355, 0, 0);
                mTmpObj.transform.localScale = Vector3.one;
                // The collider gets a rigidbody with gravity off and kinematic on, so physics does
                // not move the shell.
                mTmpObj.AddComponent<SphereCollider>().radius = 0.5f;
                Rigidbody rigidbody = mTmpObj.AddComponent<Rigidbody>();
                rigidbody.useGravity = false;
                rigidbody.isKinematic = true;

                mShootLight.GetComponent<Light>().color = mDoubleColor;
            }
            else
            {
                mTmpObj = PResMgr.GetObj("particle__ar_wq_005_paodan_zd");
                mTmpObj.transform.SetParent(CameraCtrl.GetIns.mCamera3DRoot.transform, false);
                mTmpObj.name = "BOOM";
                mTmpObj.transform.localPosition = new Vector3(0.13f, -0.285f, 1.256f);
                mTmpObj.transform.localEulerAngles = new Vector3(355, 0, 0);
                mTmpObj.transform.localScale = Vector3.one;
                mTmpObj.AddComponent<SphereCollider>().radius = 0.5f;
                Rigidbody rigidbody = mTmpObj.AddComponent<Rigidbody>();
                rigidbody.useGravity = false;
                rigidbody.isKinematic = true;

                mShootLight.GetComponent<Light>().color = mNormalColor;
            }

            //震动
            CameraCtrl.GetIns.mCameraShake.ShakeCamera(0.02f, 0.2f);

            //射出子弹
            Shoot(mTmpObj);

            // The flash light stays on for 0.3 seconds.
            mShootLight.GSetActive(true);
            Invoke(CloseLight, 0.3f);
        }
    }

    void CloseLight()
    {
        mShootLight.GSetActive(false);
    }

    /// <summary>
    /// Ends a charge: hides both charge effects, returns to the stop animation and allows the next
    /// charge.
    /// </summary>
    void PlayShootEnd()
    {
        mPar2.GSetActive(false);
        mPar1.GSetActive(false);
        mWeaponAntor.Play("ar_wq_005_stop");
        isCanFire = true;
    }

    void Shoot(GameObject bullet)
    {
        GameObject mTmpBoom = null;
        // Picks the explosion from the pool for the current mode. Each pool reuses its first
        // inactive effect and loads a new one only when all are active.
        if (DATA_ARCopyinfo.GetIns.mBattleHurtRate > 1)
        {
            for (int i = 0; i < mBulletFuryBoomList.Count; i++)
            {
                if (!mBulletFuryBoomList[i].activeSelf)
                {
                    mTmpBoom = mBulletFuryBoomList[i];
                    break;
                }
            }
            if (mTmpBoom == null)
            {
                mTmpBoom = PResMgr.GetObj("particle__ar_wq_005_fashe_red_boom");
                mBulletFuryBoomList.Add(mTmpBoom);
            }
        }
        else
        {
            for (int i = 0; i < mBulletBoomList.Count; i++)
            {
                if (!mBulletBoomList[i].activeSelf)
                {
                    mTmpBoom = mBulletBoomList[i];
                    break;
                }
            }
            if (mTmpBoom == null)
            {
                mTmpBoom = PResMgr.GetObj("particle__ar_wq_005_fashe_red_boom");
                mBulletBoomList.Add(mTmpBoom);
            }
        }

        //计算伤害
        if (CheckCritical())
        {

            // Critical damage is the player's plus the equip's CriticalDamage when the roll hits,
            // otherwise 0.
            mCriticalValue = DATA_PlayerInfo.GetIns.mTBattleInfo.CriticalDamage + mEquipTbData.CriticalDamage; //暴击伤害值
        }
        else
        {

            mCriticalValue = 0;
        }
        // Base attack times a random percent from the summed accuracy to 100, integer-divided by
        // 100. Attack 80 with accuracy 70 gives 56 to 80.
        mHurtValue = (DATA_PlayerInfo.GetIns.mTBattleInfo.AttackValue + mEquipTbData.AttackValue) * UnityEngine.Random.Range(mEquipTbData.Accuracy + DATA_PlayerInfo.GetIns.mTBattleInfo.Accuracy, 101) / 100; //伤害值

        //添加射击脚本
        CannonBullet bulletdata = PAddComponentOnce<CannonBullet>(bullet);
        // Hands the shell this shot's damage, the explosion effect, and the same start point,
        // speed, gravity, flight time and direction that the forecast used.
        bulletdata.SetValue(mHurtValue, mCriticalValue);
        bulletdata.startpos = mBulletPointObj.transform.position;
        bulletdata.speed = mShootSpeed;
        bulletdata.gravity = mGravity;
        bulletdata.mShootTime = mHitTime;
        bulletdata.mBoomPar = mTmpBoom;
        bulletdata.forward = mBulletPointObj.transform.forward;

        // Stops the charge sound before playing the launch sound.
        SoundCtrl.GetIns.StopSoundByName("sound__yx_ar_wq_003_born01");
        SoundCtrl.GetIns.PlayAudio("sound__yx_ar_wq_003_fashe01", false, false);

    }

    /// <summary>
    /// 系统界面设置武器位置（竖屏）
    /// </summary>
    public void ScenePortraitReset()
    {
        // Portrait system screen: puts the model at local position zero, then re-aims the bullet
        // root because its position changed.
        mWeaponBaseObj.transform.localPosition = Vector3.zero;
        mBulletPointObj.transform.forward = CameraCtrl.GetIns.mCamera3D.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 100)) - mBulletPointObj.transform.position;//设置炮弹射线
        mBulletPointObj.transform.localEulerAngles = new Vector3(mBulletPointObj.transform.localEulerAngles.x, mBulletPointObj.transform.localEulerAngles.y, 0);
    }

    /// <summary>
    /// 系统界面设置武器位置（横屏）
    /// </summary>
    public void SceneLandscapeReset()
    {
        // Landscape: shifts the model 0.3 to the right, then re-aims the root the same way.
        mWeaponBaseObj.transform.localPosition = new Vector3(0.3f, 0, 0);
        mBulletPointObj.transform.forward = CameraCtrl.GetIns.mCamera3D.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 100)) - mBulletPointObj.transform.position;//设置炮弹射线
        mBulletPointObj.transform.localEulerAngles = new Vector3(mBulletPointObj.transform.localEulerAngles.x, mBulletPointObj.transform.localEulerAngles.y, 0);
    }

    /// <summary>
    /// 暴击判定
    /// </summary>
    /// <returns></returns>
    private bool CheckCritical()
    {
        // Rolls 0 to 100 inclusive and crits when the roll is at most the summed rate, so a rate
        // of 30 crits on 31 of 101 rolls.
        int num = UnityEngine.Random.Range(0, 101);
        if (num <= DATA_PlayerInfo.GetIns.mTBattleInfo.CriticalRate + mEquipTbData.CriticalRate)
        {
            return true;
        }
        return false;
    }
}
