/*
 * Runs the heads-up display for an AR battle as a singleton UI panel. InitAwakes builds every
 * widget once: it loads them through PResMgr, finds them by child name and wires the buttons.
 * OnOpenUI then resets per-battle state, and InitWeaponUI enables each equipment slot from the
 * player's equipment bar. Each frame UpdateCallback checks for a win or the out-of-range exit,
 * runs BattleUpdate (firing input, crosshair raycast, hit-marker fade, low-HP flash), refreshes
 * the radar and HP bar, reacts to orientation changes and handles picking a target for Sp02. Skill
 * buttons send a UseTerminalEquip request and take a charge from DATA_ARCopyinfo; they then start
 * a BtnCDClock cooldown, or disable the button on the last charge. Leaving the battle goes through
 * OnARBack, which sets ARCopyCtrl.mIsBattleEnd so that a later call only shows the enter cover
 * instead of sending the result again.
 */
using DG.Tweening;
using Table;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// [AR战斗主界面]
/// </summary>
public class UI_MainAR : PUISingleTon<UI_MainAR>
{
    /// <summary>
    /// The child "zhandou"; the weapon and skill slot buttons are found under it by their "wuqi"
    /// slot names.
    /// </summary>
    public GameObject mBattleUIRoot;
    /// <summary>
    /// Taken from mUIRoot once the panel prefab is loaded.
    /// </summary>
    public Animator mAnimator;
    /// <summary>
    /// OnHarm restarts clip "jizhong01" on this animator from time 0 on every hit.
    /// </summary>
    public Animator mHarmParAnimator;
    #region 动态UI
    /// <summary>
    /// Button--ON
    /// </summary>
    private Button mCameraOffBtn;
    /// <summary>
    /// Button--OFF
    /// </summary>
    private Button mCameraOnBtn;
    /// <summary>
    /// 血条
    /// </summary>
    private Image mHpBar;
    /// <summary>
    /// 需要抽空的受击血条
    /// </summary>
    private Image mEnergyBarHurt;
    /// <summary>
    /// 血条Root
    /// </summary>
    private GameObject mHpBarRoot;
    /// <summary>
    /// 雷达
    /// </summary>
    private GameObject mRadar;
    /// <summary>
    /// 视角
    /// </summary>
    private GameObject mFaceTo;
    /// <summary>
    /// 场景灯光
    /// </summary>
    private GameObject mSceneLight;
    /// <summary>
    /// 死亡UIPar
    /// </summary>
    private GameObject mDeathUIPar;
    /// <summary>
    /// 防御UIPar
    /// </summary>
    private GameObject mDefendUIPar;
    /// <summary>
    /// 狂暴UIPar
    /// </summary>
    private GameObject mFuryUIPar;
    /// <summary>
    /// Boss血条
    /// </summary>
    private GameObject mBossHP;
    /// <summary>
    /// Fill image inside mBossHP; ShowBossHPBar writes the boss health rate into its fillAmount.
    /// </summary>
    private Image mBossHPImage;

    /// <summary>
    /// Main remote weapon button (slot 0); SwitchToRemoteMain is its click handler.
    /// </summary>
    private Button mBtnRemoteMain;
    /// <summary>
    /// Icon beside the button; InitWeaponUI hides it when equipment slot 0 is empty.
    /// </summary>
    private Image mBtnRemoteMainImage;
    /// <summary>
    /// The "ditu" frame that marks this weapon as the selected one; SetUnChosed clears all three
    /// frames.
    /// </summary>
    private GameObject mBtnRemoteMainChose;

    private Button mBtnRemoteSecondary;
    private Image mBtnRemoteSecondaryImage;
    private GameObject mBtnRemoteSecondaryChose;

    private Button mBtnCloseWeapon;
    private Image mBtnCloseWeaponImage;
    private GameObject mBtnCloseWeaponChose;
    /// <summary>
    /// 狂暴
    /// </summary>
    private Button mBtnBuff;
    /// <summary>
    /// Selection marker for the buff slot, looked up under this object rather than under the
    /// button's parent.
    /// </summary>
    private GameObject mBtnBuffChose;
    /// <summary>
    /// 回血
    /// </summary>
    private Button mBtnHeal;
    private GameObject mBtnHealChose;
    /// <summary>
    /// 防御
    /// </summary>
    private Button mBtnSp01;
    private GameObject mBtnSp01Chose;
    /// <summary>
    /// 火箭
    /// </summary>
    private Button mBtnSp02;
    private GameObject mBtnSp02Chose;

    /// <summary>
    /// These icons also serve as the BtnCDClock cover images, and they are tinted opaque red when
    /// their charges run out.
    /// </summary>
    private Image mBtnBuffImage;
    private Image mBtnHealImage;
    private Image mBtnSp01Image;
    private Image mBtnSp02Image;

    /// <summary>
    /// Cooldown components added to the four skill buttons at init; a cooldown starts only when a
    /// charge remains after use.
    /// </summary>
    private BtnCDClock mBtnHealCD;
    private BtnCDClock mBtnBuffCD;
    private BtnCDClock mBtnSp01CD;
    private BtnCDClock mBtnSp02CD;

    /// <summary>
    /// Charge counters; each Text is a child of its icon, so hiding the icon also hides the count.
    /// </summary>
    private Text mBtnHealNumTxt;
    private Text mBtnBuffNumTxt;
    private Text mBtnSp01NumTxt;
    private Text mBtnSp02NumTxt;

    /// <summary>
    /// Screen area where a touch or left click counts as firing, in the coordinates returned by
    /// PCommon.ConvertTo2DPos. With size 300x500 and centre (205,-350) it covers x from 55 to 355
    /// and y from -600 to -100.
    /// </summary>
    private Rect mFireRect;
    /// <summary>
    /// Update中的点击位置
    /// </summary>
    private Vector2 mTouchPos;
    /// <summary>
    /// 防御受击的粒子Par
    /// </summary>
    private GameObject mDefendHitPar;
    /// <summary>
    /// 防御受击的粒子池
    /// </summary>
    List<GameObject> mDefendHitList;
    /// <summary>
    /// 普通受击的粒子池
    /// </summary>
    List<GameObject> mNormalHitList;
    /// <summary>
    /// 普通受击的粒子Par
    /// </summary>
    private GameObject mNormalHitPar;
    /// <summary>
    /// 全屏红框
    /// </summary>
    private GameObject mHarmPar;
    /// <summary>
    /// 游戏内退
    /// </summary>
    private Button mSwitchToUnreal;

    /// <summary>
    /// 准心
    /// </summary>
    public GameObject mFrontSight;
    public RectTransform mFrontSightRect;
    public GameObject mFrontSightHit;
    /// <summary>
    /// 命中计数
    /// </summary>
    public int mHitCount;

    /// <summary>
    /// 红点池
    /// </summary>
    List<GameObject> mReds;
    /// <summary>
    /// Boss红点池
    /// </summary>
    List<GameObject> mBossReds;
    /// <summary>
    /// 白点池
    /// </summary>
    List<GameObject> mWhites;
    private float mHpBarWidth = 269f;
    public bool isDone = false;

    #endregion

    private float mCompassUpTime = 0f;
    /// <summary>
    /// Time of the last crosshair raycast; BattleUpdate repeats the raycast only after more than
    /// 0.1 s.
    /// </summary>
    private float mFrontSightUpTime = 0f;
    /// <summary>
    /// Current alpha of the hit marker while it fades out; OnHitTarget sets it back to 1.
    /// </summary>
    float mHideAlpha = 1f;
    /// <summary>
    /// Time of the last hit or fade step; it sets both the 0.5 s hold and the 0.1 s fade steps.
    /// </summary>
    private float mFadeHideTime = 0f;
    /// <summary>
    /// False while the hit marker is being held after a hit, true once it has started fading.
    /// </summary>
    private bool mIsHiding = false;
    /// <summary>
    /// Radar radius in UI units; an enemy exactly mViewRange away is drawn this far from the radar
    /// centre.
    /// </summary>
    private float mRadarUIrange = 100f;
    float mTempRate;
    Ray mRay;
    Vector3 mHitPoint;
    BattleRoleBase mBattleRoleBase;
    Vector3 mTempV3;
    /// <summary>
    /// Seconds the low-HP flash takes to move alpha by 1.0; each frame adds or subtracts deltaTime
    /// divided by this.
    /// </summary>
    float mHpBarFlashRate = 1f;
    /// <summary>
    /// Lowest HP bar alpha in the flash cycle; once alpha falls below it, the direction flips back
    /// to rising.
    /// </summary>
    float mHpBarFlashAlpha = 0.5f;
    /// <summary>
    /// True while the flash alpha is rising, false while it is falling.
    /// </summary>
    bool mHpBarFlashTage = true;
    /// <summary>
    /// Orientation that was last applied to the layout; ScreenOrientationCheck acts only when
    /// Screen.orientation differs from it.
    /// </summary>
    private ScreenOrientation mScreenOR = ScreenOrientation.Portrait;
    Color mTempColor;
    /// <summary>
    /// Set by any equipment-use request; LeaveAR sends its two reset requests only when this is
    /// true.
    /// </summary>
    bool mIsOperate = false;
    /// <summary>
    /// Time the last out-of-range countdown tip was shown; tips are at least 10 s apart.
    /// </summary>
    private float mShowTipTime;
    /// <summary>
    /// Seconds left in the 30 s out-of-range countdown.
    /// </summary>
    private int mTempTime;
    private GameObject mGetEnergyPar;
    public bool mIsInitDone;
    /// <summary>
    /// True only when the current press began outside any UI element, so that its release may pick
    /// a Sp02 target.
    /// </summary>
    bool mCanCheckUp;
    private GameObject mSp2Modle;
    /// <summary>
    /// Sp02 icon colour captured at init before any red tint; it restores icons whose charges are
    /// above zero.
    /// </summary>
    private Color mBtnDefaultColor;
    public UI_MainAR()
    {
    }

    /// <summary>
    /// Clears the ready flag; StartInit sets it again when its coroutine finishes.
    /// </summary>
    protected override void AwakeCallback()
    {
        mIsInitDone = false;
    }

    /// <summary>
    /// OnOpenUI uses fields that InitAwakes assigns, so the panel should be opened only after
    /// mIsInitDone becomes true.
    /// </summary>
    public void StartInit()
    {
        StartCoroutine(InitAwakes());
    }

    /// <summary>
    /// One-time construction of every widget and listener; the layout depends on the child names
    /// used below.
    /// </summary>
    IEnumerator InitAwakes()
    {
        mUIType = EUIType.DynamicAdd;
        // Marks the panel to be kept across scene loads.
        SetNotDestroy();

        //射击区域
        mFireRect = new Rect();
        // Size is set before center because setting center moves the rect while keeping its size;
        // in the other order, setting size would keep the old corner and shift the centre.
        mFireRect.size = new Vector2(300, 500);
        mFireRect.center = new Vector2(205f, -350);

        mReds = new List<GameObject>();
        mBossReds = new List<GameObject>();
        mWhites = new List<GameObject>();
        mDefendHitList = new List<GameObject>();
        mNormalHitList = new List<GameObject>();
        SetUILayer(EUIlayer.BackGround);
        // The panel root is loaded and parented with worldPositionStays false, so it keeps its
        // prefab local layout. It must be under this object before the PGetChild(gameObject, ...)
        // lookups below can find its children.
        mUIRoot = PResMgr.GetObj("uipanel__ar");
        mUIRoot.transform.SetParent(transform, false);
        // The scene light is not parented here; OnOpenUI and OnCloseUI switch it on and off.
        mSceneLight = PResMgr.GetObj("scene__directional_light");
        mAnimator = mUIRoot.GetComponent<Animator>();
        //防御UIPar
        mDefendUIPar = PResMgr.GetObj("uiwidget__ar_sk01");
        mDefendUIPar.transform.SetParent(transform, false);
        // Sibling index 0 draws the defend overlay before, and so behind, the other children of
        // this panel.
        mDefendUIPar.transform.SetSiblingIndex(0);
        mDefendUIPar.GSetActive(false);
        //狂暴UIPar
        mFuryUIPar = PResMgr.GetObj("uiwidget__ar_sk02");
        mFuryUIPar.transform.SetParent(transform, false);
        // The fury overlay is also pushed to the back and starts hidden until OnBtnBuffClk shows
        // it.
        mFuryUIPar.transform.SetSiblingIndex(0);
        mFuryUIPar.GSetActive(false);

        mHarmPar = PResMgr.GetObj("uiwidget__ui_jizhong");
        mHarmParAnimator = mHarmPar.GetComponent<Animator>();
        mHarmPar.transform.SetParent(transform, false);
        // Centred at full scale so the red hit frame lines up with the panel.
        mHarmPar.transform.localPosition = new Vector3(0f, 0f, 0f);
        mHarmPar.transform.localScale = Vector3.one;
        mHarmPar.GSetActive(false);
        mBossHP = PResMgr.GetObj("uiwidget__ar_xuetiao_boss");
        mBossHP.transform.SetParent(transform, false);
        // The boss bar stays hidden until ShowBossHPBar is called.
        mBossHPImage = PGetChild(mBossHP, "xuexiao01").GetComponent<Image>();
        mBossHP.GSetActive(false);

        mDeathUIPar = PResMgr.GetObj("uiwidget__ar_sw");
        // The death overlay sits under mUIRoot, not under this object like the other overlays.
        mDeathUIPar.transform.SetParent(mUIRoot.transform, false);
        mDeathUIPar.GSetActive(false);

        mGetEnergyPar = PResMgr.GetObj("particle__tx_nnts");
        mGetEnergyPar.transform.SetParent(transform, false);
        // Fixed local position for the energy-gain particle that OnUseCure plays.
        mGetEnergyPar.transform.localPosition = new Vector3(-198.3f, 618.5f, 0f);
        mGetEnergyPar.SetActive(false);

        mSp2Modle = PResMgr.GetObj("particle__tx_ar_w01_zd01");
        // The Sp2Bullet component is registered in DATA_ARCopyinfo.mCurSp2Bullet; DoSp2Launch
        // later calls Sp2Lunch on it. The model sits under ARCopyCtrl, not under the UI.
        PCompSingleTon<DATA_ARCopyinfo>.GetIns.mCurSp2Bullet = mSp2Modle.AddComponent<Sp2Bullet>();
        mSp2Modle.transform.SetParent(PCompSingleTon<ARCopyCtrl>.GetIns.transform, false);
        mSp2Modle.gameObject.SetActive(false);
        //常用GameObject
        mBattleUIRoot = PGetChild(gameObject, "zhandou");
        mFrontSight = PGetChild(gameObject, "yuan");
        mFrontSightHit = PGetChild(gameObject, "jizhong");
        // The hit marker starts hidden; OnHitTarget shows it and BattleUpdate fades it out.
        mFrontSightHit.GSetActive(false);
        mHpBarRoot = PGetChild(gameObject, "ar_nl");

        mHpBar = PGetChild(gameObject, "nl_tiao").GetComponent<Image>();
        mEnergyBarHurt = PGetChild(gameObject, "nl_tiao02").GetComponent<Image>();
        // EnergyGetHurtInCopy is attached to the second energy bar image.
        mEnergyBarHurt.gameObject.AddComponent<EnergyGetHurtInCopy>();
        mRadar = PGetChild(gameObject, "leida");
        mFaceTo = PGetChild(gameObject, "shijiao");

        mSwitchToUnreal = PGetChild(gameObject, "ar_Button").GetComponent<Button>();
        // The back button opens a confirmation box instead of leaving at once.
        mSwitchToUnreal.onClick.AddListener(OnARBackClk);

        // Each slot is a "wuqiNN" child holding a "ditu02" button; the icon and "ditu" frame are
        // found next to the button through its parent.
        mBtnRemoteMain = PGetChild(PGetChild(mBattleUIRoot, "wuqi01"), "ditu02").GetComponent<Button>();
        mBtnRemoteMain.onClick.AddListener(SwitchToRemoteMain);

        mBtnRemoteSecondary = PGetChild(PGetChild(mBattleUIRoot, "wuqi03"), "ditu02").GetComponent<Button>();
        mBtnRemoteSecondary.onClick.AddListener(SwitchToRemoteSecondary);

        mBtnCloseWeapon = PGetChild(PGetChild(mBattleUIRoot, "wuqi02"), "ditu02").GetComponent<Button>();
        mBtnCloseWeapon.onClick.AddListener(SwitchToCloseWeapon);

        mBtnBuff = PGetChild(PGetChild(mBattleUIRoot, "wuqi04"), "ditu02").GetComponent<Button>(); ;
        mBtnHeal = PGetChild(PGetChild(mBattleUIRoot, "wuqi07"), "ditu02").GetComponent<Button>(); ;
        mBtnSp01 = PGetChild(PGetChild(mBattleUIRoot, "wuqi05"), "ditu02").GetComponent<Button>();
        mBtnSp02 = PGetChild(PGetChild(mBattleUIRoot, "wuqi06"), "ditu02").GetComponent<Button>();

        mBtnBuff.onClick.AddListener(OnBtnBuffClk);
        mBtnHeal.onClick.AddListener(OnBtnHealClk);
        mBtnSp01.onClick.AddListener(OnBtnSp01Clk);
        mBtnSp02.onClick.AddListener(OnBtnSp02Clk);

        // One BtnCDClock per skill button; CDButton and CoverImage are assigned further down.
        mBtnBuffCD = mBtnBuff.gameObject.AddComponent<BtnCDClock>();
        mBtnHealCD = mBtnHeal.gameObject.AddComponent<BtnCDClock>();
        mBtnSp01CD = mBtnSp01.gameObject.AddComponent<BtnCDClock>();
        mBtnSp02CD = mBtnSp02.gameObject.AddComponent<BtnCDClock>();

        mBtnBuffCD.mIsAdd = true;
        mBtnHealCD.mIsAdd = true;
        mBtnSp01CD.mIsAdd = true;
        mBtnSp02CD.mIsAdd = true;

        // Icons are siblings of the buttons under the slot object.
        mBtnBuffImage = PGetChild(mBtnBuff.transform.parent.gameObject, "icon").GetComponent<Image>();
        mBtnHealImage = PGetChild(mBtnHeal.transform.parent.gameObject, "icon").GetComponent<Image>();
        mBtnSp01Image = PGetChild(mBtnSp01.transform.parent.gameObject, "icon").GetComponent<Image>();
        mBtnSp02Image = PGetChild(mBtnSp02.transform.parent.gameObject, "icon").GetComponent<Image>();


        // These markers are looked up by slot name under this object, with child "xz".
        mBtnBuffChose = PGetChild(PGetChild(gameObject, "wuqi04"), "xz");
        mBtnHealChose = PGetChild(PGetChild(gameObject, "wuqi05"), "xz");
        mBtnSp02Chose = PGetChild(PGetChild(gameObject, "wuqi06"), "xz");
        mBtnSp01Chose = PGetChild(PGetChild(gameObject, "wuqi07"), "xz");

        mBtnRemoteMainImage = PGetChild(mBtnRemoteMain.transform.parent.gameObject, "icon").GetComponent<Image>();
        mBtnRemoteSecondaryImage = PGetChild(mBtnRemoteSecondary.transform.parent.gameObject, "icon").GetComponent<Image>();
        mBtnCloseWeaponImage = PGetChild(mBtnCloseWeapon.transform.parent.gameObject, "icon").GetComponent<Image>();

        mBtnRemoteMainChose = PGetChild(mBtnRemoteMain.transform.parent.gameObject, "ditu");
        mBtnRemoteSecondaryChose = PGetChild(mBtnRemoteSecondary.transform.parent.gameObject, "ditu");
        mBtnCloseWeaponChose = PGetChild(mBtnCloseWeapon.transform.parent.gameObject, "ditu");


        mBtnBuffCD.CDButton = mBtnBuff;
        // The fury effect lasts until this cooldown ends, when OnBuffEnd resets the damage rate.
        mBtnBuffCD.OnCDEnd = OnBuffEnd;

        // Heal and Sp02 get no cooldown-end callback; their effects are instant.
        mBtnHealCD.CDButton = mBtnHeal;

        mBtnSp01CD.CDButton = mBtnSp01;
        // The defend effect ends together with the Sp01 cooldown.
        mBtnSp01CD.OnCDEnd = OnSp01End;

        mBtnSp02CD.CDButton = mBtnSp02;

        mBtnBuffCD.CoverImage = mBtnBuffImage;
        mBtnHealCD.CoverImage = mBtnHealImage;
        mBtnSp01CD.CoverImage = mBtnSp01Image;
        mBtnSp02CD.CoverImage = mBtnSp02Image;

        // Each counter is found under its icon image.
        mBtnHealNumTxt = PGetChild(mBtnHealImage.gameObject, "Text").GetComponent<Text>();
        mBtnBuffNumTxt = PGetChild(mBtnBuffImage.gameObject, "Text").GetComponent<Text>();
        mBtnSp01NumTxt = PGetChild(mBtnSp01Image.gameObject, "Text").GetComponent<Text>();
        mBtnSp02NumTxt = PGetChild(mBtnSp02Image.gameObject, "Text").GetComponent<Text>();



        // Both camera buttons start hidden; OnOpenUI shows one of them based on mIsUseCamera, and
        // both call the same toggle.
        mCameraOffBtn = PGetChild(gameObject, "Button_on_di").GetComponent<Button>();
        mCameraOffBtn.gameObject.SetActive(false);
        mCameraOffBtn.onClick.AddListener(OnSwithCamera);

        mCameraOnBtn = PGetChild(gameObject, "Button_off_di").GetComponent<Button>();
        mCameraOnBtn.gameObject.SetActive(false);
        mCameraOnBtn.onClick.AddListener(OnSwithCamera);


        // Captured here, before InitWeaponUI can tint any icon red.
        mBtnDefaultColor = mBtnSp02Image.color;

        // Waits until the end of the frame before reporting ready and hiding the panel.
        yield return new WaitForEndOfFrame();
        mIsInitDone = true;
        // The panel stays inactive until it is opened.
        PSetActive(gameObject, false);
    }


    /// <summary>
    /// Per-battle reset; it runs every time the panel opens.
    /// </summary>
    protected override void OnOpenUI()
    {
        mShowTipTime = 0;
        mHitCount = 0;

        // Full fill and ResetCoverImage clear any cooldown cover left over from the previous
        // battle.
        mBtnBuffImage.fillAmount = 1;
        mBtnHealImage.fillAmount = 1;
        mBtnSp01Image.fillAmount = 1;
        mBtnSp02Image.fillAmount = 1;
        mBtnBuffCD.ResetCoverImage();
        mBtnHealCD.ResetCoverImage();
        mBtnSp01CD.ResetCoverImage();
        mBtnSp02CD.ResetCoverImage();

        if (mSceneLight != null)
        {
            mSceneLight.GSetActive(true);
        }
        // A value of 1 shows the "off" background button (mCameraOnBtn); anything else shows the
        // other one.
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsUseCamera == 1)
        {
            mCameraOnBtn.gameObject.SetActive(true);
            mCameraOffBtn.gameObject.SetActive(false);
        }
        else
        {
            mCameraOnBtn.gameObject.SetActive(false);
            mCameraOffBtn.gameObject.SetActive(true);
        }


        mHpBarRoot.GSetAlpha(1f);
        // Full alpha undoes any low-HP flash state left over from the last battle.
        mHpBar.color = new Color(mHpBar.color.r, mHpBar.color.g, mHpBar.color.b, 1f);
        mDeathUIPar.SetActive(false);
        // Hit-particle parents are created on each open and destroyed in OnCloseUI, where their
        // pool lists are also cleared.
        mDefendHitPar = new GameObject();
        mDefendHitPar.name = "DefendHit";
        mDefendHitPar.SetLayerChildAll((int)Layer.UI);
        mDefendHitPar.transform.SetParent(transform, false);


        mNormalHitPar = new GameObject();
        mNormalHitPar.name = "NormalHit";
        mNormalHitPar.SetLayerChildAll((int)Layer.UI);
        mNormalHitPar.AddComponent<RectTransform>();
        mNormalHitPar.transform.SetParent(transform, false);

        // Lets the battle rotate between portrait and both landscapes, excluding upside-down;
        // LeaveAR turns all of these flags off again.
        Screen.orientation = ScreenOrientation.AutoRotation;
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.autorotateToPortrait = true;
        Screen.autorotateToPortraitUpsideDown = false;
        // Runs after the resets so that slot states come from the current charges.
        InitWeaponUI();
    }

    /// <summary>
    /// Slots 0–6 of arEquipmentBar are main remote, secondary remote, close weapon, Sp01, Sp02,
    /// heal and buff. An empty slot (id 0) hides the icon and disables the button, and a skill with
    /// no charges shows red and is disabled.
    /// </summary>
    private void InitWeaponUI()
    {
        // Selection frames follow ARCopyCtrl.mWeaponType; a type matching none of the three leaves
        // all frames off.
        SetUnChosed();
        if (PCompSingleTon<ARCopyCtrl>.GetIns.mWeaponType == ETermianlItemType.ARRemoteMain)
        {
            mBtnRemoteMainChose.gameObject.SetActive(true);
        }
        if (PCompSingleTon<ARCopyCtrl>.GetIns.mWeaponType == ETermianlItemType.ARRemoteSecondary)
        {
            mBtnRemoteSecondaryChose.gameObject.SetActive(true);
        }
        if (PCompSingleTon<ARCopyCtrl>.GetIns.mWeaponType == ETermianlItemType.ARCloseWeapon)
        {
            mBtnCloseWeaponChose.gameObject.SetActive(true);
        }


        // The table rows in mAREquipTbData used later follow the same slot indices: 3 Sp01, 4
        // Sp02, 5 heal, 6 buff.
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[0].equipmentId > 0)//EquipBar.item1
        {
            mBtnRemoteMainImage.gameObject.SetActive(true);
            mBtnRemoteMain.interactable = true;
        }
        else
        {
            mBtnRemoteMainImage.gameObject.SetActive(false);
            mBtnRemoteMain.interactable = false;
        }

        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[1].equipmentId > 0)
        {
            mBtnRemoteSecondaryImage.gameObject.SetActive(true);
            mBtnRemoteSecondary.interactable = true;
        }
        else
        {
            mBtnRemoteSecondaryImage.gameObject.SetActive(false);
            mBtnRemoteSecondary.interactable = false;
        }

        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[2].equipmentId > 0)
        {
            mBtnCloseWeaponImage.gameObject.SetActive(true);
            mBtnCloseWeapon.interactable = true;
        }
        else
        {
            mBtnCloseWeaponImage.gameObject.SetActive(false);
            mBtnCloseWeapon.interactable = false;
        }

        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[3].equipmentId > 0)
        {
            mBtnSp01Image.gameObject.SetActive(true);
            mBtnSp01.interactable = true;
            mBtnSp01NumTxt.enabled = true;
            // The count shows the current charges, including 0.
            mBtnSp01NumTxt.text = PCompSingleTon<DATA_ARCopyinfo>.GetIns.mARSpe1Num.ToString();
            if (PCompSingleTon<DATA_ARCopyinfo>.GetIns.mARSpe1Num <= 0)
            {
                // SetIntRGBAColor(255,0,0,255) is opaque red, the same tint used wherever charges
                // reach zero.
                mBtnSp01Image.color = Global.SetIntRGBAColor(255, 0, 0, 255);
                mBtnSp01.interactable = false;

            }
            else
            {
                mBtnSp01Image.color = mBtnDefaultColor;
            }
        }
        else
        {
            mBtnSp01Image.gameObject.SetActive(false);
            mBtnSp01.interactable = false;
            mBtnSp01NumTxt.enabled = false;
        }

        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[4].equipmentId > 0)
        {
            mBtnSp02Image.gameObject.SetActive(true);
            mBtnSp02.interactable = true;
            mBtnSp02NumTxt.enabled = true;
            mBtnSp02NumTxt.text = PCompSingleTon<DATA_ARCopyinfo>.GetIns.mARSpe2Num.ToString();
            if (PCompSingleTon<DATA_ARCopyinfo>.GetIns.mARSpe2Num <= 0)
            {
                mBtnSp02Image.color = Global.SetIntRGBAColor(255, 0, 0, 255);
                mBtnSp02.interactable = false;

            }
            else
            {
                mBtnSp02Image.color = mBtnDefaultColor;
            }
        }
        else
        {
            mBtnSp02Image.gameObject.SetActive(false);
            mBtnSp02.interactable = false;
            mBtnSp02NumTxt.enabled = false;

        }

        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[5].equipmentId > 0)
        {
            mBtnHealImage.gameObject.SetActive(true);
            mBtnHeal.interactable = true;
            mBtnHealNumTxt.enabled = true;
            mBtnHealNumTxt.text = PCompSingleTon<DATA_ARCopyinfo>.GetIns.mARHealNum.ToString();
            if (PCompSingleTon<DATA_ARCopyinfo>.GetIns.mARHealNum <= 0)
            {
                mBtnHealImage.color = Global.SetIntRGBAColor(255, 0, 0, 255);
                mBtnHeal.interactable = false;

            }
            else
            {
                mBtnHealImage.color = mBtnDefaultColor;
            }
        }
        else
        {
            mBtnHealImage.gameObject.SetActive(false);
            mBtnHeal.interactable = false;
            mBtnHealNumTxt.enabled = false;
        }

        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[6].equipmentId > 0)
        {
            mBtnBuffImage.gameObject.SetActive(true);
            mBtnBuff.interactable = true;
            mBtnBuffNumTxt.enabled = true;
            mBtnBuffNumTxt.text = PCompSingleTon<DATA_ARCopyinfo>.GetIns.mARBuffNum.ToString();
            if (PCompSingleTon<DATA_ARCopyinfo>.GetIns.mARBuffNum <= 0)
            {
                mBtnBuffImage.color = Global.SetIntRGBAColor(255, 0, 0, 255);
                mBtnBuff.interactable = false;

            }
            else
            {
                mBtnBuffImage.color = mBtnDefaultColor;
            }
        }
        else
        {
            mBtnBuffImage.gameObject.SetActive(false);
            mBtnBuff.interactable = false;
            mBtnBuffNumTxt.enabled = false;

        }


    }

    /// <summary>
    /// Hides the scene light and removes both hit-particle parents, so the emptied pools are
    /// rebuilt on the next hit.
    /// </summary>
    protected override void OnCloseUI()
    {
        if (mSceneLight != null)
        {
            mSceneLight.GSetActive(false);
        }
        GameObject.Destroy(mDefendHitPar);
        GameObject.Destroy(mNormalHitPar);
        mNormalHitList.Clear();
        mDefendHitList.Clear();
    }


    /// <summary>
    /// Per-frame driver; once the battle has ended it does nothing except keep firing off.
    /// </summary>
    protected override void UpdateCallback()
    {
        if (!PCompSingleTon<ARCopyCtrl>.GetIns.mIsBattleEnd)
        {
            // The battle is won when no enemy clients remain. OnARBack sets mIsBattleEnd, so this
            // branch does not repeat on the next frame.
            if (PCompSingleTon<DATA_ARCopyinfo>.GetIns.mEnemyRoleClientList.Count <= 0 && Main.Ins.mIsInBattle)
            {
                PCompSingleTon<DATA_ARCopyinfo>.GetIns.mIsBattleWin = true;
                PCompSingleTon<DATA_ARCopyinfo>.GetIns.BattleDataEnd();
                OnARBack();
            }
        }
        else
        {
            // Firing is held off and the return skips radar, HP, orientation and Sp02 handling for
            // every frame after the battle ends.
            PCompSingleTon<ARCopyCtrl>.GetIns.mIsFire = false;
            return;
        }
        if (Main.Ins.mIsInBattle)
        {
            BattleUpdate();
        }
        UpdateRadar();
        UpdateUI();

        // Runs before the countdown so that layout follows any rotation in the same frame.
        ScreenOrientationCheck();
        //退出倒计时
        if (PCompSingleTon<DATA_ARCopyinfo>.GetIns.mIsOutBattleRange)
        {
            // A start time of 0 means no countdown is running; it is set back to 0 once the
            // countdown has expired.
            if (PCompSingleTon<DATA_ARCopyinfo>.GetIns.mOutStartTime != 0)
            {
                // Whole seconds elapsed, cast down: start 100 and now 112.7 give 12, so 18 seconds
                // remain.
                mTempTime = (int)(Time.time - PCompSingleTon<DATA_ARCopyinfo>.GetIns.mOutStartTime);
                mTempTime = 30 - mTempTime;
                if (mTempTime <= 0)//退出战斗
                {
                    OnARBack();
                    PCompSingleTon<DATA_ARCopyinfo>.GetIns.mOutStartTime = 0;

                }
                // mShowTipTime is reset to 0 on open, so the first tip appears on the first
                // countdown frame once the app has run more than 10 s; later tips follow every 10
                // s.
                if (Time.time - mShowTipTime > 10)
                {
                    PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(string.Format(StrDicManager.Instance.GetItem(316).Str, mTempTime.ToString()));
                    mShowTipTime = Time.time;
                }
            }
        }
        // Target-picking mode after the Sp02 button: selection UI is shown on every enemy each
        // frame until DoSp2Launch hides it.
        if (PCompSingleTon<DATA_ARCopyinfo>.GetIns.mIsPreUseSp02)
        {

            for (int i = 0; i < PCompSingleTon<DATA_ARCopyinfo>.GetIns.mEnemyRoleClientList.Count; i++)
            {
                PCompSingleTon<DATA_ARCopyinfo>.GetIns.mEnemyRoleClientList[i].ShowSp2SelectUI();
            }
            if (Input.GetMouseButtonDown(0))
            {
                // A press that starts on UI blocks the matching release, so pressing a button
                // never fires the rocket.
                if (PCanvasMgr.GetIns.CheckGuiRaycastObjects())
                {
                    mCanCheckUp = false;
                }
                else
                {
                    mCanCheckUp = true;
                }
            }
            if (Input.GetMouseButtonUp(0) && mCanCheckUp)
            {
                // A release over UI is ignored as well.
                if (PCanvasMgr.GetIns.CheckGuiRaycastObjects())
                {
                    return;
                }
                Vector3 temp = new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0);
                // Casts from the 3D camera through the release point; only a collider named
                // "center" counts as a target.
                Ray ray = PCompSingleTon<CameraCtrl>.GetIns.mCamera3D.ScreenPointToRay(temp);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.collider.name == "center")
                    {
                        if (PCompSingleTon<DATA_ARCopyinfo>.GetIns.mIsPreUseSp02)
                        {
                            PCompSingleTon<DATA_ARCopyinfo>.GetIns.mCurSelectedMonster = hit.transform.GetComponent<BattleRoleBase>();
                            PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_boom01");//音效控制
                            DoSp2Launch();
                        }

                    }

                }
            }
        }

    }

    /// <summary>
    /// Spends the Sp02 charge when a target is picked, not when the button is clicked.
    /// </summary>
    private void DoSp2Launch()
    {
        // Cleared first so that UpdateCallback leaves target-picking mode on the next frame.
        PCompSingleTon<DATA_ARCopyinfo>.GetIns.mIsPreUseSp02 = false;
        PCompSingleTon<DATA_ARCopyinfo>.GetIns.mARSpe2Num--;
        mBtnSp02NumTxt.text = PCompSingleTon<DATA_ARCopyinfo>.GetIns.mARSpe2Num.ToString();
        mBtnSp02Chose.SetActive(false);
        // The last charge disables the button without a cooldown; otherwise the cooldown uses
        // AttackSpeed from table row 4.
        if (PCompSingleTon<DATA_ARCopyinfo>.GetIns.mARSpe2Num <= 0)
        {
            mBtnSp02.interactable = false;
            mBtnSp02Image.color = Global.SetIntRGBAColor(255, 0, 0, 255);

        }
        else
        {
            mBtnSp02CD.SetCountInfo(PCompSingleTon<DATA_ARCopyinfo>.GetIns.mAREquipTbData[4].AttackSpeed);
        }
        for (int i = 0; i < PCompSingleTon<DATA_ARCopyinfo>.GetIns.mEnemyRoleClientList.Count; i++)
        {
            PCompSingleTon<DATA_ARCopyinfo>.GetIns.mEnemyRoleClientList[i].HideSp2SelectUI();
        }

        // The launch comes after mCurSelectedMonster has been set in UpdateCallback.
        PCompSingleTon<DATA_ARCopyinfo>.GetIns.mCurSp2Bullet.Sp2Lunch();
    }

    /// <summary>
    /// Per-frame combat update: firing input, crosshair target, hit-marker fade and low-HP flash.
    /// </summary>
    private void BattleUpdate()
    {

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // mIsFire is recomputed from false each frame, so firing lasts only while the input is
            // held, and it needs HP above 0.
            PCompSingleTon<ARCopyCtrl>.GetIns.mIsFire = false;
            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp > 0)
            {
                for (int i = 0; i < Input.touchCount; ++i)
                {
                    mTouchPos = Input.GetTouch(i).position;
                    // Any touch inside mFireRect fires; the loop stops at the first one that does.
                    mTouchPos = PCommon.ConvertTo2DPos(mTouchPos);
                    if (CheckFireTouch(mTouchPos))
                    {
                        PCompSingleTon<ARCopyCtrl>.GetIns.mIsFire = true;
                        break;
                    }
                }
            }

        }
        else
        {
            PCompSingleTon<ARCopyCtrl>.GetIns.mIsFire = false;
            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp > 0)
            {
                if (Input.GetMouseButton(0))
                {
                    mTouchPos = PCommon.ConvertTo2DPos(Input.mousePosition);
                    if (CheckFireTouch(mTouchPos))
                    {
                        PCompSingleTon<ARCopyCtrl>.GetIns.mIsFire = true;
                    }
                }
                // On other platforms the right mouse button fires from anywhere on screen.
                if (Input.GetMouseButton(1))
                {
                    PCompSingleTon<ARCopyCtrl>.GetIns.mIsFire = true;
                }
            }


        }
        // The crosshair raycast runs at most every 0.1 s, from the screen centre.
        if (Time.time - mFrontSightUpTime > 0.1f)
        {
            mHitPoint = new Vector3(Screen.width / 2, Screen.height / 2, 0f);
            mRay = PCompSingleTon<CameraCtrl>.GetIns.mCamera3D.ScreenPointToRay(mHitPoint);
            // RaycastAll results are not sorted by distance, so the hit order is not
            // nearest-first.
            var hits = Physics.RaycastAll(mRay);
            // Reset before the scan, so the bullet-hole position stays Vector3.one and the target
            // stays null when nothing suitable is hit.
            PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBulletHolePos = Vector3.one;
            PCompSingleTon<DATA_ARCopyinfo>.GetIns.mTargetMonster = null;
            mFrontSight.SetImageColorChilds(Color.white);

            for (int i = 0; i < hits.Length; i++)
            {
                // Only a "center" collider within 3 × ViewRadius counts: with ViewRadius 10,
                // enemies up to 30 units away turn the crosshair red. The loop ends at that hit.
                if (hits[i].collider.gameObject.name == "center" && hits[i].distance <= PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.ViewRadius * 3)
                {
                    mBattleRoleBase = hits[i].collider.gameObject.GetComponent<BattleRoleBase>();
                    PCompSingleTon<DATA_ARCopyinfo>.GetIns.mTargetMonster = mBattleRoleBase;
                    mFrontSight.SetImageColorChilds(Color.red);
                    break;
                }
                // A map hit stores the bullet-hole point flattened to y = 0; a later map hit in
                // the array overwrites an earlier one.
                if (hits[i].collider.gameObject.name == "MapAR")
                {
                    PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBulletHolePos = hits[i].point;
                    //获取弹孔位置
                    mTempV3 = PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBulletHolePos;
                    mTempV3.y = 0;
                    PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBulletHolePos = mTempV3;
                }
            }
            mFrontSightUpTime = Time.time;
        }
        // The hit marker is held for 0.5 s after the last hit, then alpha drops by 0.1 every 0.1
        // s. It is hidden after about ten steps, roughly one second.
        if (mFrontSightHit.activeSelf)
        {
            if (mIsHiding)
            {
                if (Time.time - mFadeHideTime > 0.1f)
                {
                    mHideAlpha = mHideAlpha - 0.1f;
                    if (mHideAlpha <= 0f)
                    {
                        mFrontSightHit.GSetActive(false);
                    }
                    else
                    {
                        mFrontSightHit.GSetAlpha(mHideAlpha);
                    }
                    mFadeHideTime = Time.time;
                }
            }
            else
            {
                if (Time.time - mFadeHideTime > 0.5f)
                {
                    // The hit streak is saved as the battle's best if it beats the current
                    // maximum, then reset when fading begins.
                    if (mHitCount > PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleMaxHitCount)
                    {
                        PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleMaxHitCount = mHitCount;
                    }
                    mHitCount = 0;
                    mIsHiding = true;
                    mFadeHideTime = Time.time;
                }
            }
        }

        // Low-energy warning at or below a third of MaxEnergy.
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp <= PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.MaxEnergy / 3)
        {
            mTempColor = mHpBar.color;
            // With rate 1 the alpha climbs to 1, falls to just under 0.5 and climbs again, about
            // 0.5 s each way.
            if (mTempColor.a >= mHpBarFlashAlpha)
            {
                if (mHpBarFlashTage)
                {
                    mTempColor.a += Time.deltaTime / mHpBarFlashRate;
                    if (mTempColor.a >= 1)
                    {
                        mHpBarFlashTage = false;
                    }
                }
                else
                {
                    mTempColor.a -= Time.deltaTime / mHpBarFlashRate;
                }
            }
            else
            {
                mHpBarFlashTage = true;
                mTempColor.a += Time.deltaTime / mHpBarFlashRate;
            }
            mHpBar.color = mTempColor;
            // The root alpha moves opposite to the bar: bar alpha 0.8 gives a root alpha of 0.7,
            // and bar alpha 0.5 gives 1.0.
            mHpBarRoot.GSetAlpha(1.5f - mTempColor.a);
        }

    }

    /// <summary>
    /// Fills the energy bar with current over max energy, clamped to 0..1: 45 of 100 gives 0.45,
    /// and a negative HP gives 0.
    /// </summary>
    private void UpdateUI()
    {
        mTempRate = (float)PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp / (float)PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.MaxEnergy;
        mTempRate = Mathf.Clamp(mTempRate, 0f, 1f);
        mHpBar.fillAmount = mTempRate;
    }

    /// <summary>
    /// 雷达上红色点更新
    /// </summary>
    private void UpdateRadar()
    {
        int num = PCompSingleTon<DATA_ARCopyinfo>.GetIns.mEnemyLoadedlist.Count - mReds.Count;
        if (num > 0)
        {
            InitRed(num);
        }
        int upNum = PCompSingleTon<DATA_ARCopyinfo>.GetIns.mEnemyLoadedlist.Count;
        for (int i = 0, max = mReds.Count; i < max; i++)
        {
            if (i < upNum)
            {
                if (PCompSingleTon<DATA_ARCopyinfo>.GetIns.mEnemyLoadedlist[i].mIsDeath || !PCompSingleTon<DATA_ARCopyinfo>.GetIns.mEnemyLoadedlist[i].mIsVisible)
                {
                    mReds[i].GSetActive(false);
                }
                else
                {
                    // The dot is placed at the negated x/z offset divided by mViewRange, times
                    // mRadarUIrange. An offset of (5,0,-10) with view range 20 gives (-25, 50).
                    mReds[i].transform.localPosition = new Vector3(-PCompSingleTon<DATA_ARCopyinfo>.GetIns.mEnemyLoadedlist[i].mPosOffset.x, -PCompSingleTon<DATA_ARCopyinfo>.GetIns.mEnemyLoadedlist[i].mPosOffset.z, 0f) / PCompSingleTon<DATA_PlayerInfo>.GetIns.mViewRange * mRadarUIrange;
                    mReds[i].GSetActive(true);
                }
            }
            else
            {
                mReds[i].GSetActive(false);
            }
        }
        // This local hides the field of the same name. The facing marker turns by 180 minus the
        // camera root's yaw; a yaw of 90 gives 90.
        Vector3 mTempV3 = Vector3.zero;
        mTempV3.z = -PCompSingleTon<CameraCtrl>.GetIns.mCamera3DRoot.transform.localEulerAngles.y + 180f;
        mFaceTo.transform.localEulerAngles = mTempV3;
    }

    /// <summary>
    /// Appends num dots under the radar and starts their "ar_red01" animation.
    /// </summary>
    private void InitRed(int num)
    {
        for (int i = 0; i < num; i++)
        {
            GameObject temp = PResMgr.GetObj("uiwidget__ar_red");
            temp.transform.SetParent(mRadar.transform, false);
            temp.GetComponent<Animator>().Play("ar_red01");
            mReds.Add(temp);
        }
    }

    private void InitRedBoss(int num)
    {
        for (int i = 0; i < num; i++)
        {
            GameObject temp = PResMgr.GetObj("uiwidget__map_redboss");
            temp.transform.SetParent(mRadar.transform, false);
            temp.transform.localScale = new Vector3(.5f, .5f, .5f);
            // AlwaysAnimate keeps the Animator running even when the dot is not visible.
            temp.GetComponent<Animator>().cullingMode = AnimatorCullingMode.AlwaysAnimate;
            mBossReds.Add(temp);
        }
    }


    /// <summary>
    /// Appends num dots under the radar, each named "white".
    /// </summary>
    private void InitWhite(int num)
    {
        for (int i = 0; i < num; i++)
        {
            GameObject temp = PResMgr.GetObj("uiwidget__ar_blue");
            temp.transform.SetParent(mRadar.transform, false);
            temp.name = "white";
            mWhites.Add(temp);
        }
    }
    //命中小怪后设置准星
    public void OnHitTarget()
    {
        mHitCount++;
        PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleHitCount++;
        mFrontSightHit.GSetActive(true);
        mFrontSightHit.GSetAlpha(1f);
        mHideAlpha = 1;
        mFadeHideTime = Time.time;
        mIsHiding = false;

    }
    //显示Boss血条
    public void ShowBossHPBar(float rate)
    {
        mBossHP.GSetActive(true);
        mBossHPImage.fillAmount = rate;
        // Each call restarts the hide timer, so the bar disappears 1 s after the last update.
        CancelInvoke(HideBossHPBar);
        Invoke(HideBossHPBar, 1.0f);
    }

    private void HideBossHPBar()
    {
        mBossHP.GSetActive(false);
    }

    /// <summary>
    /// 普通受击
    /// </summary>
    public void OnHarm()
    {
        GameObject tempParobj = null;
        // Random spot within the central 75% of the screen (±0.375 of its size): a width of 1080
        // gives x between -405 and 405. Any non-portrait orientation uses the landscape size.
        Vector3 harmParPos = new Vector3(UnityEngine.Random.Range(-PScreenSet.ScreenSize.x * 0.375f, PScreenSet.ScreenSize.x * 0.375f), UnityEngine.Random.Range(-PScreenSet.ScreenSize.y * 0.375f, PScreenSet.ScreenSize.y * 0.375f), 0);
        if (Screen.orientation != ScreenOrientation.Portrait)
        {
            //横屏
            harmParPos = new Vector3(UnityEngine.Random.Range(-PScreenSet.ScreenSizeLand.x * 0.375f, PScreenSet.ScreenSizeLand.x * 0.375f), UnityEngine.Random.Range(-PScreenSet.ScreenSizeLand.y * 0.375f, PScreenSet.ScreenSizeLand.y * 0.375f), 0);
        }

        // Reuses a pooled particle whose activeSelf is false; when several are inactive, the loop
        // keeps the last one.
        for (int i = 0; i < mNormalHitList.Count; i++)
        {
            if (!mNormalHitList[i].activeSelf)
            {
                tempParobj = mNormalHitList[i];
            }
        }
        // With nothing free, a new particle is loaded, put on the UI layer and added to the pool
        // under NormalHit.
        if (tempParobj == null)
        {
            tempParobj = PResMgr.GetObj("particle__ar_wj_hit01");
            tempParobj.transform.SetParent(mNormalHitPar.transform);
            tempParobj.layer = (int)Layer.UI;
            tempParobj.SetLayerChildAll((int)Layer.UI);
            mNormalHitList.Add(tempParobj);
        }
        // Each use adds a PActionUnActive component with a 3.5 s delay.
        tempParobj.AddComponent<PActionUnActive>().SetDelay(3.5f);
        tempParobj.transform.localPosition = harmParPos;
        tempParobj.GSetActive(true);
        tempParobj.PlayParticle();
        mHarmPar.GSetActive(true);
        // Play with layer 0 and normalized time 0 restarts the red frame even if it is already
        // playing.
        mHarmParAnimator.Play("jizhong01", 0, 0);
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_zjjizhong");//音效控制
        mHarmPar.GSetActive(true);

    }
    /// <summary>
    /// 防御受击
    /// </summary>
    public void OnDefendHarm()
    {
        GameObject tempParobj = null;
        // Places the defend particle the same way as OnHarm, but without the red frame or sound.
        Vector3 harmParPos = new Vector3(UnityEngine.Random.Range(-PScreenSet.ScreenSize.x * 0.375f, PScreenSet.ScreenSize.x * 0.375f), UnityEngine.Random.Range(-PScreenSet.ScreenSize.y * 0.375f, PScreenSet.ScreenSize.y * 0.375f), 0);
        if (Screen.orientation != ScreenOrientation.Portrait)
        {
            //横屏
            harmParPos = new Vector3(UnityEngine.Random.Range(-PScreenSet.ScreenSizeLand.x * 0.375f, PScreenSet.ScreenSizeLand.x * 0.375f), UnityEngine.Random.Range(-PScreenSet.ScreenSizeLand.y * 0.375f, PScreenSet.ScreenSizeLand.y * 0.375f), 0);
        }

        // Same reuse rule as the normal pool, using the DefendHit list and particle.
        for (int i = 0; i < mDefendHitList.Count; i++)
        {
            if (!mDefendHitList[i].activeSelf)
            {
                tempParobj = mDefendHitList[i];
            }
        }
        if (tempParobj == null)
        {
            tempParobj = PResMgr.GetObj("particle__ar_wj_hit02");
            tempParobj.transform.SetParent(mDefendHitPar.transform);
            tempParobj.layer = (int)Layer.UI;
            tempParobj.SetLayerChildAll((int)Layer.UI);
            mDefendHitList.Add(tempParobj);
        }
        tempParobj.AddComponent<PActionUnActive>().SetDelay(3.5f);
        tempParobj.transform.localPosition = harmParPos;
        tempParobj.GSetActive(true);
        tempParobj.PlayParticle();
    }
    /// <summary>
    /// 死亡受击
    /// </summary>
    public void OnDeathHarm()
    {
        // Shows the death overlay, clamps negative HP to 0 and ends the battle.
        mDeathUIPar.GSetActive(true);
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp < 0)
        {
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp = 0;
        }
        OnARBack();
    }

    private void OnARBackClk()
    {
        // A two-button confirmation box; OnARBack runs only on confirm.
        PUISingleTon<UI_MessageBox>.GetIns.mTipContent = EMSGBOX_CONTENT.DoubleBtn;
        PUISingleTon<UI_MessageBox>.GetIns.SetContentStr(StrDicManager.Instance.GetItem(289).Str);
        PUISingleTon<UI_MessageBox>.GetIns.OpenUI();
        PUISingleTon<UI_MessageBox>.GetIns.OnConfirmClk = OnARBack;
    }

    private void OnARBack()
    {
        // A repeat call after the battle has ended only shows the enter cover; the result request
        // is not sent again.
        if (PCompSingleTon<ARCopyCtrl>.GetIns.mIsBattleEnd)
        {
            PCompSingleTon<ARCopyCtrl>.GetIns.ShowEnterARCover();
            return;
        }

        PCompSingleTon<ARCopyCtrl>.GetIns.mIsBattleEnd = true;
        // Negative HP is clamped so the reported terminal energy is never below 0.
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp < 0)
        {
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp = 0;
        }
        JsonData temp1 = new JsonData();
        temp1["terminalEnergy"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp;
        temp1["terminalLevel"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level;
        // The energy and level report is sent before ARCopyCtrl sends its copy result.
        PCompSingleTon<GameClient>.GetIns.SendHttpReq((int)EHttpType.ARBattleEnd, temp1);
        PCompSingleTon<ARCopyCtrl>.GetIns.SendARCopyResult();
    }



    /// <summary>
    /// The crosshair and hit marker are shown or hidden together; the secondary remote weapon hides
    /// both.
    /// </summary>
    private void SetShowFrontSight(bool isShow)
    {
        mFrontSight.GSetActive(isShow);
        mFrontSightHit.GSetActive(isShow);
    }

    /// <summary>
    /// Ignored when ARCopyCtrl disallows switching or this weapon is already active. Otherwise all
    /// three weapon buttons are locked for 2 s, and ReSwitchAble then re-enables only the non-empty
    /// slots.
    /// </summary>
    private void SwitchToRemoteMain()
    {
        if (!PCompSingleTon<ARCopyCtrl>.GetIns.mIsCanSwitch)
        {
            return;
        }
        if (PCompSingleTon<ARCopyCtrl>.GetIns.mWeaponType == ETermianlItemType.ARRemoteMain)
        {
            return;
        }
        PCompSingleTon<ARCopyCtrl>.GetIns.SwitchWeapon(ETermianlItemType.ARRemoteMain);
        SetUnChosed();
        mBtnRemoteMainChose.SetActive(true);
        ReSwitchUnAble();
        Invoke(ReSwitchAble, 2f);
        SetShowFrontSight(true);
    }
    private void SwitchToRemoteSecondary()
    {
        if (!PCompSingleTon<ARCopyCtrl>.GetIns.mIsCanSwitch)
        {
            return;
        }
        if (PCompSingleTon<ARCopyCtrl>.GetIns.mWeaponType == ETermianlItemType.ARRemoteSecondary)
        {
            return;
        }
        PCompSingleTon<ARCopyCtrl>.GetIns.SwitchWeapon(ETermianlItemType.ARRemoteSecondary);
        SetUnChosed();
        mBtnRemoteSecondaryChose.SetActive(true);
        ReSwitchUnAble();
        Invoke(ReSwitchAble, 2f);
        SetShowFrontSight(false);
    }
    private void SwitchToCloseWeapon()
    {
        if (!PCompSingleTon<ARCopyCtrl>.GetIns.mIsCanSwitch)
        {
            return;
        }
        if (PCompSingleTon<ARCopyCtrl>.GetIns.mWeaponType == ETermianlItemType.ARCloseWeapon)
        {
            return;
        }
        PCompSingleTon<ARCopyCtrl>.GetIns.SwitchWeapon(ETermianlItemType.ARCloseWeapon);
        SetUnChosed();
        mBtnCloseWeaponChose.SetActive(true);
        ReSwitchUnAble();
        Invoke(ReSwitchAble, 2f);
        SetShowFrontSight(true);
    }

    //回血
    private void OnBtnHealClk()
    {
        // At full energy, message 109 is shown and no charge is spent.
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp >= PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.MaxEnergy)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(109);
        }
        else
        {
            OnCureUse();
        }
    }
    //狂暴
    private void OnBtnBuffClk()
    {
        // The request is sent before the local charge and damage rate change, and it marks the
        // battle as having used equipment.
        mIsOperate = true;
        JsonData temp = new JsonData();
        temp["equipmentIndex"] = (int)ETermianlItemType.ARBuffSpecial;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq((int)EHttpType.UseTerminalEquip, temp);
        // Fury doubles damage until the cooldown ends, when OnBuffEnd sets the rate back to 1.
        // When the last charge is used no cooldown is started, so OnBuffEnd is called after that
        // time instead.
        PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleHurtRate = 2;
        PCompSingleTon<DATA_ARCopyinfo>.GetIns.mARBuffNum--;
        mBtnBuffNumTxt.text = PCompSingleTon<DATA_ARCopyinfo>.GetIns.mARBuffNum.ToString();
        if (PCompSingleTon<DATA_ARCopyinfo>.GetIns.mARBuffNum <= 0)
        {
            mBtnBuff.interactable = false;
            mBtnBuffImage.color = Global.SetIntRGBAColor(255, 0, 0, 255);
            Invoke(OnBuffEnd, PCompSingleTon<DATA_ARCopyinfo>.GetIns.mAREquipTbData[6].AttackSpeed);
        }
        else
        {

            mBtnBuffCD.SetCountInfo(PCompSingleTon<DATA_ARCopyinfo>.GetIns.mAREquipTbData[6].AttackSpeed);
        }
        mFuryUIPar.SetActive(true);
    }

    /// <summary>
    /// Restores normal damage and hides the fury overlay; it runs from the buff cooldown end or the
    /// timed Invoke.
    /// </summary>
    private void OnBuffEnd()
    {
        PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleHurtRate = 1;
        mFuryUIPar.SetActive(false);
    }

    //防御
    private void OnBtnSp01Clk()
    {
        // Same flow as fury, but it turns on the defend flag and overlay for the row 3 AttackSpeed
        // duration.
        mIsOperate = true;
        JsonData temp = new JsonData();
        temp["equipmentIndex"] = (int)ETermianlItemType.ARSpecial1;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq((int)EHttpType.UseTerminalEquip, temp);
        // Defend stays on until the Sp01 cooldown end callback turns it off; when the last charge
        // is used no cooldown is started, so OnSp01End is called after that time instead.
        PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleDefend = true;
        PCompSingleTon<DATA_ARCopyinfo>.GetIns.mARSpe1Num--;
        mBtnSp01NumTxt.text = PCompSingleTon<DATA_ARCopyinfo>.GetIns.mARSpe1Num.ToString();
        if (PCompSingleTon<DATA_ARCopyinfo>.GetIns.mARSpe1Num <= 0)
        {
            mBtnSp01.interactable = false;
            mBtnSp01Image.color = Global.SetIntRGBAColor(255, 0, 0, 255);
            Invoke(OnSp01End, PCompSingleTon<DATA_ARCopyinfo>.GetIns.mAREquipTbData[3].AttackSpeed);

        }
        else
        {
            mBtnSp01CD.SetCountInfo(PCompSingleTon<DATA_ARCopyinfo>.GetIns.mAREquipTbData[3].AttackSpeed);
        }

        mDefendUIPar.SetActive(true);
    }

    /// <summary>
    /// Turns defend off and hides its overlay.
    /// </summary>
    private void OnSp01End()
    {
        PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleDefend = false;
        mDefendUIPar.SetActive(false);
    }

    //火箭
    private void OnBtnSp02Clk()
    {
        mIsOperate = true;
        JsonData temp = new JsonData();
        temp["equipmentIndex"] = (int)ETermianlItemType.ARSpecial2;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq((int)EHttpType.UseTerminalEquip, temp);
        PCompSingleTon<DATA_ARCopyinfo>.GetIns.mUseSp02TbInfo = EquipManager.Instance.GetItem(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[4].equipmentId);
        PCompSingleTon<DATA_ARCopyinfo>.GetIns.mIsPreUseSp02 = true;
        // The marker stays on until DoSp2Launch hides it.
        mBtnSp02Chose.SetActive(true);
    }

    private void OnUseSp02()
    {

    }

    //回复
    private void OnCureUse()
    {
        mIsOperate = true;
        JsonData temp = new JsonData();
        temp["equipmentIndex"] = (int)ETermianlItemType.ARCureSpecial;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq((int)EHttpType.UseTerminalEquip, temp);
        OnUseCure();
    }
    private void OnUseCure()
    {
        mGetEnergyPar.PlayParticle();
        // Adds row 5 CurEnergy and caps the result at MaxEnergy: 80 + 30 with a maximum of 100
        // gives 100.
        PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp += PCompSingleTon<DATA_ARCopyinfo>.GetIns.mAREquipTbData[5].CurEnergy;
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp >= PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.MaxEnergy)
        {
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.MaxEnergy;
        }
        PCompSingleTon<DATA_ARCopyinfo>.GetIns.mARHealNum--;
        mBtnHealNumTxt.text = PCompSingleTon<DATA_ARCopyinfo>.GetIns.mARHealNum.ToString();
        // The last charge disables the button; otherwise the cooldown uses row 5 AttackSpeed.
        if (PCompSingleTon<DATA_ARCopyinfo>.GetIns.mARHealNum <= 0)
        {
            mBtnHeal.interactable = false;
            mBtnHealImage.color = Global.SetIntRGBAColor(255, 0, 0, 255);
        }
        else
        {
            mBtnHealCD.SetCountInfo(PCompSingleTon<DATA_ARCopyinfo>.GetIns.mAREquipTbData[5].AttackSpeed);
        }
    }

    /// <summary>
    /// Hides all three weapon selection frames before one is shown again.
    /// </summary>
    private void SetUnChosed()
    {
        mBtnRemoteMainChose.SetActive(false);
        mBtnRemoteSecondaryChose.SetActive(false);
        mBtnCloseWeaponChose.SetActive(false);
    }
    /// <summary>
    /// Re-enables after the 2 s switch lock, but only for slots with equipment.
    /// </summary>
    private void ReSwitchAble()
    {
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[0].equipmentId > 0)
        {
            mBtnRemoteMain.interactable = true;
        }
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[1].equipmentId > 0)
        {
            mBtnRemoteSecondary.interactable = true;
        }
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[2].equipmentId > 0)
        {
            mBtnCloseWeapon.interactable = true;
        }
    }
    /// <summary>
    /// Locks all three weapon buttons during a switch.
    /// </summary>
    private void ReSwitchUnAble()
    {
        mBtnRemoteMain.interactable = false;
        mBtnRemoteSecondary.interactable = false;
        mBtnCloseWeapon.interactable = false;
    }


    /// <summary>
    /// When equipment was used, two reset requests are sent. It then turns off all auto-rotation
    /// flags, puts the canvas back in portrait and schedules the real-camera reset. Recording the
    /// current orientation keeps ScreenOrientationCheck from reacting to it.
    /// </summary>
    public void LeaveAR()
    {
        if (mIsOperate)
        {
            JsonData temp = new JsonData();
            PCompSingleTon<GameClient>.GetIns.SendHttpReq((int)EHttpType.UseArSpeReset, temp);
            JsonData temp1 = new JsonData();
            PCompSingleTon<GameClient>.GetIns.SendHttpReq((int)EHttpType.ResetSpecialBuff, temp1);
        }
        Screen.autorotateToLandscapeLeft = false;
        Screen.autorotateToLandscapeRight = false;
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        PCanvasMgr.GetIns.ScenePortraitReset();
        CancelInvoke(RealCamChange);
        Invoke(RealCamChange, 0.5f);
        mScreenOR = Screen.orientation;
    }

    /// <summary>
    /// Acts only when the orientation changes; any non-portrait value is treated as landscape for
    /// the overlays and canvas.
    /// </summary>
    public void ScreenOrientationCheck()
    {
        if (Screen.orientation != mScreenOR)
        {
            if (Screen.orientation == ScreenOrientation.Portrait)
            {
                ScenePortraitReset();
                PCanvasMgr.GetIns.ScenePortraitReset();
            }
            else
            {
                SceneLandscapeReset();
                PCanvasMgr.GetIns.SceneLandscapeReset();
            }
            // CancelInvoke before Invoke means rapid rotations run the real-camera reset once, 0.5
            // s after the last change.
            CancelInvoke(RealCamChange);
            Invoke(RealCamChange, 0.5f);
            WeaponCtrlChange();
            TaskTipUIChange();
            mScreenOR = Screen.orientation;
        }
    }

    /// <summary>
    /// Delayed camera reset; portrait and each landscape side have their own call, and other
    /// orientations leave the camera unchanged.
    /// </summary>
    private void RealCamChange()
    {
        if (Screen.orientation == ScreenOrientation.Portrait)
        {
            Main.Ins.mRealCameraCrl.ScenePortraitReset();
        }

        if (Screen.orientation == ScreenOrientation.LandscapeLeft)
        {
            Main.Ins.mRealCameraCrl.SceneLandscapeLeftReset();
        }
        if (Screen.orientation == ScreenOrientation.LandscapeRight)
        {
            Main.Ins.mRealCameraCrl.SceneLandscapeRightReset();
        }
    }

    /// <summary>
    /// Both landscape sides use the same weapon-controller reset.
    /// </summary>
    private void WeaponCtrlChange()
    {
        if (Screen.orientation == ScreenOrientation.Portrait)
        {
            PCompSingleTon<ARCopyCtrl>.GetIns.ScenePortraitReset();
        }
        if (Screen.orientation == ScreenOrientation.LandscapeLeft)
        {
            PCompSingleTon<ARCopyCtrl>.GetIns.SceneLandscapeReset();
        }
        if (Screen.orientation == ScreenOrientation.LandscapeRight)
        {
            PCompSingleTon<ARCopyCtrl>.GetIns.SceneLandscapeReset();
        }
    }

    private void TaskTipUIChange()
    {
        if (Screen.orientation == ScreenOrientation.Portrait)
        {
        }
        if (Screen.orientation == ScreenOrientation.LandscapeLeft)
        {
        }
        if (Screen.orientation == ScreenOrientation.LandscapeRight)
        {
        }
    }

    /// <summary>
    /// Clears the overlay rotation for portrait.
    /// </summary>
    public void ScenePortraitReset()
    {
        mDeathUIPar.transform.localEulerAngles = Vector3.zero;
        mDefendUIPar.transform.localEulerAngles = Vector3.zero;
        mFuryUIPar.transform.localEulerAngles = Vector3.zero;
        mHarmPar.transform.localEulerAngles = Vector3.zero;

    }

    /// <summary>
    /// Rotates the death, defend, fury and hit overlays 90° about z for landscape.
    /// </summary>
    public void SceneLandscapeReset()
    {
        mDeathUIPar.transform.localEulerAngles = new Vector3(0, 0, 90f);
        mDefendUIPar.transform.localEulerAngles = new Vector3(0, 0, 90f);
        mFuryUIPar.transform.localEulerAngles = new Vector3(0, 0, 90f);
        mHarmPar.transform.localEulerAngles = new Vector3(0, 0, 90f);
    }

    /// <summary>
    /// A point exactly on the left or bottom edge counts as inside, but one on the right or top
    /// edge does not, following Rect.Contains.
    /// </summary>
    bool CheckFireTouch(Vector2 pos)
    {
        if (mFireRect.Contains(pos))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Toggles the real camera between 1 and 0 and stores the choice in PlayerPrefs key
    /// "CameraUSE", which OnOpenUI reads through mIsUseCamera.
    /// </summary>
    private void OnSwithCamera()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsUseCamera == 1)
        {
            mCameraOnBtn.gameObject.SetActive(false);
            mCameraOffBtn.gameObject.SetActive(true);
            Main.Ins.mRealCameraCrl.CameraSwitch(false);
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsUseCamera = 0;

        }
        else
        {
            mCameraOnBtn.gameObject.SetActive(true);
            mCameraOffBtn.gameObject.SetActive(false);
            Main.Ins.mRealCameraCrl.CameraSwitch(true);
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsUseCamera = 1;
        }
        PlayerPrefs.SetInt("CameraUSE", PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsUseCamera);
    }
}
