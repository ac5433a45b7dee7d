/*
 * Drives a rapid-fire gun in the AR battle. SetData loads the model and its six muzzle effects
 * from an equip table row, ShowWeapon places and reveals it, and CloseWeapon plays the exit
 * animation and then hides it. Once the show delay ends, each frame with fire held plays a muzzle
 * flash every 0.125 seconds and deals damage every AttackSpeed seconds, on separate timers. Damage
 * goes to the current target monster; with no target, a pooled bullet-hole effect is placed at a
 * shared hit position. SetData must run before the other public methods, since they all use the
 * model it loads.
 */
using Table;
using System;
using System.Collections.Generic;
using UnityEngine;

public class WeaponRemoteMain : PCompSingleTon<WeaponRemoteMain>
{
    public Equip mEquipTbData;//装备表数据
    private GameObject mWeaponBaseObj;//武器模型
    private Animator mGunAnim;//武器动画
    private float mShootSpeed;//发射速度
    /// <summary>
    /// Muzzle flash interval in seconds, kept apart from the damage interval, which comes from
    /// AttackSpeed.
    /// </summary>
    private float mShootRate = 0.125f;//发射间隔
    private float mShootRange;//射击范围
    /// <summary>
    /// Time.time of the last muzzle flash, compared with mShootRate.
    /// </summary>
    private float mReShootTime;//重置射击计时
    /// <summary>
    /// Time.time of the last damage tick, compared with the equip AttackSpeed.
    /// </summary>
    private float mReShootHurtTime;//重置射击计时
    /// <summary>
    /// Keeps the attack animation from restarting on every flash; it is cleared when fire stops or
    /// the weapon is shown.
    /// </summary>
    private bool mIsPlayAttack = false;//是否播放了动画
    private int mHurtValue;//基础伤害值
    private int mCriticalValue;//暴击伤害值

    /// <summary>
    /// Viewport-space rectangle. SetData makes it 0.1 wide and centred at 0.5, so it spans 0.45 to
    /// 0.55 on each axis.
    /// </summary>
    private Rect mShootArea;//射击范围
    private List<GameObject> mBulletHolePar;//子弹孔特效对象池
    private GameObject mHolePar;//子弹孔特效
    private List<GameObject> mFireParList;//开火特效

    /// <summary>
    /// Gates the update. It is true only from one second after ShowWeapon until CloseWeapon.
    /// </summary>
    private bool isEnable = false;

    /// <summary>
    /// The lists are created here so that SetData can clear and fill them; SetData must not run
    /// before this.
    /// </summary>
    protected override void AwakeCallback()
    {
        mBulletHolePar = new List<GameObject>();
        mFireParList = new List<GameObject>();
    }

    /// <summary>
    /// 设置武器数据
    /// </summary>
    /// <param name="data"></param>
    public void SetData(Table.Equip data)
    {
        mEquipTbData = data;

        // Destroying the old model also removes the old muzzle effects parented under it, which is
        // why the list is cleared below.
        if (mWeaponBaseObj != null)
        {
            GameObject.Destroy(mWeaponBaseObj);
        }

        mWeaponBaseObj = PResMgr.GetObj("model__ar_wq_004");
        mWeaponBaseObj.name = "WeaponGun";

        //特效引用
        mFireParList.Clear();
        // Loops i from 1 to 6 and puts one effect under each muzzle child, L1 to L6; Shoot relies
        // on exactly six entries.
        for (int i = 1; i < 7; i++)
        {
            GameObject par = PResMgr.GetObj("particle__ar_wq_004_sk01");
            par.transform.SetParent(PGetChild(mWeaponBaseObj, "L" + i.ToString(), true).transform, false);
            mFireParList.Add(par);
        }

        mGunAnim = mWeaponBaseObj.GetComponent<Animator>();

        // The model stays hidden until ShowWeapon.
        mWeaponBaseObj.GSetActive(false);

        mShootSpeed = mEquipTbData.AttackSpeed;
        // Set to three times the player's view radius.
        mShootRange = DATA_PlayerInfo.GetIns.mTBattleInfo.ViewRadius * 3;

        mShootArea.size = new Vector2(0.1f, 0.1f);
        mShootArea.center = new Vector2(0.5f, 0.5f);
    }

    #region 武器
    /// <summary>
    /// 初始化武器位置
    /// </summary>
    public void InitWeaponObj()
    {
        List<Vector3> mPosList = new List<Vector3>();
        // A row whose DetailTipsPos has no '|' leaves the weapon hidden and unplaced.
        if (!Singleton<EquipManager>.Instance.GetItem(mEquipTbData.ID).DetailTipsPos.Contains("|"))
        {
            return;
        }

        mWeaponBaseObj.GSetActive(true);
        mWeaponBaseObj.transform.SetParent(CameraCtrl.GetIns.mCamera3DRoot.transform, false);

        //横竖屏检测
        if (Screen.orientation == ScreenOrientation.Landscape || Screen.orientation == ScreenOrientation.LandscapeRight)
        {

            // Each '|'-separated group is x,y,z. Groups 0, 1 and 2 become local position, Euler
            // angles and scale, so at least three groups are needed, for example
            // "0,-0.4,1|340,350,0|0.4,0.4,0.4".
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
            // Every other orientation uses the portrait string, with the same layout.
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
    }

    public void ShowWeapon()
    {
        // Cancels a pending hide from CloseWeapon so that a quick close-then-show does not hide
        // the weapon after it appears.
        CancelInvoke(CloseWeaponEnd);
        DATA_ARCopyinfo.GetIns.mARCurWeaponData = mEquipTbData;
        mWeaponBaseObj.GSetActive(true);
        InitWeaponObj();
        mGunAnim.Play("ar_wq_004_star");
        // Input stays disabled during the one-second intro animation.
        Invoke(ShowWeaponEnd, 1f);
    }

    void ShowWeaponEnd()
    {
        isEnable = true;
        mIsPlayAttack = false;
    }

    public void CloseWeapon()
    {
        // Cancels a pending enable so the weapon cannot become active again while it closes.
        CancelInvoke(ShowWeaponEnd);
        isEnable = false;
        mGunAnim.Play("ar_wq_004_end");
        // Hides the model after 1.17 seconds, letting the exit animation finish.
        Invoke(CloseWeaponEnd, 1.17f);

    }

    void CloseWeaponEnd()
    {
        mWeaponBaseObj.GSetActive(false);
    }
    #endregion

    protected override void UpdateCallback()
    {
        // Nothing runs unless the real-mode flag, the show delay and an unfinished battle all
        // allow it.
        if (!Main.Ins.mIsReal)
        {
            return;
        }

        if (!isEnable)
        {
            return;
        }

        if (ARCopyCtrl.GetIns.mIsBattleEnd)
        {
            return;
        }

        if (ARCopyCtrl.GetIns.mIsFire)
        {
            // Flashes and damage use separate timers. With AttackSpeed 0.5, flashes come every
            // 0.125 seconds while damage lands every 0.5 seconds, about four flashes per hit.
            if (Time.time - mReShootTime > mShootRate)
            {
                //播放生成粒子特效
                Shoot();

                if (!mIsPlayAttack) { mGunAnim.Play("ar_wq_004_att01"); mIsPlayAttack = true; }

                mReShootTime = Time.time;
            }

            if (Time.time - mReShootHurtTime > mEquipTbData.AttackSpeed)
            {
                ShootHurt();
                mReShootHurtTime = Time.time;
            }
            //开始震动
            if (CameraCtrl.GetIns.mCameraShake.isshakeCamera == false)
            {
                // A new shake starts only after the previous one has ended.
                CameraCtrl.GetIns.mCameraShake.ShakeCamera(0.005f, 0.5f);
            }
        }
        else
        {
            //停止震动
            mFireCount = 0;
            // Releasing fire resets the muzzle cycle to L1, clears the attack animation flag and
            // returns to the idle loop.
            mIsPlayAttack = false;
            mGunAnim.Play("ar_wq_004_star_loop");
            if (CameraCtrl.GetIns.mCameraShake.isshakeCamera == true)
            {
                CameraCtrl.GetIns.mCameraShake.StopShakeCamera();
            }
        }
    }

    /// <summary>
    /// 射击攻击
    /// </summary>
    void ShootHurt()
    {
        //记录射击次数
        DATA_ARCopyinfo.GetIns.mBattleAttackCount++;

        // Critical damage is the player's plus the equip's CriticalDamage on a crit, otherwise 0.
        if (CheckCritical())
        {
            mCriticalValue = DATA_PlayerInfo.GetIns.mTBattleInfo.CriticalDamage + mEquipTbData.CriticalDamage; //暴击伤害值
        }
        else
        {
            mCriticalValue = 0;
        }
        // Base attack is scaled by a random percent from the summed accuracy to 100, then
        // integer-divided by 100. For example, attack 50+30 = 80 with accuracy 60+10 = 70 gives
        // 80*70/100 = 56 up to 80*100/100 = 80.
        mHurtValue = (DATA_PlayerInfo.GetIns.mTBattleInfo.AttackValue + mEquipTbData.AttackValue) * UnityEngine.Random.Range(mEquipTbData.Accuracy + DATA_PlayerInfo.GetIns.mTBattleInfo.Accuracy, 101) / 100; //伤害值
        // With no target, the damage is computed but not dealt.
        if (DATA_ARCopyinfo.GetIns.mTargetMonster != null)
        {
            DATA_ARCopyinfo.GetIns.mTargetMonster.GetHurt(mHurtValue, mCriticalValue);
        }


    }

    /// <summary>
    /// Index of the next muzzle effect; Shoot wraps it into the range 0 to 5.
    /// </summary>
    int mFireCount = 0;

    /// <summary>
    /// 射击武器
    /// </summary>
    void Shoot()
    {
        SoundCtrl.GetIns.PlayAudio("sound__ar_wq_001", false, false);

        // Wraps before use: counts 0 to 5 map to muzzles L1 to L6, and a count of 6 goes back to
        // 0.
        mFireCount = mFireCount % 6;
        mFireParList[mFireCount].PlayParticle();
        mFireCount++;
        if (DATA_ARCopyinfo.GetIns.mTargetMonster == null)//显示子弹孔特效
        {
            // Hole effects appear only when the shared hole position has y exactly 0.
            if (DATA_ARCopyinfo.GetIns.mBulletHolePos.y != 0) return;

            mHolePar = null;
            // Reuses the first inactive pooled effect. A new one is loaded only when every pooled
            // effect is active, so the pool grows to the peak number of visible holes.
            for (int i = 0; i < mBulletHolePar.Count; i++)
            {
                if (!mBulletHolePar[i].activeSelf)
                {
                    mHolePar = mBulletHolePar[i];
                    break;
                }
            }
            if (mHolePar == null)
            {
                mHolePar = PResMgr.GetObj("particle__tx_dankong");
                mBulletHolePar.Add(mHolePar);
            }

            mHolePar.transform.position = DATA_ARCopyinfo.GetIns.mBulletHolePos;

            mHolePar.PlayParticle();

            // Adds a PActionUnActive with a one-second delay on every use.
            mHolePar.AddComponent<PActionUnActive>().SetDelay(1);
        }
    }

    /// <summary>
    /// 系统界面设置武器位置（竖屏）
    /// </summary>
    public void ScenePortraitReset()
    {
        // Fixed portrait pose for the system screen, not read from the equip table.
        mWeaponBaseObj.transform.localPosition = new Vector3(0.165f, -0.411f, 1.05f);
        mWeaponBaseObj.transform.localEulerAngles = new Vector3(343.4f, 353.4f, 1.43f);
        mWeaponBaseObj.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
    }

    /// <summary>
    /// 系统界面设置武器位置（横屏）
    /// </summary>
    public void SceneLandscapeReset()
    {
        mWeaponBaseObj.transform.localPosition = new Vector3(0.72f, -0.396f, 1.1f);
        mWeaponBaseObj.transform.localEulerAngles = new Vector3(347.3f, 350f, 2f);
        mWeaponBaseObj.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
    }

    /// <summary>
    /// 暴击判定
    /// </summary>
    /// <returns></returns>
    private bool CheckCritical()
    {
        // Rolls 0 to 100 inclusive and crits when the roll is at most the summed rate. A rate of
        // 30 crits on 31 of 101 rolls, and a rate of 100 or more always crits.
        int num = UnityEngine.Random.Range(0, 101);
        if (num <= DATA_PlayerInfo.GetIns.mTBattleInfo.CriticalRate + mEquipTbData.CriticalRate)
        {
            return true;
        }
        return false;
    }
}
