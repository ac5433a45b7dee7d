/*
 * Runs a scripted, table-driven character-creation screen made of nine pages: the login window,
 * two text pages, a name field, an avatar upload, a camp choice, a green or blue confirmation, and
 * an ID card that is dragged to enter the game. Each Page method hides the other panels, scans
 * RegisteredUserStrManager for the first row of its page into mflowid, and attaches a new
 * TypewriterEffect as TypeController. UpdateCallback polls TypeController.isEnd every frame and
 * uses the current row's Page, Kind and WaitTime to Invoke the next step. mIsInvoke is the shared
 * guard that stops one step from being queued twice. The public methods update the name and avatar
 * pages from outside, and the LoginLoadCtrl callbacks attached in OnOpenUI drive the load bar and
 * the closing animation after the entry request.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;
using System.Collections;
using System;

public class UI_TitleCreat : PUISingleTon<UI_TitleCreat>
{
    #region Member
    //界面层
    private Animator mAnimator; //界面progressAnimator
    /// <summary>
    /// Current page, 1 to 9. UpdateCallback picks its branch from this value, and StarttoShow
    /// stores it before the delayed first show.
    /// </summary>
    private int mPageNum;
    /// <summary>
    /// Row id in RegisteredUserStrManager of the flow step being worked on. It is public, and
    /// SameName and LongName read it through the singleton to borrow that row's Speed.
    /// </summary>
    public int mflowid;
    //逻辑文本
    private TypewriterEffect TypeController;
    private Text mLongParagraph;
    //名字界面
    private GameObject mNamePage;
    private Text mNameTxt1;
    private Text mNameTxt2;
    private Button mNameConfirmBtn;
    private Text mNameConfirmBtnTxt;
    /// <summary>
    /// Set while the name confirm button is held down. OnEnter reads it so that the cancel button
    /// does not highlight during a press that started on confirm.
    /// </summary>
    private bool mIsConfirmBtnDown;
    private Button mNameCancelBtn;
    private Text mNameCancelBtnTxt;
    private bool mIsCancelBtnDown;
    private InputField mNameIpf;
    private Text mNameHolder;
    /// <summary>
    /// While true, UpdateCallback pulses the placeholder alpha each frame.
    /// </summary>
    private bool mIsNameBlink;
    /// <summary>
    /// Scratch buffer for OnNameIpfChg. It receives the filtered text, and later the over-long text
    /// before it is cut.
    /// </summary>
    private string mTempInputStr;
    /// <summary>
    /// Original text color of the name confirm button, captured once in FindObj. All four paired
    /// buttons are restored to this color.
    /// </summary>
    private Color mTxtBtnColor;
    //头像界面
    private GameObject mPhotoPage;
    private Text mPhotoTxt1;
    private Text mPhotoTxt2;
    private Text mPhotoRateTxt;
    private Button mPhotoChooseBtn;
    private GameObject mPhotoChooseTip;
    private Image mPhotoImg;
    //阵营选择界面
    private GameObject mCampChoosePage;
    private Button mCampGreenBtn;
    private Button mCampBlueBtn;
    private Text mCampTxt1;
    private Text mCampMemberTxt;
    private Text mCampBlueMemberTxt;
    private Text mCampBlueMemberNumTxt;
    private Text mCampGreenMemberTxt;
    private Text mCampGreenMemberNumTxt;
    private GameObject mCampMemberBar;
    private RectTransform mCampBlueMemberRect;
    private RectTransform mCampGreenMemberRect;
    private Text mCampAreaTxt;
    private Text mCampBlueAreaTxt;
    private Text mCampBlueAreaNumTxt;
    private Text mCampGreenAreaTxt;
    private Text mCampGreenAreaNumTxt;
    private GameObject mCampAreaBar;
    private RectTransform mCampBlueAreaRect;
    private RectTransform mCampGreenAreaRect;
    /// <summary>
    /// Full width of the login progress bar in pixels. The camp share bars use a separate 627 px
    /// width that is written inline.
    /// </summary>
    private float mProgressMaxWidth = 517.5f;
    //阵营加入确认界面
    private GameObject mCampInfoPage;
    private GameObject mCampInfoGreen;
    private GameObject mCampInfoBlue;
    private Text mCampInfoTxt1;
    private Button mCampConfirmBtn;
    private Button mCampCancelBtn;
    private Text mCampConfirmTxt;
    private Text mCampCancelTxt;
    /// <summary>
    /// Held-down flags for the camp confirmation buttons. They play the same role in OnEnter as the
    /// name button flags.
    /// </summary>
    private bool mIsCampConfirmBtnDown;
    private bool mIsCampCancelBtnDown;
    //ID身份卡界面
    private GameObject mIDCardPage;
    private GameObject mIDCardPanel;
    private Animator mIDCardPanelAnim;
    private Animator mIDCardEff;
    private Button mIDEntryBtn;
    private Text mIDCreatTxt;
    private Text mIDNameTxt;
    private Text mIDTime;
    private Button mChoseSideBtn;
    private Image mChoseSideImage;
    private Image mChoseSideCoverImage;
    private Image mChoseSideCoverImageB;
    private Text mChoseSideTxt;
    private Text mIDCardPageTxt;
    private GameObject mLoginProgress;
    private Animator mLoginProgressAnim;
    private RectTransform mProgressImageRect;
    private Text mProgressText;
    private Text mProgressTipText;
    private Image mIDHeadImage;
    private GameObject mIDEnterTip;
    /// <summary>
    /// Starts true. The first StarttoShow call plays the panel's born animation and delays the page
    /// by 0.5 s, and later calls show the page at once.
    /// </summary>
    private bool mIsFirst = true; //瞬间展开过渡用
    /// <summary>
    /// Local y at which a dragged ID card counts as pulled down far enough to start entry.
    /// </summary>
    private float mIDReadyPos = -127;
    /// <summary>
    /// Highest local y the ID card may be dragged to.
    /// </summary>
    private float mIDMaxPos = 145;
    private float mIDTempMove;
    private Vector3 mIDCardInitPos;
    private ScrollRect mIDScrollRect;
    private Animator mIDCardAnim;
    private Animator mIDBaseAnim;
    /// <summary>
    /// Set by IDCardShow. Until then, UpdateCallback skips all drag and load bar handling on page
    /// 9.
    /// </summary>
    private bool mIDCardReady;
    private Animator mIDPanelAnim;
    private GameObject mQuitPanel;
    private float mtimer;
    /// <summary>
    /// While true, UpdateCallback calls MenberShow each frame on page 6. MenberShow clears it when
    /// the member bars are full.
    /// </summary>
    private bool misMember;

    /// <summary>
    /// Counters for the member shares. They count up in MenberShow, but the labels there are built
    /// from the exact share.
    /// </summary>
    private int mCampBlueMemberNumShow;
    private int mCampGreenMemberNumShow;
    /// <summary>
    /// While true and misMember is false, UpdateCallback calls AreaShow each frame on page 6.
    /// </summary>
    private bool misArea;

    /// <summary>
    /// Displayed territory counts. AreaShow raises them toward the real totals and writes them into
    /// the labels.
    /// </summary>
    private int mCampBlueAreaNumShow;
    private int mCampGreenAreaNumShow;

    private Vector3 mStartPos;
    /// <summary>
    /// True from the moment the card reaches mIDReadyPos and the entry request goes out, until
    /// OnEnterGameError clears it.
    /// </summary>
    private bool mIsStart; //是否开始
    /// <summary>
    /// True while an Invoke for the next flow step is pending. The scheduled callback, or a button
    /// handler, sets it back to false.
    /// </summary>
    private bool mIsInvoke;
    /// <summary>
    /// Set by the first FlowControl_Shake call so that the quit sequence cannot be started twice.
    /// </summary>
    private bool mIsQuiting;
    #endregion

    #region Behavior
    /// <summary>
    /// Loads the panel asset into mUIRoot and parents it under this object with worldPositionStays
    /// set to false, so the asset keeps its authored local layout. It then caches every control
    /// through FindObj.
    /// </summary>
    protected override void AwakeCallback()
    {
        // 设置销毁模式
        SetDestroyImmediate(true);
        // UI的层级
        SetUILayer(EUIlayer.TopLayer);
        // 读取资源
        mUIRoot = GetAsset("uipanel__title_chuangjian");
        mUIRoot.transform.SetParent(transform, false);
        FindObj();
    }

    //查找控件
    private void FindObj()
    {
        // The root animator starts disabled, so no closing clip plays while the pages are in use.
        mAnimator = mUIRoot.GetComponent<Animator>();
        mAnimator.enabled = false;
        mIDPanelAnim = PGetChild(mUIRoot, "diwen", true).GetComponent<Animator>();
        //实验
        mLongParagraph  = PGetChild(gameObject, "Text01", true).GetComponent<Text>();
        //名字填写
        mNamePage       = PGetChild(gameObject, "cj_name", true);
        mNameTxt1       = PGetChild(mNamePage, "Text02", true).GetComponent<Text>();
        mNameTxt2       = PGetChild(mNamePage, "Text03", true).GetComponent<Text>();
        mNameConfirmBtn = PGetChild(mNamePage, "Button_queren", true).GetComponent<Button>();
        mNameConfirmBtn.onClick.AddListener(OnNameConfirmBtnClk);
        mNameCancelBtn  = PGetChild(mNamePage, "Button_quxiao", true).GetComponent<Button>();
        mNameCancelBtn.onClick.AddListener(OnNameCancelBtnClk);
        mNameConfirmBtnTxt  = PGetChild(mNameConfirmBtn.gameObject, "Text", true).GetComponent<Text>();
        mNameCancelBtnTxt   = PGetChild(mNameCancelBtn.gameObject, "Text", true).GetComponent<Text>();
        // The confirm text's starting color becomes the shared normal color for all four paired
        // buttons.
        mTxtBtnColor        = mNameConfirmBtnTxt.color;
        // Each paired button gets two kinds of handlers. Button.onClick runs the action, and
        // EventTriggerListener runs OnEnter, OnExit, OnDown, OnUp and OnClick, which only manage
        // the text color.
        EventTriggerListener.Get(mNameConfirmBtn.gameObject).onEnter = OnEnter;
        EventTriggerListener.Get(mNameConfirmBtn.gameObject).onExit = OnExit;
        EventTriggerListener.Get(mNameConfirmBtn.gameObject).onDown = OnDown;
        EventTriggerListener.Get(mNameConfirmBtn.gameObject).onUp = OnUp;
        EventTriggerListener.Get(mNameConfirmBtn.gameObject).onClick = OnClick;
        EventTriggerListener.Get(mNameCancelBtn.gameObject).onEnter = OnEnter;
        EventTriggerListener.Get(mNameCancelBtn.gameObject).onExit = OnExit;
        EventTriggerListener.Get(mNameCancelBtn.gameObject).onDown = OnDown;
        EventTriggerListener.Get(mNameCancelBtn.gameObject).onUp = OnUp;
        EventTriggerListener.Get(mNameCancelBtn.gameObject).onClick = OnClick;
        mNameIpf        = PGetChild(mNamePage, "InputField_name", true).GetComponent<InputField>();
        mNameHolder        = PGetChild(mNameIpf.gameObject, "Placeholder", true).GetComponent<Text>();
        // The placeholder text comes from string table row 253.
        mNameHolder.text    =Singleton<Table.StrDicManager>.Instance.GetItem(253).Str;
        // OnNameIpfChg runs on every edit and filters and limits the name as it is typed.
        mNameIpf.onValueChange.AddListener(OnNameIpfChg);
        //头像界面
        mPhotoPage      = PGetChild(gameObject, "cj_touxiang", true);
        mPhotoTxt1      = PGetChild(mPhotoPage, "Text01", true).GetComponent<Text>();
        mPhotoTxt2      = PGetChild(mPhotoPage, "Text_renshu", true).GetComponent<Text>();
        mPhotoRateTxt   = PGetChild(mPhotoPage, "Text_dushu", true).GetComponent<Text>();
        // Choosing an avatar goes through OnPhotoChooseBtnClk. Its child image is a tip that
        // OnPhotoUpSuc hides after a successful upload.
        mPhotoChooseBtn = PGetChild(mPhotoPage, "custom_Button", true).GetComponent<Button>();
        mPhotoChooseTip = PGetChild(mPhotoChooseBtn.gameObject, "Image", true);
        mPhotoChooseBtn.onClick.AddListener(OnPhotoChooseBtnClk);
        mPhotoImg       = PGetChild(mPhotoPage, "touxiang", true).GetComponent<Image>();
        //阵营选择界面
        mCampChoosePage     = PGetChild(gameObject, "cj_zhenying", true);
        // Camp buttons lead to the confirmation pages: green goes to Page7 and blue to Page8.
        mCampGreenBtn       = PGetChild(mCampChoosePage, "zy_lv", true).GetComponent<Button>();
        mCampGreenBtn.onClick.AddListener(OnCampGreenBtnClk);
        mCampBlueBtn        = PGetChild(mCampChoosePage, "zy_lan", true).GetComponent<Button>();
        mCampBlueBtn.onClick.AddListener(OnCampBlueBtnClk);
        mCampTxt1           = PGetChild(mCampChoosePage, "Text01", true).GetComponent<Text>();
        mCampMemberTxt      = PGetChild(mCampChoosePage, "Text_renshu", true).GetComponent<Text>();
        mCampBlueMemberTxt      = PGetChild(mCampChoosePage, "Text_lan", true).GetComponent<Text>();
        mCampBlueMemberNumTxt   = PGetChild(mCampBlueMemberTxt.gameObject, "Text_shuzhi", true).GetComponent<Text>();
        mCampGreenMemberTxt     = PGetChild(mCampChoosePage, "Text_lv", true).GetComponent<Text>();
        mCampGreenMemberNumTxt  = PGetChild(mCampGreenMemberTxt.gameObject, "Text_shuzhi", true).GetComponent<Text>();
        mCampMemberBar      = PGetChild(mCampChoosePage, "tiao", true);
        // Each camp has a bar pair: members under "tiao" and territory under "tiao01". MenberShow
        // and AreaShow resize their sizeDelta.x.
        mCampBlueMemberRect  = PGetChild(mCampMemberBar, "lan_tiao", true).GetComponent<RectTransform>();
        mCampGreenMemberRect   = PGetChild(mCampMemberBar, "lv_tiao", true).GetComponent<RectTransform>();
        mCampAreaTxt        = PGetChild(mCampChoosePage, "Text_quyu", true).GetComponent<Text>();
        mCampBlueAreaTxt       = PGetChild(mCampChoosePage, "Text_lan01", true).GetComponent<Text>();
        mCampBlueAreaNumTxt     = PGetChild(mCampBlueAreaTxt.gameObject, "Text_shuzhi", true).GetComponent<Text>();
        mCampGreenAreaTxt     = PGetChild(mCampChoosePage, "Text_lv01", true).GetComponent<Text>();
        mCampGreenAreaNumTxt    = PGetChild(mCampGreenAreaTxt.gameObject, "Text_shuzhi", true).GetComponent<Text>();
        mCampAreaBar        = PGetChild(mCampChoosePage, "tiao01", true);
        mCampBlueAreaRect    = PGetChild(mCampAreaBar, "lan_tiao", true).GetComponent<RectTransform>();
        mCampGreenAreaRect     = PGetChild(mCampAreaBar, "lv_tiao", true).GetComponent<RectTransform>();
        //阵营明细界面
        mCampInfoPage   = PGetChild(gameObject, "cj_zhenying01", true);
        // The confirmation page holds both camp variants. Page7 shows the green one and Page8 the
        // blue one, on the same text and buttons.
        mCampInfoGreen  = PGetChild(mCampInfoPage, "zy_lv", true);
        mCampInfoBlue   = PGetChild(mCampInfoPage, "zy_lan", true);
        mCampInfoTxt1   = PGetChild(mCampInfoPage, "Text01", true).GetComponent<Text>();
        mCampConfirmBtn = PGetChild(mCampInfoPage, "Button_queren", true).GetComponent<Button>();
        mCampConfirmBtn.onClick.AddListener(OnCampConfirmBtnClk);
        mCampCancelBtn  = PGetChild(mCampInfoPage, "Button_quxiao", true).GetComponent<Button>();
        mCampCancelBtn.onClick.AddListener(OnCampCancelBtnClk);
        mCampConfirmTxt = PGetChild(mCampConfirmBtn.gameObject, "Text", true).GetComponent<Text>();
        mCampCancelTxt = PGetChild(mCampCancelBtn.gameObject, "Text", true).GetComponent<Text>();
        EventTriggerListener.Get(mCampConfirmBtn.gameObject).onEnter = OnEnter;
        EventTriggerListener.Get(mCampConfirmBtn.gameObject).onExit = OnExit;
        EventTriggerListener.Get(mCampConfirmBtn.gameObject).onDown = OnDown;
        EventTriggerListener.Get(mCampConfirmBtn.gameObject).onUp = OnUp;
        EventTriggerListener.Get(mCampConfirmBtn.gameObject).onClick = OnClick;
        EventTriggerListener.Get(mCampCancelBtn.gameObject).onEnter = OnEnter;
        EventTriggerListener.Get(mCampCancelBtn.gameObject).onExit = OnExit;
        EventTriggerListener.Get(mCampCancelBtn.gameObject).onDown = OnDown;
        EventTriggerListener.Get(mCampCancelBtn.gameObject).onUp = OnUp;
        EventTriggerListener.Get(mCampCancelBtn.gameObject).onClick = OnClick;
        //身份卡界面
        mIDCardPage  = PGetChild(gameObject, "cj_jinru", true);
        mIDCardPanel = PGetChild(mIDCardPage, "idka", true);
        mIDCardPanelAnim = mIDCardPanel.GetComponent<Animator>();
        mIDCardEff   = PGetChild(mIDCardPage, "jiantou", true).GetComponent<Animator>();
        // The arrow animator loops "jiantou02" until IDCardShow switches it to "jiantou".
        mIDCardEff.enabled = true;
        mIDCardEff.Play("jiantou02");
        mIDEntryBtn  = mIDCardPage.GetComponent<Button>();
        mIDCreatTxt    = PGetChild(mIDCardPage, "Text01", true).GetComponent<Text>();
        mIDNameTxt     = PGetChild(mIDCardPage, "Text_renshu", true).GetComponent<Text>();
        mIDTime     = PGetChild(mIDCardPage, "Text_renshu01", true).GetComponent<Text>();

        mChoseSideBtn       =PGetChild(mIDCardPage, "zy_button", true).GetComponent<Button>();
        // The side button is flipped 180 degrees, and its parent faces the 2D camera, so the
        // button is seen from the correct side.
        mChoseSideBtn.transform.localEulerAngles = new Vector3(0, 180, 0);
        mChoseSideBtn.transform.parent.LookAt(PCompSingleTon<CameraCtrl>.GetIns.mCamera2D.transform.position);
        mChoseSideImage     = PGetChild(mIDCardPage, "zy_button_xz", true).GetComponent<Image>();
        mChoseSideCoverImage= PGetChild(mIDCardPage, "tx_dianwen", true).GetComponent<Image>();
        mChoseSideCoverImageB= PGetChild(mIDCardPage, "tx_dianwen_dw", true).GetComponent<Image>();
        mChoseSideTxt       = PGetChild(mIDCardPage, "Text_mingcheng", true).GetComponent<Text>();
        mIDCardPageTxt = PGetChild(mIDCardPage, "Text01", true).GetComponent<Text>();
        mIDHeadImage   = PGetChild(mIDCardPage, "touxiang", true).GetComponent<Image>();
        mIDEnterTip    = PGetChild(mIDCardPage, "idka1", true);
        mIDScrollRect  = PGetChild(mIDCardPage, "idka_hd", true).GetComponent<ScrollRect>();
        mIDCardAnim    = PGetChild(mIDScrollRect.gameObject, "idka", true).GetComponent<Animator>();
        mIDBaseAnim    = PGetChild(mIDCardPage, "idka_dibu",true).GetComponent<Animator>();
        // The card and its base stay hidden until IDCardShow turns them on and lets their
        // animators play.
        mIDCardAnim.gameObject.SetActive(false);
        mIDBaseAnim.gameObject.SetActive(false);
        mIDCardAnim.enabled = true;
        mIDBaseAnim.enabled = true;
        //进度条界面
        mLoginProgress  = PGetChild(gameObject, "zj_dutiao", true);
        // The load bar fill. Its width is set each frame from LoginLoadCtrl.mLoadRate while the
        // game is loading.
        mProgressImageRect   = PGetChild(mLoginProgress, "nl_tiao", true).GetComponent<RectTransform>();
        mLoginProgressAnim  = mLoginProgress.GetComponent<Animator>();
        mLoginProgressAnim.enabled = true;
        mProgressText       = PGetChild(mLoginProgress, "Text01", true).GetComponent<Text>();
        mProgressTipText    = PGetChild(mLoginProgress, "Text", true).GetComponent<Text>();
        // The progress bar starts empty and the label starts at 0%.
        mProgressImageRect.sizeDelta        = new Vector2(0 , mProgressImageRect.sizeDelta.y);
        mProgressText.text  = "0%";
        // The quit panel stays hidden until FlowControl_Shake shows it for 2.2 s.
        mQuitPanel = PGetChild(mUIRoot, "xlz", true);
        mQuitPanel.SetActive(false);
    }

   
    /// <summary>
    /// The login callbacks are attached only if LoginLoadCtrl already exists. Otherwise the entry
    /// flow gets no result callbacks.
    /// </summary>
    protected override void OnOpenUI()
    {
        // Shows the loading window's base background, then hides every page. The page to show is
        // chosen later by StarttoShow.
        PUISingleTon<UI_EmptyForLoadingWnd>.GetIns.ShowBaseBack();
        ResetAllPage();
        if (PCompSingleTon<LoginLoadCtrl>.IsBuild)
        {
            PCompSingleTon<LoginLoadCtrl>.GetIns.OnLoginDone = OnEnterGameOk;
            PCompSingleTon<LoginLoadCtrl>.GetIns.OnLoginError = OnEnterGameError;
            PCompSingleTon<LoginLoadCtrl>.GetIns.OnLoadDone = OnLoadPorgressDone;
        }
        // Starts this screen's background track.
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__bgm_game01", true, true);
        // Any BGMObj held by Main is destroyed after the new track starts.
        if (Main.Ins.BGMObj!=null)
        {
            Main.Ins.BGMObj.DODestroy();
        }
    }

    //重置all page
    private void ResetAllPage()
    {
        // Hides only the long text and the five page roots. Child controls inside a page keep
        // their own active state, and the load bar and quit panel are not touched.
        mLongParagraph.gameObject.GSetActive(false);
        mNamePage.GSetActive(false);
        mPhotoPage.GSetActive(false);
        mIDCardPage.GSetActive(false);
        mCampChoosePage.GSetActive(false);
        mCampInfoPage.GSetActive(false);
    }

    /// <summary>
    /// The placeholder alpha oscillates between 0 and 0.4, because 0.2 + sin * 0.2 stays in that
    /// range.
    /// </summary>
    protected override void UpdateCallback()
    {
        //闪烁
        if (mIsNameBlink)
        {
            mNameHolder.color = new Color(mNameHolder.color.r, mNameHolder.color.g, mNameHolder.color.b, 0.2f + Mathf.Sin(Time.time * 5.8f) * 0.2f);
        }

        // Each page block below schedules its next flow step with Invoke. mIsInvoke stays true
        // until that callback runs and clears it, so later frames do not queue the same step again
        // while the wait time runs. The blocks for pages 7 to 9 check the same flag themselves.
        if (mIsInvoke==false)
        {
            //验证TypeWriter是否完成
            if (mPageNum == 2&& TypeController != null && TypeController.isEnd)
            {
                // On page 2, Kind 1 types the row, Kind 2 runs a percent roll, and Kind 3 starts
                // the quit sequence. Each one waits WaitTime seconds first.
                if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Page == 2)
                {
                    if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Kind== 1)
                    {
                        mIsInvoke = true;
                        Invoke(FlowControl_Print, Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).WaitTime);
                    }
                    else if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Kind== 2)
                    {
                        mIsInvoke = true;
                        Invoke(FlowControl_Percent, Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).WaitTime);
                    }
                    else if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Kind == 3)
                    {
                        mIsInvoke = true;
                        Invoke(FlowControl_Shake, Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).WaitTime);
                       
                    }
                }
                //先判断当前flowid对应的page是单钱文本版还是下一个page文本发生
                else if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Page == 3)
                {
                    // The typewriter component is removed before Page3 adds a new one to the same
                    // text object. Otherwise two effects would drive one Text.
                    mLongParagraph.gameObject.DODestroyComponent<TypewriterEffect>();
                    Page3();
                }
            }
            if (mPageNum == 3 && TypeController != null && TypeController.isEnd)
            {
                // Page 3 handles only Kind 1 and Kind 2. A row of any other Kind schedules
                // nothing, and the flow stays on that row.
                if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Page == 3)
                {
                    if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Kind == 1)
                    {
                        mIsInvoke = true;
                        Invoke(FlowControl_Print, Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).WaitTime);
                    }
                    else if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Kind == 2)
                    {
                        mIsInvoke = true;
                        Invoke(FlowControl_Percent, Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).WaitTime);
                    }
                }
                else if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Page == 4)
                {
                    // Page4 attaches its typewriter to mNameTxt1, which is a different object, so
                    // removing the old component from mLongParagraph afterwards does not touch the
                    // new one.
                    Page4();
                    mLongParagraph.gameObject.DODestroyComponent<TypewriterEffect>();
                }
            }
            if (mPageNum == 4 && TypeController != null && TypeController.isEnd)
            {
                if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Page == 4)
                {
                    if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Kind == 1)
                    {
                        mIsInvoke = true;
                        Invoke(FlowControl_Print, Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).WaitTime);
                    }
                    else if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Kind == 2)
                    {
                        mIsInvoke = true;
                        Invoke(FlowControl_Percent, Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).WaitTime);
                    }
                    else if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Kind == 4)
                    {
                        // Kind 4 on page 4 reveals the name field. The next typed text belongs to
                        // the name page, which moves only when its own rows say so.
                        mIsInvoke = true;
                        Invoke(Page4_Name, Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).WaitTime);
                        // The name page's typewriter is removed here so a finished effect does not
                        // keep driving this text while the input field takes over.
                        mNameTxt1.gameObject.DODestroyComponent<TypewriterEffect>();
                    }
                }
            }
            if (mPageNum == 5)
            {
                // Blinking stops once the photo page is reached.
                mIsNameBlink = false;
                if (TypeController != null && TypeController.isEnd)
                {
                    // Page 5 adds Kind 4, which reveals the avatar controls, and Kind 5, which
                    // types a row with the chosen name filled in.
                    if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Page == 5)
                    {
                        if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Kind == 1)
                        {
                            mIsInvoke = true;
                            Invoke(FlowControl_Print, Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).WaitTime);
                        }
                        else if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Kind == 2)
                        {
                            mIsInvoke = true;
                            Invoke(FlowControl_Percent, Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).WaitTime);
                        }
                        else if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Kind == 4)
                        {
                            mIsInvoke = true;
                            mPhotoTxt1.gameObject.DODestroyComponent<TypewriterEffect>();
                            Invoke(Page5_Photo, Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).WaitTime);
                        }
                        else if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Kind == 5)
                        {
                            mIsInvoke = true;
                            Invoke(FlowControl_PrintN, Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).WaitTime);
                        }
                    }
                    else if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Page == 6)
                    {
                        Page6();
                        mPhotoTxt2.gameObject.DODestroyComponent<TypewriterEffect>();
                    }
                }
            }
            if (mPageNum == 6)
            {
                if (TypeController != null && TypeController.isEnd)
                {
                    // On page 6, Kind 4 reveals the camp buttons and member header, Kind 6 starts
                    // the member bars, Kind 7 starts the area bars, and Kind 5 types with the
                    // name.
                    if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Page == 6)
                    {
                        if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Kind == 1)
                        {
                            mIsInvoke = true;
                            Invoke(FlowControl_Print, Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).WaitTime);
                        }
                        else if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Kind == 2)
                        {
                            mIsInvoke = true;
                            Invoke(FlowControl_Percent, Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).WaitTime);
                        }
                        else if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Kind == 4)
                        {
                            Invoke(Page6_Camp, Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).WaitTime);
                            mCampTxt1.gameObject.DODestroyComponent<TypewriterEffect>();
                        }
                        else if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Kind == 6)
                        {
                            Invoke(Page6_Member, Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).WaitTime);
                            mCampMemberTxt.gameObject.DODestroyComponent<TypewriterEffect>();
                        }
                        else if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Kind == 7)
                        {
                            Invoke(Page6_Area,Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).WaitTime);
                            mCampAreaTxt.gameObject.DODestroyComponent<TypewriterEffect>();
                        }
                        else if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Kind == 5)
                        {
                            mIsInvoke = true;
                            Invoke(FlowControl_PrintN, Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).WaitTime);
                        }
                    }
                }
                // The member bar and the area bar animate one after the other. misMember is
                // cleared when the member bars finish, and that starts the area header typing.
                // Page6_Area then sets misArea, so the two animations never run in the same frame.
                if (misMember)
                {
                    MenberShow();
                }
                else if (misArea)
                {
                    AreaShow();
                }
            }
        }

        if (mPageNum == 7)
        {
            if (mIsInvoke == false && TypeController != null && TypeController.isEnd)
            {
                // Pages 7 and 8 share the same confirmation text. Kind 6 on these pages only
                // reveals the confirm and cancel buttons.
                if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Page == 7)
                {
                    if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Kind == 1)
                    {
                        mIsInvoke = true;
                        Invoke(FlowControl_Print, Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).WaitTime);
                    }
                    else if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Kind == 2)
                    {
                        mIsInvoke = true;
                        Invoke(FlowControl_Percent, Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).WaitTime);
                    }
                    else if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Kind == 6)
                    {
                        Invoke(Page7_ForSure, Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).WaitTime);
                        mCampInfoTxt1.gameObject.DODestroyComponent<TypewriterEffect>();
                    }
                }
            }
        }
        if (mPageNum == 8)
        {
            if (mIsInvoke == false && TypeController != null && TypeController.isEnd)
            {
                if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Page == 8)
                {
                    if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Kind == 1)
                    {
                        mIsInvoke = true;
                        Invoke(FlowControl_Print, Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).WaitTime);
                    }
                    else if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Kind == 2)
                    {
                        mIsInvoke = true;
                        Invoke(FlowControl_Percent, Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).WaitTime);
                    }
                    else if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Kind == 6)
                    {
                        Invoke(Page8_ForSure, Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).WaitTime);
                        mCampInfoTxt1.gameObject.DODestroyComponent<TypewriterEffect>();
                    }
                }
            }
        }
        if (mPageNum == 9)
        {
            if (mIsInvoke == false && TypeController != null && TypeController.isEnd)
            {
                // Kind 3 means the quit sequence on page 2, but here it shows the ID card. A Kind
                // value is read only together with its row's Page.
                if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Page == 9)
                {
                    if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Kind == 1)
                    {
                        mIsInvoke = true;
                        Invoke(FlowControl_Print, Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).WaitTime);
                    }
                    else if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Kind == 2)
                    {
                        mIsInvoke = true;
                        Invoke(FlowControl_Percent, Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).WaitTime);
                    }else if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Kind == 3)
                    {
                        Invoke(IDCardShow, Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).WaitTime);
                        mIDCreatTxt.gameObject.DODestroyComponent<TypewriterEffect>();
                    }
                }

            }
            // ID card drag handling. The card is clamped at mIDMaxPos (145). Dragging it down to
            // mIDReadyPos (-127) locks it, disables scrolling, and sends the entry request once.
            // mIsStart blocks repeats until OnEnterGameError clears it, which allows another drag.
            if (mIDCardReady)
            {
                if (mIsStart == false)
                {

                    // Example: a drag that leaves the card at y 180 is reset to 145 in the same
                    // frame.
                    if (mIDCardPanel.transform.localPosition.y >= mIDMaxPos)
                    {
                        mIDCardPanel.transform.localPosition = new Vector3(0, mIDMaxPos, 0);
                    }
                    // Example: a card released at y -130 is pinned to -127, and the request goes
                    // out in that frame.
                    if (mIDCardPanel.transform.localPosition.y <= mIDReadyPos)
                    {
                        mIDScrollRect.enabled = false;
                        mIDCardPanel.transform.localPosition = new Vector3(0, mIDReadyPos, 0);
                        mIsStart = true;
                        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__tx_zhujiemian", false, false);
                        EntryGame();
                    }
                }
                else if (Global.GameState == EGameState.GAME_Loading)
                {
                    if (PCompSingleTon<LoginLoadCtrl>.IsBuild)
                    {
                        // mLoadRate runs 0 to 100 and is scaled to the 517.5 px bar. For example,
                        // 40 gives 0.4 * 517.5 = 207 px.
                        mProgressImageRect.sizeDelta = new Vector2(PCompSingleTon<LoginLoadCtrl>.GetIns.mLoadRate * 0.01f * mProgressMaxWidth, mProgressImageRect.sizeDelta.y);
                        mProgressText.text = PCompSingleTon<LoginLoadCtrl>.GetIns.mLoadRate.ToString("f0")+"%";
                    }
                }
            }
        }
    }

    /// <summary>
    /// Types the current flow row's text with that row's speed and color. A row whose Line is
    /// greater than the previous row's Line starts on a new line. Flow id 1 has no previous row, so
    /// it is never compared.
    /// </summary>
    private void FlowControl_Print()
    {
        // Clearing the guard first lets UpdateCallback schedule the next step as soon as this text
        // finishes typing.
        mIsInvoke = false;
        if (mflowid != 1)
        {
            if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Line > Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid - 1).Line)
            {
                TypeController.AddNewWordswithSpeedAndColor("\n" + Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Str, Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Speed, Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).TColor);
            }
            else
            {
                TypeController.AddNewWordswithSpeedAndColor(Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Str, Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Speed, Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).TColor);
            }
        }
        else
        {
            // Row 1 is never compared with another row, because that would read row 0.
            TypeController.AddNewWordswithSpeedAndColor(Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Str, Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Speed, Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).TColor);
        }
    }

    /// <summary>
    /// Same as FlowControl_Print, but the row text is a format string. Its {0} is replaced by the
    /// chosen code name, and no row color is passed.
    /// </summary>
    private void FlowControl_PrintN()
    {
        mIsInvoke = false;
        if (mflowid != 1)
        {
            if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Line > Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid - 1).Line)
            {
                // The row's Str is passed to string.Format, so it must be a valid format string. A
                // stray brace makes string.Format throw a FormatException.
                TypeController.AddNewWordswithSpeedAndColor("\n" + string.Format(Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Str, PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerName), Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Speed);
            }
            else
            {
                TypeController.AddNewWordswithSpeedAndColor(string.Format(Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Str, PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerName), Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Speed);
            }
        }
        else
        {
            TypeController.AddNewWordswithSpeedAndColor(string.Format(Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Str, PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerName), Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Speed);
        }
    }

    private void FlowControl_Percent()
    {
        mIsInvoke = false;
        // Uses the row's Speed. The row's Str is not passed here.
        TypeController.PercentRoll(Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(mflowid).Speed, true);
    }

    /// <summary>
    /// Quit sequence. mIsQuiting makes it run only once even if it is invoked again. The panel is
    /// shown for 2.2 s, then the closing animation plays for 0.5 s, and then the application quits.
    /// </summary>
    private void FlowControl_Shake()
    {
        if (mIsQuiting)
        {
            return;
        }
        mIsQuiting = true;
        mIsInvoke = false;
        // mIsInvoke is cleared here, but because the step jumps straight to the quit chain, no
        // further flow step is scheduled on this page.
        mQuitPanel.SetActive(true);

        Invoke(flowControl_Shake1, 2.2f);
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_chuangjian01", false, false);
        // The loading window is closed as the quit panel appears.
        PUISingleTon<UI_EmptyForLoadingWnd>.GetIns.CloseUI();
    }

    private void flowControl_Shake1()
    {
        mQuitPanel.SetActive(false);
        mAnimator.enabled = true;
        // The root animator is enabled only for this clip. Application.Quit runs 0.5 s later
        // without waiting for the clip to end.
        mAnimator.Play("title_chuangjian01");
        Invoke(flowControl_Shake2, 0.5f);
    }

    private void flowControl_Shake2()
    {
        // Application.Quit has no effect in the Unity editor, so this path is seen only in a
        // player build.
        Application.Quit();
    }

    //首次展开动画指示
    public void StarttoShow(int page)
    {
        // Stored before branching, so _startshow can read it after the 0.5 s delay. If a second
        // call comes inside that delay, the page it stored is the one shown.
        mPageNum = page;
        if (mIsFirst)
        {
            // Plays the birth animation of the "diwen" panel once. The page content waits until
            // the animation has had 0.5 s to run.
            mIDPanelAnim.Play("title_chuangjian_born");
            Invoke(_startshow, 0.5f);
            mIsFirst = false;
        }
        else
        {
            // Moving this transform to last sibling makes Unity UI draw it above its siblings, so
            // the creation panel covers other windows.
            this.transform.SetAsLastSibling();
            // Any page outside 1 to 9 still sets mPageNum but shows no panel.
            if (page == 1)
            {
                Page1();
            }
            else if (page == 2)
            {
                Page2();
            }
            else if (page == 3)
            {
                Page3();
            }
            else if (page == 4)
            {
                Page4();
            }
            else if (page == 5)
            {
                Page5();
            }
            else if (page == 6)
            {
                Page6();
            }
            else if (page == 7)
            {
                Page7();
            }
            else if (page == 8)
            {
                Page8();
            }
            else if (page == 9)
            {
                Page9();
            }
        }
    }

    private void _startshow()
    {
        // Repeats the same page dispatch as the non-first branch of StarttoShow, using the page
        // stored in mPageNum.
        int page = mPageNum;
        this.transform.SetAsLastSibling();
        if (page == 1)
        {
            Page1();
        }
        else if (page == 2)
        {
            Page2();
        }
        else if (page == 3)
        {
            Page3();
        }
        else if (page == 4)
        {
            Page4();
        }
        else if (page == 5)
        {
            Page5();
        }
        else if (page == 6)
        {
            Page6();
        }
        else if (page == 7)
        {
            Page7();
        }
        else if (page == 8)
        {
            Page8();
        }
        else if (page == 9)
        {
            Page9();
        }
    }
    #endregion

    #region Page
    private void Page1()
    {
        ResetAllPage();

        mPageNum = 1;
        // Page 1 has no panel of its own in this window. It hides every page and opens the login
        // window.
        PUISingleTon<UI_LoginWindow>.GetIns.OpenUI();
    }


    //文本打印
    private void Page2()
    {
        // Records that the scripted creation flow has been reached at least once on this device.
        PlayerPrefs.SetString("LoginInOnce", "Y");
        ResetAllPage();

        mPageNum = 2;
        int i = 1;
        // Scans the table from row 1 for the first row of this page; that row becomes the flow
        // start. The loop has no upper bound, so the table must contain at least one row for every
        // page that is opened. The same rule holds for the identical scans in the other Page
        // methods.
        while (true)
        {
            if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(i).Page != mPageNum)
            {
                i++;
            }
            else
            {
                mflowid = i;
                break;
            }
        }
        // The long paragraph is cleared before a new typewriter is attached, so the page's rows
        // type into empty text.
        mLongParagraph.gameObject.GSetActive(true);
        mLongParagraph.text = string.Empty;
        TypeController  = mLongParagraph.gameObject.AddComponent<TypewriterEffect>();
        // From here, UpdateCallback polls this controller's isEnd to schedule the first row of the
        // page.
        TypeController.OnStart();
    }
    private void Page3()
    {
        ResetAllPage();

        mPageNum = 3;
        int i = 1;
        while (true)
        {
            if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(i).Page != mPageNum)
            {
                i++;
            }
            else
            {
                mflowid = i;
                break;
            }
        }
        // Page 3 reuses the long paragraph of page 2. UpdateCallback removes the old typewriter
        // before this method adds a new one.
        mLongParagraph.gameObject.GSetActive(true);
        mLongParagraph.text = string.Empty;
        TypeController = mLongParagraph.gameObject.AddComponent<TypewriterEffect>();
        TypeController.OnStart();
    }
    private void Page4()
    {
        ResetAllPage();
        mNamePage.SetActive(true);
        mPageNum = 4;
        int i = 1;
        while (true)
        {
            if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(i).Page != mPageNum)
            {
                i++;
            }
            else
            {
                mflowid = i;
                break;
            }
        }
        // The name page's first text is typed into mNameTxt1. The input field stays hidden until a
        // Kind 4 row calls Page4_Name.
        mNameTxt1.gameObject.SetActive(true);
        mNameTxt1.text = string.Empty;
        TypeController = mNameTxt1.gameObject.AddComponent<TypewriterEffect>();
        TypeController.OnStart();
    }
    /// <summary>
    /// Moves the flow past the reveal row, then shows the name field. It focuses the field and
    /// opens the on-screen keyboard so typing can begin immediately.
    /// </summary>
    private void Page4_Name()
    {
        // Increments past the Kind 4 row that triggered this reveal, so the next UpdateCallback
        // check reads the following row.
        mflowid++;
        mNameIpf.gameObject.SetActive(true);
        mIsNameBlink = true;
        mNameIpf.ActivateInputField();
        TouchScreenKeyboard.Open(string.Empty);
    }
    private void Page5()
    {
        ResetAllPage();
        mPhotoPage.SetActive(true);
        mPageNum = 5;
        int i = 1;
        while (true)
        {
            if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(i).Page != mPageNum)
            {
                i++;
            }
            else
            {
                mflowid = i;
                break;
            }
        }
        mPhotoTxt1.gameObject.GSetActive(true);
        mPhotoTxt1.text = string.Empty;
        TypeController = mPhotoTxt1.gameObject.AddComponent<TypewriterEffect>();
        TypeController.OnStart();
    }

    private void Page5_Photo()
    {
        // Same step as Page4_Name, for the avatar: it skips the reveal row and shows the image and
        // choose button.
        mflowid++;
        mPhotoImg.gameObject.GSetActive(true);
        mPhotoChooseBtn.gameObject.GSetActive(true);
    }

    private void Page6()
    {
        ResetAllPage();
        // The camp choice page opens with only its header typed. The buttons, member text and bars
        // appear later through Page6_Camp, Page6_Member and Page6_Area.
        mCampChoosePage.SetActive(true);
        mPageNum = 6;
        int i = 1;
        while (true)
        {
            if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(i).Page != mPageNum)
            {
                i++;
            }
            else
            {
                mflowid = i;
                break;
            }
        }
        mCampTxt1.gameObject.GSetActive(true);
        mCampTxt1.text = string.Empty;
        TypeController = mCampTxt1.gameObject.AddComponent<TypewriterEffect>();
        TypeController.OnStart();
    }

    /// <summary>
    /// Camp buttons are shown but stay non-interactable until AreaShow finishes both bars.
    /// </summary>
    private void Page6_Camp()
    {
        mflowid++;
        mCampBlueBtn.gameObject.SetActive(true);
        mCampGreenBtn.gameObject.SetActive(true);
        mCampBlueBtn.interactable = false;
        mCampGreenBtn.interactable = false;
        mCampMemberTxt.gameObject.SetActive(true);
        mCampMemberTxt.text = string.Empty;
        // This header becomes TypeController, so the following Kind 6 row waits until it has
        // finished typing.
        TypeController = mCampMemberTxt.gameObject.AddComponent<TypewriterEffect>();
        TypeController.OnStart();
    }

    /// <summary>
    /// Bars restart from zero width so the fill animation in MenberShow always grows from empty.
    /// </summary>
    private void Page6_Member()
    {
        mflowid++;
        mCampGreenMemberTxt.gameObject.SetActive(true);
        mCampBlueMemberTxt.gameObject.SetActive(true);
        mCampMemberBar.SetActive(true);
        mCampGreenMemberRect.sizeDelta = new Vector2(0, mCampGreenMemberRect.sizeDelta.y);
        mCampBlueMemberRect.sizeDelta = new Vector2(0, mCampBlueMemberRect.sizeDelta.y);
        mCampGreenMemberTxt.text = Global.mGreenName;
        mCampBlueMemberTxt.text = Global.mBlueName;
        // The camp name labels type with their own effects and are not TypeController, so the flow
        // does not wait for them.
        TypewriterEffect GreenCampTxt = mCampGreenMemberTxt.gameObject.AddComponent<TypewriterEffect>();
        GreenCampTxt.OnStartWithNoWait();
        TypewriterEffect BlueCampTxt = mCampBlueMemberTxt.gameObject.AddComponent<TypewriterEffect>();
        BlueCampTxt.OnStartWithNoWait();
        // From the next frame, UpdateCallback calls MenberShow while on page 6.
        misMember = true;
    }

    

    private void Page6_Area()
    {
        mflowid++;
        mCampGreenAreaTxt.gameObject.SetActive(true);
        mCampBlueAreaTxt.gameObject.SetActive(true);
        mCampAreaBar.SetActive(true);
        // Area bars also restart from zero width, so AreaShow grows them from empty.
        mCampGreenAreaRect.sizeDelta = new Vector2(0, mCampGreenAreaRect.sizeDelta.y);
        mCampBlueAreaRect.sizeDelta = new Vector2(0, mCampBlueAreaRect.sizeDelta.y);
        mCampGreenAreaTxt.text = Global.mGreenName;
        mCampBlueAreaTxt.text = Global.mBlueName;
        TypewriterEffect GreenCampTxt = mCampGreenAreaTxt.gameObject.AddComponent<TypewriterEffect>();
        GreenCampTxt.OnStartWithNoWait();
        TypewriterEffect BlueCampTxt = mCampBlueAreaTxt.gameObject.AddComponent<TypewriterEffect>();
        BlueCampTxt.OnStartWithNoWait();
        // AreaShow starts only once misMember is false, because UpdateCallback checks misMember
        // first.
        misArea = true;
    }

    /// <summary>
    /// Animates the member share bars over about 1.2 s. The full width is 627 px, so growth is 627
    /// / 1.2 = 522.5 px/s scaled by each side's share. For shares of 3:1, green ends at 470.25 px
    /// and blue at 156.75 px. When both counts are zero, each side fills half the bar, 313.5 px.
    /// Only the blue side's completion, or the non-zero side when the other is zero, ends the
    /// animation and starts the area header.
    /// </summary>
    private void MenberShow()
    {
        //绿盟占比
        if (mCampGreenMemberNumShow< PCompSingleTon<LoginLoadCtrl>.GetIns.mCampGreenMemberNum)
        {
            mCampGreenMemberNumShow += Math.Max(2, (int)(PCompSingleTon<LoginLoadCtrl>.GetIns.mCampGreenMemberNum * Time.deltaTime / 1.2f));
        }
        else
        {
            mCampGreenMemberNumShow = (int)(PCompSingleTon<LoginLoadCtrl>.GetIns.mCampGreenMemberNum * 100);
        }
        // The shared builder is cleared before each use. The label shows the share times 100 with
        // two decimals; for example, 0.4567 shows as "45.67%".
        Global.mSb.Length = 0;
        // The share is multiplied by 100 for the label. A value of 0.25 shows as "25.00%".
        Global.mSb.Append((PCompSingleTon<LoginLoadCtrl>.GetIns.mCampGreenMemberNum * 100).ToString("f2"));
        Global.mSb.Append("%");
        mCampGreenMemberNumTxt.text= Global.mSb.ToString();
        //蓝盟占比
        if (mCampBlueMemberNumShow < PCompSingleTon<LoginLoadCtrl>.GetIns.mCampBlueMemberNum)
        {
            mCampBlueMemberNumShow += Math.Max(2, (int)(PCompSingleTon<LoginLoadCtrl>.GetIns.mCampBlueMemberNum * Time.deltaTime / 1.2f));
        }
        else
        {
            mCampBlueMemberNumShow = (int)(PCompSingleTon<LoginLoadCtrl>.GetIns.mCampBlueMemberNum * 100);
        }
        Global.mSb.Length = 0;
        Global.mSb.Append((PCompSingleTon<LoginLoadCtrl>.GetIns.mCampBlueMemberNum * 100).ToString("f2"));
        Global.mSb.Append("%");
        mCampBlueMemberNumTxt.text = Global.mSb.ToString();
        //切换通道
        if (PCompSingleTon<LoginLoadCtrl>.GetIns.mCampGreenMemberNum + PCompSingleTon<LoginLoadCtrl>.GetIns.mCampBlueMemberNum == 0)
        {
            if (mCampGreenMemberRect.sizeDelta.x < 313.5f)
            {
                // Each half grows at 522.5 / 2 = 261.25 px/s, so it reaches 313.5 px in about 1.2
                // s.
                mCampGreenMemberRect.sizeDelta = new Vector2(mCampGreenMemberRect.sizeDelta.x + 1.0f / 2 * (627 * Time.deltaTime / 1.2f), mCampGreenMemberRect.sizeDelta.y);
            }
            else
            {
                float tempFloat = 313.5f;
                mCampGreenMemberRect.sizeDelta = new Vector2(tempFloat, mCampGreenMemberRect.sizeDelta.y);
            }
            if (mCampBlueMemberRect.sizeDelta.x < 313.5f)
            {
                mCampBlueMemberRect.sizeDelta = new Vector2(mCampBlueMemberRect.sizeDelta.x + 1.0f / 2 * (627 * Time.deltaTime / 1.2f), mCampBlueMemberRect.sizeDelta.y);
            }
            else
            {
                float tempFloat = 313.5f;
                mCampBlueMemberRect.sizeDelta = new Vector2(tempFloat, mCampBlueMemberRect.sizeDelta.y);
                // Starting the area header ends the member animation and makes that header the
                // TypeController, so the Kind 7 row waits for it.
                misMember = false;
                mCampAreaTxt.gameObject.SetActive(true);
                mCampAreaTxt.text = string.Empty;
                TypeController = mCampAreaTxt.gameObject.AddComponent<TypewriterEffect>();
                TypeController.OnStart();
            }
        }
        else if (PCompSingleTon<LoginLoadCtrl>.GetIns.mCampGreenMemberNum == 0 && PCompSingleTon<LoginLoadCtrl>.GetIns.mCampBlueMemberNum != 0)
        {
            // The empty side is held at zero each frame, and the other side grows at the full
            // 522.5 px/s up to 627 px.
            mCampGreenMemberRect.sizeDelta = new Vector2(0, mCampGreenMemberRect.sizeDelta.y);
            if (mCampBlueMemberRect.sizeDelta.x < 627)
            {
                mCampBlueMemberRect.sizeDelta = new Vector2(mCampBlueMemberRect.sizeDelta.x + 627 * Time.deltaTime / 1.2f, mCampBlueMemberRect.sizeDelta.y);
            }
            else
            {
                mCampBlueMemberRect.sizeDelta = new Vector2(627, mCampBlueMemberRect.sizeDelta.y);
                misMember = false;
                mCampAreaTxt.gameObject.SetActive(true);
                mCampAreaTxt.text = string.Empty;
                TypeController = mCampAreaTxt.gameObject.AddComponent<TypewriterEffect>();
                TypeController.OnStart();
            }
        }
        else if (PCompSingleTon<LoginLoadCtrl>.GetIns.mCampGreenMemberNum != 0 && PCompSingleTon<LoginLoadCtrl>.GetIns.mCampBlueMemberNum == 0)
        {
            mCampBlueMemberRect.sizeDelta = new Vector2(0, mCampBlueMemberRect.sizeDelta.y);
            if (mCampGreenMemberRect.sizeDelta.x < 627)
            {
                mCampGreenMemberRect.sizeDelta = new Vector2(mCampGreenMemberRect.sizeDelta.x + 627 * Time.deltaTime / 1.2f, mCampGreenMemberRect.sizeDelta.y);
            }
            else
            {
                mCampGreenMemberRect.sizeDelta = new Vector2(627, mCampGreenMemberRect.sizeDelta.y);
                misMember = false;
                mCampAreaTxt.gameObject.SetActive(true);
                mCampAreaTxt.text = string.Empty;
                TypeController = mCampAreaTxt.gameObject.AddComponent<TypewriterEffect>();
                TypeController.OnStart();
            }
        }
        else
        {
            // Each side grows at its share of 522.5 px/s, so both reach their targets at about the
            // same moment. Example: a 0.75 share grows at about 391.9 px/s toward 470.25 px, which
            // takes about 1.2 s.
            if (mCampGreenMemberRect.sizeDelta.x < 627 * (PCompSingleTon<LoginLoadCtrl>.GetIns.mCampGreenMemberNum / (PCompSingleTon<LoginLoadCtrl>.GetIns.mCampGreenMemberNum + PCompSingleTon<LoginLoadCtrl>.GetIns.mCampBlueMemberNum)))
            {
                mCampGreenMemberRect.sizeDelta = new Vector2(mCampGreenMemberRect.sizeDelta.x + (PCompSingleTon<LoginLoadCtrl>.GetIns.mCampGreenMemberNum / (PCompSingleTon<LoginLoadCtrl>.GetIns.mCampGreenMemberNum + PCompSingleTon<LoginLoadCtrl>.GetIns.mCampBlueMemberNum)) * (627 * Time.deltaTime / 1.2f), mCampGreenMemberRect.sizeDelta.y);
            }
            else
            {
                // Snaps to the exact target when a frame overshoots it, so the bar never stays
                // wider than its share.
                float tempFloat = PCompSingleTon<LoginLoadCtrl>.GetIns.mCampGreenMemberNum / (PCompSingleTon<LoginLoadCtrl>.GetIns.mCampGreenMemberNum + PCompSingleTon<LoginLoadCtrl>.GetIns.mCampBlueMemberNum) * 627;
                mCampGreenMemberRect.sizeDelta = new Vector2(tempFloat, mCampGreenMemberRect.sizeDelta.y);
            }
            if (mCampBlueMemberRect.sizeDelta.x < 627 * (PCompSingleTon<LoginLoadCtrl>.GetIns.mCampBlueMemberNum / (PCompSingleTon<LoginLoadCtrl>.GetIns.mCampGreenMemberNum + PCompSingleTon<LoginLoadCtrl>.GetIns.mCampBlueMemberNum)))
            {
                mCampBlueMemberRect.sizeDelta = new Vector2(mCampBlueMemberRect.sizeDelta.x + (PCompSingleTon<LoginLoadCtrl>.GetIns.mCampBlueMemberNum / (PCompSingleTon<LoginLoadCtrl>.GetIns.mCampGreenMemberNum + PCompSingleTon<LoginLoadCtrl>.GetIns.mCampBlueMemberNum)) * (627 * Time.deltaTime / 1.2f), mCampBlueMemberRect.sizeDelta.y);
            }
            else
            {
                float tempFloat = PCompSingleTon<LoginLoadCtrl>.GetIns.mCampBlueMemberNum / (PCompSingleTon<LoginLoadCtrl>.GetIns.mCampGreenMemberNum + PCompSingleTon<LoginLoadCtrl>.GetIns.mCampBlueMemberNum) * 627;
                mCampBlueMemberRect.sizeDelta = new Vector2(tempFloat, mCampBlueMemberRect.sizeDelta.y);
                misMember = false;
                mCampAreaTxt.gameObject.SetActive(true);
                mCampAreaTxt.text = string.Empty;
                TypeController = mCampAreaTxt.gameObject.AddComponent<TypewriterEffect>();
                TypeController.OnStart();
            }
        }
    }
    /// <summary>
    /// Same bar logic as MenberShow, for territory counts. The counts are cast to float so the
    /// share is a fraction and not an integer quotient. Finishing unlocks the camp buttons.
    /// </summary>
    private void AreaShow()
    {
        //绿盟占比
        if (mCampGreenAreaNumShow < PCompSingleTon<LoginLoadCtrl>.GetIns.mCampGreenAreaNum)
        {
            // The displayed number rises by at least 2 per frame, so small totals still count up
            // visibly. It snaps to the exact value once it reaches or passes it.
            mCampGreenAreaNumShow += Math.Max(2, (int)(PCompSingleTon<LoginLoadCtrl>.GetIns.mCampGreenAreaNum * Time.deltaTime / 1.2f));
        }
        else
        {
            mCampGreenAreaNumShow = PCompSingleTon<LoginLoadCtrl>.GetIns.mCampGreenAreaNum;
        }
        // Unlike the member labels, the area labels show the counting-up value. Example: 100 areas
        // at 60 fps give 100 × 0.0167 / 1.2 ≈ 1.39, which the int cast makes 1, and Math.Max
        // raises to 2 per frame, so the count takes about 50 frames.
        mCampGreenAreaNumTxt.text = mCampGreenAreaNumShow.ToString();
        //蓝盟占比
        if (mCampBlueAreaNumShow < PCompSingleTon<LoginLoadCtrl>.GetIns.mCampBlueAreaNum)
        {
            mCampBlueAreaNumShow += Math.Max(2, (int)(PCompSingleTon<LoginLoadCtrl>.GetIns.mCampBlueAreaNum * Time.deltaTime / 1.2f));
        }
        else
        {
            mCampBlueAreaNumShow = PCompSingleTon<LoginLoadCtrl>.GetIns.mCampBlueAreaNum;
        }
        mCampBlueAreaNumTxt.text = mCampBlueAreaNumShow.ToString();
        //切换通道
        if (PCompSingleTon<LoginLoadCtrl>.GetIns.mCampGreenAreaNum + PCompSingleTon<LoginLoadCtrl>.GetIns.mCampBlueAreaNum == 0)
        {
            if (mCampGreenAreaRect.sizeDelta.x < 313.5f)
            {
                mCampGreenAreaRect.sizeDelta = new Vector2(mCampGreenAreaRect.sizeDelta.x + 1.0f / 2 * (627 * Time.deltaTime / 1.2f), mCampGreenAreaRect.sizeDelta.y);
            }
            else
            {
                float tempFloat = 313.5f;
                mCampGreenAreaRect.sizeDelta = new Vector2(tempFloat, mCampGreenAreaRect.sizeDelta.y);
            }
            if (mCampBlueAreaRect.sizeDelta.x < 313.5f)
            {
                mCampBlueAreaRect.sizeDelta = new Vector2(mCampBlueAreaRect.sizeDelta.x + 1.0f / 2 * (627 * Time.deltaTime / 1.2f), mCampBlueAreaRect.sizeDelta.y);
            }
            else
            {
                float tempFloat = 313.5f;
                mCampBlueAreaRect.sizeDelta = new Vector2(tempFloat, mCampBlueAreaRect.sizeDelta.y);
                misArea = false;
                // Both camp buttons unlock only here, when the territory animation finishes. This
                // is the first point at which the player can pick a camp.
                mCampBlueBtn.interactable = true;
                mCampGreenBtn.interactable = true;
            }
        }
        else if (PCompSingleTon<LoginLoadCtrl>.GetIns.mCampGreenAreaNum == 0 && PCompSingleTon<LoginLoadCtrl>.GetIns.mCampBlueAreaNum != 0)
        {
            mCampGreenAreaRect.sizeDelta = new Vector2(0, mCampGreenAreaRect.sizeDelta.y);
            if (mCampBlueAreaRect.sizeDelta.x < 627)
            {
                mCampBlueAreaRect.sizeDelta = new Vector2(mCampBlueAreaRect.sizeDelta.x + 627 * Time.deltaTime / 1.2f, mCampBlueAreaRect.sizeDelta.y);
            }
            else
            {
                mCampBlueAreaRect.sizeDelta = new Vector2(627, mCampBlueAreaRect.sizeDelta.y);
                misArea = false;
                mCampBlueBtn.interactable = true;
                mCampGreenBtn.interactable = true;
            }
        }
        else if (PCompSingleTon<LoginLoadCtrl>.GetIns.mCampGreenAreaNum != 0 && PCompSingleTon<LoginLoadCtrl>.GetIns.mCampBlueAreaNum == 0)
        {
            mCampBlueAreaRect.sizeDelta = new Vector2(0, mCampBlueAreaRect.sizeDelta.y);
            if (mCampGreenAreaRect.sizeDelta.x < 627)
            {
                mCampGreenAreaRect.sizeDelta = new Vector2(mCampGreenAreaRect.sizeDelta.x + 627 * Time.deltaTime / 1.2f, mCampGreenAreaRect.sizeDelta.y);
            }
            else
            {
                mCampGreenAreaRect.sizeDelta = new Vector2(627, mCampGreenAreaRect.sizeDelta.y);
                misArea = false;
                mCampBlueBtn.interactable = true;
                mCampGreenBtn.interactable = true;
            }
        }
        else
        {
            // Example: 30 green and 10 blue areas give a 0.75 share, so green aims for 470.25 px
            // and blue for 156.75 px.
            if (mCampGreenAreaRect.sizeDelta.x < 627 * (float)((float)PCompSingleTon<LoginLoadCtrl>.GetIns.mCampGreenAreaNum / (float)(PCompSingleTon<LoginLoadCtrl>.GetIns.mCampGreenAreaNum + PCompSingleTon<LoginLoadCtrl>.GetIns.mCampBlueAreaNum)))
            {
                mCampGreenAreaRect.sizeDelta = new Vector2(mCampGreenAreaRect.sizeDelta.x + (float)PCompSingleTon<LoginLoadCtrl>.GetIns.mCampGreenAreaNum / (float)(PCompSingleTon<LoginLoadCtrl>.GetIns.mCampGreenAreaNum + PCompSingleTon<LoginLoadCtrl>.GetIns.mCampBlueAreaNum) * (627 * Time.deltaTime / 1.2f), mCampGreenAreaRect.sizeDelta.y);
            }
            else
            {
                float tempFloat = (float)PCompSingleTon<LoginLoadCtrl>.GetIns.mCampGreenAreaNum / (float)(PCompSingleTon<LoginLoadCtrl>.GetIns.mCampGreenAreaNum + PCompSingleTon<LoginLoadCtrl>.GetIns.mCampBlueAreaNum) * 627;
                mCampGreenAreaRect.sizeDelta = new Vector2(tempFloat, mCampGreenAreaRect.sizeDelta.y);
            }
            if (mCampBlueAreaRect.sizeDelta.x < 627 * (float)((float)PCompSingleTon<LoginLoadCtrl>.GetIns.mCampBlueAreaNum / (float)(PCompSingleTon<LoginLoadCtrl>.GetIns.mCampGreenAreaNum + PCompSingleTon<LoginLoadCtrl>.GetIns.mCampBlueAreaNum)))
            {
                mCampBlueAreaRect.sizeDelta = new Vector2(mCampBlueAreaRect.sizeDelta.x + (float)PCompSingleTon<LoginLoadCtrl>.GetIns.mCampBlueAreaNum / (float)(PCompSingleTon<LoginLoadCtrl>.GetIns.mCampGreenAreaNum + PCompSingleTon<LoginLoadCtrl>.GetIns.mCampBlueAreaNum) * (627 * Time.deltaTime / 1.2f), mCampBlueAreaRect.sizeDelta.y);
            }
            else
            {
                float tempFloat = (float)PCompSingleTon<LoginLoadCtrl>.GetIns.mCampBlueAreaNum / (float)(PCompSingleTon<LoginLoadCtrl>.GetIns.mCampGreenAreaNum + PCompSingleTon<LoginLoadCtrl>.GetIns.mCampBlueAreaNum) * 627;
                mCampBlueAreaRect.sizeDelta = new Vector2(tempFloat, mCampBlueAreaRect.sizeDelta.y);
                misArea = false;
                mCampBlueBtn.interactable = true;
                mCampGreenBtn.interactable = true;
            }
        }
    }

    private void Page7()
    {
        ResetAllPage();
        mCampInfoPage.SetActive(true);
        mPageNum = 7;
        // Page 7 shows the green variant of the shared confirmation page.
        mCampInfoBlue.GSetActive(false);
        mCampInfoGreen.GSetActive(true);
        int i = 1;
        while (true)
        {
            if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(i).Page != mPageNum)
            {
                i++;
            }
            else
            {
                mflowid = i;
                break;
            }
        }
        mCampInfoTxt1.gameObject.GSetActive(true);
        mCampInfoTxt1.text = string.Empty;
        TypeController = mCampInfoTxt1.gameObject.AddComponent<TypewriterEffect>();
        TypeController.OnStart();
    }

    /// <summary>
    /// Only reveals the buttons. mflowid is not advanced, so the page waits for a button press.
    /// </summary>
    private void Page7_ForSure()
    {
        mCampConfirmBtn.gameObject.SetActive(true);
        mCampCancelBtn.gameObject.SetActive(true);
    }

    private void Page8()
    {
        ResetAllPage();
        mCampInfoPage.SetActive(true);
        mPageNum = 8;
        // Page 8 is the blue variant of the same confirmation page.
        mCampInfoGreen.GSetActive(false);
        mCampInfoBlue.SetActive(true);
        int i = 1;
        while (true)
        {
            if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(i).Page != mPageNum)
            {
                i++;
            }
            else
            {
                mflowid = i;
                break;
            }
        }
        mCampInfoTxt1.gameObject.GSetActive(true);
        mCampInfoTxt1.text = string.Empty;
        TypeController = mCampInfoTxt1.gameObject.AddComponent<TypewriterEffect>();
        TypeController.OnStart();
    }

    private void Page8_ForSure()
    {
        mCampConfirmBtn.gameObject.SetActive(true);
        mCampCancelBtn.gameObject.SetActive(true);
    }

    private void Page9()
    {
        ResetAllPage();
        mIDCardPage.SetActive(true);
        mPageNum = 9;
        int i = 1;
        while (true)
        {
            if (Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(i).Page != mPageNum)
            {
                i++;
            }
            else
            {
                mflowid = i;
                break;
            }
        }
        // The ID card page first types its creation text. A Kind 3 row then calls IDCardShow.
        mIDCreatTxt.gameObject.GSetActive(true);
        mIDCreatTxt.text = string.Empty;
        TypeController = mIDCreatTxt.gameObject.AddComponent<TypewriterEffect>();
        TypeController.OnStart();
    }
    /// <summary>
    /// 各种表演/展示
    /// </summary>
    private void IDCardShow()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_wpxh", false, false);
        // Turns on drag handling in UpdateCallback. The scroll rect stays disabled until
        // EnableScroll, so the card cannot be moved before then.
        mIDCardReady = true;
        mIDScrollRect.enabled = false;
        mIDCardAnim.gameObject.SetActive(true);
        mIDBaseAnim.gameObject.SetActive(true);
        mIDCardEff.Play("jiantou");
        // Only the blue and green camps restyle the side button. For any other value, its defaults
        // stay in place.
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerCamp == ECampType.CampBlue)
        {
            mChoseSideBtn.interactable = false;
            mChoseSideImage.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite(Global.mBlueImg);
            mChoseSideCoverImage.color = Global.CampChannelBlueColor;
            mChoseSideCoverImageB.color = Global.CampChannelBlueColor;
            mChoseSideTxt.color = Global.CampChannelBlueColor;
            mChoseSideTxt.text = Global.mBlueName;
        }
        else if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerCamp == ECampType.CampGreen)
        {
            mChoseSideBtn.interactable = false;
            mChoseSideImage.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite(Global.mGreenImg);
            mChoseSideCoverImage.color = Global.CampChannelGreenColor;
            mChoseSideCoverImageB.color = Global.CampChannelGreenColor;
            mChoseSideTxt.color = Global.CampChannelGreenColor;
            mChoseSideTxt.text = Global.mGreenName;
        }
        // The name is wrapped in the camp's color tag strings around a fixed prefix. No name line
        // is written for other camp values.
        switch (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerCamp)
        {
            case ECampType.CampBlue:
                mIDNameTxt.text = "猎人代号：" + Global.TxtColorCampBlueStr + PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerName.ToString() + Global.TxtColorEndStr;
                break;
            case ECampType.CampGreen:
                mIDNameTxt.text = "猎人代号：" + Global.TxtColorCampGreenStr + PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerName.ToString() + Global.TxtColorEndStr;
                break;
            default:
                break;
        }
        mIDTime.text = "申请时间：" + PCompSingleTon<DATA_PlayerInfo>.GetIns.registrationTime;
        // The card's caption comes from string table row 223.
        mIDCardPageTxt.text = Singleton<Table.StrDicManager>.Instance.GetItem(223).Str;
        // There are three avatar sources. A cached sprite is used when the dictionary has one and
        // the cache matches the current version, and a dictionary entry with an outdated cache is
        // reloaded.
        if (PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerHeadDic.ContainsKey(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerId))
        {
            if (PCompSingleTon<PhotoCacheCtrl>.GetIns.CheckPCache(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerId, PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreateHeadVersion))
            {
                // TryGetValue writes the sprite straight into DATA_PlayerInfo.mHeadSprite before
                // it is shown.
                if (PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerHeadDic.TryGetValue(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerId, out PCompSingleTon<DATA_PlayerInfo>.GetIns.mHeadSprite))
                {
                    mIDHeadImage.sprite = PCompSingleTon<DATA_PlayerInfo>.GetIns.mHeadSprite;
                    mIDHeadImage.color = Global.ShowColor;
                }
            }
            else
            {
                StartCoroutine(loadNetImage(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreateHeadImage));
            }
        }
        else if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreateHeadImage.Contains("default"))
        {
            mIDHeadImage.sprite = PCompSingleTon<DATA_PlayerInfo>.GetIns.mNormalSprite;
            mIDHeadImage.color = Global.ShowColor;
        }
        else
        {
            LoadNetImage(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreateHeadImage);
        }
        // Dragging is enabled only after the 2.8 s entry animation.
        Invoke(EnableScroll, 2.8f);
    }

    /// <summary>
    /// The panel animator is switched off so it no longer overrides the position the scroll rect
    /// sets.
    /// </summary>
    private void EnableScroll()
    {
        mIDScrollRect.enabled = true;
        mIDCardPanelAnim.enabled = false;
    }
    /// <summary>
    /// 调用点1、proto加载网络头像
    /// </summary>
    /// <param name="headStr"></param>
    private void LoadNetImage(string headStr)
    {
        StartCoroutine(loadNetImage(headStr));
    }

    /// <summary>
    /// Loads the created player's avatar onto the ID card. It tries the local cache URL first. Only
    /// when that is empty does it build a remote URL, with a 200x200 thumbnail query and a time
    /// version so a stale copy is not reused. Only an image fetched remotely is written back to the
    /// cache.
    /// </summary>
    private IEnumerator loadNetImage(string str)
    {
        bool islocal = true;
        // Asks the photo cache for a URL for this player id and head version. An empty result
        // means there is no local copy.
        string url = PCompSingleTon<PhotoCacheCtrl>.GetIns.GetPlayerImageUrl(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerId, PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreateHeadVersion);
        if (string.IsNullOrEmpty(url))
        {
            islocal = false;
            // Example: the key "abc" becomes the configured head URL +
            // "abc?imageView2/1/w/200/h/200/?v=" followed by the current time version.
            url = string.Format(PSystemSetting.GetIns.mPlayerHeadURL+"{0}?imageView2/1/w/200/h/200/?v={1}", str, PCompSingleTon<PSTime>.GetIns.GetTimeVersion());
        }
        WWW www = new WWW(url);
        // Yielding the WWW suspends the coroutine until the download completes or fails.
        yield return www;
        if (www.isDone && www.error == null)
        {
            Texture2D tex = www.texture;
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mHeadTexture2D = tex;
            // The sprite covers the whole texture with its pivot at the bottom-left corner.
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mHeadSprite= Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
            mIDHeadImage.sprite = PCompSingleTon<DATA_PlayerInfo>.GetIns.mHeadSprite;
            mIDHeadImage.color = Global.ShowColor;
            // Dictionary.Add throws on a duplicate key, so any earlier sprite for this player is
            // removed first and the new one replaces it.
            if (PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerHeadDic.ContainsKey(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerId))
            {
                PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerHeadDic.Remove(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerId);
            }
            PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerHeadDic.Add(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerId, PCompSingleTon<DATA_PlayerInfo>.GetIns.mHeadSprite);
            // The islocal check keeps an image that was already read from the cache from being
            // written into it again.
            if (!islocal && !PCompSingleTon<PhotoCacheCtrl>.GetIns.CheckPCache(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerId, PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreateHeadVersion))
            {
                var temp = new stPhotoCacheIndex();
                temp.id = PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerId;
                temp.filename = str;
                temp.version = PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreateHeadVersion;
                PCompSingleTon<PhotoCacheCtrl>.GetIns.ChangePCache(temp, tex);
            }
        }
        else
        {
            // On failure, the card keeps whatever head image it already shows.
            Debuger.LogError("loadFortressImage error : " + str);
        }
    }
    /// <summary>
    /// 临时文字框变化时，替换错误字符
    /// </summary>
    /// <param name="str"></param>
    private void OnNameIpfChg(string str)
    {
        // When ImproperChar reports a change, its filtered text replaces the field contents.
        if (Global.ImproperChar(str, out mTempInputStr))
        {
            mNameIpf.text = mTempInputStr;
        }
        //处理中英文字数问题
        mNameIpf.characterLimit = (12 - mNameIpf.text.GetChineseCharCount());
        if (mNameIpf.text.Length > mNameIpf.characterLimit)
        {
            mTempInputStr = mNameIpf.text;
            mNameIpf.text = mTempInputStr.Substring(0, mNameIpf.characterLimit);
        }
        // Confirm and cancel appear only while the field holds at least one character.
        if (mNameIpf.text.Length > 0)
        {
            mNameConfirmBtn.gameObject.GSetActive(true);
            mNameCancelBtn.gameObject.GSetActive(true);
        }
        else
        {
            mNameConfirmBtn.gameObject.GSetActive(false);
            mNameCancelBtn.gameObject.GSetActive(false);
        }
    }
    /// <summary>
    /// 点击确认输入名字
    /// 调用点2、proto姓名发送网络
    /// </summary>
    private void OnNameConfirmBtnClk()
    {
        // Names that fail the local legality check never reach the server. A tip is shown instead.
        if (!Global.CheakNameIsLegal(mNameIpf.text))
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(360);
            return;
        }
        // Sends request 102 with the token, player id and typed name. This method does nothing
        // more with the outcome.
        mIsInvoke = false;
        JsonData json = new JsonData();
        json["token"] = Global.AuthToken;
        json["playerId"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerId;
        json["name"] = mNameIpf.text;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(102, json);
    }

    //相同名字
    public void SameName()
    {
        mNameTxt2.gameObject.GSetActive(true);
        // The duplicate-name text comes from string table row 194 and is typed in red through
        // mColorStr.
        mNameTxt2.text = Singleton<Table.StrDicManager>.Instance.GetItem(194).Str;
        TypewriterEffect TypeWString = mNameTxt2.gameObject.AddComponent<TypewriterEffect>(); 
        // The warning types at the speed of the current flow row, so its pace matches the
        // surrounding text.
        TypeWString.charsPerSecond = Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(PUISingleTon<UI_TitleCreat>.GetIns.mflowid).Speed;
        // The color tag opens every character that is typed.
        TypeWString.mColorStr = "<color=#FF0000>";
        TypeWString.OnStartWithNoWait();
    }

    /// <summary>
    /// Hides the confirm button, so the same name cannot be sent again until the text changes.
    /// </summary>
    public void SameNameBtnInteractableChg()
    {
        mNameConfirmBtn.gameObject.SetActive(false);
    }

    public void LongName()
    {
        mNameTxt2.gameObject.GSetActive(true);
        // The long-name message is a fixed string with no color string set, unlike SameName.
        mNameTxt2.text = ">代号过长，请更改代号后再次申请。";
        TypewriterEffect TypeWString = mNameTxt2.gameObject.AddComponent<TypewriterEffect>();
        TypeWString.charsPerSecond = Singleton<Table.RegisteredUserStrManager>.Instance.GetItem(PUISingleTon<UI_TitleCreat>.GetIns.mflowid).Speed;
        TypeWString.OnStartWithNoWait();
    }

    /// <summary>
    /// 点击放弃名字
    /// </summary>
    private void OnNameCancelBtnClk()
    {   
        // The typed text stays in the field. Focus and the keyboard return so it can be edited,
        // and the buttons and warning hide until the next change.
        mIsInvoke = false;
        mNameIpf.ActivateInputField();
        TouchScreenKeyboard.Open(string.Empty);
        mNameConfirmBtn.gameObject.GSetActive(false);
        mNameCancelBtn.gameObject.GSetActive(false);
        mNameTxt2.gameObject.GSetActive(false);
    }
    /// <summary>
    /// The choose button is locked for 3 s after a request. If no upload starts in that time, it
    /// unlocks again. OnPhotoStartUp and the failure paths cancel this timer.
    /// </summary>
    private void OnPhotoChooseBtnClk()
    {
        mIsInvoke = false;
        JsonData json = new JsonData();
        json["token"] = Global.AuthToken;
        json["playerId"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerId;
        // Sends request 103 with the token and player id.
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(103, json);
        mPhotoChooseBtn.interactable = false;
        Invoke(RePhotoChooseBtn, 3.0f);
    }
    private void RePhotoChooseBtn()
    {
        mPhotoChooseBtn.interactable = true;
    }
    //启动上传进度条
    public void OnPhotoStartUp()
    {
        CancelInvoke(RePhotoChooseBtn);
        mPhotoChooseBtn.interactable = false;
        mPhotoRateTxt.gameObject.SetActive(true);
        mPhotoRateTxt.text = "0%";
    }
    public void OnPhoteUpProgress()
    {
        // Shows the upload progress with two decimals. For example, 37.5 shows as "37.50%".
        mPhotoRateTxt.text =PCompSingleTon<SDK_QiNiu>.GetIns.progressPercent.ToString("f2")+"%";
    }
    /// <summary>
    /// After a successful upload, the button stays locked and the new key becomes the head image.
    /// Version 0 marks it as a new upload for the cache lookups in loadNetImage.
    /// </summary>
    public void OnPhotoUpSuc()
    {
        CancelInvoke(RePhotoChooseBtn);
        mPhotoChooseBtn.interactable = false;
        mPhotoChooseTip.SetActive(false);
        mPhotoRateTxt.text = "100%";
        JsonData json = new JsonData();
        json["token"] = Global.AuthToken;
        json["playerId"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerId;
        // Reports the finished upload with request 105, then shows the sprite held in
        // DATA_PlayerInfo.mHeadSprite.
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(105, json);
        mPhotoImg.sprite = PCompSingleTon<DATA_PlayerInfo>.GetIns.mHeadSprite;
        mPhotoImg.color = Global.ShowColor;
        PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreateHeadImage = PCompSingleTon<DATA_PlayerInfo>.GetIns.mUpLoadHeadKey;
        PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreateHeadVersion = 0;
    }

    public void OnPhotoUpFail()
    {
        CancelInvoke(RePhotoChooseBtn);
        // Stops the 3 s timer and unlocks the choose button at once, so a retry is possible
        // straight away.
        RePhotoChooseBtn();
        mPhotoRateTxt.text = "上传失败！";
    }

    /// <summary>
    /// Code 1 continues the flow by typing the next text. Any other code shows a failure text and
    /// unlocks the choose button so the player can retry.
    /// </summary>
    public void OnCreateHeadEnd(int code)
    {
        if (code == 1)
        {
            mPhotoTxt2.text = string.Empty;
            mPhotoTxt2.gameObject.SetActive(true);
            // This text becomes TypeController. Once it finishes, the page 5 branch of
            // UpdateCallback finds a page 6 row and calls Page6.
            TypeController = mPhotoTxt2.gameObject.AddComponent<TypewriterEffect>();
            TypeController.OnStart();
        }
        else
        {
            // The failure text is set directly, without a typewriter, and TypeController is left
            // unchanged.
            mPhotoTxt2.text = "创建失败！";
            mPhotoTxt2.gameObject.SetActive(true);
            CancelInvoke(RePhotoChooseBtn);
            RePhotoChooseBtn();
        }
    }

    private void OnCampGreenBtnClk()
    {
        // Going to Page7 resets the pages and restarts the flow scan at the first page 7 row.
        mIsInvoke = false;
        Page7();
    }

    private void OnCampBlueBtnClk()
    {
        mIsInvoke = false;
        Page8();
    }

    /// <summary>
    /// Page 7 is the green confirmation page and sends camp 1. Page 8 is the blue one and sends
    /// camp 2. Any other page sends no camp field.
    /// </summary>
    private void OnCampConfirmBtnClk()
    {
        mIsInvoke = false;
        JsonData json = new JsonData();
        json["token"] = Global.AuthToken;
        json["playerId"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerId;
        // Example: confirming on page 8 sends camp 2 with the token and player id in request 104.
        if (mPageNum == 7)
        {
            json["camp"] = 1;
        }
        else if (mPageNum == 8)
        {
            json["camp"] = 2;
        }
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(104, json);
    }

    /// <summary>
    /// Returns to the camp choice page and hides both confirmation variants and their buttons, so
    /// the next pick starts from a clean page.
    /// </summary>
    private void OnCampCancelBtnClk()
    {
        mIsInvoke = false;
        // mPageNum keeps 7 or 8 until the next camp pick calls Page7 or Page8 again.
        mCampInfoPage.GSetActive(false);
        mCampChoosePage.GSetActive(true);
        mCampInfoBlue.GSetActive(false);
        mCampInfoGreen.GSetActive(false);
        mCampInfoTxt1.gameObject.GSetActive(false);
        mCampConfirmBtn.gameObject.GSetActive(false);
        mCampCancelBtn.gameObject.GSetActive(false);
        
    }

    private void OnEnterGameOk()
    {
        // Attached in OnOpenUI as LoginLoadCtrl.OnLoginDone.
        StartLoadProgress();
    }

    /// <summary>
    /// The game state switches to logined 1 s after the progress animation starts.
    /// </summary>
    private void StartLoadProgress()
    {
        mLoginProgress.SetActive(true);
        // The enter tip is hidden as the load bar appears.
        mIDEnterTip.SetActive(false);
        mLoginProgressAnim.Play("zj_dutiao");
        Invoke(StartLogined, 1.0f);
    }

    private void StartLogined()
    {
        // The switch to logined happens on a fixed 1 s timer and does not wait for the progress
        // animation clip.
        Global.GameState = EGameState.GAME_Logined;
    }

    private void OnEnterGameError()
    {
        // If the card is still at mIDReadyPos when this runs, the UpdateCallback check passes on
        // its next frame and EntryGame sends the request again.
        mIsStart = false;
    }

    /// <summary>
    /// Sends the location with x as latitude and y as longitude. The login result comes back
    /// through the LoginLoadCtrl callbacks set in OnOpenUI.
    /// </summary>
    private void EntryGame()
    {
        JsonData json = new JsonData();
        json["token"] = Global.AuthToken;
        json["latitude"] = (double)PCompSingleTon<SDK_Location>.GetIns.mLocationPos.x;
        json["longitude"] = (double)PCompSingleTon<SDK_Location>.GetIns.mLocationPos.y;
        // Request 1 carries the token and location. The caller sets mIsStart first, so it is sent
        // once per arrival at mIDReadyPos.
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(1, json);
    }

    /// <summary>
    /// After the closing animation starts, the main UI entry animation plays 0.37 s later, and then
    /// this window closes.
    /// </summary>
    private void OnLoadPorgressDone()
    {
        // Attached in OnOpenUI as LoginLoadCtrl.OnLoadDone. The loading window closes before the
        // closing clip starts.
        PUISingleTon<UI_EmptyForLoadingWnd>.GetIns.CloseUI();
        mAnimator.enabled = true;
        mAnimator.Play("title_chuangjian03");
        Invoke(OnMainUIPlay, 0.37f);
    }

    private void OnMainUIPlay()
    {
        // The main UI entry animation plays only if that window already exists. This window closes
        // either way.
        if (PUISingleTon<UI_MainUI>.IsBuild)
        {
            PUISingleTon<UI_MainUI>.GetIns.PlayEnterAnim();
        }
        OnAnimDone();
    }

    // 动画完成的时候调用的事件
    private void OnAnimDone()
    {
        // Closing the window runs through CloseUI on the base class.
        CloseUI();
    }

    #endregion

    #region CallBack
    /// <summary>
    /// Records which paired button is held down, so OnEnter can avoid highlighting the other button
    /// of the same pair.
    /// </summary>
    private void OnDown(GameObject go)
    {
        if (go == mNameConfirmBtn.gameObject)
        {
            mIsConfirmBtnDown = true;
        }
        if (go == mNameCancelBtn.gameObject)
        {
            mIsCancelBtnDown = true;
        }
        if (go == mCampConfirmBtn.gameObject)
        {
            mIsCampConfirmBtnDown = true;
        }
        if (go == mCampCancelBtn.gameObject)
        {
            mIsCampCancelBtnDown = true;
        }
    }
    /// <summary>
    /// Clears the held flag for the released button. A press that ends off every button leaves its
    /// flag as it was.
    /// </summary>
    private void OnUp(GameObject go)
    {
        if (go == this.mNameConfirmBtn.gameObject)
        {
            mIsConfirmBtnDown = false;
        }
        if (go == this.mNameCancelBtn.gameObject)
        {
            mIsCancelBtnDown = false;
        }
        if (go == mCampConfirmBtn.gameObject)
        {
            mIsCampConfirmBtnDown = false;
        }
        if (go == mCampCancelBtn.gameObject)
        {
            mIsCampCancelBtnDown = false;
        }
    }
    /// <summary>
    /// A button's text turns black on hover only if the other button of its pair is not being held.
    /// This keeps a drag from one button onto the other from highlighting the wrong one.
    /// </summary>
    private void OnEnter(GameObject go)
    {
        if (go == this.mNameConfirmBtn.gameObject && !this.mIsCancelBtnDown)
        {
            this.mNameConfirmBtnTxt.color = Color.black;
        }
        if (go == this.mNameCancelBtn.gameObject && !this.mIsConfirmBtnDown)
        {
            this.mNameCancelBtnTxt.color = Color.black;
        }
        if (go == mCampConfirmBtn.gameObject && !this.mIsCampCancelBtnDown)
        {
            this.mCampConfirmTxt.color = Color.black;
        }
        if (go == mCampCancelBtn.gameObject && !this.mIsCampConfirmBtnDown)
        {
            this.mCampCancelTxt.color = Color.black;
        }
    }
    /// <summary>
    /// Leaving or clicking a button restores the original text color captured in FindObj.
    /// </summary>
    private void OnExit(GameObject go)
    {
        if (go == this.mNameConfirmBtn.gameObject)
        {
            this.mNameConfirmBtnTxt.color = this.mTxtBtnColor;
        }
        if (go == this.mNameCancelBtn.gameObject)
        {
            this.mNameCancelBtnTxt.color = this.mTxtBtnColor;
        }
        if (go == this.mCampConfirmBtn.gameObject)
        {
            this.mCampConfirmTxt.color = this.mTxtBtnColor;
        }
        if (go == this.mCampCancelBtn.gameObject)
        {
            this.mCampCancelTxt.color = this.mTxtBtnColor;
        }
    }
    private void OnClick(GameObject go)
    {
        // A click also restores the normal color, so the black hover color from OnEnter does not
        // stay on after the button acts.
        if (go == this.mNameConfirmBtn.gameObject)
        {
            this.mNameConfirmBtnTxt.color = this.mTxtBtnColor;
        }
        if (go == this.mNameCancelBtn.gameObject)
        {
            this.mNameCancelBtnTxt.color = this.mTxtBtnColor;
        }
        if (this.mCampConfirmBtn.gameObject == go)
        {
            this.mCampConfirmTxt.color = this.mTxtBtnColor;
        }
        if (this.mCampCancelBtn.gameObject == go)
        {
            this.mCampCancelTxt.color = this.mTxtBtnColor;
        }
    }
    #endregion
}
