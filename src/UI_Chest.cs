/*
 * Drives the chest panel of the map copy. It shows the chosen chest's name, level, description and
 * model, and offers three ways to open it: guessing a code of one to four digits, a timed
 * brute-force crack, or a cloud crack started through a server request. A claim button then sends
 * a further request. All per-chest progress lives on DATA_PlayerInfo.GetIns.mCurChoseChest (open
 * flag, crack flags, crack start time, tries and tried codes), so OnOpenUI can rebuild the right
 * page from that state each time the panel opens. AwakeCallback loads the root and FindObj binds
 * children and listeners; both must run before OnOpenUI reads any field. UpdateCallback uses the
 * stored start time each frame to fill the progress bars and calls CodeCrackPageOpen when a timed
 * crack completes, while the action buttons (not the cover or cancel buttons) first call CheckDis
 * and do nothing when the player is too far away.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Table;
using LitJson;

/// <summary>
/// 描述:MapCopy子模块，宝箱UI部分
/// </summary>
public class UI_Chest : PUISingleTon<UI_Chest>
{
    /// <summary>
    /// UIanimator
    /// </summary>
    private Animator mOpenCloseAmt;

    /// <summary>
    /// 用于点其他地方关闭界面的按钮
    /// </summary>
    private Button mCoverBtn;

    /// <summary>
    /// 宝箱静态数据
    /// </summary>
    public Chest mChestInfo;

    /// <summary>
    /// 宝箱名字
    /// </summary>
    private Text mNameTxt;

    /// <summary>
    /// 宝箱等级
    /// </summary>
    private Text mLevelTxt;

    /// <summary>
    /// 宝箱描述
    /// </summary>
    private Text mDecriptionTxt;

    /// <summary>
    /// 宝箱模型展示的RawImage
    /// </summary>
    private RawImage mRawImage;

    /// <summary>
    /// CodeTryBtn
    /// </summary>
    private Button mCodeTryBtn;

    /// <summary>
    /// CodeTryBtnTxt
    /// </summary>
    private Text mCodeTryBtnTxt;

    /// <summary>
    /// CodeBreakBtn
    /// </summary>
    private Button mCodeBreakBtn;

    /// <summary>
    /// CodeBreakBtn文字
    /// </summary>
    private Text mCodeBreakBtnTxt;

    /// <summary>
    /// CodeCloudBtn
    /// </summary>
    private Button mCodeCloudBtn;

    /// <summary>
    /// CodeCloudBtn文字
    /// </summary>
    private Text mCodeCloudBtnTxt;

    /// <summary>
    /// 输入密码状态
    /// </summary>
    private GameObject mCodeTryPage;

    /// <summary>
    /// 提示文字
    /// </summary>
    private Text mTipsTxt;

    /// <summary>
    /// 数字0
    /// </summary>
    private Button mNum0Btn;

    /// <summary>
    /// 数字1
    /// </summary>
    private Button mNum1Btn;

    /// <summary>
    /// 数字2
    /// </summary>
    private Button mNum2Btn;

    /// <summary>
    /// 数字3
    /// </summary>
    private Button mNum3Btn;

    /// <summary>
    /// 数字4
    /// </summary>
    private Button mNum4Btn;

    /// <summary>
    /// 数字5
    /// </summary>
    private Button mNum5Btn;

    /// <summary>
    /// 数字6
    /// </summary>
    private Button mNum6Btn;

    /// <summary>
    /// 数字7
    /// </summary>
    private Button mNum7Btn;

    /// <summary>
    /// 数字8
    /// </summary>
    private Button mNum8Btn;

    /// <summary>
    /// 数字9
    /// </summary>
    private Button mNum9Btn;

    /// <summary>
    /// 密码方框1
    /// </summary>
    private GameObject mCode1Bg;

    /// <summary>
    /// 密码方框2
    /// </summary>
    private GameObject mCode2Bg;

    /// <summary>
    /// 密码方框3
    /// </summary>
    private GameObject mCode3Bg;

    /// <summary>
    /// 密码方框4
    /// </summary>
    private GameObject mCode4Bg;

    /// <summary>
    /// 密码1
    /// </summary>
    private Text mCode1;

    /// <summary>
    /// 密码2
    /// </summary>
    private Text mCode2;

    /// <summary>
    /// 密码3
    /// </summary>
    private Text mCode3;

    /// <summary>
    /// 密码4
    /// </summary>
    private Text mCode4;

    /// <summary>
    /// Number of digits entered in the current attempt. Each digit handler increments it, and it
    /// returns to 0 once it reaches mChestInfo.PWNum (just before CodeJudge), as well as each time
    /// the panel or the code page opens.
    /// </summary>
    private int mCodeNumInput;

    /// <summary>
    /// 暴力破解状态
    /// </summary>
    private GameObject mCodeBreakPage;

    /// <summary>
    /// 暴力破解状态1
    /// </summary>
    private GameObject mCodeBreakPage1;

    /// <summary>
    /// 暴力破解状态2
    /// </summary>
    private GameObject mCodeBreakPage2;

    /// <summary>
    /// 暴力破解介绍
    /// </summary>
    private Text mCodeBreakDescriptionTxt;

    /// <summary>
    /// 暴力破解确定按钮
    /// </summary>
    private Button mCodeBreakConfirmBtn;

    /// <summary>
    /// 暴力破解取消按钮
    /// </summary>
    private Button mCodeBreakCancelBtn;

    /// <summary>
    /// 正在破解文字1 
    /// </summary>
    private Text mCodeBreakTxt1;

    /// <summary>
    /// 正在破解文字2 
    /// </summary>
    private Text mCodeBreakTxt2;

    /// <summary>
    /// 正在破解时间 
    /// </summary>
    private Text mCodeBreakTimeTxt;

    /// <summary>
    /// 里程百分比
    /// </summary>
    private RectTransform mCodeBreakBar;

    /// <summary>
    /// 云破解状态
    /// </summary>
    private GameObject mCodeCloudPage;

    /// <summary>
    /// 云破解状态1
    /// </summary>
    private GameObject mCodeCloudPage1;

    /// <summary>
    /// 云破解状态2
    /// </summary>
    private GameObject mCodeCloudPage2;

    /// <summary>
    /// 云破解介绍
    /// </summary>
    private Text mCodeCloudDescriptionTxt;

    /// <summary>
    /// 云破解确定按钮
    /// </summary>
    private Button mCodeCloudConfirmBtn;

    /// <summary>
    /// 云破解取消按钮
    /// </summary>
    private Button mCodeCloudCancelBtn;

    /// <summary>
    /// 正在云破解文字1 
    /// </summary>
    private Text mCodeCloudTxt1;

    /// <summary>
    /// 正在云破解时间 
    /// </summary>
    private Text mCodeCloudTimeTxt;

    /// <summary>
    /// 云破解百分比
    /// </summary>
    private RectTransform mCodeCloudBar;

    /// <summary>
    /// Page shown once the chest is open. CodeCrackPageOpen reads its activeSelf to run its set-up
    /// only once, and CloseAllPage hides it.
    /// </summary>
    private GameObject mCodeCrackPage;

    /// <summary>
    /// 领取按钮
    /// </summary>
    private Button mGetBtn;

    /// <summary>
    /// 宝箱光效
    /// </summary>
    private GameObject mTempShowPar;

    /// <summary>
    /// 宝箱模型Animator
    /// </summary>
    private Animator mTempAnim;

    /// <summary>
    /// Empty; all set-up happens in AwakeCallback and FindObj.
    /// </summary>
    public UI_Chest()
    {

    }

    protected override void AwakeCallback()
    {
        SetUILayer(EUIlayer.ScrollView);
        // The panel root comes from PResMgr by resource name, and every later child lookup depends
        // on this object.
        mUIRoot = PResMgr.GetObj("uiwidget__map_baoxiang_ui");
        // Passing false keeps the root's local position, rotation and scale instead of preserving
        // its world transform under the new parent.
        mUIRoot.transform.SetParent(this.transform, false);
        SetDestroyImmediate(true);
        // Runs only after the root is parented, because FindObj searches the children of this
        // object's gameObject.
        FindObj();
    }

    private void FindObj()
    {
        // The root's Animator plays the panel's open and close clips. It is enabled here and set
        // to the stop clip, and later paths switch it on again before each clip they play.
        mOpenCloseAmt = mUIRoot.GetComponent<Animator>();
        mOpenCloseAmt.enabled = true;
        mOpenCloseAmt.Play("map_baoxiang_ui_stop");
        // All lookups go by child name, so the names here must match the prefab hierarchy exactly.
        mCoverBtn = PGetChild(gameObject, "close_Button").GetComponent<Button>();
        mCoverBtn.onClick.AddListener(OnCoverBtnClk);
        mNameTxt = PGetChild(gameObject, "name").GetComponent<Text>();
        mLevelTxt = PGetChild(gameObject, "lv").GetComponent<Text>();
        mDecriptionTxt = PGetChild(gameObject, "neirong").GetComponent<Text>();
        mRawImage = PGetChild(gameObject, "RawImage").GetComponent<RawImage>();
        // The model preview is drawn by ModelShowCtrl into this RawImage, and ShowItemAndRotate
        // later picks which model it shows.
        ModelShowCtrl.GetIns.SetTargetRawImage(mRawImage);
        mCodeTryBtn = PGetChild(gameObject, "mm_botton").GetComponent<Button>();
        mCodeTryBtn.onClick.AddListener(OnCodeTryBtnClk);
        // Each button's label is looked up under the button itself, so its colour can be switched
        // between the enabled and the disabled look.
        mCodeTryBtnTxt = PGetChild(mCodeTryBtn.gameObject, "Text").GetComponent<Text>();
        mCodeBreakBtn = PGetChild(gameObject, "pj_botton").GetComponent<Button>();
        mCodeBreakBtn.onClick.AddListener(OnCodeBreakBtnClk);
        mCodeBreakBtnTxt = PGetChild(mCodeBreakBtn.gameObject, "Text").GetComponent<Text>();
        mCodeCloudBtn = PGetChild(gameObject, "yunpj_Button").GetComponent<Button>();
        mCodeCloudBtn.onClick.AddListener(OnCodeCloudBtnClk);
        mCodeCloudBtnTxt = PGetChild(mCodeCloudBtn.gameObject, "Text").GetComponent<Text>();
        // The opened-chest page and the claim button are found from the panel root, not from a
        // sub-page.
        mCodeCrackPage = PGetChild(gameObject, "di_huoqushuju");
        mGetBtn = PGetChild(gameObject, "huoqu_Button").GetComponent<Button>();
        mGetBtn.onClick.AddListener(OnGetBtnClk);
        //输入密码状态
        mCodeTryPage = PGetChild(gameObject, "mima");
        mTipsTxt = PGetChild(mCodeTryPage, "Text_tishi").GetComponent<Text>();
        // Each of the ten digit buttons gets its own handler; the handlers differ only in the
        // digit they write.
        mNum0Btn = PGetChild(mCodeTryPage, "0xiaoshi").GetComponent<Button>();
        mNum0Btn.onClick.AddListener(nNum0BtnClk);
        mNum1Btn = PGetChild(mCodeTryPage, "1xiaoshi").GetComponent<Button>();
        mNum1Btn.onClick.AddListener(nNum1BtnClk);
        mNum2Btn = PGetChild(mCodeTryPage, "2xiaoshi").GetComponent<Button>();
        mNum2Btn.onClick.AddListener(nNum2BtnClk);
        mNum3Btn = PGetChild(mCodeTryPage, "3xiaoshi").GetComponent<Button>();
        mNum3Btn.onClick.AddListener(nNum3BtnClk);
        mNum4Btn = PGetChild(mCodeTryPage, "4xiaoshi").GetComponent<Button>();
        mNum4Btn.onClick.AddListener(nNum4BtnClk);
        mNum5Btn = PGetChild(mCodeTryPage, "5xiaoshi").GetComponent<Button>();
        mNum5Btn.onClick.AddListener(nNum5BtnClk);
        mNum6Btn = PGetChild(mCodeTryPage, "6xiaoshi").GetComponent<Button>();
        mNum6Btn.onClick.AddListener(nNum6BtnClk);
        mNum7Btn = PGetChild(mCodeTryPage, "7xiaoshi").GetComponent<Button>();
        mNum7Btn.onClick.AddListener(nNum7BtnClk);
        mNum8Btn = PGetChild(mCodeTryPage, "8xiaoshi").GetComponent<Button>();
        mNum8Btn.onClick.AddListener(nNum8BtnClk);
        mNum9Btn = PGetChild(mCodeTryPage, "9xiaoshi").GetComponent<Button>();
        mNum9Btn.onClick.AddListener(nNum9BtnClk);
        // These are the four code boxes. CodeTryPageOpen hides the trailing ones that a code
        // shorter than four digits does not use.
        mCode1Bg = PGetChild(mCodeTryPage, "mima01");
        mCode2Bg = PGetChild(mCodeTryPage, "mima02");
        mCode3Bg = PGetChild(mCodeTryPage, "mima03");
        mCode4Bg = PGetChild(mCodeTryPage, "mima04");
        mCode1 = PGetChild(mCode1Bg, "Text").GetComponent<Text>();
        mCode2 = PGetChild(mCode2Bg, "Text").GetComponent<Text>();
        mCode3 = PGetChild(mCode3Bg, "Text").GetComponent<Text>();
        mCode4 = PGetChild(mCode4Bg, "Text").GetComponent<Text>();
        //暴力破解状态
        mCodeBreakPage = PGetChild(gameObject, "pojie");
        mCodeBreakPage1 = PGetChild(mCodeBreakPage, "di_mima");
        mCodeBreakPage2 = PGetChild(mCodeBreakPage, "di_mima01");
        mCodeBreakDescriptionTxt = PGetChild(mCodeBreakPage1, "Text01").GetComponent<Text>();
        // The confirm and cancel buttons share names with top-level buttons (mm_botton,
        // yunpj_Button), so they are looked up under mCodeBreakPage1 to get that sub-page's own
        // copies.
        mCodeBreakConfirmBtn = PGetChild(mCodeBreakPage1, "mm_botton").GetComponent<Button>();
        // Confirm starts the brute-force crack, while cancel only hides the break page.
        mCodeBreakConfirmBtn.onClick.AddListener(CodeBreak);
        mCodeBreakCancelBtn = PGetChild(mCodeBreakPage1, "yunpj_Button").GetComponent<Button>();
        mCodeBreakCancelBtn.onClick.AddListener(CloseCodeBreakPage1);
        mCodeBreakTxt1 = PGetChild(mCodeBreakPage2, "Text02").GetComponent<Text>();
        mCodeBreakTxt2 = PGetChild(mCodeBreakPage2, "Text_zhuyi").GetComponent<Text>();
        mCodeBreakTimeTxt = PGetChild(mCodeBreakPage2, "Text01").GetComponent<Text>();
        // This bar's width is the progress: UpdateCallback sets it from elapsed time, in the range
        // 0 to 452.
        mCodeBreakBar = PGetChild(mCodeBreakPage2, "nl_tiao").GetComponent<RectTransform>();
        //云破解状态
        mCodeCloudPage = PGetChild(gameObject, "yunpojie");
        mCodeCloudPage1 = PGetChild(mCodeCloudPage, "di_mima");
        mCodeCloudPage2 = PGetChild(mCodeCloudPage, "di_mima01");
        mCodeCloudDescriptionTxt = PGetChild(mCodeCloudPage1, "Text01").GetComponent<Text>();
        mCodeCloudConfirmBtn = PGetChild(mCodeCloudPage1, "mm_botton").GetComponent<Button>();
        // Cloud confirm only sends a server request (CodeCloud). The cloud crack state itself is
        // set in DoCodeCloud.
        mCodeCloudConfirmBtn.onClick.AddListener(CodeCloud);
        mCodeCloudCancelBtn = PGetChild(mCodeCloudPage1, "yunpj_Button").GetComponent<Button>();
        mCodeCloudCancelBtn.onClick.AddListener(CloseCodeCloudPage1);
        mCodeCloudTxt1 = PGetChild(mCodeCloudPage2, "Text02").GetComponent<Text>();
        mCodeCloudTimeTxt = PGetChild(mCodeCloudPage2, "Text01").GetComponent<Text>();
        mCodeCloudBar = PGetChild(mCodeCloudPage2, "nl_tiao").GetComponent<RectTransform>();
    }

    protected override void OnOpenUI()
    {
        // Resetting the digit count means a half-entered code from an earlier opening is not
        // continued.
        mCodeNumInput = 0;
        CloseAllPage();
        //打开界面时 获取要显示的宝箱数据
        mChestInfo = DATA_PlayerInfo.GetIns.mCurChoseChest.ChestInfo;
        ModelShowCtrl.GetIns.ActiveComp();
        mOpenCloseAmt.enabled = true;
        mOpenCloseAmt.Play("map_baoxiang_ui_open");
        // The open clip plays first, and the Animator is then switched off 0.5 s later by
        // TurnOfTheAnimator.
        Invoke(TurnOfTheAnimator, 0.5f);
        UpdateUI();
        // An already opened chest goes straight to the opened page. Otherwise the locked model and
        // all three buttons are reset before the checks for a running crack below disable some of
        // them.
        if (DATA_PlayerInfo.GetIns.mCurChoseChest.isChestOpen == true)
        {
            CodeCrackPageOpen();
        }
        else
        {
            //未开启状态下
            //展示宝箱模型
            ModelShowCtrl.GetIns.ShowItemAndRotate(mChestInfo.LockModel);
            //重置按钮
            //尝试密码按钮
            mCodeTryBtn.interactable = true;
            mCodeTryBtnTxt.color = Global.SetBtnEnableTxtColor(mCodeTryBtnTxt);
            //暴力破解按钮
            mCodeBreakBtn.interactable = true;
            mCodeBreakBtnTxt.color = Global.SetBtnEnableTxtColor(mCodeBreakBtnTxt);
            //云破解按钮
            mCodeCloudBtn.interactable = true;
            mCodeCloudBtnTxt.color = Global.SetBtnEnableTxtColor(mCodeCloudBtnTxt);
            //光效
            mTempShowPar = MapCopyCtrl.GetIns.GetChestClosePar();
            mTempShowPar.transform.SetParent(ModelShowCtrl.GetIns.mShowItemModle.transform, false);
            mTempShowPar.SetActive(true);
            // Children are set first and the effect's root last, so the whole effect ends up on
            // layer 10.
            PSetLayerChildAll(mTempShowPar, 10);      //设置模型和子物体layer
            mTempShowPar.layer = 10;
            //暴力破解
            if (DATA_PlayerInfo.GetIns.mCurChoseChest.isCrack == true &&
                DATA_PlayerInfo.GetIns.mCurChoseChest.isCloudCrack == 0)
            {
                // With a brute-force crack running and no cloud crack, only the cloud button stays
                // usable and the brute-force progress view is reopened.
                mCodeTryBtn.interactable = false;
                mCodeTryBtnTxt.color = Global.SetBtnUnableTxtColor(mCodeTryBtnTxt);
                mCodeBreakBtn.interactable = false;
                mCodeBreakBtnTxt.color = Global.SetBtnUnableTxtColor(mCodeBreakBtnTxt);
                CodeBreakPageOpen();
            }
            //云破解
            if (DATA_PlayerInfo.GetIns.mCurChoseChest.isCloudCrack == 1)
            {
                // The block above requires isCloudCrack == 0, so at most one of the two pages
                // opens. While a cloud crack runs, all three buttons are disabled.
                mCodeTryBtn.interactable = false;
                mCodeTryBtnTxt.color = Global.SetBtnUnableTxtColor(mCodeTryBtnTxt);
                mCodeBreakBtn.interactable = false;
                mCodeBreakBtnTxt.color = Global.SetBtnUnableTxtColor(mCodeBreakBtnTxt);
                mCodeCloudBtn.interactable = false;
                mCodeCloudBtnTxt.color = Global.SetBtnUnableTxtColor(mCodeCloudBtnTxt);
                CodeCloudPageOpen();
            }
        }
    }

    /// <summary>
    /// 更新回调，破解情况监控
    /// </summary>
    protected override void UpdateCallback()
    {
        if (DATA_PlayerInfo.GetIns.mCurChoseChest == null)  //防止爆空
        {
            return;
        }
        // Brute force counts as running while isCrack is set, the chest is not open and no cloud
        // crack has replaced it.
        if (DATA_PlayerInfo.GetIns.mCurChoseChest.isCrack == true &&
            DATA_PlayerInfo.GetIns.mCurChoseChest.isChestOpen == false &&
            DATA_PlayerInfo.GetIns.mCurChoseChest.isCloudCrack == 0)        //暴力破解中
        {
            // Bar width is elapsed / BFTime × 452. For example, BFTime 600 s with 300 s elapsed
            // gives 226. Elapsed time uses realtimeSinceStartup, the same clock CodeBreak stored
            // in mCrackStartTime.
            mCodeBreakBar.sizeDelta = new Vector2((Time.realtimeSinceStartup - DATA_PlayerInfo.GetIns.mCurChoseChest.mCrackStartTime) / mChestInfo.BFTime * 452f,
                                          mCodeBreakBar.sizeDelta.y);
            // Shows the remaining seconds (BFTime minus elapsed), formatted by Global.SecondToHMS
            // with a dictionary string appended.
            mCodeBreakTimeTxt.text = Global.SecondToHMS(mChestInfo.BFTime - (Time.realtimeSinceStartup - DATA_PlayerInfo.GetIns.mCurChoseChest.mCrackStartTime)) + Singleton<StrDicManager>.Instance.GetItem(200).Str;
            // Completes at 450 rather than at exactly 452; with BFTime 600 that is about 597.3 s.
            // The bar is then snapped full and the opened page is shown. isChestOpen is not set
            // here, so this branch keeps running each frame, but CodeCrackPageOpen's activeSelf
            // check makes every later call return at once.
            if (mCodeBreakBar.sizeDelta.x >= 450)
            {
                mCodeBreakBar.sizeDelta = new Vector2(452f, mCodeBreakBar.sizeDelta.y);
                CodeCrackPageOpen();
            }
        }
        // The cloud crack uses the same scheme, with CloudTime as the full duration, measured from
        // the start time that DoCodeCloud stored.
        if (DATA_PlayerInfo.GetIns.mCurChoseChest.isCloudCrack == 1 &&
            DATA_PlayerInfo.GetIns.mCurChoseChest.isChestOpen == false)         //云破解中
        {
            mCodeCloudBar.sizeDelta = new Vector2((Time.realtimeSinceStartup - DATA_PlayerInfo.GetIns.mCurChoseChest.mCrackStartTime) / mChestInfo.CloudTime * 452f,
                                          mCodeCloudBar.sizeDelta.y);
            mCodeCloudTimeTxt.text = Global.SecondToHMS(mChestInfo.CloudTime - (Time.realtimeSinceStartup - DATA_PlayerInfo.GetIns.mCurChoseChest.mCrackStartTime)) + Singleton<StrDicManager>.Instance.GetItem(200).Str;
            if (mCodeCloudBar.sizeDelta.x >= 450)
            {
                mCodeCloudBar.sizeDelta = new Vector2(452f, mCodeCloudBar.sizeDelta.y);
                CodeCrackPageOpen();
            }
        }
    }

    /// <summary>
    /// 更新界面展示
    /// </summary>
    private void UpdateUI()
    {
        mNameTxt.text = mChestInfo.Name;
        // Shows the level number followed by a fixed suffix.
        mLevelTxt.text = mChestInfo.Level.ToString() + "级";
        mDecriptionTxt.text = mChestInfo.Description;
    }

    /// <summary>
    /// 关闭所有子Panel
    /// </summary>
    private void CloseAllPage()
    {
        // Resets the code page's scale to one before all four pages are hidden. The sub-pages
        // inside the break and cloud pages keep their own active state.
        mCodeTryPage.transform.localScale = Vector3.one;
        mCodeTryPage.GSetActive(false);
        mCodeBreakPage.GSetActive(false);
        mCodeCloudPage.GSetActive(false);
        mCodeCrackPage.GSetActive(false);
    }

    /// <summary>
    /// 开关Animator，性能优化
    /// </summary>
    private void TurnOfTheAnimator()
    {
        // Called through Invoke after the open clip. Paths that play another clip (WrongCode)
        // enable the Animator again first.
        mOpenCloseAmt.enabled = false;
    }

    private void OnCodeTryBtnClk()
    {
        // When out of range, CheckDis shows a message and the click does nothing; every other
        // guarded handler works the same way.
        if (CheckDis() == true) return;
        CodeTryPageOpen();
    }

    private void CodeTryPageOpen()
    {
        // Hides any other page first, so only the code pane shows.
        CloseAllPage();
        mCodeTryPage.GSetActive(true);
        //先将原有的密码清空
        ClearCode();
        // Resetting the count keeps digit entry aligned with the first box.
        mCodeNumInput = 0;
        //根据密码位数将文字区域隐藏
        if (mChestInfo.PWNum == 3)  //3位数密码，将第四位文字区域隐藏
        {
            mCode4Bg.gameObject.GSetActive(false);
        }
        else if (mChestInfo.PWNum == 2)  //2位数密码，将第三、四位文字区域隐藏
        {
            mCode4Bg.gameObject.GSetActive(false);
            mCode3Bg.gameObject.GSetActive(false);
        }
        else if (mChestInfo.PWNum == 1)  //1位数密码，将第二、三、四位文字区域隐藏
        {
            mCode4Bg.gameObject.GSetActive(false);
            mCode3Bg.gameObject.GSetActive(false);
            mCode2Bg.gameObject.GSetActive(false);
        }
        //提示文句
        if (DATA_PlayerInfo.GetIns.mCurChoseChest.mTryTimes == 0)
        {
            // The message depends on whether any wrong tries have been made. After that it passes
            // 3 − mTryTimes; for example, after one wrong try it passes 2.
            mTipsTxt.text = Singleton<StrDicManager>.Instance.GetItem(196).Str;
        }
        else
        {
            mTipsTxt.text = string.Format(Singleton<StrDicManager>.Instance.GetItem(195).Str, 3 - DATA_PlayerInfo.GetIns.mCurChoseChest.mTryTimes);
        }
    }

    private void OnCodeBreakBtnClk()
    {
        if (CheckDis() == true) return;
        CodeBreakPageOpen();
    }

    private void CodeBreakPageOpen()
    {
        CloseAllPage();
        // Stopping the Animator also halts the open clip if it is still playing.
        mOpenCloseAmt.enabled = false;  //截停Animator动画
        mCodeBreakPage.GSetActive(true);
        if (DATA_PlayerInfo.GetIns.mCurChoseChest.isCrack == true)    //已经在破解中
        {
            mCodeBreakPage1.GSetActive(false);
            mCodeBreakPage2.GSetActive(true);
        }
        else                //未破解中
        {
            mCodeBreakPage1.GSetActive(true);
            mCodeBreakPage2.GSetActive(false);
        }
        // The description text ends with the full brute-force duration taken from BFTime.
        mCodeBreakDescriptionTxt.text = Global.DivideDescription(Singleton<StrDicManager>.Instance.GetItem(197).Str) + Global.SecondToHMS(mChestInfo.BFTime);
    }

    private void OnCodeCloudBtnClk()
    {
        if (CheckDis() == true) return;
        CodeCloudPageOpen();
    }

    private void CodeCloudPageOpen()
    {
        CloseAllPage();
        mOpenCloseAmt.enabled = false;  //截停Animator动画
        mCodeCloudPage.GSetActive(true);
        if (DATA_PlayerInfo.GetIns.mCurChoseChest.isCloudCrack == 1)  //已经在云破解中
        {
            mCodeCloudPage1.GSetActive(false);
            mCodeCloudPage2.GSetActive(true);
        }
        else                //未云破解中
        {
            mCodeCloudPage1.GSetActive(true);
            mCodeCloudPage2.GSetActive(false);
        }
        int mCloudGold;
        // The cloud price drops with brute-force progress: CloudGold × (1 − elapsed / BFTime),
        // truncated to int. For example, CloudGold 100, BFTime 600 and 150 s elapsed gives 75. A
        // zero start time means no crack was started, so the full price is shown.
        if (DATA_PlayerInfo.GetIns.mCurChoseChest.mCrackStartTime == 0)
        {
            mCloudGold = mChestInfo.CloudGold;
        }
        else
        {
            mCloudGold = (int)(mChestInfo.CloudGold * (1 - (Time.realtimeSinceStartup - DATA_PlayerInfo.GetIns.mCurChoseChest.mCrackStartTime) / mChestInfo.BFTime));
        }
        // The text joins the cloud description, the full cloud duration and the price line built
        // from mCloudGold.
        mCodeCloudDescriptionTxt.text = Global.DivideDescription(Singleton<StrDicManager>.Instance.GetItem(204).Str)
            + Global.SecondToHMS(mChestInfo.CloudTime)
            + Global.DivideDescription(string.Format(Singleton<StrDicManager>.Instance.GetItem(205).Str, mCloudGold));
    }

    public void CodeCrackPageOpen()
    {
        // The guard makes repeated calls do nothing once the page is up, such as the per-frame
        // calls from UpdateCallback.
        if (mCodeCrackPage.activeSelf == true)
        {
            return;
        }
        CloseAllPage();
        mOpenCloseAmt.enabled = false;  //截停Animator动画
        SoundCtrl.GetIns.StopSoundByName("sound__map_baoxiang_kq");
        SoundCtrl.GetIns.PlayAudio("sound__map_baoxiang_kq", false);
        mCodeCrackPage.PSetActive(true);
        //展示开启状态
        ModelShowCtrl.GetIns.ShowItemAndRotate(mChestInfo.LockModel);
        // The open clip is played on the preview model's Animator only when layer 0 is not already
        // in that state, which avoids restarting it.
        mTempAnim = ModelShowCtrl.GetIns.mShowItemModle.GetComponent<Animator>();
        if (!mTempAnim.GetCurrentAnimatorStateInfo(0).IsName("map_baoxiang01_open"))
        {
            mTempAnim.Play("map_baoxiang01_open");
        }

        // The closed-chest effect attached in OnOpenUI is destroyed and replaced by the open
        // effect from MapCopyCtrl.
        Destroy(mTempShowPar);
        mTempShowPar = MapCopyCtrl.GetIns.GetChestOpenPar();
        // Parenting is skipped when there is no preview model, leaving the effect where it already
        // is.
        if (ModelShowCtrl.GetIns.mShowItemModle != null)
        {
            mTempShowPar.transform.SetParent(ModelShowCtrl.GetIns.mShowItemModle.transform, false);
        }
        mTempShowPar.SetActive(true);
        PSetLayerChildAll(mTempShowPar, 10);      //设置模型和子物体layer
        mTempShowPar.layer = 10;
        //重置按钮（因为逻辑有些拧巴，此处处理）
        //尝试密码按钮
        mCodeTryBtn.interactable = false;
        // All three entry buttons end up disabled once the chest is open, whichever path led here.
        mCodeTryBtnTxt.color = Global.SetBtnUnableTxtColor(mCodeTryBtnTxt);
        //暴力破解按钮
        mCodeBreakBtn.interactable = false;
        mCodeBreakBtnTxt.color = Global.SetBtnUnableTxtColor(mCodeBreakBtnTxt);
        //云破解按钮
        mCodeCloudBtn.interactable = false;
        mCodeCloudBtnTxt.color = Global.SetBtnUnableTxtColor(mCodeCloudBtnTxt);
    }

    private void OnGetBtnClk()
    {
        if (CheckDis() == true) return;
        // Claim request 106 carries the chest id and its cloud flag. The panel closes right away
        // without waiting for a reply.
        JsonData data = new JsonData();
        data["chestId"] = mChestInfo.ID;
        data["isCloudCrack"] = DATA_PlayerInfo.GetIns.mCurChoseChest.isCloudCrack;
        GameClient.GetIns.SendHttpReq(106, data);
        SoundCtrl.GetIns.PlayAudio("sound__map_baoxiang_open", false);
        CloseAllAndCloseUI();
    }

    /// <summary>
    /// 密码正确与否判断
    /// </summary>
    private void CodeJudge()
    {
        bool isTried = false;  //是否试过该密码
        // The attempt is the four box texts joined; unused boxes are empty. For example, a 3-digit
        // entry of 5, 2, 7 gives "527".
        string tiredCode = string.Empty;
        tiredCode += mCode1.text;
        tiredCode += mCode2.text;
        tiredCode += mCode3.text;
        tiredCode += mCode4.text;
        // Scans every earlier attempt on this chest. A repeated code counts as a wrong try and is
        // not added to the list again.
        for (int i = 0; i < DATA_PlayerInfo.GetIns.mCurChoseChest.mCodeTriedList.Count; i++)
        {
            if (tiredCode == DATA_PlayerInfo.GetIns.mCurChoseChest.mCodeTriedList[i])
            {
                isTried = true;
            }
        }
        if (isTried == true)     //试过了，报错+清空 密码
        {
            WrongCode();
        }
        else      //没试过，按mChestInfo.PWodds随机判断Bingo与否
        {
            // New attempts are recorded before judging, so the same code can never be tried twice
            // on this chest.
            DATA_PlayerInfo.GetIns.mCurChoseChest.mCodeTriedList.Add(tiredCode);
            // Random.Range with int bounds excludes the maximum, so this draws from 0 to PWodds −
            // 1. For PWodds of 2 or more, the chest opens with a chance of 1 in PWodds, so PWodds
            // 10 gives 10%. The entered digits take no part in the outcome.
            int randomNum = Random.Range(0, mChestInfo.PWodds);
            if (randomNum == 1)
            {
                Bingo();
            }
            else
            {
                WrongCode();
            }
        }
    }

    /// <summary>
    /// 真确
    /// </summary>
    private void Bingo()
    {
        // Shows a message, then marks the chest open in player data before showing the opened
        // page; OpenEffect on the chest runs last.
        UI_SysMsgTip.GetIns.ShowMessage(Singleton<StrDicManager>.Instance.GetItem(314).Str);
        // This flag also makes OnOpenUI show the opened page on later openings and stops both
        // progress branches in UpdateCallback.
        DATA_PlayerInfo.GetIns.mCurChoseChest.isChestOpen = true;
        CodeCrackPageOpen();
        DATA_PlayerInfo.GetIns.mCurChoseChest.OpenEffect();
    }

    /// <summary>
    /// 错误
    /// </summary>
    private void WrongCode()
    {
        // The tip is computed before mTryTimes increments: with 0 earlier wrong tries it passes 2,
        // and with 1 it passes 1.
        mTipsTxt.text = string.Format(Singleton<StrDicManager>.Instance.GetItem(195).Str, 2 - DATA_PlayerInfo.GetIns.mCurChoseChest.mTryTimes);
        // On the third wrong try (mTryTimes still 2), a different message is shown instead of the
        // remaining count.
        if (DATA_PlayerInfo.GetIns.mCurChoseChest.mTryTimes == 2)
        {
            UI_SysMsgTip.GetIns.ShowMessage(Singleton<StrDicManager>.Instance.GetItem(213).Str);
        }
        else
        {
            UI_SysMsgTip.GetIns.ShowMessage(string.Format(Singleton<StrDicManager>.Instance.GetItem(195).Str, 2 - DATA_PlayerInfo.GetIns.mCurChoseChest.mTryTimes));
        }
        DATA_PlayerInfo.GetIns.mCurChoseChest.mTryTimes++;
        // On the third wrong try, BoomShakalaka is called on the chest, the close clip plays, and
        // the panel closes after 1.5 s. The cover button is disabled meanwhile so it cannot start
        // a second close, and CloseAllAndCloseUI enables it again.
        if (DATA_PlayerInfo.GetIns.mCurChoseChest.mTryTimes == 3)    //宝箱报废
        {
            DATA_PlayerInfo.GetIns.mCurChoseChest.BoomShakalaka();
            mOpenCloseAmt.enabled = true;
            mOpenCloseAmt.Play("map_baoxiang_ui_close");
            Invoke(CloseAllAndCloseUI, 1.5f);
            mCoverBtn.interactable = false;
        }
    }

    /// <summary>
    /// 清空密码
    /// </summary>
    private void ClearCode()
    {
        // Empty boxes contribute nothing to the joined attempt in CodeJudge.
        mCode1.text = string.Empty;
        mCode2.text = string.Empty;
        mCode3.text = string.Empty;
        mCode4.text = string.Empty;
    }

    /// <summary>
    /// 0-9按钮的公共逻辑
    /// </summary>
    private void NumBtnClkCommon()
    {
        // Marks the chest as operated on, counts the digit and plays the key sound. Each digit
        // handler calls this before writing its box.
        DATA_PlayerInfo.GetIns.mCurChoseChest.mIsOperate = true;
        mCodeNumInput++;
        SoundCtrl.GetIns.PlayAudio("sound__yx_mima_button", false);
    }

    /// <summary>
    /// Handles digit entry, the same in all ten handlers. The first digit clears the previous
    /// attempt's boxes, digits 2 to 4 fill the next box, and once the count reaches PWNum the count
    /// resets and the attempt is judged. For example, with PWNum 2, pressing 4 then 0 writes "4"
    /// and "0", and CodeJudge checks "40".
    /// </summary>
    private void nNum0BtnClk()
    {
        if (CheckDis() == true) return;
        NumBtnClkCommon();
        if (mCodeNumInput == 1)       //里程1-4个中的第一个输入
        {
            ClearCode();
            mCode1.text = "0";
        }
        else if (mCodeNumInput == 2)
        {
            mCode2.text = "0";
        }
        else if (mCodeNumInput == 3)
        {
            mCode3.text = "0";
        }
        else if (mCodeNumInput == 4)
        {
            mCode4.text = "0";
        }
        if (mCodeNumInput == mChestInfo.PWNum)
        {
            // The reset comes before CodeJudge, so the next press starts a new attempt at the
            // first box whatever the judgement does.
            mCodeNumInput = 0;
            CodeJudge();
        }
    }

    /// <summary>
    /// Same flow as nNum0BtnClk, writing the digit 1.
    /// </summary>
    private void nNum1BtnClk()
    {
        if (CheckDis() == true) return;
        NumBtnClkCommon();
        if (mCodeNumInput == 1)       //里程1-4个中的第一个输入
        {
            ClearCode();
            mCode1.text = "1";
        }
        else if (mCodeNumInput == 2)
        {
            mCode2.text = "1";
        }
        else if (mCodeNumInput == 3)
        {
            mCode3.text = "1";
        }
        else if (mCodeNumInput == 4)
        {
            mCode4.text = "1";
        }
        if (mCodeNumInput == mChestInfo.PWNum)
        {
            mCodeNumInput = 0;
            CodeJudge();
        }
    }

    /// <summary>
    /// Same flow as nNum0BtnClk, writing the digit 2.
    /// </summary>
    private void nNum2BtnClk()
    {
        if (CheckDis() == true) return;
        NumBtnClkCommon();
        if (mCodeNumInput == 1)       //里程1-4个中的第一个输入
        {
            ClearCode();
            mCode1.text = "2";
        }
        else if (mCodeNumInput == 2)
        {
            mCode2.text = "2";
        }
        else if (mCodeNumInput == 3)
        {
            mCode3.text = "2";
        }
        else if (mCodeNumInput == 4)
        {
            mCode4.text = "2";
        }
        if (mCodeNumInput == mChestInfo.PWNum)
        {
            mCodeNumInput = 0;
            CodeJudge();
        }
    }

    /// <summary>
    /// Same flow as nNum0BtnClk, writing the digit 3.
    /// </summary>
    private void nNum3BtnClk()
    {
        if (CheckDis() == true) return;
        NumBtnClkCommon();
        if (mCodeNumInput == 1)       //里程1-4个中的第一个输入
        {
            ClearCode();
            mCode1.text = "3";
        }
        else if (mCodeNumInput == 2)
        {
            mCode2.text = "3";
        }
        else if (mCodeNumInput == 3)
        {
            mCode3.text = "3";
        }
        else if (mCodeNumInput == 4)
        {
            mCode4.text = "3";
        }
        if (mCodeNumInput == mChestInfo.PWNum)
        {
            mCodeNumInput = 0;
            CodeJudge();
        }
    }

    /// <summary>
    /// Same flow as nNum0BtnClk, writing the digit 4.
    /// </summary>
    private void nNum4BtnClk()
    {
        if (CheckDis() == true) return;
        NumBtnClkCommon();
        if (mCodeNumInput == 1)       //里程1-4个中的第一个输入
        {
            ClearCode();
            mCode1.text = "4";
        }
        else if (mCodeNumInput == 2)
        {
            mCode2.text = "4";
        }
        else if (mCodeNumInput == 3)
        {
            mCode3.text = "4";
        }
        else if (mCodeNumInput == 4)
        {
            mCode4.text = "4";
        }
        if (mCodeNumInput == mChestInfo.PWNum)
        {
            mCodeNumInput = 0;
            CodeJudge();
        }
    }

    /// <summary>
    /// Same flow as nNum0BtnClk, writing the digit 5.
    /// </summary>
    private void nNum5BtnClk()
    {
        if (CheckDis() == true) return;
        NumBtnClkCommon();
        if (mCodeNumInput == 1)       //里程1-4个中的第一个输入
        {
            ClearCode();
            mCode1.text = "5";
        }
        else if (mCodeNumInput == 2)
        {
            mCode2.text = "5";
        }
        else if (mCodeNumInput == 3)
        {
            mCode3.text = "5";
        }
        else if (mCodeNumInput == 4)
        {
            mCode4.text = "5";
        }
        if (mCodeNumInput == mChestInfo.PWNum)
        {
            mCodeNumInput = 0;
            CodeJudge();
        }
    }

    /// <summary>
    /// Same flow as nNum0BtnClk, writing the digit 6.
    /// </summary>
    private void nNum6BtnClk()
    {
        if (CheckDis() == true) return;
        NumBtnClkCommon();
        if (mCodeNumInput == 1)       //里程1-4个中的第一个输入
        {
            ClearCode();
            mCode1.text = "6";
        }
        else if (mCodeNumInput == 2)
        {
            mCode2.text = "6";
        }
        else if (mCodeNumInput == 3)
        {
            mCode3.text = "6";
        }
        else if (mCodeNumInput == 4)
        {
            mCode4.text = "6";
        }
        if (mCodeNumInput == mChestInfo.PWNum)
        {
            mCodeNumInput = 0;
            CodeJudge();
        }
    }

    /// <summary>
    /// Same flow as nNum0BtnClk, writing the digit 7.
    /// </summary>
    private void nNum7BtnClk()
    {
        if (CheckDis() == true) return;
        NumBtnClkCommon();
        if (mCodeNumInput == 1)       //里程1-4个中的第一个输入
        {
            ClearCode();
            mCode1.text = "7";
        }
        else if (mCodeNumInput == 2)
        {
            mCode2.text = "7";
        }
        else if (mCodeNumInput == 3)
        {
            mCode3.text = "7";
        }
        else if (mCodeNumInput == 4)
        {
            mCode4.text = "7";
        }
        if (mCodeNumInput == mChestInfo.PWNum)
        {
            mCodeNumInput = 0;
            CodeJudge();
        }
    }

    /// <summary>
    /// Same flow as nNum0BtnClk, writing the digit 8.
    /// </summary>
    private void nNum8BtnClk()
    {
        if (CheckDis() == true) return;
        NumBtnClkCommon();
        if (mCodeNumInput == 1)       //里程1-4个中的第一个输入
        {
            ClearCode();
            mCode1.text = "8";
        }
        else if (mCodeNumInput == 2)
        {
            mCode2.text = "8";
        }
        else if (mCodeNumInput == 3)
        {
            mCode3.text = "8";
        }
        else if (mCodeNumInput == 4)
        {
            mCode4.text = "8";
        }
        if (mCodeNumInput == mChestInfo.PWNum)
        {
            mCodeNumInput = 0;
            CodeJudge();
        }
    }

    /// <summary>
    /// Same flow as nNum0BtnClk, writing the digit 9.
    /// </summary>
    private void nNum9BtnClk()
    {
        if (CheckDis() == true) return;
        NumBtnClkCommon();
        if (mCodeNumInput == 1)       //里程1-4个中的第一个输入
        {
            ClearCode();
            mCode1.text = "9";
        }
        else if (mCodeNumInput == 2)
        {
            mCode2.text = "9";
        }
        else if (mCodeNumInput == 3)
        {
            mCode3.text = "9";
        }
        else if (mCodeNumInput == 4)
        {
            mCode4.text = "9";
        }
        if (mCodeNumInput == mChestInfo.PWNum)
        {
            mCodeNumInput = 0;
            CodeJudge();
        }
    }

    private void CodeBreak()
    {
        if (CheckDis() == true) return;
        DATA_PlayerInfo.GetIns.mCurChoseChest.mIsOperate = true;
        //点击确认时开始记录暴力破解开始时间
        DATA_PlayerInfo.GetIns.mCurChoseChest.mCrackStartTime = Time.realtimeSinceStartup;
        // With isCrack set, UpdateCallback starts filling the brute-force bar from the start time
        // stored just above.
        DATA_PlayerInfo.GetIns.mCurChoseChest.isCrack = true;
        DATA_PlayerInfo.GetIns.mCurChoseChest.CreateLine();   //创建箱子之间的线
        mCodeBreakBar.sizeDelta = new Vector2(0, mCodeBreakBar.sizeDelta.y);    //重置里程
        mCodeBreakPage.GSetActive(true);
        mCodeBreakPage1.GSetActive(false);
        // Switches straight to the progress sub-page in place of the confirm sub-page.
        mCodeBreakPage2.GSetActive(true);
        //重置按钮（因为逻辑有些拧巴，此处处理）
        //尝试密码按钮
        mCodeTryBtn.interactable = false;
        // The cloud button stays enabled, so a cloud crack can still be requested while brute
        // force runs, at the price reduced by CodeCloud.
        mCodeTryBtnTxt.color = Global.SetBtnUnableTxtColor(mCodeTryBtnTxt);
        //暴力破解按钮
        mCodeBreakBtn.interactable = false;
        mCodeBreakBtnTxt.color = Global.SetBtnUnableTxtColor(mCodeBreakBtnTxt);
        mCodeBreakTxt1.text = Singleton<StrDicManager>.Instance.GetItem(198).Str;
        mCodeBreakTxt2.text = Singleton<StrDicManager>.Instance.GetItem(199).Str;
    }

    private void CodeCloud()
    {
        if (CheckDis() == true) return;
        // Request 113 asks to start a cloud crack. lessMoney is the price, reduced by brute-force
        // progress with the same formula shown on the cloud page; for example, CloudGold 100 with
        // half of BFTime elapsed sends 50.
        JsonData data = new JsonData();
        data["chestId"] = mChestInfo.ID;
        data["isCloudCrack"] = DATA_PlayerInfo.GetIns.mCurChoseChest.isCloudCrack;
        if (DATA_PlayerInfo.GetIns.mCurChoseChest.isCrack == true)
        {
            data["lessMoney"] = (int)(mChestInfo.CloudGold * (1 - (Time.realtimeSinceStartup - DATA_PlayerInfo.GetIns.mCurChoseChest.mCrackStartTime) / mChestInfo.BFTime));
        }
        else
        {
            data["lessMoney"] = mChestInfo.CloudGold;
        }
        GameClient.GetIns.SendHttpReq(113, data);
    }

    public void DoCodeCloud()
    {
        // This public method switches the chest into the cloud crack state, and this class never
        // calls it itself.
        DATA_PlayerInfo.GetIns.mCurChoseChest.mIsOperate = true;
        //点击确认时开始记录云破解开始时间
        DATA_PlayerInfo.GetIns.mCurChoseChest.mCrackStartTime = Time.realtimeSinceStartup;
        // A value of 1 excludes the brute-force branches in UpdateCallback and OnOpenUI and makes
        // the cloud branch run instead.
        DATA_PlayerInfo.GetIns.mCurChoseChest.isCloudCrack = 1;
        mCodeCloudBar.sizeDelta = new Vector2(0, mCodeCloudBar.sizeDelta.y);    //重置里程
        mCodeCloudPage.GSetActive(true);
        mCodeCloudPage1.GSetActive(false);
        mCodeCloudPage2.GSetActive(true);
        //重置按钮（因为逻辑有些拧巴，此处处理）
        //尝试密码按钮
        mCodeTryBtn.interactable = false;
        mCodeTryBtnTxt.color = Global.SetBtnUnableTxtColor(mCodeTryBtnTxt);
        //暴力破解按钮
        mCodeBreakBtn.interactable = false;
        mCodeBreakBtnTxt.color = Global.SetBtnUnableTxtColor(mCodeBreakBtnTxt);
        //云破解按钮
        mCodeCloudBtn.interactable = false;
        mCodeCloudBtnTxt.color = Global.SetBtnUnableTxtColor(mCodeCloudBtnTxt);
        mCodeCloudTxt1.text = Singleton<StrDicManager>.Instance.GetItem(203).Str;
    }

    private void CloseCodeBreakPage1()
    {
        // Cancel only hides the break page; no crack state changes.
        mCodeBreakPage.GSetActive(false);
    }

    private void CloseCodeCloudPage1()
    {
        mCodeCloudPage.GSetActive(false);
        // If brute force is running, cancelling the cloud offer returns to the brute-force
        // progress view.
        if (DATA_PlayerInfo.GetIns.mCurChoseChest.isCrack == true)
        {
            mCodeBreakPage.SetActive(true);
            mCodeBreakPage2.GSetActive(true);
        }
    }

    public void NoticeChestToofar()
    {
        // Pushes a message formatted with the chest name through TPushHandler.
        TPushHandler.GetIns.MsgFromGuider(string.Format(Singleton<StrDicManager>.Instance.GetItem(201).Str, mChestInfo.Name), string.Empty, true);
    }

    #region 公共

    private void OnCoverBtnClk()
    {
        // Tapping outside closes the panel without any distance check.
        CloseAllAndCloseUI();
    }

    private void CloseAllAndCloseUI()
    {
        // Enables the cover button again (WrongCode disables it), hides all pages, closes the
        // panel and then turns off the model preview.
        mCoverBtn.interactable = true;
        CloseAllPage();
        CloseUI();
        ModelShowCtrl.GetIns.DisableComp();
    }

    /// <summary>
    /// 判断玩家和宝箱离得是否很远
    /// </summary>
    /// <returns></returns>
    private bool CheckDis()
    {
        // Compares the straight-line distance between the chosen chest and the main role with
        // ViewRadius from battle info; a distance exactly equal to the radius counts as near
        // enough.
        if ((DATA_PlayerInfo.GetIns.mCurChoseChest.transform.position - MainRole.GetIns.transform.position).magnitude
            > DATA_PlayerInfo.GetIns.mTBattleInfo.ViewRadius)
        {
            UI_SysMsgTip.GetIns.ShowMessage(Singleton<StrDicManager>.Instance.GetItem(315).Str);
            return true;
        }
        return false;
    }

    #endregion
}
