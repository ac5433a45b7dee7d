/*
 * Builds and tears down a fortress's scene presence from mModelInfo. CreateModel derives a level
 * suffix, then FirstCreat loads a camp-specific model, loop and range effects, a clickable trigger
 * collider with a battle role, a hidden blood bar and a hidden connect-selection widget. Blue and
 * green camps get tinted models and range rings; any other camp gets an empty placeholder and a
 * plain loop effect, and attack effects load for every camp except neutral. Clicks on the collider
 * reach OnChose, which forwards to OnChoseModel. DestorySelf removes the model, blood bar,
 * selection widget and this object.
 */
using UnityEngine;
using DG.Tweening;
using Table;

/// <summary>
/// 要塞模型显示与控制
/// </summary>
public class FortressModelRole : PMonoBase
{
    /// <summary>
    /// Must be filled before CreateModel; its level and campType drive everything FirstCreat
    /// builds.
    /// </summary>
    public  stFortressModel mModelInfo;
    public bool mIsUsing;

    /// <summary>
    /// Table row looked up by id 1 and the model's level; supplies AttackRange and ModelHeight.
    /// </summary>
    public Fortress mStationTbData;
    public GameObject mMobObj;

    public GameObject mColiderObj;
    public BoxCollider mBoxCollider;    //防止点击发生ngui穿透
    public Animator mAnimator;

    public RectTransform mBloodImage;//血条图
    public GameObject mBloodBar;//血条

    public GameObject mConnectChoseUI;

    public GameObject mRangePar;

    public ParticleSystem mRangeParSystem;//要塞光圈特效
    public ParticleSystem mRangeParSystemC;//要塞光圈特效
    /// <summary>
    /// Set in FirstCreat to AttackRange * 170 / 60.
    /// </summary>
    public float mTempRangeSize; //记录值用于攻击后消耗
    public Color mTempRangeColor;//记录值用于攻击后消耗

    public GameObject mNormalLoopPar;
    public GameObject mFortressNormalRangePar;
    public ParticleSystem mFNormalRangeParSys;//常驻圈特效

    public float mBloodWidth = 106.3f;
    

    /// <summary>
    /// Invoked when the fortress collider is clicked; may stay null.
    /// </summary>
    public  PAction OnChoseModel;

    public BattleRoleBase mBattleRole;

    public GameObject mShootPar;
    public GameObject mHitPar;
    public GameObject mAttackAudio;

    private string mLevelStr;
    

    /// <summary>
    /// Relies on mLevelStr, so it is reached through CreateModel.
    /// </summary>
    private void FirstCreat()
    {
        mStationTbData = Singleton<FortressManager>.Instance.GetItem(1 , mModelInfo.level);

        if (mModelInfo.campType == ECampType.CampBlue)
        {
            // The resource key is the camp prefix plus the level suffix, so level 3 below the
            // maximum appends "03".
            mMobObj = PResMgr.GetObj(PCompSingleTon<DATA_FortressInfo>.GetIns.mBlueModelStr + mLevelStr);
            mMobObj.transform.SetParent(transform, false);
            mMobObj.transform.localEulerAngles = new Vector3(0, 90, 0);
            gameObject.name = "FortressBlue";
            mNormalLoopPar = PResMgr.GetObj("particle__jz_jizhan01_blue");
            mNormalLoopPar.transform.SetParent(mMobObj.transform, false);
            Global.ChangeParColor(mNormalLoopPar, Global.ViewCircleBlue);

            // The range ring is loaded only when none exists yet; the colour is applied on every
            // call.
            if (mRangePar == null)
            {
                mRangePar = PResMgr.GetObj("particle__tx_jz_cx_lv01");
                mRangePar.transform.SetParent(mMobObj.transform, false);
                mRangeParSystem = mRangePar.GetComponent<ParticleSystem>();
                mRangeParSystemC = PGetChild(mRangePar, "quan", true).GetComponent<ParticleSystem>();
            }
            Global.ChangeParColor(mRangePar, Global.ViewCircleBlue);
            mTempRangeColor = Global.ViewCircleBlue;
        }
        else if (mModelInfo.campType == ECampType.CampGreen)
        {
            mMobObj = PResMgr.GetObj(PCompSingleTon<DATA_FortressInfo>.GetIns.mGreeModelStr + mLevelStr);
            mMobObj.transform.SetParent(transform, false);
            mMobObj.transform.localEulerAngles = new Vector3(0, 90, 0);
            gameObject.name = "FortressGreen";
            mNormalLoopPar = PResMgr.GetObj("particle__jz_jizhan01_blue");
            mNormalLoopPar.transform.SetParent(mMobObj.transform, false);
            Global.ChangeParColor(mNormalLoopPar, Global.ViewCircleGreen);

            if (mRangePar == null)
            {
                mRangePar = PResMgr.GetObj("particle__tx_jz_cx_lv01");
                mRangePar.transform.SetParent(mMobObj.transform, false);
                mRangeParSystem = mRangePar.GetComponent<ParticleSystem>();
                mRangeParSystemC = PGetChild(mRangePar, "quan", true).GetComponent<ParticleSystem>();
            }
            Global.ChangeParColor(mRangePar, Global.ViewCircleGreen);
            mTempRangeColor = Global.ViewCircleGreen;
        }
        else
        {
            // Other camps get an empty placeholder with no range ring, and the persistent ring is
            // drawn white.
            mMobObj = new GameObject();
            mMobObj.transform.SetParent(transform, false);
            mMobObj.transform.localEulerAngles = new Vector3(0, 90, 0);
            mMobObj.name = "BaseStop";

            mNormalLoopPar = PResMgr.GetObj("particle__jz_zl");
            mNormalLoopPar.transform.SetParent(mMobObj.transform, false);

            mTempRangeColor = Global.ViewCircleWhite;
            mRangePar = null;
        }


        mTempRangeSize = mStationTbData.AttackRange;
        // An AttackRange of 60 gives a ring size of 170, and 120 gives 340.
        mTempRangeSize = mTempRangeSize * 170 / 60;
        if (mRangeParSystem != null)
        {
            mRangeParSystem.startSize = mTempRangeSize;
            // An AttackRange of 60 gives an inner ring size of 1.4 + 20 / 5 * 0.1 = 1.8.
            mRangeParSystemC.startSize = 1.4f + (mStationTbData.AttackRange - 40) / 5 * 0.1f;
        }

        mFortressNormalRangePar = PResMgr.GetObj("particle__tx_jz_cx_qiji"); //要塞自带圈
        mFortressNormalRangePar.transform.SetParent(mMobObj.transform, false);
        mFNormalRangeParSys = PGetChild(mFortressNormalRangePar, "quan", true).GetComponent<ParticleSystem>();
        // The persistent ring uses the same size and colour as the range ring.
        PlayFNormalLoopPar(mTempRangeSize, mTempRangeColor, transform.position);

        mMobObj.transform.position = transform.position;

        // The trigger box spans 15 by 20 by 15 units, and its centre at height 10 puts its base at
        // the model's origin; ColliderTrigger routes clicks to OnChose.
        mColiderObj = new GameObject();
        mColiderObj.name = "center";
        mColiderObj.transform.SetParent(mMobObj.transform, false);
        mBoxCollider = mColiderObj.AddComponent<BoxCollider>();
        mBoxCollider.center = new Vector3(0, 10, 0);
        mBoxCollider.size = new Vector3(15, 20, 15);
        mBoxCollider.isTrigger = true;
        ColliderTrigger trigger = mColiderObj.AddComponent<ColliderTrigger>();
        trigger.OnClickChoseCallBack = OnChose;

        mBattleRole = mColiderObj.AddComponent<BattleRoleBase>();
        mBattleRole.mBattleRoleType = EBattleRoleType.FortressRole;

        mAnimator = mMobObj.GetComponent<Animator>();


        #region 血条控制
        // Created once and placed ModelHeight + 5 above the fortress, then hidden until it is
        // needed.
        if (mBloodBar == null)
        {
            mBloodBar = PResMgr.GetObj("uiwidget__jz_xuetiao");
            PCanvas3DMgr.GetIns.AddUIBlood(mBloodBar, 0.05f);
            mBloodImage = PGetChild(mBloodBar, "xuexiao01", true).GetComponent<RectTransform>();
            mBloodBar.transform.position = transform.position + Vector3.up * (mStationTbData.ModelHeight + 5);
        }
        mBloodBar.SetActive(false);
        #endregion 血条控制
        #region 基地连接选择
        // Placed 3 units up and turned 90 degrees on X so it lies flat on the map; hidden until a
        // connection is chosen.
        if (mConnectChoseUI == null)
        {
            mConnectChoseUI = PResMgr.GetObj("uiwidget__tx_dituxuanzhe");
            PCanvas3DMgr.GetIns.AddUIBlood(mConnectChoseUI, 0.25f);
            mConnectChoseUI.transform.position = transform.position + Vector3.up * 3;
            mConnectChoseUI.transform.localEulerAngles = new Vector3(90, 0, 0);
        }
        mConnectChoseUI.SetActive(false);
        #endregion 基地连接选择
        #region 要塞攻击特效加载
        // Shoot, hit and audio effects are children of this object, loaded hidden for activation
        // later.
        if (mModelInfo.campType != ECampType.CampNeutral)
        {
            mShootPar = PResMgr.GetObj("particle__tx_jz_jg_star");
            mShootPar.transform.SetParent(transform, false);
            mShootPar.SetActive(false);
            mHitPar = PResMgr.GetObj("particle__tx_jz_jg_hit");
            mHitPar.transform.SetParent(transform, false);
            mHitPar.SetActive(false);
            mAttackAudio = PResMgr.GetObj("particle__yx_jz_fy_002_star");
            mAttackAudio.transform.SetParent(transform, false);
            mAttackAudio.SetActive(false);
        }
        mAnimator = mMobObj.GetComponent<Animator>();
        #endregion 要塞攻击特效加载

    }

    /// <summary>
    /// Resizes, recolours and moves the persistent ring; it needs FirstCreat first, which sets
    /// mFNormalRangeParSys.
    /// </summary>
    public void PlayFNormalLoopPar(float size, Color color , Vector3 pos)
    {
        mFNormalRangeParSys.startSize = size;
        mFNormalRangeParSys.startColor = color;
        mFortressNormalRangePar.transform.position = pos;
    }

    public void CreateModel()
    {
        // Levels below the maximum get a leading zero; with a maximum of 10, level 3 gives "03"
        // and level 10 gives "10".
        if (mModelInfo.level < PGlobalSetting.GetIns.mFortressMaxLevel)
        {
            mLevelStr = "0" + mModelInfo.level.ToString();
        }
        else
        {
            mLevelStr = mModelInfo.level.ToString();
        }
        FirstCreat();
    }

    void OnChose()
    {
        if (null != OnChoseModel)
        {
            OnChoseModel();
        }
    }



    /// <summary>
    /// The blood bar and selection widget are added to the 3D canvas rather than under this object,
    /// so they are destroyed separately; the model and attack effects go with this object.
    /// </summary>
    public void DestorySelf()
    {
        if (mMobObj != null)
        {
            Destroy(mMobObj);
        }

        if (mBloodBar != null)
        {
            Destroy(mBloodBar);
        }
        if (mConnectChoseUI != null)
        {
            Destroy(mConnectChoseUI);
        }
        Destroy(gameObject);
    }
}
