/*
 * Runs the main map-screen HUD. StartInit starts a coroutine that loads widget prefabs, finds
 * child objects by name and wires button listeners; only at its end does it set mIsInitDone, which
 * FixedUpdate and UpdateUITip check before they touch any of those references. OnOpenUI refreshes
 * the data and disables UI input. PlayEnterAnim plays the intro, and three seconds later
 * PlayAnimDone re-enables input and starts a two-second reveal in which FixedUpdate ramps the bars
 * and money up before writing the real values. FixedUpdate also turns the compass, refreshes time
 * and GPS state each second and requests the address every 300 seconds. The bottom buttons switch
 * the base-layer window through WindowManager, and the Award methods fly icons toward HUD targets
 * before delayed refreshes.
 */
using System.Collections.Generic;
using DG.Tweening;
using Table;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Built from the loaded panel "uipanel__new_zhujiemian01" plus several separately loaded widgets.
/// Most fields are assigned in InitAwakes, so they stay null until that coroutine has run.
/// </summary>
public class UI_MainUI : PUISingleTon<UI_MainUI>
{
    //----mainUI动画
    private Animator mMainUIAnim;

    //----------------其他任务道具提示
    //UI主界面底板
    private Image mMainBtnBack01;
    private Image mMainBtnBack02;

    private GameObject mButtonsBack;

    //----------------AR界面其他按钮
    //交叉界面
    private GameObject mAREnterPar;
    private Animator mAREnterAnim;
    //击中瞄准按钮
    private GameObject mPressScanObj;
    private Image mPressScanImage;

    //玩家属性条
    public Text mMoneyNumTxt;//金钱
    private Text mLevelTxt;//等级

    public Image mEnergyBarRect;//能量
    private Image mEnergyBarHurt;
    public EnergyBarGetHurt mEnergyBarCtrl;
    private Animator mEnergyLowEff;
    private float mEnergyRectWight;//能量条最大值
    private Text mEngT1;
    private Text mEngT2;
    private Text mEngT3;

    private RectTransform mExpBarRect;//经验
    private float mExpRectWight;//经验条最大值

    //右下角 菜单按钮
    private Button mMapBtn;
    private Button mMessageBtn;
    private Button mContactBtn;
    private Button mTerminalBtn;
    private Button mPlayerBtn;
    private Button mCheckStation;

    //能量按钮
    private Button mEngBtn;
    /// <summary>
    /// Toggle state for the three energy number texts, flipped by OnEngBtnClk.
    /// </summary>
    private bool isEngShow = false;
    private bool isExpShow = false;

    //右上角，所有的信息和指南针
    private GameObject mAllInfoPanel;
    public GameObject mCompassPanel;//指南针
    private Button mCompassNeedle;//指南针_针
    private Button mCompassDial;//指南针_盘
    /// <summary>
    /// Suffix and direction labels that ShowForward joins with the heading number, e.g. mStrE + 90
    /// + mTempRange.
    /// </summary>
    private string mTempRange = "°";
    private string mStrE = "东";
    private string mStrN = "北";
    private string mStrW = "西";
    private string mStrS = "南";
    private GameObject mOtherInfoPanel;
    public Font mDefaultFont;//初始化时的字体
    //------------次级信息
    private Text mAddressTxt;//区域
    /// <summary>
    /// Prefixed address text kept so the reveal can scramble it to the same length and later
    /// restore it.
    /// </summary>
    private string mAddressStr;
    private GameObject mGPSPanel;//GPS
    private Text mGPSSignlTxt;
    private Button mGPSBtn;
    private GameObject mGPSTipsObj;
    private Animator mGPSAnim;

    private Text mTimeTxt;//时间
    private Text mGPSTxt;//位置信息
    private Image mGPSIconImage;
    private Text mGPSTipsTxt;
    private Text mForwardTxt;//方向

    //web_view
    private Button mWebViewBtn;

    //AR开启的标识
    private bool mIsCanAR = false;
    //主界面扫描按钮
    private GameObject mScanObj;
    private Animator mScanAnim;
    private Vector2 mScanStarPos;

    //信息界面
    public GameObject mUpSideInfoShow;
    //底部按钮
    public GameObject MapEffect;
    public GameObject ChatEffect;
    public GameObject TerminalEffect;
    public GameObject FriendEffect;
    public GameObject InfoEffect;

    private Image MapEffImg;
    private Image ChatEffImg;
    private Image TerminalEffImg;
    private Image FriendEffImg;
    private Image InfoEffImg;

    public GameObject MapChooseBG;
    public GameObject ChatChooseBG;
    public GameObject TerminalChooseBG;
    public GameObject FriendChooseBG;
    public GameObject InfoChooseBG;
    private GameObject mTLevelUpTip;
    private GameObject mNewChatUpTip;
    private GameObject mNewFApplyTip;
    private GameObject mNLLevelUpTip;
    private Text mNewChatUpTxt;
    private Text mNewFApplyTxt;

    //世界聊天
    private GameObject mWorldMsgTxt;
    private UI_BattleProgressInfo mWorldMsgCtrl;

    //动画
    private IncreaseNumber mGoldIncrease;
    /// <summary>
    /// Award amount stored by AwardGold for OnIncreaseGold to subtract 1.2 seconds later; a second
    /// award within that delay replaces it.
    /// </summary>
    private int mAddGoldNum = 0;
    private GameObject mGetGlodPar;
    private GameObject mGetEnergyPar;
    private GameObject mGetExpPar;
    /// <summary>
    /// Local position of the experience bar, captured once in InitAwakes as the landing point for
    /// flying experience icons.
    /// </summary>
    private Vector3 mGetExpParPos;

    //缓动计时
    private float mEnergyrate = 0;
    //能量不足提醒
    GameObject mEnergyLowUI;
    Button mEnergyLowBtn;
    Animator mEnergyLowAtor;
    //飞行状态显示
    GameObject mFlyStateObj;
    Button mFlyStateBtn;
    //GPS信号不强提醒
    GameObject mGPSFailedObj;
    Button mGPSFailedBtn;
    //受击反馈Animation
    public Animator mBeHittedAmt;

    /// <summary>
    /// Time.time of the last once-per-second refresh in FixedUpdate.
    /// </summary>
    private float mSyncTime;
    /// <summary>
    /// Heading in whole degrees computed by ShowForward from the compass rotations.
    /// </summary>
    private int mRange;
    private GameObject mCampParent;
    public CampAreaProgress mCampAreaProgress;
    public bool misTestCampArea;
    /// <summary>
    /// Set only at the end of InitAwakes; guards FixedUpdate and UpdateUITip against running before
    /// the child references exist.
    /// </summary>
    public bool mIsInitDone;
    /// <summary>
    /// True during the two-second reveal started by ShowMessageGradually; FixedUpdate clears it
    /// once the real values are written.
    /// </summary>
    public bool mIsFirstShowInfo;
    /// <summary>
    /// Counter mixed into the MessyCode seed and shift; it is reset to 1 at the start of each
    /// reveal and incremented on every call.
    /// </summary>
    private int mMessyCodeRep;
    /// <summary>
    /// Seconds elapsed in the reveal, accumulated in FixedUpdate.
    /// </summary>
    private float mTimer;
    /// <summary>
    /// Time.time of the last address request; 0 makes FixedUpdate send the first request
    /// immediately.
    /// </summary>
    private float mSyncAddressTime;
    /// <summary>
    /// Set by FixedUpdate when the location radius is out of range on a phone platform.
    /// </summary>
    public bool mIsGPSFailed;

    //----尝试显示动画
    public bool mIsFirstKeepZero = true;

    /// <summary>
    /// Marks initialization as not done before StartInit's coroutine runs.
    /// </summary>
    protected override void AwakeCallback()
    {
        mIsInitDone = false;
    }

    public void StartInit()
    {
        // Initialization runs as a coroutine so it can wait one frame before it sets mIsInitDone.
        StartCoroutine(InitAwakes());
    }

    /// <summary>
    /// The order matters: every PGetChild lookup assumes mUIRoot is already parented under this
    /// object, and mIsInitDone is set only after the end-of-frame wait.
    /// </summary>
    System.Collections.IEnumerator InitAwakes()
    {
        // The AR enter cover is added to the canvas layer directly, not under this object, so it
        // can be raised above other UI later.
        mUIType = EUIType.MainUI;
        mAREnterPar = PResMgr.GetObj("uiwidget__ar_jinru");
        PCanvasMgr.GetIns.AddUI(mAREnterPar, EUIlayer.UI);
        SetUILayer(EUIlayer.UI);
        // The main panel is parented with worldPositionStays false so it keeps its own local
        // layout under this object.
        mUIRoot = PResMgr.GetObj("uipanel__new_zhujiemian01");
        mUIRoot.transform.SetParent(transform, false);
        mMainUIAnim = mUIRoot.GetComponent<Animator>();
        mMainUIAnim.enabled = true;
        // Holds the panel on its stop state until PlayEnterAnim starts the intro.
        mMainUIAnim.Play("new_zhujiemian_stop");

        //扫描UI
        mPressScanObj = PResMgr.GetObj("uiwidget__tc_waihuan");
        // The scan ring is loaded and hidden; only its inner image is kept.
        mPressScanObj.transform.SetParent(transform, false);
        mPressScanImage = PGetChild(mPressScanObj, "neiquan", true).GetComponent<Image>();
        PGameObjectExtend.GSetActive(mPressScanObj, false);

        //主界面开启遥感测试
        if (Main.Ins.mIsUseJoystick)
        {
            // Loads the test joystick from Resources only when Main enables it, and registers the
            // instance in UI_TestMoveCtrl.TestCtrl.
            Object tempInstance = Resources.Load("TestUI/TestMoveCtrl");
            GameObject          tempObj      = (GameObject)Object.Instantiate(tempInstance);
            tempObj.transform.SetParent(transform, false);
            UI_TestMoveCtrl.TestCtrl = tempObj.AddComponent<UI_TestMoveCtrl>();
        }

        //AR开启UI
        mAREnterAnim = mAREnterPar.GetComponent<Animator>();
        // The AR cover starts hidden; OnShowEnterCover shows it.
        PGameObjectExtend.GSetActive(mAREnterPar, false);

        ////////////////////////////////
        mMainBtnBack01 = PGetChild(mUIRoot, "xiadilan", true).GetComponent<Image>();
        // These two backing images are recoloured per camp by UpdateUIColor.
        mMainBtnBack02 = PGetChild(mUIRoot, "xiadilan01", true).GetComponent<Image>();

        // The buttons are searched from this object, not mUIRoot, so the lookup covers the
        // separately parented widgets as well.
        mMapBtn = PGetChild(gameObject, "map_Button", true).GetComponent<Button>();
        mMessageBtn = PGetChild(gameObject, "xiaoxi_Button", true).GetComponent<Button>();
        mContactBtn = PGetChild(gameObject, "tongxunlu_Button", true).GetComponent<Button>();
        mTerminalBtn = PGetChild(gameObject, "zhongduan_Button", true).GetComponent<Button>();
        mPlayerBtn = PGetChild(gameObject, "geren_Button", true).GetComponent<Button>();
        mUpSideInfoShow = PGetChild(gameObject, "up_xinxilan", true);
        mButtonsBack = PGetChild(gameObject, "down_di", true);

        // Each bottom button opens its window; the handlers return early when that window is
        // already the base layer.
        mMapBtn.onClick.AddListener(OnMapBtnClk);
        mMessageBtn.onClick.AddListener(OnMessageBtnClk);
        mContactBtn.onClick.AddListener(OnContactBtnClk);
        mTerminalBtn.onClick.AddListener(OnTerminalBtnClk);
        mPlayerBtn.onClick.AddListener(OnPlayerBtnClk);

        // Each button has a selection effect and an icon image; the map effect starts visible
        // because the map is the default base layer.
        MapEffect      = PGetChild(mMapBtn.gameObject, "xz_ditu_anxia01", true);
        MapEffImg      = PGetChild(MapEffect, "ditu_anxia01_iocn", true).GetComponent<Image>();
        MapEffect.SetActive(true);
        ChatEffect     = PGetChild(mMessageBtn.gameObject, "xz_xiaoxi_anxia01", true);
        ChatEffImg     = PGetChild(ChatEffect, "xiaoxi_anxia01_iocn", true).GetComponent<Image>();
        ChatEffect.SetActive(false);
        TerminalEffect = PGetChild(mTerminalBtn.gameObject, "xz_zhongduan_anxia01", true);
        TerminalEffImg = PGetChild(TerminalEffect, "zhongduan_anxia01_iocn", true).GetComponent<Image>();
        TerminalEffect.SetActive(false);
        FriendEffect   = PGetChild(mContactBtn.gameObject, "xz_tongxunlu_anxia01", true);
        FriendEffImg   = PGetChild(FriendEffect, "tongxunlu_anxia01_iocn", true).GetComponent<Image>();
        FriendEffect.SetActive(false);
        InfoEffect     = PGetChild(mPlayerBtn.gameObject, "xz_geren_anxia01", true);
        InfoEffImg     = PGetChild(InfoEffect, "geren_anxia01_iocn", true).GetComponent<Image>();
        InfoEffect.SetActive(false);

        mMoneyNumTxt      = PGetChild(mUpSideInfoShow, "god", true).GetComponentInChildren<Text>();
        // IncreaseNumber is attached at runtime to the money text so the money count can be
        // animated.
        mGoldIncrease     = mMoneyNumTxt.gameObject.AddComponent<IncreaseNumber>();
        mLevelTxt         = PGetChild(PGetChild(mUpSideInfoShow, "ar_lv01", true), "Text", true).GetComponent<Text>();
        mEnergyBarRect    = PGetChild(PGetChild(mUpSideInfoShow, "ar_nl", true), "nl_tiao", true).GetComponent<Image>();
        mEnergyBarHurt    = PGetChild(PGetChild(mUpSideInfoShow, "ar_nl", true), "nl_tiao02", true).GetComponent<Image>();
        mEnergyLowEff     = PGetChild(PGetChild(mUpSideInfoShow, "ar_nl", true), "nl_tiao01", true).GetComponent<Animator>();
        // The low-energy blink starts hidden; EnergyTooLow turns it on.
        mEnergyLowEff.gameObject.SetActive(false);
        mEngBtn           = PGetChild(mUpSideInfoShow, "ar_nl", true).GetComponent<Button>();
        mEngBtn.onClick.AddListener(OnEngBtnClk);
        mEngT1            = PGetChild(PGetChild(mUpSideInfoShow, "ar_nl", true), "Text01", true).GetComponent<Text>();
        mEngT2            = PGetChild(PGetChild(mUpSideInfoShow, "ar_nl", true), "Text02", true).GetComponent<Text>();
        mEngT3            = PGetChild(PGetChild(mUpSideInfoShow, "ar_nl", true), "Text03", true).GetComponent<Text>();
        // The experience bar grows by changing its sizeDelta width; its full width is read from
        // the frame object's width.
        mExpBarRect       = PGetChild(mUpSideInfoShow, "nl_tiao", true).GetComponent<RectTransform>();
        // Stored once so flying experience icons land on the bar's starting position.
        mGetExpParPos     = mExpBarRect.localPosition;
        mExpRectWight     = PGetChild(mUpSideInfoShow, "nl_tiaokuang", true).GetComponent<RectTransform>().sizeDelta.x;
        // Fixed value; it is not read from the layout.
        mEnergyRectWight  = 288;

        mAllInfoPanel     = PGetChild(mUIRoot, "xinxi", true);
        // The compass panel, the secondary info group and the heading text all sit under the info
        // panel, which the window switches hide as a whole.
        mCompassPanel     = PGetChild(mAllInfoPanel, "ar_zhinanzhen", true);
        mOtherInfoPanel   = PGetChild(mAllInfoPanel, "zaxiang", true);
        mForwardTxt       = PGetChild(mAllInfoPanel, "jiaodu", true).GetComponent<Text>();

        mCheckStation     = PGetChild(mAllInfoPanel, "sq_jz", true).GetComponent<Button>();
        mCheckStation.onClick.AddListener(OnCheckStationClk);

        mCompassNeedle    = PGetChild(mCompassPanel, "zhen", true).GetComponent<Button>();
        mCompassDial      = PGetChild(mCompassPanel, "di02", true).GetComponent<Button>();
        mCompassNeedle.onClick.AddListener(OnCompassClk);
        mCompassDial.onClick.AddListener(OnCompassClk);
        mTimeTxt          = PGetChild(mOtherInfoPanel, "time", true).GetComponent<Text>();
        mGPSTxt           = PGetChild(mOtherInfoPanel, "jingwei", true).GetComponent<Text>();
        mAddressTxt       = PGetChild(mOtherInfoPanel, "quyu", true).GetComponent<Text>();
        // Keeps the address text's initial font.
        mDefaultFont      = mAddressTxt.font;
        mWebViewBtn       = PGetChild(mOtherInfoPanel, "map_chakan", true).GetComponent<Button>();
        mWebViewBtn.onClick.AddListener(OnWebViewBtnClk);
        mGPSPanel         = PGetChild(mOtherInfoPanel, "gps", true);
        mGPSSignlTxt      = mGPSPanel.GetComponentInChildren<Text>();
        mGPSIconImage     = PGetChild(mGPSPanel, "weixing", true).GetComponent<Image>();
        mGPSBtn           = mGPSPanel.GetComponent<Button>();
        // The GPS button starts disabled; UpdateGPSLight enables it only when fewer than 3 signals
        // are reported.
        mGPSBtn.interactable = false;
        mGPSBtn.onClick.AddListener(OnGPSBadSignalClk);
        mGPSTipsObj       = PGetChild(mGPSPanel, "di", true);
        mGPSTipsTxt       = PGetChild(mGPSTipsObj, "wenzi", true).GetComponent<Text>();
        // Tip text comes from string table entry 348.
        mGPSTipsTxt.text  = StrDicManager.Instance.GetItem(348).Str;
        mGPSAnim          = PGetChild(mGPSPanel, "weixing", true).GetComponent<Animator>();
        // Camp progress parent; it is hidden while other windows or the web map are shown.
        mCampParent       = PGetChild(gameObject, "zhenying", true);

        //阵营进度条
        mCampAreaProgress = mCampParent.gameObject.AddComponent<CampAreaProgress>();

        // Starts the GPS display at 0, so it shows red with the button enabled until the first
        // per-second update.
        UpdateGPSLight(0);

        //小喇叭
        mWorldMsgTxt      = PGetChild(gameObject, "tishi01", true);
        // World-chat banner controller; MsgShowInMain feeds it.
        mWorldMsgCtrl     = mWorldMsgTxt.AddComponent<UI_BattleProgressInfo>();

        // Terminal level-up particle, parented under the main panel and shown by SetLevelUpTip.
        mNLLevelUpTip     = PResMgr.GetObj("particle__tx_ui_jym_ts");
        mNLLevelUpTip.transform.SetParent(mUIRoot.transform, false);
        mNLLevelUpTip.SetActive(false);

        // Red-dot tips are the "tishi" children of their buttons; chat and friend tips also carry
        // a count text.
        mTLevelUpTip      = PGetChild(mTerminalBtn.gameObject, "tishi", true);
        mNewChatUpTip     = PGetChild(mMessageBtn.gameObject, "tishi", true);
        mNewChatUpTxt     = PGetChild(mNewChatUpTip, "Text", true).GetComponent<Text>();
        mNewFApplyTip     = PGetChild(mContactBtn.gameObject, "tishi", true);
        mNewFApplyTxt     = PGetChild(mNewFApplyTip, "Text", true).GetComponent<Text>();

        ////动画效果
        mGetEnergyPar                    = PResMgr.GetObj("particle__tx_nnts");
        // The energy particle is placed at a fixed local position, which OnAddEnergy also uses as
        // the icons' landing point.
        mGetEnergyPar.transform.SetParent(transform, false);
        mGetEnergyPar.transform.localPosition = new Vector3(-188.3f, 615.9f, 0.0f);
        mGetEnergyPar.SetActive(false);

        mGetGlodPar                      = PResMgr.GetObj("particle__tx_jbts");
        mGetGlodPar.transform.SetParent(transform, false);
        mGetGlodPar.SetActive(false);

        mGetExpPar                      = PResMgr.GetObj("particle__tx_jy");
        mGetExpPar.transform.SetParent(transform, false);
        mGetExpPar.SetActive(false);

        // The hit-feedback animator is enabled and set to its clip, then the object is hidden
        // until something activates it.
        mBeHittedAmt                     = PGetChild(gameObject, "jz_wangge", true).GetComponent<Animator>();
        mBeHittedAmt.enabled             = true;
        mBeHittedAmt.Play("jz_wangge");
        mBeHittedAmt.gameObject.SetActive(false);

        // Low-energy reminder widget, added at the bottom of the canvas sibling order so later UI
        // draws over it.
        mEnergyLowUI                     = PResMgr.GetObj("uiwidget__stand07");
        mEnergyLowBtn                    = mEnergyLowUI.GetComponent<Button>();
        mEnergyLowBtn.onClick.AddListener(OnEnergyLowBtnClk);
        mEnergyLowAtor                   = mEnergyLowUI.GetComponent<Animator>();
        mEnergyLowAtor.enabled           = true;
        PCanvasMgr.GetIns.AddUI(mEnergyLowUI, EUIlayer.UI);
        // SetAsFirstSibling puts the widget behind its canvas siblings.
        mEnergyLowUI.transform.SetAsFirstSibling();
        mEnergyLowUI.SetActive(false);

        // The flight-state and GPS-failure reminders are loaded from the same resource key as the
        // low-energy widget, each with its own click message.
        mFlyStateObj                     = PResMgr.GetObj("uiwidget__stand07");
        mFlyStateBtn                     = mFlyStateObj.GetComponent<Button>();
        mFlyStateBtn.onClick.AddListener(OnPlayerTrajectoryStatusClk);
        mFlyStateObj.GetComponent<Animator>().enabled = true;
        PCanvasMgr.GetIns.AddUI(mFlyStateObj, EUIlayer.UI);
        mFlyStateObj.transform.SetAsFirstSibling();
        mFlyStateObj.SetActive(false);

            // Shown and hidden by the once-per-second location-radius check in FixedUpdate.
            mGPSFailedObj = PResMgr.GetObj("uiwidget__stand07");
            mGPSFailedBtn = mGPSFailedObj.GetComponent<Button>();
            mGPSFailedBtn.onClick.AddListener(OnGPSFailedBtnClk);
            mGPSFailedObj.GetComponent<Animator>().enabled = true;
            PCanvasMgr.GetIns.AddUI(mGPSFailedObj, EUIlayer.UI);
            mGPSFailedObj.transform.SetAsFirstSibling();
            mGPSFailedObj.SetActive(false);

        // Waits until the frame has finished before marking init done, so FixedUpdate does not run
        // on a half-built HUD.
        yield return new WaitForEndOfFrame();

        // From here on FixedUpdate runs its full body and UpdateUITip is no longer skipped.
        mIsInitDone = true;
    }

    /// <summary>
    /// Called on open: sets WindowManager to the main UI, refreshes values, colours and tips,
    /// requests notices and nearby info, and finally blocks UI input until PlayAnimDone.
    /// </summary>
    protected override void OnOpenUI()
    {
        // Both the controlling UI and the base layer are set to MainUI, which the bottom buttons
        // compare against.
        WindowManager.GetIns.mCtrlUI = EUIType.MainUI;
        WindowManager.GetIns.mBaseLayerUIType = EUIType.MainUI;
        PCompSingleTon<SceneCtrl>.GetIns.ActiveComp();
        // Fills in the real values first; PlayAnimDone's reveal later zeroes and ramps them again.
        UpDateUI();
        UpdateUIColor();
        UpdateUITip();
        PCompSingleTon<DATA_ChatContactInfo>.GetIns.RefreshAddFriendList();

        PCompSingleTon<PSTime>.GetIns.SyncServerSecond();

        PCompSingleTon<StationCopyCtrl>.GetIns.InitBlocks();
        PUISingleTon<UI_BattleWin>.GetIns.StartInit();

        GetMsgFromGuider();
        SetCanAR();

        // Input stays off during the intro; PlayAnimDone turns it back on.
        PCanvasMgr.GetIns.DisableUIInput();
    }

    /// <summary>
    /// Starts the intro animation and sound; PlayAnimDone is scheduled 3 seconds later.
    /// </summary>
    public void PlayEnterAnim()
    {
        mMainUIAnim.Play("new_zhujiemian01");
        Invoke(PlayAnimDone, 3.0f);

        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__tx_zhujiemian01");
    }

    /// <summary>
    /// True once the intro has finished; gates the level-up particle and the GPS-failure check.
    /// </summary>
    bool misPlayAnimDown = false;
    /// <summary>
    /// Ends the intro: stops and disables the animator, restores input, starts the gradual reveal,
    /// refreshes camp progress, hides the intro background and builds the map.
    /// </summary>
    void PlayAnimDone()
    {
        misPlayAnimDown = true;
        mMainUIAnim.Play("new_zhujiemian_stop");
        // The animator is disabled after the stop clip so it no longer drives the panel's
        // properties.
        mMainUIAnim.enabled = false;

        // Runs after misPlayAnimDown is set, since SetLevelUpTip shows nothing before that.
        SetLevelUpTip();

        PCanvasMgr.GetIns.EnableUIInput();

        // Hands the bars and texts to FixedUpdate's two-second reveal.
        ShowMessageGradually();

        mCampAreaProgress.OnRefreshCampAreaProgressBar();

        PGetChild(mUIRoot, "bg", true).SetActive(false);

        PCompSingleTon<MapCopyCtrl>.GetIns.FirstCreat();

        // The PlayerPrefs key makes UI_EpicWindow open only the first time on a device; once the
        // key exists the window is skipped.
        if (!PlayerPrefs.HasKey("ShowEpicOnce"))
        {
            PlayerPrefs.SetString("ShowEpicOnce", "Y");
            PUISingleTon<UI_EpicWindow>.GetIns.OpenUI();
        }
    }

    /// <summary>
    /// Writes level, energy, money and experience straight from DATA_PlayerInfo and switches the
    /// low-energy warning.
    /// </summary>
    public void UpDateUI()
    {
        mMoneyNumTxt.text = PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.attrib.money.ToString();
        // IncreaseNumber gets the current money and the value parsed back from the text just
        // written.
        mGoldIncrease.StartIncrease((int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.attrib.money, PStringExtend.ToInt(mMoneyNumTxt.text));
        mLevelTxt.text = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level.ToString();

        mEngT1.text = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.electricEnergy.ToString();
        mEngT3.text = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.MaxEnergy.ToString();
        // Energy fill is current over max, capped at 1; e.g. 150 of 120 gives 1.0, and 60 of 120
        // gives 0.5.
        var engScale = (float)PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.electricEnergy / (float)PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.MaxEnergy;
        if (engScale >= 1.0f)
        {
            engScale = 1.0f;
        }

        // Both the main and the hurt bar are set to the same fill so they start level.
        mEnergyBarRect.fillAmount = engScale;
        mEnergyBarHurt.fillAmount = engScale;

        // Energy at or below the global warning value turns the blinking reminder on; anything
        // above turns it off.
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.electricEnergy <= PGlobalSetting.GetIns.mEnergyLowWarning)
        {
            PUISingleTon<UI_MainUI>.GetIns.EnergyTooLow();
        }
        else
        {
            PUISingleTon<UI_MainUI>.GetIns.EnergyBanckToSafe();
        }

        // Experience is current over the table value, capped at 1, and scaled into the bar width;
        // e.g. 300 of 1200 with a 400-wide frame gives 0.25 * 400 * 0.993 = 99.3.
        var expScale = (float)PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.currentExperience / (float)PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData.Exp;
        if (expScale >= 1.0f)
        {
            expScale = 1.0f;
        }
        mExpBarRect.sizeDelta = new Vector2(expScale * mExpRectWight * 0.993f, mExpBarRect.sizeDelta.y);
    }

    /// <summary>
    /// Refreshes only the energy texts and main fill; the hurt bar is left to EnergyBarGetHurt.
    /// </summary>
    void UpdateEnergyUI()
    {
        mEngT1.text = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.electricEnergy.ToString();
        mEngT3.text = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.MaxEnergy.ToString();
        var engScale = (float)PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.electricEnergy / (float)PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.MaxEnergy;
        if (engScale >= 1.0f)
        {
            engScale = 1.0f;
        }

        mEnergyBarRect.fillAmount = engScale;
    }
    /// <summary>
    /// Same width formula as UpDateUI, used after experience rewards.
    /// </summary>
    void UpdateExpUI()
    {
        var expScale = (float)PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.currentExperience / (float)PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData.Exp;
        if (expScale >= 1.0f)
        {
            expScale = 1.0f;
        }
        mExpBarRect.sizeDelta = new Vector2(expScale * mExpRectWight * 0.993f, mExpBarRect.sizeDelta.y);
    }

    /// <summary>
    /// Shows a world-chat message and hides it after the configured time; cancelling first makes
    /// each new message restart the timer.
    /// </summary>
    public void MsgShowInMain(stPublicChatInfo info)
    {
        CancelInvoke(HideMsgInMain);
        mWorldMsgTxt.SetActive(true);
        mWorldMsgCtrl.SetData(info);
        Invoke(HideMsgInMain, PGlobalSetting.GetIns.MainMapChatTime);
    }

    void HideMsgInMain()
    {
        mWorldMsgTxt.SetActive(false);
    }

    /// <summary>
    /// Stores the raw address in player data and shows it with the region prefix; the prefixed form
    /// is what the reveal scrambles and restores.
    /// </summary>
    public void UpdateAdressUI(string address)
    {
        PCompSingleTon<DATA_PlayerInfo>.GetIns.mAddressStr = address;
        mAddressStr = "当前区域:" + address;
        mAddressTxt.text = mAddressStr;
    }

    /// <summary>
    /// Colours the signal count: below 3 red with the tip button enabled and the icon animating, 3
    /// to 4 yellow, 5 or more green; e.g. 4 gives yellow with the button disabled.
    /// </summary>
    void UpdateGPSLight(int val)
    {
        mGPSSignlTxt.text = val.ToString();
        if (val < 3)
        {
            mGPSSignlTxt.color = Global.GPSLightRed;
            mGPSBtn.interactable = true;
            mGPSAnim.Play("zhujiemian_gps_weixing");
        }
        else if (val >= 3 && val < 5 )
        {
            mGPSSignlTxt.color = Global.GPSLightYellow;
            mGPSBtn.interactable = false;
            mGPSAnim.Play("zhujiemian_gps_weixing_stop");
        }
        else
        {
            mGPSSignlTxt.color = Global.GPSLightGreen;
            mGPSBtn.interactable = false;
            mGPSAnim.Play("zhujiemian_gps_weixing_stop");
        }

        // Independently of the count, the satellite icon turns red while TileClient is not open.
        if (!PCompSingleTon<TileClient>.GetIns.IsOpen())
        {
            mGPSIconImage.color = Color.red;
        }
        else
        {
            mGPSIconImage.color = Color.white;
        }
    }

    /// <summary>
    /// Shows the weak-signal tip for 5 seconds; cancelling first means repeated clicks restart the
    /// 5-second timer.
    /// </summary>
    void OnGPSBadSignalClk()
    {
        mGPSTipsObj.SetActive(true);
        CancelInvoke(CloseGPSTips);
        Invoke(CloseGPSTips, 5.0f);
    }

    void CloseGPSTips()
    {
        mGPSTipsObj.SetActive(false);
    }

    /// <summary>
    /// Sets the AR flag and asks SceneCtrl for nearby info.
    /// </summary>
    void SetCanAR()
    {
        mIsCanAR = true;

        PCompSingleTon<SceneCtrl>.GetIns.GetAroundInfo();
    }

    /// <summary>
    /// Refreshes the energy values, then toggles the three number texts together based on
    /// isEngShow.
    /// </summary>
    void OnEngBtnClk()
    {
        UpdateEnergyUI();
        if (!isEngShow)
        {
            mEngT1.gameObject.SetActive(true);
            mEngT2.gameObject.SetActive(true);
            mEngT3.gameObject.SetActive(true);
            isEngShow = true;
        }
        else
        {
            mEngT1.gameObject.SetActive(false);
            mEngT2.gameObject.SetActive(false);
            mEngT3.gameObject.SetActive(false);
            isEngShow = false;
        }
    }

    /// <summary>
    /// Each bottom-button handler plays the click sound, then returns if its own window is already
    /// the base layer, so repeated taps do not reopen it.
    /// </summary>
    void OnMapBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_ui_zjman01");
        if (WindowManager.GetIns.mBaseLayerUIType == EUIType.MainUI) return;
        MainOpenMap();
    }
    void OnMessageBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_ui_zjman01");
        // The chat tip is cleared after the chat window opens.
        if (WindowManager.GetIns.mBaseLayerUIType == EUIType.Chat) return;
        MainOpenMessage();
        mNewChatUpTip.SetActive(false);
    }
    void OnContactBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_ui_zjman01");
        if (WindowManager.GetIns.mBaseLayerUIType == EUIType.Contact) return;
        // The chat count is refreshed when leaving for another window, since the chat tip may have
        // been hidden.
        ShowNewChatUpTip();
        MainOpenContact();
        mNewFApplyTip.SetActive(false);
    }
    void OnTerminalBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_ui_zjman01");
        if (WindowManager.GetIns.mBaseLayerUIType == EUIType.Terminal) return;
        ShowNewChatUpTip();
        MainOpenTerminal();
        // The terminal upgrade dot is hidden once the terminal is opened.
        mTLevelUpTip.SetActive(false);
    }
    void OnPlayerBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_ui_zjman01");
        if (WindowManager.GetIns.mBaseLayerUIType == EUIType.PlayerInfo) return;
        ShowNewChatUpTip();
        MainOpenInfo();
    }
    /// <summary>
    /// Passes the current location, session values, picture URL, time version and server address to
    /// the Android Java object's StartMapView, then hides camp progress until BackToTheMain.
    /// </summary>
    void OnWebViewBtnClk()
    {
        double _Lat    = PCompSingleTon<SDK_Location>.GetIns.mLocationPos.x;
        double _Lng    = PCompSingleTon<SDK_Location>.GetIns.mLocationPos.y;
        SDKManager.GetIns.mMainAndroidJO.Call("StartMapView", _Lat, _Lng, Global.AuthToken, PSystemSetting.GetIns.mFortressPicURL, PCompSingleTon<PSTime>.GetIns.GetTimeVersion(), PSystemSetting.GetIns.mHttpServerIP);
        mCampParent.SetActive(false);
    }

    /// <summary>
    /// Re-shows the camp progress hidden by OnWebViewBtnClk or the window switches.
    /// </summary>
    public void BackToTheMain()
    {
        mCampParent.SetActive(true);
    }

    /// <summary>
    /// Returns to the map base layer: closes the other windows, moves this HUD to the last sibling
    /// and restores compass, info and camp panels.
    /// </summary>
    public void MainOpenMap()
    {
        WindowManager.GetIns.mCtrlUI = EUIType.MainUI;
        WindowManager.GetIns.mBaseLayerUIType = EUIType.MainUI;
        // CloseAllWindow clears every selection effect, so the map effect is turned on after it.
        CloseAllWindow();

        MapEffect.SetActive(true);

        transform.SetAsLastSibling();
        mCompassPanel.SetActive(true);
        mAllInfoPanel.SetActive(true);
        mCampParent.SetActive(true);
        // Refreshes the red dots, since leaving a window can make its tip apply again.
        UpdateUITip();
    }

    /// <summary>
    /// The four window switches share one order: mark PopBack and the new base layer, close
    /// everything, light this button's effect, open the window, raise the HUD and hide the map
    /// panels.
    /// </summary>
    public void MainOpenMessage()
    {
        // PopBack as controlling UI separates these windows from the map state set in MainOpenMap.
        WindowManager.GetIns.mCtrlUI = EUIType.PopBack;
        WindowManager.GetIns.mBaseLayerUIType = EUIType.Chat;
        // Must run before the effect is set, or it would switch the new effect off again.
        CloseAllWindow();

        ChatEffect.SetActive(true);

        PUISingleTon<UI_ChatWindow>.GetIns.OpenUI();

        transform.SetAsLastSibling();
        mCompassPanel.SetActive(false);
        mAllInfoPanel.SetActive(false);
        mCampParent.SetActive(false);
    }

    public void MainOpenTerminal()
    {
        WindowManager.GetIns.mCtrlUI = EUIType.PopBack;
        WindowManager.GetIns.mBaseLayerUIType = EUIType.Terminal;
        CloseAllWindow();

        TerminalEffect.SetActive(true);

        PUISingleTon<UI_TerminalWindow>.GetIns.OpenUI();

        transform.SetAsLastSibling();
        mCompassPanel.SetActive(false);
        mAllInfoPanel.SetActive(false);
        mCampParent.SetActive(false);
    }

    public void MainOpenContact()
    {
        WindowManager.GetIns.mCtrlUI = EUIType.PopBack;
        WindowManager.GetIns.mBaseLayerUIType = EUIType.Contact;
        CloseAllWindow();

        FriendEffect.SetActive(true);

        PUISingleTon<UI_ContactWindow>.GetIns.OpenUI();

        transform.SetAsLastSibling();
        mCompassPanel.SetActive(false);
        mAllInfoPanel.SetActive(false);
        mCampParent.SetActive(false);
    }

    public void MainOpenInfo()
    {
        WindowManager.GetIns.mCtrlUI = EUIType.PopBack;
        WindowManager.GetIns.mBaseLayerUIType = EUIType.PlayerInfo;
        CloseAllWindow();

        InfoEffect.SetActive(true);

        PUISingleTon<UI_HunterInfo>.GetIns.OpenUI();

        transform.SetAsLastSibling();
        mCompassPanel.SetActive(false);
        mAllInfoPanel.SetActive(false);
        mCampParent.SetActive(false);
    }

    /// <summary>
    /// Closes WindowManager's window layer and any bottom-bar windows already built, clearing their
    /// effects; windows whose IsBuild is false are skipped.
    /// </summary>
    public void CloseAllWindow()
    {
        WindowManager.GetIns.CloseAllWindowLayerUI();

        // The map effect is cleared unconditionally because the map has no separate window to
        // check.
        PGameObjectExtend.GSetActive(MapEffect, false);

        if (PUISingleTon<UI_ChatWindow>.IsBuild)
        {
            PUISingleTon<UI_ChatWindow>.GetIns.CloseUI();
            ChatEffect.SetActive(false);
        }
        if (PUISingleTon<UI_ContactWindow>.IsBuild)
        {
            PUISingleTon<UI_ContactWindow>.GetIns.CloseUI();
            FriendEffect.SetActive(false);
        }
        if (PUISingleTon<UI_TerminalWindow>.IsBuild)
        {
            PUISingleTon<UI_TerminalWindow>.GetIns.CloseUI();
            TerminalEffect.SetActive(false);
        }
        if (PUISingleTon<UI_HunterInfo>.IsBuild)
        {
            PUISingleTon<UI_HunterInfo>.GetIns.CloseUI();
            InfoEffect.SetActive(false);
        }
    }

    /// <summary>
    /// Toggles the compass between Forward and North; the Free mode that FixedUpdate also handles
    /// is not set here.
    /// </summary>
    void OnCompassClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");
        if (Main.Ins.mForwardState != EForwardState.Forward)
        {
            Main.Ins.mForwardState = EForwardState.Forward;

        }
        else
        {
            Main.Ins.mForwardState = EForwardState.North;
        }
    }



    /// <summary>
    /// Opens the station check only when SceneCtrl's distance check passes for the player's
    /// position; otherwise string 101 is formatted with the minimum fortress distance.
    /// </summary>
    void OnCheckStationClk()
    {
        if (PCompSingleTon<SceneCtrl>.GetIns.CheckFortressDisByLoLa(PCompSingleTon<MainRole>.GetIns.transform.position))
        {
            PUISingleTon<UI_CheckStation>.GetIns.OpenUI();
        }
        else
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(string.Format(StrDicManager.Instance.GetItem(101).Str, PGlobalSetting.GetIns.mFortressMinDis));
        }
    }

    /// <summary>
    /// Per-tick HUD driver; does nothing until init is done.
    /// </summary>
    void FixedUpdate()
    {
        if (!mIsInitDone)
            return;

        //----尝试缓动UI
        if (mIsFirstKeepZero)
        {
            // Before the first reveal, blanks every value each tick so nothing shows during the
            // intro; ShowMessageGradually clears mIsFirstKeepZero.
            mLevelTxt.text = string.Empty;
            mTimeTxt.text = string.Empty;
            mGPSTxt.text = string.Empty;
            mAddressTxt.text = string.Empty;

            mEnergyBarRect.fillAmount = 0.0f;
            mEnergyBarHurt.fillAmount = 0.0f;
            mMoneyNumTxt.text = "0";
            mExpBarRect.sizeDelta = new Vector2(0f, mExpBarRect.sizeDelta.y);
        }

        // Two-second reveal: bars and money grow linearly to their targets, then the real values
        // are written once.
        if (mIsFirstShowInfo)
        {
            // In FixedUpdate Unity's deltaTime returns the fixed step, so mTimer counts seconds of
            // fixed updates.
            mTimer += Time.deltaTime;
            mEnergyrate = 0;
            // Fill is mTimer/2 times the capped ratio; e.g. energy 60 of 120 at mTimer 1.0 gives
            // 0.5 * 0.5 = 0.25.
            if (mTimer <= 2.0f)
            {
                mEnergyrate = (float) PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.electricEnergy / (float) PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.MaxEnergy;
                if (mEnergyrate >= 1.0f)
                {
                    mEnergyrate = 1.0f;
                }

                mEnergyBarRect.fillAmount = mTimer / 2.0f * mEnergyrate;
                mEnergyBarHurt.fillAmount = mTimer / 2.0f * mEnergyrate;

                // mEnergyrate is reused here for the experience ratio.
                mEnergyrate = (float) PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.currentExperience / PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData.Exp;
                if (mEnergyrate >= 1.0f)
                {
                    mEnergyrate = 1.0f;
                }
                mExpBarRect.sizeDelta = new Vector2(mTimer / 2.0f * mEnergyrate * mExpRectWight * 0.993f, mExpBarRect.sizeDelta.y);

                // Money counts up linearly; e.g. 1000 money at mTimer 0.5 shows 250.
                mMoneyNumTxt.text = ((int) (mTimer/2.0f * (int) PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.attrib.money)).ToString();

                // From the second second on, every fourth sixtieth-second step replaces level,
                // time, GPS and address with random strings of up to their real lengths.
                if (mTimer >= 1.0f && (int)(mTimer * 60) %4 == 0)
                {
                    mLevelTxt.text = Random.Range(0, 100).ToString();
                    mTimeTxt.text = MessyCode(PCompSingleTon<PSTime>.GetIns.GetTimeStr().Length);
                    mGPSTxt.text = MessyCode(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSStr.Length);

                    mAddressTxt.text = MessyCode(mAddressStr.Length);
                }
            }
            else
            {
                // Adds the hurt-bar controller only after the reveal so it does not act on the
                // ramping fill.
                mEnergyBarCtrl = mEnergyBarHurt.gameObject.AddComponent<EnergyBarGetHurt>();
                mLevelTxt.text = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level.ToString();
                mTimeTxt.text = PCompSingleTon<PSTime>.GetIns.GetTimeStr();
                mGPSTxt.text = PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSStr;

                mAddressTxt.text = mAddressStr;

                mMoneyNumTxt.text = PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.attrib.money.ToString();
                // Clearing the flag makes this else branch run only once per reveal.
                mIsFirstShowInfo = false;
            }
        }

        // North mode: the dial stays fixed and the needle turns by the negated player yaw plus the
        // compass offset from PNorthAxisMgr.
        if (Main.Ins.mForwardState == EForwardState.North)
        {
            mCompassDial.transform.localEulerAngles = Vector3.zero;
            mCompassNeedle.transform.localEulerAngles = new Vector3(0, 0, - PCompSingleTon<MainRole>.GetIns.transform.localEulerAngles.y + PNorthAxisMgr.GetIns.AMainCompass);
        }
        else if (Main.Ins.mForwardState == EForwardState.Free)
        {
            // Free mode: the dial follows the camera yaw relative to VCamera3D, and the needle
            // adds the same player offset on top of the dial.
            mCompassDial.transform.localEulerAngles = new Vector3(0, 0, PCompSingleTon<CameraCtrl>.GetIns.mCamera3DRoot.transform.localEulerAngles.y - PNorthAxisMgr.GetIns.VCamera3D.y);
            mCompassNeedle.transform.localEulerAngles = mCompassDial.transform.localEulerAngles + new Vector3(0, 0, - PCompSingleTon<MainRole>.GetIns.transform.localEulerAngles.y + PNorthAxisMgr.GetIns.AMainCompass);
        }
        else if (Main.Ins.mForwardState == EForwardState.Forward)
        {
            // Forward mode: the needle stays at zero and the dial turns the other way, by player
            // yaw minus the compass offset.
            mCompassNeedle.transform.localEulerAngles = Vector3.zero;
            mCompassDial.transform.localEulerAngles = new Vector3(0, 0, PCompSingleTon<MainRole>.GetIns.transform.localEulerAngles.y - PNorthAxisMgr.GetIns.AMainCompass);
        }

        // Runs after the rotations above so the heading text matches this tick's compass.
        ShowForward();

        // Once per second: time, GPS text and signal light are refreshed from their sources.
        if (Time.time - mSyncTime >= 1.0f)
        {
            mSyncTime = Time.time;
            mTimeTxt.text = PCompSingleTon<PSTime>.GetIns.GetTimeStr();
            mGPSTxt.text = PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSStr;
            UpdateGPSLight(PCompSingleTon<SDK_Location>.GetIns.mLBSCount);

            // The GPS-failure check waits for the intro to finish and applies only on iPhone and
            // Android players.
            if(misPlayAnimDown)
            {
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                // A location radius above 1000 or at most 0 counts as failed; e.g. 1500 or 0 fails
                // and 50 passes.
                if (PCompSingleTon<SDK_Location>.GetIns.mLBSRadius > 1000 || PCompSingleTon<SDK_Location>.GetIns.mLBSRadius <= 0)
                {
                    mIsGPSFailed = true;
                    // The active-state checks make the reminder and its message fire only on a
                    // change, not every second.
                    if (!GetGPSFailedActiveSelf())
                    {
                        GPSFailedSetEnable();
                    }
                }
                else
                {
                    mIsGPSFailed = false;

                    if (GetGPSFailedActiveSelf())
                    {
                        GPSFailedSetDisable();
                    }
                }
            }
            }
        }

        // Sends request 112 with the current GPS latitude and longitude on the first tick and then
        // after every 300 seconds.
        if (Time.time - mSyncAddressTime > 300 || mSyncAddressTime == 0)
        {
            LitJson.JsonData tempJd = new LitJson.JsonData();
            tempJd["latitude"] = (double)PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSPos.x;
            tempJd["longitude"] = (double)PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSPos.y;
            PCompSingleTon<GameClient>.GetIns.SendHttpReq(112, tempJd, null);
            mSyncAddressTime = Time.time;
        }

        // Trajectory status 2 shows the flight-state reminder; any other value hides it,
        // re-applied each tick.
        if (Main.Ins.mPlayerTrajectoryStatus == 2)
        {
            PlayerTrajectoryStatusEnable();
        }
        else
        {
            PlayerTrajectoryStatusDisable();
        }
    }

    /// <summary>
    /// Returns a random string of length 0 to maxLen inclusive, made of digits and capital letters,
    /// for the reveal's scrambled text.
    /// </summary>
    string MessyCode(int maxLen)
    {
        // Unity's int Random.Range excludes the max, so maxLen + 1 allows the full length.
        int randomLen = Random.Range(0, maxLen + 1);
        string tempStr = string.Empty;

        // The seed mixes time, the chosen length and the counter, so calls within the same frame
        // still differ.
        long seed = (long) (Time.time * randomLen + mMessyCodeRep);
        mMessyCodeRep++;
        // The counter increment before this line also changes the shift amount for the high part.
        System.Random tempRandm = new System.Random((int) (seed & 0xFFFFFFFFL) | (int) (seed >> mMessyCodeRep));
        for (int i = 0; i < randomLen; i++)
        {
            char tmpChar;
            int tmpVal = tempRandm.Next();
            // Even values map to even digits 0, 2, 4, 6, 8; odd values map to odd offsets from
            // 'A', i.e. B, D, ... Z.
            if (tmpVal % 2 == 0)
            {
                tmpChar = (char) ((ushort) '0' + (ushort) (tmpVal % 10));
            }
            else
            {
                tmpChar = (char)((ushort)'A' + (ushort)(tmpVal % 26));
            }
            tempStr += tmpChar;
        }
        return tempStr;
    }

    /// <summary>
    /// Turns the compass rotation into a heading and writes the matching direction label plus
    /// degrees.
    /// </summary>
    void ShowForward()
    {
        if (Main.Ins.mForwardState == EForwardState.Forward)
        {
            // Forward uses the dial angle directly; e.g. dial z 90 gives 90, which is in the
            // 65–114 band and writes mStrE + "90" + mTempRange.
            mRange = (int)mCompassDial.transform.localEulerAngles.z;
        }
        else if (Main.Ins.mForwardState == EForwardState.North)
        {
            // North and Free subtract from 360 to get a clockwise heading; e.g. needle z 270 in
            // North gives 90.
            mRange = 360 - (int)mCompassNeedle.transform.localEulerAngles.z;
        }
        else
        {
            mRange = 360 - (int)(mCompassNeedle.transform.localEulerAngles.z - mCompassDial.transform.localEulerAngles.z);
        }

        // Bands: mStrN below 25 or from 335, then mStrE+mStrN 25–64, mStrE 65–114, mStrE+mStrS
        // 115–154, mStrS 155–204, mStrW+mStrS 205–244, mStrW 245–294, mStrW+mStrN 295–334.
        if ((mRange >= 0 && mRange < 25) || (mRange >= 335 && mRange < 360))
        {
            mForwardTxt.text = mStrN + mRange + mTempRange;
        }
        if (mRange >= 25 && mRange < 65)
        {
            mForwardTxt.text = mStrE + mStrN + mRange + mTempRange;
        }
        if (mRange >= 65 && mRange < 115)
        {
            mForwardTxt.text = mStrE + mRange + mTempRange;
        }
        if (mRange >= 115 && mRange < 155)
        {
            mForwardTxt.text = mStrE + mStrS + mRange + mTempRange;
        }
        if (mRange >= 155 && mRange < 205)
        {
            mForwardTxt.text = mStrS + mRange + mTempRange;
        }
        if (mRange >= 205 && mRange < 245)
        {
            mForwardTxt.text = mStrW + mStrS + mRange + mTempRange;
        }
        if (mRange >= 245 && mRange < 295)
        {
            mForwardTxt.text = mStrW + mRange + mTempRange;
        }
        if (mRange >= 295 && mRange < 335)
        {
            mForwardTxt.text = mStrW + mStrN + mRange + mTempRange;
        }
    }

    /// <summary>
    /// Refreshes the red-dot tips for terminal upgrade, new chat and friend requests; skipped until
    /// init is done.
    /// </summary>
    public void UpdateUITip()
    {
        // The early return keeps this safe to call from OnOpenUI and MainOpenMap before the
        // coroutine finishes.
        if (!mIsInitDone)
            return;
        //升级红点
        SetLevelUpTip();

        //终端可升级
        if (PCompSingleTon<DATA_TerminalInfo>.GetIns.mIsTerminalCanUp)
        {
            // The upgrade dot is hidden while the terminal is the open base layer.
            if (WindowManager.GetIns.mBaseLayerUIType == EUIType.Terminal)
            {
                mTLevelUpTip.SetActive(false);
            }
            else
            {
                mTLevelUpTip.SetActive(true);
            }
        }
        else
        {
            // When no upgrade is available both the terminal dot and the level-up particle are
            // hidden.
            mTLevelUpTip.SetActive(false);
            mNLLevelUpTip.SetActive(false);
        }

        //有新消息
        if (WindowManager.GetIns.mBaseLayerUIType != EUIType.Chat)
        {
            // The chat count is left alone while in chat, where OnMessageBtnClk has already hidden
            // it.
            ShowNewChatUpTip();
        }

        //好友申请
        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mIsHaveFriendApply)
        {
            // The friend-request dot shows the pending count except while the contact window is
            // open.
            if (WindowManager.GetIns.mBaseLayerUIType == EUIType.Contact)
            {
                mNewFApplyTip.SetActive(false);
            }
            else
            {
                mNewFApplyTip.SetActive(true);
                mNewFApplyTxt.text = PCompSingleTon<DATA_ChatContactInfo>.GetIns.GetApplyContactListCount();
            }
        }
        else
        {
            mNewFApplyTip.SetActive(false);
        }
    }

    /// <summary>
    /// Sends four separate request-98 calls, each with its own kind value and a null callback.
    /// </summary>
    public void GetMsgFromGuider()
    {
        //获取公告 1
        LitJson.JsonData tempJdA = new LitJson.JsonData();
        // Each request gets a fresh JsonData so the kind values are not overwritten before
        // sending.
        tempJdA["kind"] = (LitJson.JsonData)1;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(98, tempJdA, null);

        //获取最新活动 2
        LitJson.JsonData tempJdB = new LitJson.JsonData();
        tempJdB["kind"] = (LitJson.JsonData)2;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(98, tempJdB, null);

        //获取公告 3
        LitJson.JsonData tempJdC = new LitJson.JsonData();
        tempJdC["kind"] = (LitJson.JsonData)3;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(98, tempJdC, null);

        //获取小喇叭消息 6
        LitJson.JsonData tempJdD = new LitJson.JsonData();
        tempJdD["kind"] = (LitJson.JsonData)6;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(98, tempJdD, null);
    }

    /// <summary>
    /// Picks colours by camp: no camp sets only the two backings to white and leaves the buttons as
    /// they are; the other two camps also recolour all buttons and their effects.
    /// </summary>
    public void UpdateUIColor()
    {
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp == ECampType.PCAMP_TYPE_Null)
        {
            mMainBtnBack01.color = Global.MainUIColorWhite;
            mMainBtnBack02.color = Global.MainUIColorWhite;
        }
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp == ECampType.PCAMP_TYPE_Nerual)
        {
            mMainBtnBack01.color = Global.MainUIColorBlue;
            mMainBtnBack02.color = Global.MainUIColorBlue;
            SetBtnColor(Global.MainUIBtnColorBlue, Global.MainUIBtnChoseBlue);
        }
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp == ECampType.PCAMP_TYPE_Voord)
        {
            mMainBtnBack01.color = Global.MainUIColorGreen;
            mMainBtnBack02.color = Global.MainUIColorGreen;
            SetBtnColor(Global.MainUIBtnColorGreen, Global.MainUIBtnChoseGreen);
        }
    }

    /// <summary>
    /// col1 goes on the five bottom buttons, col2 on their selection-effect icons.
    /// </summary>
    void SetBtnColor(Color col1, Color col2)
    {
        mMapBtn.GetComponent<Image>().color = col1;
        mMessageBtn.GetComponent<Image>().color = col1;
        mContactBtn.GetComponent<Image>().color = col1;
        mTerminalBtn.GetComponent<Image>().color = col1;
        mPlayerBtn.GetComponent<Image>().color = col1;

        MapEffImg.color = col2;
        ChatEffImg.color = col2;
        TerminalEffImg.color = col2;
        FriendEffImg.color = col2;
        InfoEffImg.color = col2;
    }

    /// <summary>
    /// Starts the reveal: restarts the scramble counter, switches from keep-zero to reveal mode and
    /// zeroes the bars and money so the ramp starts from zero.
    /// </summary>
    void ShowMessageGradually()
    {
        mMessyCodeRep = 1;
        mIsFirstShowInfo = true;
        mIsFirstKeepZero = false;
        mTimer = 0.0f;

        mEnergyBarRect.fillAmount = 0.0f;
        mEnergyBarHurt.fillAmount = 0.0f;
        mMoneyNumTxt.text = "0";
        mExpBarRect.sizeDelta = new Vector2(0f, mExpBarRect.sizeDelta.y);
    }

    /// <summary>
    /// Shows and plays the level-up particle only when an upgrade is available, the terminal is not
    /// the base layer and the intro has finished.
    /// </summary>
    void SetLevelUpTip()
    {
        if (PCompSingleTon<DATA_TerminalInfo>.GetIns.mIsTerminalCanUp && WindowManager.GetIns.mBaseLayerUIType != EUIType.Terminal && misPlayAnimDown)
        {
            mNLLevelUpTip.SetActive(true);
            mNLLevelUpTip.PlayParticle();
        }
    }

    /// <summary>
    /// The count is compared as text, so any value other than "0" shows the dot with that count.
    /// </summary>
    public void ShowNewChatUpTip()
    {
        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.GetConversationListCount() != "0")
        {
            mNewChatUpTip.SetActive(true);
            mNewChatUpTxt.text = PCompSingleTon<DATA_ChatContactInfo>.GetIns.GetConversationListCount();
        }
        else
        {
            mNewChatUpTip.SetActive(false);
        }
    }

    /// <summary>
    /// Moves the AR cover to the end of its parent's children so it draws on top, then plays its
    /// enter clip.
    /// </summary>
    public void OnShowEnterCover()
    {
        mAREnterPar.transform.SetSiblingIndex(mAREnterPar.transform.parent.childCount);
        mAREnterPar.SetActive(true);
        mAREnterAnim.enabled = true;
        mAREnterAnim.Play("ar_jingru");
    }

    public void OnCloseEnterCover()
    {
        mAREnterAnim.Play("ar_jingru_Start02");
        // Plays the exit clip and hides the cover 1.3 seconds later.
        Invoke(HideEnterCover, 1.3f);
    }

    void HideEnterCover()
    {
        mAREnterPar.SetActive(false);
    }

    /// <summary>
    /// 切换至AR
    /// </summary>
    public void SwitchReal()
    {
        // In real mode the map panel is hidden and the AR UI and weapon are shown; leaving closes
        // the AR UI only if it is showing, restores the panel and switches the camera to the map.
        if (Main.Ins.mIsReal)
        {
            mUIRoot.SetActive(false);
            PUISingleTon<UI_MainAR>.GetIns.OpenUI();
            PCompSingleTon<ARCopyCtrl>.GetIns.ShowWeapon();
        }
        else
        {
            if (PUISingleTon<UI_MainAR>.GetIns.IsShow)
            {
                PUISingleTon<UI_MainAR>.GetIns.CloseUI();
            }
            PSetActive(mUIRoot, true);
            PCompSingleTon<ARCopyCtrl>.GetIns.CloseWeapon();
            PCompSingleTon<CameraCtrl>.GetIns.OnSwitchToMap();
        }
    }

    /// <summary>
    /// Hides the top info, bottom bar, camp progress, buttons, secondary info, level-up particle
    /// and station check while inside the fortress copy; only the compass stays visible.
    /// </summary>
    public void OnEnterFortressCopy()
    {
        mUpSideInfoShow.SetActive(false);
        mButtonsBack.SetActive(false);


        mCampParent.gameObject.SetActive(false);

        mMapBtn.gameObject.SetActive(false);
        mMessageBtn.gameObject.SetActive(false);
        mContactBtn.gameObject.SetActive(false);
        mTerminalBtn.gameObject.SetActive(false);
        mPlayerBtn.gameObject.SetActive(false);

        mCompassPanel.SetActive(true);
        mOtherInfoPanel.SetActive(false);


        mNLLevelUpTip.SetActive(false);
        mCheckStation.gameObject.SetActive(false);
    }

    /// <summary>
    /// Undoes OnEnterFortressCopy, then re-checks the level-up tip, refreshes all values and
    /// fetches nearby info one second later.
    /// </summary>
    public void OnLeaveFortressCopy()
    {
        mUpSideInfoShow.SetActive(true);
        mButtonsBack.SetActive(true);


        mCampParent.gameObject.SetActive(true);

        mMapBtn.gameObject.SetActive(true);
        mMessageBtn.gameObject.SetActive(true);
        mContactBtn.gameObject.SetActive(true);
        mTerminalBtn.gameObject.SetActive(true);
        mPlayerBtn.gameObject.SetActive(true);

        mCompassPanel.SetActive(true);
        mOtherInfoPanel.SetActive(true);

        SetLevelUpTip();

        mCheckStation.gameObject.SetActive(true);

        UpDateUI();

        // The nearby-info refresh and any win reward run one second after leaving.
        Invoke(UpAroundInfo, 1.0f);
    }

    /// <summary>
    /// Refreshes nearby info and, if the station battle was won, plays the experience reward at the
    /// player's position.
    /// </summary>
    void UpAroundInfo()
    {
        PCompSingleTon<SceneCtrl>.GetIns.GetAroundInfo();

        // The 0 passed as the amount has no effect on the icons, because OnAddExp picks its own
        // count.
        if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mIsBattleWin)
        {
            AwardExp(0, PCompSingleTon<MainRole>.GetIns.transform.position);
        }
    }

    /// <summary>
    /// 奖励金币
    /// </summary>
    /// <param name="num"></param>
    /// <param name="pos"></param>
    public void AwardGold(int num, Vector3 pos)
    {
        // Icons fly first; the counter and particle follow after 1.2 seconds.
        OnAddGold(num, pos);

        // Stored for OnIncreaseGold, which subtracts it from the current money.
        mAddGoldNum = num;
        Invoke(OnIncreaseGold, 1.2f);

        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_jb");
    }

    /// <summary>
    /// Plays the gold particle and hands IncreaseNumber the current money and the money minus the
    /// award; e.g. 500 money after a 50 award gives 500 and 450, so the data must already include
    /// the award by then.
    /// </summary>
    void OnIncreaseGold()
    {
        mGetGlodPar.PlayParticle();

        mGoldIncrease.StartIncrease((int) PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.attrib.money, (int) PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.attrib.money - mAddGoldNum);
    }

    /// <summary>
    /// Shows a floating "+n" or "-n" near the money text for the change from the stored money to
    /// the new value, so it must be called before the stored money is updated.
    /// </summary>
    public void GoldChange(int money)
    {
        // Skipped when the main panel is hidden or the station-copy UI has been built.
        if (!mUIRoot.activeSelf)
        {
            return;
        }

        if (PUISingleTon<UI_MainStationCopy>.IsBuild)
        {
            return;
        }

        var tIcon            = PResMgr.GetObj("uiwidget__zy_jianzhu_text");
        tIcon.transform.SetParent(mMoneyNumTxt.transform);
        tIcon.transform.localEulerAngles = Vector3.zero;
        tIcon.transform.localScale       = Vector3.one * 0.7f;
        // e.g. stored 100 and money 130 shows "+30" below the text with mUpOrDown -1; money 80
        // shows "-20" level with it and mUpOrDown 1.
        if (money - (int) PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.attrib.money > 0)
        {
            tIcon.transform.localPosition = new Vector3(20, -50, 0);
            var gt = tIcon.AddComponent<UpTxtTip>();
            gt.SetTextToShow("+"+(money - (int)(PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.attrib.money)).ToString("f0"));
            gt.mUpOrDown = -1;
        }
        else
        {
            tIcon.transform.localPosition = new Vector3(20, 0, 0);
            var gt = tIcon.AddComponent<UpTxtTip>();
            gt.SetTextToShow((money - (int)(PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.attrib.money)).ToString("f0"));
            gt.mUpOrDown = 1;
        }
    }

    /// <summary>
    /// 奖励能量
    /// </summary>
    /// <param name="num"></param>
    /// <param name="pos"></param>
    public void AwardEnergy(int num, Vector3 pos)
    {
        // Energy icons fly first; the particle and energy refresh follow 1.2 seconds later.
        OnAddEnergy(num, pos);
        Invoke(OnIncreaseEng, 1.2f);
    }

    void OnIncreaseEng()
    {
        mGetEnergyPar.PlayParticle();

        UpdateEnergyUI();
    }

    /// <summary>
    /// Marks the player as low on power and starts both the bar blink and the reminder widget.
    /// </summary>
    public void EnergyTooLow()//低电量闪烁开启提醒
    {
        PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsLowPower = true;
        mEnergyLowEff.gameObject.SetActive(true);
        mEnergyLowEff.Play("nl_tiao01");
        mEnergyLowUI.SetActive(true);
        mEnergyLowUI.PlayParticle();
    }

    /// <summary>
    /// Clears the low-power flag and hides the blink and reminder.
    /// </summary>
    public void EnergyBanckToSafe()
    {
        PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsLowPower = false;
        mEnergyLowEff.gameObject.SetActive(false);
        mEnergyLowUI.SetActive(false);
    }

    public void PlayerTrajectoryStatusEnable()//飞行状态提醒
    {
        PSetActive(mFlyStateObj, true);
    }

    public void PlayerTrajectoryStatusDisable()//飞行状态提醒
    {
        PSetActive(mFlyStateObj, false);
    }

    /// <summary>
    /// Shows message 339 once and the GPS reminder, which repeats the message when clicked.
    /// </summary>
    public void GPSFailedSetEnable()//GPS信号不强提醒
    {
        PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(339);
        PSetActive(mGPSFailedObj, true);
    }

    public void GPSFailedSetDisable()//GPS信号不强提醒
    {
        PSetActive(mGPSFailedObj, false);
    }

    /// <summary>
    /// FixedUpdate uses this to react only when the reminder's state needs to change.
    /// </summary>
    public bool GetGPSFailedActiveSelf()
    {
        return mGPSFailedObj.activeSelf;
    }

    void OnGPSFailedBtnClk()
    {
        PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(339);
    }

    void OnEnergyLowBtnClk()
    {
        PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(187);
    }

    void OnPlayerTrajectoryStatusClk()
    {
        PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(336);
    }

    public void AwardExp(int num, Vector3 pos)
    {
        // Experience icons fly first; the sound, particle and bar refresh follow 1.2 seconds
        // later.
        OnAddExp(num, pos);

        // 启动经验値经验条
        Invoke(OnIncreaseExp, 1.2f);
    }

    /// <summary>
    /// Updates only the experience bar width, using the same formula as UpDateUI.
    /// </summary>
    void OnIncreaseExp()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_jy01");

        mGetExpPar.PlayParticle();

        UpdateExpUI();
    }

    /// <summary>
    /// The amount is replaced by a random icon count of 2 to 5, because the int max is excluded.
    /// </summary>
    void OnAddGold(int num, Vector3 startpos)
    {
        num = Random.Range(2, 6);

        // Icons fly from the world point, converted to screen and then 2D canvas space, to the
        // gold particle's position.
        Vector3 endpos = mGetGlodPar.transform.localPosition;
        Vector3 startPos = PCompSingleTon<CameraCtrl>.GetIns.mCamera3D.WorldToScreenPoint(startpos);
        startPos = PCommon.ConvertTo2DPos(startPos);
        for (int i = 0; i < num; i++)
        {
            GameObject icon = (GameObject)Object.Instantiate(PCompSingleTon<SpriteIconManger>.GetIns.GetImageObj("sprite__icon_gold"));
            // Icons are parented under UI_WaitNetConnet and each flies on its own through
            // GetExpAndGold.
            icon.transform.SetParent(PUISingleTon<UI_WaitNetConnet>.GetIns.transform, false);
            icon.transform.localScale = Vector3.one;
            var tempFly = icon.AddComponent<GetExpAndGold>();
            tempFly.SetPoses(startPos, endpos);
        }
    }

    void OnAddEnergy(int num, Vector3 startpos)
    {
        // As with gold, 2 to 5 icons fly to the energy particle's fixed position.
        num = Random.Range(2, 6);

        Vector3 endpos = mGetEnergyPar.transform.localPosition;
        Vector3 startPos = PCompSingleTon<CameraCtrl>.GetIns.mCamera3D.WorldToScreenPoint(startpos);
        startPos = PCommon.ConvertTo2DPos(startPos);
        for (int i = 0; i < num; i++)
        {
            GameObject icon = (GameObject)Object.Instantiate(PCompSingleTon<SpriteIconManger>.GetIns.GetImageObj("sprite__icon_energy"));
            icon.transform.SetParent(PUISingleTon<UI_WaitNetConnet>.GetIns.transform, false);
            icon.transform.localScale = Vector3.one;
            var tempFly = icon.AddComponent<GetExpAndGold>();
            tempFly.SetPoses(startPos, endpos);
        }
    }

    void OnAddExp(int num, Vector3 startpos)
    {
        // Experience uses 6 to 9 icons from SceneCtrl's template, which is activated after
        // cloning.
        num = Random.Range(6, 10);

        Vector3 endpos = mGetExpParPos;
        Vector3 startPos = PCompSingleTon<CameraCtrl>.GetIns.mCamera3D.WorldToScreenPoint(startpos);
        startPos = PCommon.ConvertTo2DPos(startPos);
        for (int i = 0; i < num; i++)
        {
            GameObject icon = (GameObject)Object.Instantiate(PCompSingleTon<SceneCtrl>.GetIns.mExpIconPar);
            icon.transform.SetParent(PUISingleTon<UI_WaitNetConnet>.GetIns.transform, false);
            icon.SetActive(true);
            var tempFly = icon.AddComponent<GetExpAndGold>();
            tempFly.SetPoses(startPos, endpos);
        }
    }





    /// <summary>
    /// 奖励道具
    /// </summary>
    /// <param name="itemids"></param>
    /// <param name="pos"></param>
    public void AwardItems(List<int> itemids, Vector3 pos)
    {
        // Flies one icon per item id toward the terminal button; large lists are first reduced to
        // about 20 icons.
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_wphd");

        // When the list is reduced, the caller's list is cleared and refilled in place, so it no
        // longer holds the original ids.
        int allItemsCount = itemids.Count;
        if (itemids.Count >= 20)
        {
            List<int> newItemIds;
            List<int> newNums;
            int tempCountId = 0, tempNum = 0;
            newItemIds      = new List<int>();
            newNums         = new List<int>();

            // Groups runs of equal consecutive ids into newItemIds with counts in newNums; equal
            // ids that are not adjacent become separate runs.
            for (int i = 0; i < allItemsCount; i++)
            {
                if(tempCountId != itemids[i])
                {
                    if(tempNum != 0)
                    {
                    newNums.Add(tempNum);
                    }

                    newItemIds.Add(itemids[i]);
                    tempCountId = itemids[i];
                    tempNum     = 0;
                }
                if (itemids[i] == tempCountId)
                {
                    tempNum++;
                }
                // The last run has no following id change to flush it, so it is added on the final
                // index.
                if (i == allItemsCount - 1)
                {
                    newNums.Add(tempNum);
                }
            }

            for (int i = 0; i < newItemIds.Count; i++)
            {
                // Each run's share of 20, at least 1; e.g. 40 ids as runs of 30 and 10 give 15 and
                // 5, while runs of 1, 38 and 1 give 1, 19 and 1, i.e. 21 icons.
                newNums[i] = Mathf.Max(1, (int) (((float) newNums[i]/(float) allItemsCount)*20));
            }

            // The total is rebuilt from the scaled counts so the icon loop below matches the
            // refilled list.
            allItemsCount = 0;
            itemids.Clear();
            for (int i = 0; i < newItemIds.Count; i++)
            {
                allItemsCount += newNums[i];
                for (int j = 0; j < newNums[i]; j++)
                {
                    itemids.Add(newItemIds[i]);
                }
            }
        }

        for (int i = 0; i < allItemsCount; i++)
        {
            // Ids above 1000000 take their icon from EquipManager; the rest come from ItemManager.
            if (itemids[i] > 1000000)
            {
                OnAddItem(EquipManager.Instance.GetItem(itemids[i]).Icon, pos);
            }
            else
            {
                OnAddItem(ItemManager.Instance.GetItem(itemids[i]).Icon, pos);
            }
        }
    }

    /// <summary>
    /// A non-empty reward pops the chosen chest's reward and opens the item detail for the first id
    /// only; an empty reward removes the chest.
    /// </summary>
    public void ChestAwardItems(List<int> itemids)
    {
        if(itemids.Count > 0)
        {
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurChoseChest.RewardPop();
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurChoseChest.mChestRewardNum = 1;

            PUISingleTon<UI_ItemDetail>.GetIns.ToChestOpen();
            PUISingleTon<UI_ItemDetail>.GetIns.SetCheckInfo(itemids[0]);
            PUISingleTon<UI_ItemDetail>.GetIns.OpenUI();
        }
        else
        {
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurChoseChest.RemoveChest();
        }
    }

    /// <summary>
    /// Flies one half-size item icon from the world point to the terminal button's local position.
    /// </summary>
    void OnAddItem(string name, Vector3 startpos)
    {
        Vector3 endpos   = mTerminalBtn.transform.localPosition;
        Vector3 startPos = PCompSingleTon<CameraCtrl>.GetIns.mCamera3D.WorldToScreenPoint(startpos);
        startPos         = PCommon.ConvertTo2DPos(startPos);
        GameObject icon  = (GameObject) Object.Instantiate(PCompSingleTon<SpriteIconManger>.GetIns.GetImageObj(name));
        icon.transform.SetParent(PUISingleTon<UI_WaitNetConnet>.GetIns.transform, false);
        icon.transform.localScale = Vector3.one*0.5f;
        GetExpAndGold tempFly = icon.AddComponent<GetExpAndGold>();
        tempFly.SetPoses(startPos, endpos);
    }
}
