/*
 * Shows a detail panel for one fortress (基站) the player has clicked on the map, and drives the
 * actions that panel allows. On open, InitUI blanks every label and disables every action button,
 * then two HTTP requests are sent for the clicked fortress. SetData stores a StationData and
 * resolves its table row. UpdateUI, DoShowDetail, DoOutputshow, DoShowResourceNum and
 * UpdateConnectKeyBtn each redraw one part from mStationData, that table row and the shared
 * DATA_StationCopyInfo bonus values. Button handlers build JsonData requests from the station id
 * and the player's GPS position, and most close the panel afterwards, while the fortress photo is
 * fetched by a coroutine that prefers a cached URL and caches what it downloads.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using LitJson;
using Table;
using iTween = DG.Tweening.DOTween;

/// <summary>
/// Singleton UI panel; its widget tree is instantiated in AwakeCallback, and every widget field
/// below is looked up by child name in FindObj.
/// </summary>
public class UI_BStationNInfo : PUISingleTon<UI_BStationNInfo>
{
    // 界面按钮
    private Button mCloseBtn;       // 关闭界面按钮
    private Button mBackBtn;        // 关闭界面按钮

    private Button mChongNengBtn;   // 充能
    private Text mChongNengBtnTxt;   // 充能Text

    private Button mJiaZhuangBtn;   // 加装核心
    private Text mJiaZhuangBtnTxt;   // 加装核心Text

    private Button mLianJieBtn;     // 基站连结
    private Text mLianJieBtnTxt;     // 基站连结Text

    private Button mCollectBtn;     // 收集
    private Text mCollectBtnTxt;     // 收集Text

    private Button mEnterCopyBtn;   // 进入副本
    private Text mEnterCopyBtnTxt;   // 进入副本Text

    private Image mFortressImage; //相片


    // 核心选择界面
    private GameObject mCore;        //内核选择界面
    private Button mCloseCore;       // 关闭内核选择界面按钮
    private RawImage mRawImage;    //模型图
    private Text mHaveNumTxt;        //拥有数量
    private Text mCoreNameTxt;       //名字
    private Text mCoreDescripitionTxt;    //介绍
    private Text mTipsTxt;           //提示
    private Button mConfirmBtn;       // 确认按钮
    private Button mCancelBtn;        //取消按钮

    // 信息界面
    private Text mStationNameTxt;       // 基站名
    private Text mChuangJianNameTxt;    // 创建者
    private Text mYongYouNameTxt;       // 拥有者
    private Text mJieShaoTxt;           // 介绍
    private Text mLevelTxt;             //等级
    private Text mKeyNumTxt;            // 钥匙数量
    private Text mLocationTxt;          //坐标
    private Text mSupporterTxt;         //支援者

    /// <summary>
    /// Chooses which of two panels is visible: true shows the attribute detail panel
    /// (mDetailTitleTxt), false shows the output panel (mOutputResourceTxt). InitUI resets it to
    /// false and DetailTurnOutput flips it.
    /// </summary>
    private bool misDetailShow;         // 详细信息界面是否显示
    private Button mTurnBtn1;           // 详细信息的打开按钮
    private Button mTurnBtn2;           // 详细信息的打开按钮
    private Text mDetailTitleTxt;       // 详细信息的标题
    private Text mDetail1Txt;           // 详细信息
    private Text mDetail2Txt;           // 详细信息
    private Text mDetail3Txt;           // 详细信息
    private Text mDetail4Txt;           // 详细信息
    private Text mDetail5Txt;           // 详细信息

    private Text mOutputResourceTxt;    // 产出资源
    private Text mOutput1Txt;           // 产出资源
    private Text mOutput2Txt;           // 产出资源
    private Text mOutput3Txt;           // 产出资源
    private Text mOutput4Txt;           // 产出资源
    private Text mOutput5Txt;           // 产出资源

    private RectTransform mBg1;          //背景图大图
    private RectTransform mBg2;          //背景图大图

    private GameObject mSupBg;          // 支援者的背景
    private GameObject mButtonGroup;    // 按钮组


    private Text mElectricEnergyTxt1;    // 电力
    private Text mElectricEnergyTxt2;    // 电力
    /// <summary>
    /// Station being shown; public and written by SetData. UpdateUI returns early while it is null,
    /// but the other refresh methods and the button handlers dereference it directly, so SetData
    /// has to run before them.
    /// </summary>
    public StationData mStationData;
    /// <summary>
    /// Table row used for energy, attack, range, link distance, consumption, storage and model
    /// height. For ids below 100000 it is built from the miracle row by MakeTempFortressTbInfo;
    /// otherwise it is the fortress table row keyed by 1 and the station level.
    /// </summary>
    private Table.Fortress mFortressTbData;
    /// <summary>
    /// Set only in SetData for ids below 100000, as the input from which MakeTempFortressTbInfo
    /// builds mFortressTbData.
    /// </summary>
    private Table.FortressMiracle mMiracleTbData;

    private RectTransform mProgressImage;   //进度条
    /// <summary>
    /// Width in UI units of the energy bar when full. DoShowDetail scales it by the energy ratio,
    /// so 300 of 1000 energy gives 552 × 0.3 = 165.6.
    /// </summary>
    private float mProgressMaxWidth = 552.0f;    //进度条的最大宽度

    /// <summary>
    /// Sprite built from the downloaded photo. UpdateUI destroys the previous one before starting a
    /// new load, so this field only ever refers to the latest sprite created here.
    /// </summary>
    public Sprite mPhotoSprite;

    /// <summary>
    /// Set by UpdateUI to true when the station camp is 3. OnEnterCopyBtnClk then sends an occupy
    /// request instead of entering the station copy. It keeps its last value whenever UpdateUI
    /// skips the clicked-and-entered block.
    /// </summary>
    private bool mIsNoneCamp;

    public UI_BStationNInfo()
    {
        
    }

    /////////////////////////////////////函数定义区域////////////////////////////////////////////////////////////

    private void FindObj()
    {
        // Runs only from AwakeCallback. Because AddListener appends, each handler is registered
        // once per call; both the back and the close button call closeself.
        mBackBtn = PGetChild(gameObject, "ButtonBack").GetComponent<Button>();
        mBackBtn.onClick.AddListener(closeself);

        mCloseBtn = PGetChild(gameObject, "close_Button").GetComponent<Button>();
        mCloseBtn.onClick.AddListener(closeself);

        // 操作按钮
        mChongNengBtn = PGetChild(gameObject, "wx_botton").GetComponent<Button>();
        mChongNengBtn.onClick.AddListener(OnChongNengBtnClk);
        // Each action button's caption is a child named Text_queren under that button, so the same
        // name resolves to a different Text for each button.
        mChongNengBtnTxt = PGetChild(mChongNengBtn.gameObject, "Text_queren").GetComponent<Text>();

        mJiaZhuangBtn = PGetChild(gameObject, "lv_botton").GetComponent<Button>();
        mJiaZhuangBtn.onClick.AddListener(OnJiaZhuangBtnClk);
        mJiaZhuangBtnTxt = PGetChild(mJiaZhuangBtn.gameObject, "Text_queren").GetComponent<Text>();



        mLianJieBtn = PGetChild(gameObject, "lj_botton").GetComponent<Button>();
        mLianJieBtn.onClick.AddListener(OnLianJieBtnClk);
        mLianJieBtnTxt = PGetChild(mLianJieBtn.gameObject, "Text_queren").GetComponent<Text>();

        mCollectBtn = PGetChild(gameObject, "sj_botton").GetComponent<Button>();
        mCollectBtn.onClick.AddListener(OnCollectBtnClk);
        mCollectBtnTxt = PGetChild(mCollectBtn.gameObject, "Text_queren").GetComponent<Text>();


        mEnterCopyBtn = PGetChild(gameObject, "ck_botton").GetComponent<Button>();
        mEnterCopyBtn.onClick.AddListener(OnEnterCopyBtnClk);
        mEnterCopyBtnTxt = PGetChild(mEnterCopyBtn.gameObject, "Text_queren").GetComponent<Text>();

        mCore = PGetChild(gameObject, "hexin");
        mCloseCore = PGetChild(gameObject, "ButtonBack01").GetComponent<Button>();
        mCloseCore.onClick.AddListener(DoCloseCore);
        mRawImage = PGetChild(gameObject, "RawImage").GetComponent<RawImage>();
        // The core model preview renders into this RawImage through ModelShowCtrl, which
        // OpenJiaZhuang later asks to show the model of item 7131.
        PCompSingleTon<ModelShowCtrl>.GetIns.SetTargetRawImage(mRawImage);
        mHaveNumTxt = PGetChild(gameObject, "Text_shuliang").GetComponent<Text>();
        mCoreNameTxt = PGetChild(gameObject, "Text_name").GetComponent<Text>();
        mCoreDescripitionTxt = PGetChild(gameObject, "Text_shuoming01").GetComponent<Text>();
        mTipsTxt = PGetChild(gameObject, "Text_shuoming").GetComponent<Text>();
        mConfirmBtn = PGetChild(gameObject, "sy_botton").GetComponent<Button>();
        mConfirmBtn.onClick.AddListener(OnConfirmBtnClk);
        mCancelBtn = PGetChild(gameObject, "dq_botton").GetComponent<Button>();
        mCancelBtn.onClick.AddListener(DoCloseCore);

        mStationNameTxt = PGetChild(gameObject, "name").GetComponent<Text>();
        mYongYouNameTxt = PGetChild(gameObject, "name01").GetComponent<Text>();
        mJieShaoTxt = PGetChild(gameObject, "neirong").GetComponent<Text>();
        mSupporterTxt = PGetChild(gameObject, "neirong01").GetComponent<Text>();

        // Both toggle buttons call DetailTurnOutput, so either one switches between the detail
        // panel and the output panel.
        mTurnBtn1 = PGetChild(gameObject, "fl_jz").GetComponent<Button>();
        mTurnBtn1.onClick.AddListener(DetailTurnOutput);
        mTurnBtn2 = PGetChild(gameObject, "fl_jz01").GetComponent<Button>();
        mTurnBtn2.onClick.AddListener(DetailTurnOutput);
        mDetailTitleTxt = PGetChild(gameObject, "nr_Text01").GetComponent<Text>();
        // The five value texts are children of their title text, so hiding the title object in
        // DetailTurnOutput hides its values as well.
        mDetail1Txt = PGetChild(mDetailTitleTxt.gameObject, "Text01").GetComponent<Text>();
        mDetail2Txt = PGetChild(mDetailTitleTxt.gameObject, "Text02").GetComponent<Text>();
        mDetail3Txt = PGetChild(mDetailTitleTxt.gameObject, "Text03").GetComponent<Text>();
        mDetail4Txt = PGetChild(mDetailTitleTxt.gameObject, "Text04").GetComponent<Text>();
        mDetail5Txt = PGetChild(mDetailTitleTxt.gameObject, "Text05").GetComponent<Text>();

        mOutputResourceTxt = PGetChild(gameObject, "nr_Text02").GetComponent<Text>();
        mOutput1Txt = PGetChild(mOutputResourceTxt.gameObject, "Text01").GetComponent<Text>();
        mOutput2Txt = PGetChild(mOutputResourceTxt.gameObject, "Text02").GetComponent<Text>();
        mOutput3Txt = PGetChild(mOutputResourceTxt.gameObject, "Text03").GetComponent<Text>();
        mOutput4Txt = PGetChild(mOutputResourceTxt.gameObject, "Text04").GetComponent<Text>();
        mOutput5Txt = PGetChild(mOutputResourceTxt.gameObject, "Text05").GetComponent<Text>();

        mChuangJianNameTxt = PGetChild(gameObject, "name03").GetComponent<Text>();
        mLevelTxt = PGetChild(gameObject, "lv").GetComponent<Text>();
        mKeyNumTxt = PGetChild(gameObject, "shuliang").GetComponent<Text>();
        mLocationTxt = PGetChild(gameObject, "weizhi").GetComponent<Text>();

        // Both energy texts live under nl_di03. DoShowDetail writes the current energy into Text01
        // and the maximum into Text03.
        mElectricEnergyTxt1 = PGetChild(PGetChild(gameObject, "nl_di03"), "Text01").GetComponent<Text>();
        mElectricEnergyTxt2 = PGetChild(PGetChild(gameObject, "nl_di03"), "Text03").GetComponent<Text>();
        mProgressImage = PGetChild(gameObject, "nl_tiao").GetComponent<RectTransform>();

        mFortressImage = PGetChild(gameObject, "jz_tu").GetComponent <Image>();

        mBg1 = PGetChild(gameObject, "di").GetComponent<RectTransform>();
        mBg2 = PGetChild(gameObject, "diwen").GetComponent<RectTransform>();

        mSupBg = PGetChild(gameObject, "nr_di");
        mButtonGroup = PGetChild(gameObject, "button05");
    }

    // 打开UI
    protected override void OnOpenUI()
    {
        // InitUI runs first, so nothing from a previously shown fortress stays visible while the
        // requests below are outstanding.
        InitUI();

        //请求基站信息
        JsonData jd = new JsonData();
        // The id comes from the clicked fortress role on the map, not from mStationData, which
        // this method does not set.
        jd["fortressId"] = PCompSingleTon<DATA_FortressInfo>.GetIns.mCurClickFortressRole.mEntityInfo.id;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(EClientHttpType.FortressDetail, jd);


        //请求产出效率
        JsonData jd1 = new JsonData();
        jd1["fortressId"] = PCompSingleTon<DATA_FortressInfo>.GetIns.mCurClickFortressRole.mEntityInfo.id;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(EClientHttpType.FortressProductionEfficiency, jd1);
    }

    //初始化界面
    private void InitUI()
    {
        // Every action button starts disabled with a greyed caption. UpdateUI and
        // UpdateConnectKeyBtn enable them only when the station and player state allow it.
        mChongNengBtn.interactable = false;
        mChongNengBtnTxt.color = Global.SetBtnUnableTxtColor(mChongNengBtnTxt);

        mJiaZhuangBtn.interactable = false;
        mJiaZhuangBtnTxt.color = Global.SetBtnUnableTxtColor(mJiaZhuangBtnTxt);

        mLianJieBtn.interactable = false;
        mLianJieBtnTxt.color = Global.SetBtnUnableTxtColor(mLianJieBtnTxt);

        mEnterCopyBtn.interactable = false;
        mEnterCopyBtnTxt.color = Global.SetBtnUnableTxtColor(mEnterCopyBtnTxt);

        mCollectBtn.interactable = false;
        mCollectBtnTxt.color = Global.SetBtnUnableTxtColor(mCollectBtnTxt);

        // Hides the core confirmation panel that OpenJiaZhuang shows.
        mCore.GSetActive(false);

        mStationNameTxt.color = Color.white;
        mStationNameTxt.text = "-";
        mChuangJianNameTxt.text = "-";
        mYongYouNameTxt.text = "-";
        mJieShaoTxt.text = "-";
        mLevelTxt.text = "-";
        mSupporterTxt.text = "-";
        mElectricEnergyTxt1.text = "-";
        mElectricEnergyTxt2.text = "-";
        // Collapses the energy bar to zero width while keeping its height.
        mProgressImage.sizeDelta = new Vector2(0, mProgressImage.sizeDelta.y);
        misDetailShow = false;

        // Matches misDetailShow = false: the output panel is visible and the detail panel is
        // hidden.
        mDetailTitleTxt.gameObject.SetActive(false);
        mOutputResourceTxt.gameObject.SetActive(true);

        // The photo stays hidden until loadFortressImage sets ShowColor after a successful
        // download.
        mFortressImage.color = Global.HideColor;
    }

    //根据Data设置Table，使用要素据表达界面
    public void SetData(StationData data)
    {
        mStationData = data;
        // Ids below 100000 take their values from the miracle table through a temporary fortress
        // row. All other ids use the fortress table row for key 1 and the station level; for
        // example, level 3 gives GetItem(1, 3).
        if ((int)mStationData.id < 100000)
        {
            mMiracleTbData = Singleton<Table.FortressMiracleManager>.Instance.GetItem((int)mStationData.id);
            mFortressTbData = Singleton<Table.FortressMiracleManager>.Instance.MakeTempFortressTbInfo(mMiracleTbData);
        }
        else
            mFortressTbData = Singleton<Table.FortressManager>.Instance.GetItem(1, (int)mStationData.level);
    }


    //根据保存的状态刷新页面(详细信息)
    void DetailTurnOutput()
    {
        // Each click flips the flag and shows exactly one of the two panels.
        misDetailShow = !misDetailShow;
        if (misDetailShow)
        {
            mDetailTitleTxt.gameObject.SetActive(true);
            mOutputResourceTxt.gameObject.SetActive(false);
        }
        else
        {
            mOutputResourceTxt.gameObject.SetActive(true);
            mDetailTitleTxt.gameObject.SetActive(false);
        }
    }


    //显示详细信息
    void OnDetailShow()
    {
        //请求基站详细信息
        JsonData jd = new JsonData();
        // Requests the attribute detail for the station. The labels below are written immediately
        // and do not wait for the reply.
        jd["fortressId"] = mStationData.id.ToInt();
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(EClientHttpType.FortressAttributeDetail, jd);

        // Global.mSb is a shared StringBuilder, so its Length is reset before use. The five labels
        // are in the same order as the values mDetail1Txt to mDetail5Txt receive in DoShowDetail.
        Global.mSb.Length = 0;
        Global.mSb.Append("攻击力");
        Global.mSb.Append("\n");
        Global.mSb.Append("防御力");
        Global.mSb.Append("\n");
        Global.mSb.Append("覆盖范围");
        Global.mSb.Append("\n");
        Global.mSb.Append("最大链接距离");
        Global.mSb.Append("\n");
        Global.mSb.Append("日常损耗");
        mDetailTitleTxt.text = Global.mSb.ToString();
    }

    //刷新详细信息的内容
    public void DoShowDetail()
    {
        // Each value has an optional bonus from DATA_StationCopyInfo.mStationCopyAVData. A zero
        // bonus shows the plain table value, and a nonzero one is appended to it.
        mElectricEnergyTxt1.text = string.Format("{0}", mStationData.electricEnergy);

        float tValue;
        // With bonus av5 the maximum becomes MaxEnergy + av5. For example, energy 300, MaxEnergy
        // 1000 and av5 200 show "1000+200" and give a ratio of 300 / 1200 = 0.25.
        if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av5 == 0)
        {
            mElectricEnergyTxt2.text = string.Format("{0}", mFortressTbData.MaxEnergy);
            tValue = (int)mStationData.electricEnergy / (float)mFortressTbData.MaxEnergy;
        }
        else
        {
            mElectricEnergyTxt2.text = string.Format("{0}+{1}", mFortressTbData.MaxEnergy, PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av5);
            tValue = (int)mStationData.electricEnergy / ((float)mFortressTbData.MaxEnergy + (float)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av5);
        }

        // A full or overfull ratio is clamped to 1 so the bar never exceeds mProgressMaxWidth, and
        // charging is disabled at full energy. This step only disables; it never re-enables the
        // button.
        if (tValue >= 1.0f)
        {
            tValue = 1;
            mChongNengBtn.interactable = false;
            mChongNengBtnTxt.color = Global.SetBtnUnableTxtColor(mChongNengBtnTxt);
        }


        mProgressImage.sizeDelta = new Vector2(mProgressMaxWidth * tValue, mProgressImage.sizeDelta.y);

        // av6 and av7 are shown as additive bonuses on attack and defence, for example "80 + 20".
        if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av6 == 0)
        {
            mDetail1Txt.text = mFortressTbData.AttackValue.ToString();
        }
        else
        {
            mDetail1Txt.text = mFortressTbData.AttackValue.ToString() + " + " + PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av6;
        }

        if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av7 == 0)
        {
            mDetail2Txt.text = mFortressTbData.DefenceValue.ToString();
        }
        else
        {
            mDetail2Txt.text = mFortressTbData.DefenceValue.ToString() + " + " + PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av7;
        }

        // Range and link distance get their unit text from string table entry 261.
        mDetail3Txt.text = mFortressTbData.AttackRange.ToString() + Singleton<Table.StrDicManager>.Instance.GetItem(261).Str;

        // av8 is shown as a percentage multiplier on link distance, with 100 added. For example,
        // av8 20 gives "MaxLinkDistance * 120%".
        if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av8 == 0)
        {
            mDetail4Txt.text = mFortressTbData.MaxLinkDistance.ToString() + Singleton<Table.StrDicManager>.Instance.GetItem(261).Str;
        }
        else
        {
            mDetail4Txt.text = mFortressTbData.MaxLinkDistance.ToString() + " * " + (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av8 + 100).ToString() + "%" + Singleton<Table.StrDicManager>.Instance.GetItem(261).Str;
        }

        // av4 is shown directly as a percentage on consumption, without adding 100. For example,
        // av4 80 gives "ConsumptionEnergy * 80%能量/小时".
        if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av4 == 0)
        {
            mDetail5Txt.text = mFortressTbData.ConsumptionEnergy.ToString() + "能量/小时";
        }
        else
        {
            mDetail5Txt.text = mFortressTbData.ConsumptionEnergy.ToString() + " * " + PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av4 + "%能量/小时";
        }
    }

    //显示产出信息
    void OnOutputShow()
    {
        // Writes only the two labels. DoOutputshow puts the storage value into mOutput2Txt and the
        // efficiency value into mOutput3Txt.
        string outputTxt = string.Empty;
        outputTxt += "存储上限：";
        outputTxt += "\n\n";
        outputTxt += "产出效率：";
        mOutputResourceTxt.text = outputTxt;
    }

    //刷新产出信息的内容
    public void DoOutputshow()
    {

        // Camp 3 stations show dashes for every output value. Other camps look up the FortressRes
        // row by resourceItemId.
        if ((int)mStationData.camp != 3)
        {
            // av1 is shown as a separate bonus on storage, for example "500(+100)个".
            if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av1 > 0)
            {
                mOutput2Txt.text = mFortressTbData.MaxStorageNum + "(+" + PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av1 + ")个";
            }
            else
            {
                mOutput2Txt.text = mFortressTbData.MaxStorageNum + "个";
            }


            // There are four cases, depending on av2 (extra amount) and av3 (percentage cut in
            // cycle time). With av2 only, the amount is ProduceResourceNum × level + av2, for
            // example 2 × 3 + 5 = 11.
            if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av2 > 0 && PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av3 == 0)
            {
                mOutput3Txt.text = string.Format("每{0}分钟产出{1}个", (Singleton<Table.FortressResManager>.Instance.GetItem((int)mStationData.resourceItemId).ProduceResourceCycle),
                    (Singleton<Table.FortressResManager>.Instance.GetItem((int)mStationData.resourceItemId).ProduceResourceNum * (int)mStationData.level + PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av2));
            }
            else if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av3 > 0 && PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av2 == 0)
            {
                // With av3 only, the cycle becomes ProduceResourceCycle × (1 − av3/100), rounded
                // by "f0". For example, 60 with av3 25 gives 45 minutes, while the amount stays
                // ProduceResourceNum × level.
                mOutput3Txt.text = string.Format("每{0}分钟产出{1}个", (Singleton<Table.FortressResManager>.Instance.GetItem((int)mStationData.resourceItemId).ProduceResourceCycle * (1 - PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av3 / 100.0f)).ToString("f0"),
                   (Singleton<Table.FortressResManager>.Instance.GetItem((int)mStationData.resourceItemId).ProduceResourceNum * (int)mStationData.level));
            }
            else if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av3 > 0 && PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av2 > 0)
            {
                // When both bonuses are above zero, they apply together: the shortened cycle and
                // the increased amount.
                mOutput3Txt.text = string.Format("每{0}分钟产出{1}个", (Singleton<Table.FortressResManager>.Instance.GetItem((int)mStationData.resourceItemId).ProduceResourceCycle * (1 - PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av3 / 100.0f)).ToString("f0"),
                   (Singleton<Table.FortressResManager>.Instance.GetItem((int)mStationData.resourceItemId).ProduceResourceNum * (int)mStationData.level + PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av2));
            }
            else
            {
                // When neither bonus is above zero, the text shows the plain cycle and
                // ProduceResourceNum × level.
                mOutput3Txt.text = string.Format("每{0}分钟产出{1}个", (Singleton<Table.FortressResManager>.Instance.GetItem((int)mStationData.resourceItemId).ProduceResourceCycle),
                   (Singleton<Table.FortressResManager>.Instance.GetItem((int)mStationData.resourceItemId).ProduceResourceNum * (int)mStationData.level));
            }

            mOutput4Txt.text = "当前资源：";
            // The resource name is resolved in two steps: the FortressRes row gives
            // ProduceResourceID, which is then looked up in the item table.
            mOutput5Txt.text = Singleton<Table.ItemManager>.Instance.GetItem(Singleton<Table.FortressResManager>.Instance.GetItem((int)mStationData.resourceItemId).ProduceResourceID).Name;
        }
        else
        {
            mOutput2Txt.text = "--";
            mOutput3Txt.text = "--";
            mOutput4Txt.text = "当前资源：";
            mOutput5Txt.text = "--";
        }

    }

    //显示基站内部资源数目
    public void DoShowResourceNum()
    {
        // Reads the count from the clicked fortress role rather than from mStationData.
        mOutput1Txt.text = PCompSingleTon<DATA_FortressInfo>.GetIns.mCurClickFortressRole.mResourceNum + "个";
    }

    //设置基站的能量值
    public void SetEnergy(int energy)
    {
        // Only updates the stored value; the energy text and bar change when DoShowDetail runs
        // again.
        mStationData.electricEnergy = (SmartInt)energy;
    }

    //更新界面信息
    public void UpdateUI()
    {
        // This is the only refresh method here that tolerates missing station data.
        if (mStationData == null)
            return;

        // Name colour by camp: 2 is blue, 1 is green, and any other value is white.
        if ((int)mStationData.camp == 2)
        {
            mStationNameTxt.color = Global.CampChannelBlueColor;
        }
        else if ((int)mStationData.camp == 1)
        {
            mStationNameTxt.color = Global.CampChannelGreenColor;
        }
        else
        {
            mStationNameTxt.color = Global.CampChannelWhiteColor;
        }
        
        mStationNameTxt.text = mStationData.name;

        // Writes the fixed detail and output labels, and sends the attribute detail request every
        // time UpdateUI runs.
        OnDetailShow();
        OnOutputShow();

        // The owner colour is set only for camps 1 and 2. For other camps it keeps its current
        // colour unless the empty-owner branch below sets white.
        if ((int)mStationData.camp == 2)
        {
            mYongYouNameTxt.color = Global.CampChannelBlueColor;
        }
        else if ((int)mStationData.camp == 1)
        {
            mYongYouNameTxt.color = Global.CampChannelGreenColor;
        }

        if ((int)mStationData.creatorCamp == 2)
        {
            mChuangJianNameTxt.color = Global.CampChannelBlueColor;
        }
        else if ((int)mStationData.creatorCamp == 1)
        {
            mChuangJianNameTxt.color = Global.CampChannelGreenColor;
        }

        // With no controller name, the owner field shows string entry 186 in white, overriding the
        // camp colour set above.
        if (string.IsNullOrEmpty(mStationData.controllerName))
        {
            mYongYouNameTxt.color = Global.CampChannelWhiteColor;
            mYongYouNameTxt.text = Singleton<Table.StrDicManager>.Instance.GetItem(186).Str;
        }
        else
        {
            mYongYouNameTxt.text = mStationData.controllerName;
        }

        mChuangJianNameTxt.text = mStationData.creatorName;
        mJieShaoTxt.text = mStationData.description;
        mLevelTxt.text = mStationData.level.ToString();

        // The key count is the pack count of item type 18 whose second key is this station's id.
        mKeyNumTxt.text = PCompSingleTon<DATA_PlayerInfo>.GetIns.GetPackItemNumByTid(18, (int)mStationData.id).ToString();
        mLocationTxt.text = mStationData.fortressAddress;

        // With supporters, the backgrounds grow to 1007 and 961 and the button group sits at y 0.
        // Without supporters, they shrink to 859 and 816 and the group moves to y 142.
        if (mStationData.addCorePlayerNames.Length != 0)
        {
            mBg1.sizeDelta = new Vector2(mBg1.sizeDelta.x, 1007);
            mBg2.sizeDelta = new Vector2(mBg2.sizeDelta.x, 961);

            mSupBg.SetActive(true);
            mSupporterTxt.gameObject.SetActive(true);
            mButtonGroup.transform.localPosition = new Vector3(0, 0, 0);

            // 设置支援者
            string campString = string.Empty;
            string supStr = string.Empty;
            // Names are joined with "、", and the last name is followed by a newline and string
            // entry 185. For example, blue supporter A and green supporter B give blue-tagged A,
            // then 、, then green-tagged B, a newline, and entry 185.
            for (int i = 0; i < mStationData.addCorePlayerNames.Length; i++)
            {
                switch ((ECampType)(mStationData.addCorePlayerNames[i].playerCamp))
                {
                    case ECampType.CampBlue:
                        supStr = Global.TxtColorCampBlueStr + mStationData.addCorePlayerNames[i].playerName + Global.TxtColorEndStr;
                        break;
                    case ECampType.CampGreen:
                        supStr = Global.TxtColorCampGreenStr + mStationData.addCorePlayerNames[i].playerName + Global.TxtColorEndStr;
                        break;
                    default:
                        break;
                }

                campString += supStr;
                if (i < mStationData.addCorePlayerNames.Length - 1)
                    campString += "、";
                else
                    campString += "\n";
            }
            campString += Singleton<Table.StrDicManager>.Instance.GetItem(185).Str;
            mSupporterTxt.text = campString;
        }
        else
        {
            mBg1.sizeDelta = new Vector2(mBg1.sizeDelta.x, 859);
            mBg2.sizeDelta = new Vector2(mBg2.sizeDelta.x, 816);

            mSupBg.SetActive(false);
            mSupporterTxt.gameObject.SetActive(false);
            mButtonGroup.transform.localPosition = new Vector3(0, 142, 0);
        }


        // Action buttons are enabled only when the clicked fortress is also the one the player has
        // entered. Otherwise they stay as InitUI left them, apart from the level check further
        // down.
        if (PCompSingleTon<DATA_FortressInfo>.GetIns.mCurClickFortressID == (int)mStationData.id
            && PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressID == (int)mStationData.id)
        {
            // If the station is in the player's camp and that camp is not 3, add-core is enabled
            // and charging depends on the camp. In camp 0 only the controller may charge; other
            // players see the attack label instead.
            if ((int)mStationData.camp == (int)PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp
                && mStationData.camp.ToInt() != 3)
            {
                mEnterCopyBtnTxt.text = "强化基站";

                mJiaZhuangBtn.interactable = true;
                mJiaZhuangBtnTxt.color = Global.SetBtnEnableTxtColor(mJiaZhuangBtnTxt);

                //拥有者是自己，才能充能 否则不能充能
                if (mStationData.camp.ToInt() == 0)
                {
                    if ((int)mStationData.controller == (int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.playerId)
                    {
                        mChongNengBtn.interactable = true;
                        mChongNengBtnTxt.color = Global.SetBtnEnableTxtColor(mChongNengBtnTxt);
                    }
                    else
                    {
                        mEnterCopyBtnTxt.text = "攻占基站";
                        mChongNengBtn.interactable = false;
                        mChongNengBtnTxt.color = Global.SetBtnUnableTxtColor(mChongNengBtnTxt);
                    }
                }
                else
                {
                    mChongNengBtn.interactable = true;
                    mChongNengBtnTxt.color = Global.SetBtnEnableTxtColor(mChongNengBtnTxt);
                }


            }
            else
            {
                mEnterCopyBtnTxt.text = "攻占基站";
                mChongNengBtn.interactable = false;
                mChongNengBtnTxt.color = Global.SetBtnUnableTxtColor(mChongNengBtnTxt);
            }

            // Camp 3 marks the station as having no camp for OnEnterCopyBtnClk and disables
            // collecting. Every other camp enables collect, and enter is enabled in both branches.
            if (mStationData.camp.ToInt()  == 3)
            {
                mEnterCopyBtnTxt.text = "控制基站";
                mIsNoneCamp = true;
                mEnterCopyBtn.interactable = true;
                mEnterCopyBtnTxt.color = Global.SetBtnEnableTxtColor(mEnterCopyBtnTxt);

                mCollectBtn.interactable = false;
                mCollectBtnTxt.color = Global.SetBtnUnableTxtColor(mCollectBtnTxt);
            }
            else
            {
                mIsNoneCamp = false;
                mEnterCopyBtn.interactable = true;
                mEnterCopyBtnTxt.color = Global.SetBtnEnableTxtColor(mEnterCopyBtnTxt);

                mCollectBtn.interactable = true;
                mCollectBtnTxt.color = Global.SetBtnEnableTxtColor(mCollectBtnTxt);
            }
           

            // Runs after the camp checks, so it overrides them: a station the player controls
            // shows the strengthen label and cannot take another core.
            if ((int)mStationData.controller == (int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.playerId)
            {
                mEnterCopyBtnTxt.text = "强化基站";
                mJiaZhuangBtn.interactable = false;
                mJiaZhuangBtnTxt.color = Global.SetBtnUnableTxtColor(mJiaZhuangBtnTxt);
            }

            // For ids below 100000 in the player's own camp, both enter and add-core are disabled,
            // overriding everything above.
            if ((int)mStationData.id < 100000
                && (int)mStationData.camp == (int)PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp)
            {
                mEnterCopyBtn.interactable = false;
                mEnterCopyBtnTxt.color = Global.SetBtnUnableTxtColor(mEnterCopyBtnTxt);
                mJiaZhuangBtn.interactable = false;
                mJiaZhuangBtnTxt.color = Global.SetBtnUnableTxtColor(mJiaZhuangBtnTxt);
            }



            // 发送匹配请求
            JsonData jd = new JsonData();
            jd["fortressId"] = PCompSingleTon<DATA_FortressInfo>.GetIns.mCurClickFortressRole.mEntityInfo.id;
            PCompSingleTon<GameClient>.GetIns.SendHttpReq(EClientHttpType.FortressFightPlayerInfo, jd);
        }


        // Together with the next check, add-core is disabled at or beyond the configured max
        // level, whether or not the block above ran.
        if ((int)mStationData.level == PGlobalSetting.GetIns.mFortressMaxLevel)
        {
            mJiaZhuangBtn.interactable = false;
            mJiaZhuangBtnTxt.color = Global.SetBtnUnableTxtColor(mJiaZhuangBtnTxt);
        }

        if ((int)mStationData.level >= PGlobalSetting.GetIns.mFortressMaxLevel)
        {
            mJiaZhuangBtn.interactable = false;
            mJiaZhuangBtnTxt.color = Global.SetBtnUnableTxtColor(mJiaZhuangBtnTxt);
        }


        // Destroys the previous photo sprite before loading a new one, so repeated updates do not
        // keep old sprites alive through this field.
        if (mPhotoSprite != null)
        {
            Destroy(mPhotoSprite);
            mPhotoSprite = null;
        }

        LoadFortressImage(mStationData.image);
    }

    public void UpdateConnectKeyBtn()
    {
        // Applies only to the clicked station. With no connect keys at all, the link button is
        // disabled and nothing else is checked.
        if (PCompSingleTon<DATA_FortressInfo>.GetIns.mCurClickFortressID != (int)mStationData.id)
            return;

        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mConnetKeysList.Count <= 0)
        {
            mLianJieBtn.interactable = false;
            mLianJieBtnTxt.color = Global.SetBtnUnableTxtColor(mLianJieBtnTxt);
            return;
        }


        // Same rule as charging in UpdateUI: the station must be in the player's camp and that
        // camp must not be 3, and camp 0 also requires the player to be the controller.
        if ((int)mStationData.camp == (int)PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp
                && mStationData.camp.ToInt() != 3)
        {
            if (mStationData.camp.ToInt() == 0)
            {
                if ((int)mStationData.controller == (int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.playerId)
                {
                    mLianJieBtn.interactable = true;
                    mLianJieBtnTxt.color = Global.SetBtnEnableTxtColor(mLianJieBtnTxt);
                }
                else
                {
                    mLianJieBtn.interactable = false;
                    mLianJieBtnTxt.color = Global.SetBtnUnableTxtColor(mLianJieBtnTxt);
                }
            }
            else
            {
                mLianJieBtn.interactable = true;
                mLianJieBtnTxt.color = Global.SetBtnEnableTxtColor(mLianJieBtnTxt);
            }


        }
        else
        {
            mLianJieBtn.interactable = false;
            mLianJieBtnTxt.color = Global.SetBtnUnableTxtColor(mLianJieBtnTxt);
        }

        // Camp 3 always ends with the link button disabled, whatever the branches above decided.
        if (mStationData.camp.ToInt() == 3)
        {
            mLianJieBtn.interactable = false;
            mLianJieBtnTxt.color = Global.SetBtnUnableTxtColor(mLianJieBtnTxt);
        }
    }
    
    //充能
    void OnChongNengBtnClk()
    {
        // Charging needs the player's electricEnergy to be at least the Recharge cost. Otherwise
        // message 105 is shown and nothing is sent.
        if ((int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.electricEnergy < (int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.Recharge)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(105);
            return;
        }

        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");

        JsonData jd = new JsonData();
        jd["fortressId"] = mStationData.id.ToInt();
        // GPS x is sent as latitude and y as longitude; the collect and occupy requests use the
        // same mapping.
        jd["latitude"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSPos.x;
        jd["longitude"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSPos.y;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(EClientHttpType.FortressCharge, jd);

        // Closes immediately after sending, without waiting for the reply.
        CloseUI();
    }

    //加装核心
    void OnJiaZhuangBtnClk()
    {
        // Only sends the upgrade request with core item 7131. The panel stays open, and
        // OpenJiaZhuang shows the core selection panel separately.
        JsonData jd = new JsonData();
        jd["fortressId"] = mStationData.id.ToInt();
        jd["buildId"] = 7131;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(EClientHttpType.UpgradeLevel, jd);
    }

    //核心选择完成后，开启内核选择界面
    public void OpenJiaZhuang()
    {
        // Fills the core panel from item 7131: its model, its name, the player's pack count of it
        // (second key 0) and its description, plus hint entry 176.
        mCore.GSetActive(true);
        PCompSingleTon<ModelShowCtrl>.GetIns.ShowItemAndRotate(Singleton<Table.ItemManager>.Instance.GetItem(7131).Model, null);
        mCoreNameTxt.text = Singleton<Table.ItemManager>.Instance.GetItem(7131).Name;
        mHaveNumTxt.text = PCompSingleTon<DATA_PlayerInfo>.GetIns.GetPackItemNumByTid(7131, 0).ToString();
        mCoreDescripitionTxt.text = Global.DivideDescription(Singleton<Table.ItemManager>.Instance.GetItem(7131).Description);
        mTipsTxt.text = Singleton<Table.StrDicManager>.Instance.GetItem(176).Str;
    }

    //基站连结
    void OnLianJieBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");
        // Opens the connection UI before closing this one.
        PUISingleTon<UI_FortressConnect>.GetIns.OpenUI();
        CloseUI();
    }

    //摧毁基站
    public void OnDestoryStation()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");

        JsonData jd = new JsonData();
        // Reports a finished fight for this station with resultCode 1 and battleType 1, sending
        // the station's current energy as lessEnergy.
        jd["resultCode"] = 1;
        jd["battleType"] = 1;
        jd["fortressId"] = mStationData.id.ToInt();
        jd["lessEnergy"] = mStationData.electricEnergy.ToInt();
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(EClientHttpType.FortAFightEnd, jd);
        CloseUI();
    }

    //战领基站
    void OnZhanLingBtnClk()
    {
        // Reached from OnEnterCopyBtnClk when mIsNoneCamp is true.
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");

        JsonData jd = new JsonData();
        jd["fortressId"] = mStationData.id.ToInt();
        jd["latitude"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSPos.x;
        jd["longitude"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSPos.y;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(EClientHttpType.OccupyFortress, jd);

        CloseUI();
    }

    //预先控制时
    public void OnPreControl()
    {
        // Creates the occupy controller only once; while DATA_FortressInfo still holds one,
        // calling again does nothing. Its position comes from the entered fortress role, and its
        // range and height come from AttackRange and ModelHeight of mFortressTbData.
        if (PCompSingleTon<DATA_FortressInfo>.GetIns.mFCtrlOccupy == null)
        {
            GameObject go = new GameObject("FCtrl_Qccupy");
            PCompSingleTon<DATA_FortressInfo>.GetIns.mFCtrlOccupy = go.AddComponent<FCtrl_Occupy>();
            PCompSingleTon<DATA_FortressInfo>.GetIns.mFCtrlOccupy.transform.position = PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressRole.transform.position;
            PCompSingleTon<DATA_FortressInfo>.GetIns.mFCtrlOccupy.mRange = mFortressTbData.AttackRange;
            PCompSingleTon<DATA_FortressInfo>.GetIns.mFCtrlOccupy.mHeight = mFortressTbData.ModelHeight;
            PCompSingleTon<DATA_FortressInfo>.GetIns.mFCtrlOccupy.mCampType = (ECampType)mStationData.camp.ToInt();
        }
    }

    //收集
    void OnCollectBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");

        JsonData jd = new JsonData();
        jd["fortressId"] = mStationData.id.ToInt();
        jd["latitude"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSPos.x;
        jd["longitude"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSPos.y;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(EClientHttpType.CollectResource, jd);

        CloseUI();
    }

    //预先收集时
    public void OnPreCollect()
    {
        // Same pattern as OnPreControl, for the collect controller: it is created once and placed
        // on the entered fortress role.
        if (PCompSingleTon<DATA_FortressInfo>.GetIns.mFCtrlCollect == null)
        {
            GameObject go = new GameObject("FCtrl_Collect");
            PCompSingleTon<DATA_FortressInfo>.GetIns.mFCtrlCollect = go.AddComponent<FCtrl_Collect>();
            PCompSingleTon<DATA_FortressInfo>.GetIns.mFCtrlCollect.transform.position = PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressRole.transform.position;
            PCompSingleTon<DATA_FortressInfo>.GetIns.mFCtrlCollect.mRange = mFortressTbData.AttackRange;
            PCompSingleTon<DATA_FortressInfo>.GetIns.mFCtrlCollect.mHeight = mFortressTbData.ModelHeight;
            PCompSingleTon<DATA_FortressInfo>.GetIns.mFCtrlCollect.mCampType = (ECampType)mStationData.camp.ToInt();
        }
    }

    //进入副本
    void OnEnterCopyBtnClk()
    {
        // mIsNoneCamp comes from the last UpdateUI run. For stations with a camp, the player must
        // be inside this fortress; otherwise string entry 297 is shown.
        if (!mIsNoneCamp)
        {
            if (PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressID != (int)mStationData.id)
            {
                PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(Singleton<Table.StrDicManager>.Instance.GetItem(297).Str);
                return;
            }

            // The chosen station and its table row are stored in DATA_StationCopyInfo before
            // MainRole prompts entry, so the copy reads this station's data.
            PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationData = mStationData;
            PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationTbData = mFortressTbData;

            PCompSingleTon<MainRole>.GetIns.OnTipToEnterStationCopy();

            CloseUI();
        }
        else
        {
            OnZhanLingBtnClk();
        }
    }


    //选择界面确认按钮
    void OnConfirmBtnClk()
    {
        // Confirm goes straight to DoAddCore, while cancel and the core back button only hide the
        // panel.
        DoAddCore();
    }

    //加装核心
    public void DoAddCore()
    {
        // Hides the core panel, creates the level-up controller once in the same way as
        // OnPreControl, then closes the whole UI.
        mCore.GSetActive(false);

        if (PCompSingleTon<DATA_FortressInfo>.GetIns.mFCtrlLevelUp == null)
        {
            GameObject go = new GameObject("FCtrl_LevelUp");
            PCompSingleTon<DATA_FortressInfo>.GetIns.mFCtrlLevelUp = go.AddComponent<FCtrl_LevelUp>();
            PCompSingleTon<DATA_FortressInfo>.GetIns.mFCtrlLevelUp.transform.position = PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressRole.transform.position;
            PCompSingleTon<DATA_FortressInfo>.GetIns.mFCtrlLevelUp.mRange = mFortressTbData.AttackRange;
            PCompSingleTon<DATA_FortressInfo>.GetIns.mFCtrlLevelUp.mHeight = mFortressTbData.ModelHeight;
            PCompSingleTon<DATA_FortressInfo>.GetIns.mFCtrlLevelUp.mCampType = (ECampType)mStationData.camp.ToInt();
        }

        CloseUI();
    }

    //关闭核心父界面
    void DoCloseCore()
    {
        mCore.GSetActive(false);
    }

    //发送指定url相片请求
    public void LoadFortressImage(string headStr)
    {
        // headStr is the image file name used to build the remote URL when PhotoCacheCtrl has no
        // cached URL.
        StartCoroutine(loadFortressImage(headStr));
    }
    
    IEnumerator loadFortressImage(string str)
    {
        // islocal records whether the URL came from PhotoCacheCtrl; only downloads from the remote
        // URL are written to the cache.
        bool islocal = true;
        string url = PCompSingleTon<PhotoCacheCtrl>.GetIns.GetFortressImageUrl((int)mStationData.id, (int)mStationData.imageVersion);

        if (string.IsNullOrEmpty(url))
        {
            islocal = false;
            // The remote URL appends the file name, a size query with w 200 and h 200, and a
            // version value from PSTime.
            url = string.Format(PSystemSetting.GetIns.mFortressPicURL + "{0}?imageView2/1/w/200/h/200/?v={1}", str, PCompSingleTon<PSTime>.GetIns.GetTimeVersion());
        }

        WWW www = new WWW(url);
        yield return www;
        // On success, the texture becomes a sprite covering the whole image with its pivot at the
        // bottom-left, and the image is made visible.
        if (www.isDone && www.error == null)
        {
            Texture2D tex = www.texture;
            mPhotoSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));
            mFortressImage.sprite = mPhotoSprite;
            mFortressImage.color = Global.ShowColor;

            // A remote download is cached under the station id and image version only when that
            // pair is not already cached.
            if (!islocal)
                if (!PCompSingleTon<PhotoCacheCtrl>.GetIns.CheckFCache((int)mStationData.id, (int)mStationData.imageVersion))
                {
                    stPhotoCacheIndex temp = new stPhotoCacheIndex();
                    temp.id = (int)mStationData.id;
                    temp.filename = mStationData.image;
                    temp.version = (int)mStationData.imageVersion;
                    PCompSingleTon<PhotoCacheCtrl>.GetIns.ChangeFCache(temp, tex);
                }

        }
        else
        {
            // On failure, only an error is logged and the photo colour is left unchanged.
            Debuger.LogError("loadFortressImage error : " + str);
        }
    }
	
    protected override void AwakeCallback()
    {
        // Places the panel on the top UI layer and instantiates its widget root under this
        // transform without keeping world position. FindObj then resolves all widgets.
        SetUILayer(EUIlayer.UILayerTop);

        mUIRoot = PResMgr.GetObj("uiwidget__cj_jz_xinxi01");
        mUIRoot.transform.SetParent(transform, false);
        FindObj();
    }

    protected override void OnCloseUI()
    {
        // Frees assets that are no longer referenced once the panel closes.
        Resources.UnloadUnusedAssets();
    }
}
