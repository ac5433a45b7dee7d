/*
 * Shows a detail panel for one fortress station. On open it resets every field to placeholders and
 * picks the station id, taking it from the fortress key screen when that screen is showing. It
 * then sends info and output requests for that id. SetData stores the station record and picks its
 * table row. UpdateUI, DoShowDetail, DoOutputshow and DoShowResourceNum then fill in names,
 * supporters, the energy bar, stats and production, adding bonus values read from
 * DATA_StationCopyInfo. Two buttons flip between the stats panel and the output panel, and the
 * station picture is loaded by a coroutine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;

public class UI_BStationDetail : PUISingleTon<UI_BStationDetail>
{
    private Button mCloseBtn;
    private Button mBackBtn;
    
    private Text mEnterTipTxt;
    private Image mFortressImage;       //堡垒图片
    /// <summary>
    /// Id used by OnOpenUI for its requests; it is public so it can be set before opening, and
    /// OnOpenUI replaces it when the key detail screen is showing.
    /// </summary>
    public int mStationId = 0;
    private Text mStationNameTxt;
    private Text mChuangJianNameTxt;
    private Text mYongYouNameTxt;
    private Text mJieShaoTxt;
    private Text mLevelTxt;
    private Text mKeyNumTxt;
    private Text mLocationTxt;
    private Text mSupporterTxt;             //建设基地者
    /// <summary>
    /// True while the stats panel is visible instead of the output panel. InitUI resets it to
    /// false, so the first click of either turn button shows the stats.
    /// </summary>
    private bool misDetailShow = false;
  
    private Button mTurnBtn1;
    private Button mTurnBtn2;

    private Text mDetailTitleTxt;
    private Text mDetail1Txt;
    private Text mDetail2Txt;
    private Text mDetail3Txt;
    private Text mDetail4Txt;
    private Text mDetail5Txt;

    private Text mOutputResourceTxt;
    private Text mOutput1Txt;                //当前资源
    private Text mOutput2Txt;
    private Text mOutput3Txt;
    private Text mOutput4Txt;
    private Text mOutput5Txt;

    private RectTransform mBg1;
    private RectTransform mBg2;
    private GameObject mSupBg;
    private Text mElectricEnergyTxt1;       //能量当前值
    private Text mElectricEnergyTxt2;       //能量最大值
    public StationData mStationData;
    /// <summary>
    /// Table row giving max energy, attack, defence, range, link distance, consumption and storage.
    /// SetData fills it from the fortress table or from a miracle row converted to this shape.
    /// </summary>
    private Table.Fortress mFortressTbData;
    private Table.FortressMiracle mMiracleTbData;

    private RectTransform mProgressImage;
    /// <summary>
    /// Width of the energy bar at 100%. DoShowDetail scales it by the clamped fill ratio, and
    /// InitUI sets the width to 0.
    /// </summary>
    private float mProgressMaxWidth = 558.9f;
    /// <summary>
    /// Sprite created from the downloaded texture and owned by this panel. UpdateUI destroys it
    /// before each new load so old sprites do not pile up.
    /// </summary>
    public Sprite mPhotoSprite;
    /// <summary>
    /// Resource count shown by DoShowResourceNum. It must be assigned before that method is called,
    /// since nothing else in this class writes it.
    /// </summary>
    public int mResourceNum = 0;
    private bool mIsNoneCamp = false;


    /// <summary>
    /// Loads the panel prefab and parents it under this object with worldPositionStays false, so it
    /// keeps its authored layout. FindObj runs after the parenting because it searches from
    /// gameObject.
    /// </summary>
    protected override void AwakeCallback()
    {
        SetUILayer(EUIlayer.ELayer_2);
        mUIRoot = PResMgr.GetObj("uiwidget__cj_jz_xinxi02");
        mUIRoot.transform.SetParent(transform, false);
        FindObj();
    }

    /// <summary>
    /// Looks up every widget by child name. The five detail and five output texts are searched
    /// under their title text objects, so each title lookup must come before its children;
    /// Text01..Text05 exist under both parents.
    /// </summary>
    private void FindObj()
    {
        mBackBtn = PGetChild(gameObject, "ButtonBack",true).GetComponent<Button>();
        // The back and close buttons both just close the panel.
        mBackBtn.onClick.AddListener(closeself);

        mCloseBtn = PGetChild(gameObject, "close_Button", true).GetComponent<Button>();
        mCloseBtn.onClick.AddListener(closeself);

        mStationNameTxt = PGetChild(gameObject, "name", true).GetComponent<Text>();
        mYongYouNameTxt = PGetChild(gameObject, "name01", true).GetComponent<Text>();
        mJieShaoTxt = PGetChild(gameObject, "neirong", true).GetComponent<Text>();
        mSupporterTxt = PGetChild(gameObject, "neirong01", true).GetComponent<Text>();

        mTurnBtn1 = PGetChild(gameObject, "fl_jz", true).GetComponent<Button>();
        // Both turn buttons share one toggle, so either one flips the same flag.
        mTurnBtn1.onClick.AddListener(DetailTurnOutput);
        mTurnBtn2 = PGetChild(gameObject, "fl_jz01", true).GetComponent<Button>();
        mTurnBtn2.onClick.AddListener(DetailTurnOutput);

        mDetailTitleTxt     = PGetChild(gameObject, "nr_Text01", true).GetComponent<Text>();
        mDetail1Txt = PGetChild(mDetailTitleTxt.gameObject, "Text01", true).GetComponent<Text>();
        mDetail2Txt = PGetChild(mDetailTitleTxt.gameObject, "Text02", true).GetComponent<Text>();
        mDetail3Txt = PGetChild(mDetailTitleTxt.gameObject, "Text03", true).GetComponent<Text>();
        mDetail4Txt = PGetChild(mDetailTitleTxt.gameObject, "Text04", true).GetComponent<Text>();
        mDetail5Txt = PGetChild(mDetailTitleTxt.gameObject, "Text05", true).GetComponent<Text>();

        mOutputResourceTxt  = PGetChild(gameObject, "nr_Text02", true).GetComponent<Text>();
        mOutput1Txt      = PGetChild(mOutputResourceTxt.gameObject, "Text01", true).GetComponent<Text>();
        mOutput2Txt      = PGetChild(mOutputResourceTxt.gameObject, "Text02", true).GetComponent<Text>();
        mOutput3Txt      = PGetChild(mOutputResourceTxt.gameObject, "Text03", true).GetComponent<Text>();
        mOutput4Txt      = PGetChild(mOutputResourceTxt.gameObject, "Text04", true).GetComponent<Text>();
        mOutput5Txt      = PGetChild(mOutputResourceTxt.gameObject, "Text05", true).GetComponent<Text>();

        mChuangJianNameTxt = PGetChild(gameObject, "name03", true).GetComponent<Text>();
        mLevelTxt = PGetChild(gameObject, "lv", true).GetComponent<Text>();
        mKeyNumTxt = PGetChild(gameObject, "shuliang", true).GetComponent<Text>();
        mLocationTxt = PGetChild(gameObject, "weizhi", true).GetComponent<Text>();
        // The current and max energy texts live under the same "nl_di03" container, which is found
        // once for each lookup.
        mElectricEnergyTxt1 = PGetChild(PGetChild(gameObject, "nl_di03", true), "Text01", true).GetComponent<Text>();
        mElectricEnergyTxt2 = PGetChild(PGetChild(gameObject, "nl_di03", true), "Text03", true).GetComponent<Text>();
        mProgressImage      = PGetChild(gameObject, "nl_tiao", true).GetComponent<RectTransform>();
        mFortressImage      = PGetChild(gameObject, "jz_tu", true).GetComponent<Image>();

        mBg1 = PGetChild(gameObject, "di", true).GetComponent<RectTransform>();
        mBg2 = PGetChild(gameObject, "diwen", true).GetComponent<RectTransform>();
        mSupBg = PGetChild(gameObject, "nr_di",true);
    }

    /// <summary>
    /// Order matters: InitUI clears the previous station's values first, so stale text does not
    /// show while the two requests are pending.
    /// </summary>
    protected override void OnOpenUI()
    {
        InitUI();

        // When the fortress key screen is built and visible, its packed fortress id takes
        // precedence over any id set on mStationId beforehand.
        if (PUISingleTon<UI_FortressKeyDetail>.IsBuild&&PUISingleTon<UI_FortressKeyDetail>.GetIns.IsShow)
        {
            mStationId = PUISingleTon<UI_FortressKeyDetail>.GetIns.mPackData.fortressId.ToInt();
        }

        // A zero id closes the screen without sending the two requests below.
        if (mStationId == 0) { CloseUI(); return; }

        //pop up this menu to query fortress info
        JsonData datatemp = new JsonData();
        datatemp["fortressId"] = mStationId;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(EGameClientRequestID.EGACRequest_FortressSingleInfo , datatemp);

        //查询堡垒产出
        JsonData data1 = new JsonData();
        data1["fortressId"] = mStationId;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(EGameClientRequestID.EGACRequest_FortressOutputInfo, data1);
    }

    /// <summary>
    /// Resets the visible fields to "-", empties the energy bar, shows the output panel and hides
    /// the picture by colour until a new image loads. mKeyNumTxt and mLocationTxt are not reset
    /// here.
    /// </summary>
    private void InitUI()
    {
        mStationNameTxt.color = Color.white;
        mStationNameTxt.text = "-";
        mChuangJianNameTxt.text = "-";
        mYongYouNameTxt.text = "-";
        mJieShaoTxt.text = "-";
        mLevelTxt.text = "-";
        mSupporterTxt.text = "-";
        mElectricEnergyTxt1.text = "-";
        mElectricEnergyTxt2.text = "-";
        mProgressImage.sizeDelta = new Vector2(0, mProgressImage.sizeDelta.y);
        misDetailShow = false;
        mDetailTitleTxt.gameObject.SetActive(false);
        mOutputResourceTxt.gameObject.SetActive(true);
        mFortressImage.color = Global.HideColor;
    }

    /// <summary>
    /// Only stores data and chooses the table row; it does not refresh any text, so UpdateUI and
    /// the Do*Show methods must run afterwards.
    /// </summary>
    public void SetData(StationData data)
    {
        mStationData = data;

        // Ids below 100000 take the miracle table. For example, id 42 reads miracle row 42 and
        // converts it to a fortress row, while id 100042 at level 3 reads fortress row (1, 3),
        // keyed by level only.
        if(mStationData.id < 100000)
        {//miracle
            mMiracleTbData = Singleton<Table.FortressMiracleManager>.Instance.GetItem(mStationData.id);
            mFortressTbData = Singleton<Table.FortressMiracleManager>.Instance.MakeTempFortressTbInfo(mMiracleTbData);
        }
        else
        {//fortress
            mFortressTbData = Singleton<Table.FortressManager>.Instance.GetItem(1, mStationData.level);
        }

    }

    /// <summary>
    /// Switches which of the two panels is active; exactly one is active after each call.
    /// </summary>
    private void DetailTurnOutput()
    {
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
    /// <summary>
    /// 堡垒详情
    /// </summary>
    private void OnDetailShow()
    {
        //堡垒派系信息
        JsonData datatemp = new JsonData();
        // Requests the station's detail info again every time UpdateUI runs. It uses
        // mStationData.id, not mStationId.
        datatemp["fortressId"] = mStationData.id.ToInt();
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(EGameClientRequestID.EGACRequest_FortressStationDetailInfo, datatemp);

        //Text Title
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
    /// <summary>
    /// Fills the energy bar and the five stat values from mFortressTbData plus the av bonuses. A
    /// bonus of 0 shows the base value alone.
    /// </summary>
    public void DoShowDetail()
    {
        //能量
        Global.mSb.Length = 0;
        Global.mSb.AppendFormat("{0}", mStationData.electricEnergy);
        mElectricEnergyTxt1.text = Global.mSb.ToString();
        float pregressvalue;

        // av5 raises the energy cap. For example, energy 300, MaxEnergy 500 and av5 100 show
        // "500+100" and a ratio of 300/600 = 0.5, which gives a bar width of 279.45.
        if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av5 == 0)
        {     
            Global.mSb.Length = 0;
            Global.mSb.AppendFormat("{0}", mFortressTbData.MaxEnergy);
            mElectricEnergyTxt2.text = Global.mSb.ToString();
            pregressvalue = (float)mStationData.electricEnergy / (float)mFortressTbData.MaxEnergy;
        }
        else
        {
            Global.mSb.Length = 0;
            Global.mSb.AppendFormat("{0}+{1}", mFortressTbData.MaxEnergy, PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av5);
            mElectricEnergyTxt2.text = Global.mSb.ToString();
            pregressvalue = (float)mStationData.electricEnergy / ((float)mFortressTbData.MaxEnergy+ (float)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av5);
        }

        // Energy above the cap would make the bar wider than its maximum, so the ratio is clamped
        // to 1. There is no lower clamp.
        if(pregressvalue>= 1)
        {
            pregressvalue = 1;
        }
        mProgressImage.sizeDelta = new Vector2(mProgressMaxWidth * pregressvalue, mProgressImage.sizeDelta.y);

        //基本信息
        if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av6 == 0)
        {
            mDetail1Txt.text = mFortressTbData.AttackValue.ToString();
        }
        else
        {
            Global.mSb.Length = 0;
            // Attack with a bonus reads as "base+bonus", for example "120+30".
            Global.mSb.AppendFormat(mFortressTbData.AttackValue.ToString());
            Global.mSb.AppendFormat("+");
            Global.mSb.AppendFormat(PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av6.ToString());
            mDetail1Txt.text = Global.mSb.ToString();
        }

        if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av7 == 0)
        {
            mDetail2Txt.text = mFortressTbData.DefenceValue.ToString();
        }
        else
        {
            Global.mSb.Length = 0;
            Global.mSb.AppendFormat(mFortressTbData.DefenceValue.ToString());
            Global.mSb.AppendFormat("+");
            Global.mSb.AppendFormat(PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av7.ToString());
            mDetail2Txt.text = Global.mSb.ToString();
        }

        Global.mSb.Length = 0;
        Global.mSb.AppendFormat(mFortressTbData.AttackRange.ToString());
        // String 261 is appended as a suffix after the range value and, below, after the link
        // distance.
        Global.mSb.AppendFormat(Singleton<Table.StrDicManager>.Instance.GetItem(261).Str);
        mDetail3Txt.text = Global.mSb.ToString();

        // The link-distance bonus is shown as a percentage on top of 100. For example, distance 50
        // with av8 20 gives "50*120%" and then the suffix.
        if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av8 == 0)
        {
            Global.mSb.Length = 0;
            Global.mSb.AppendFormat(mFortressTbData.MaxLinkDistance.ToString());
            Global.mSb.AppendFormat(Singleton<Table.StrDicManager>.Instance.GetItem(261).Str);
            mDetail4Txt.text = Global.mSb.ToString();
        }
        else
        {
            Global.mSb.Length = 0;
            Global.mSb.AppendFormat(mFortressTbData.MaxLinkDistance.ToString());
            Global.mSb.AppendFormat("*");
            Global.mSb.AppendFormat((PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av8 + 100).ToString());
            Global.mSb.AppendFormat("%");
            Global.mSb.AppendFormat(Singleton<Table.StrDicManager>.Instance.GetItem(261).Str);
            mDetail4Txt.text = Global.mSb.ToString();
        }

        // Unlike av8, av4 is printed as given with no +100. For example, consumption 10 with av4
        // 80 shows "10*80%能量/小时".
        if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av4 == 0)
        {
            Global.mSb.Length = 0;
            Global.mSb.Append(mFortressTbData.ConsumptionEnergy.ToString());
            Global.mSb.Append("能量/小时");
            mDetail5Txt.text = Global.mSb.ToString();
        }
        else
        {
            Global.mSb.Length = 0;
            Global.mSb.Append(mFortressTbData.ConsumptionEnergy.ToString());
            Global.mSb.Append("*");
            Global.mSb.Append(PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av4.ToString());
            Global.mSb.Append("%");
            Global.mSb.Append("能量/小时");
            mDetail5Txt.text = Global.mSb.ToString();
        }
    }
    /// <summary>
    /// 堡垒产出
    /// </summary>
    private void OnOutputShow()
    {
        Global.mSb.Length = 0;

        Global.mSb.Append("存储上限：");
        Global.mSb.Append("\n\n");
        Global.mSb.Append("产出效率：");
        mOutputResourceTxt.text = Global.mSb.ToString();
    }
    /// <summary>
    /// Neutral stations show "--" for storage, production and resource. For other camps, storage
    /// shows the av1 bonus in parentheses, for example "200(+50)个".
    /// </summary>
    public void DoOutputshow()
    {
        if (mStationData.camp!= (int)ECampType.CampNeutral)
        {
            if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av1 > 0)
            {
                Global.mSb.Length = 0;
                Global.mSb.Append(mFortressTbData.MaxStorageNum.ToString());
                Global.mSb.Append("(+");
                Global.mSb.Append(PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av1.ToString());
                Global.mSb.Append(")");
                Global.mSb.Append("个");
                mOutput2Txt.text = Global.mSb.ToString();
            }
            else
            {
                Global.mSb.Length = 0;
                Global.mSb.Append(mFortressTbData.MaxStorageNum.ToString());
                Global.mSb.Append("个");
                mOutput2Txt.text = Global.mSb.ToString();
            }

            // Four cases by the av2 extra amount and the av3 cycle cut. The amount is
            // ProduceResourceNum × level (+av2), and the cycle is ProduceResourceCycle × (1 −
            // av3/100), rounded by "f0". For example, cycle 60, num 5, level 3, av2 4 and av3 25
            // give "每45分钟产出19个".
            if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av2 > 0 && PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av3 == 0)
            {
                Global.mSb.Length = 0;
                Global.mSb.Append("每");
                Global.mSb.Append(Singleton<Table.FortressResManager>.Instance.GetItem(mStationData.resourceItemId).ProduceResourceCycle);
                Global.mSb.Append("分钟产出");
                Global.mSb.Append((Singleton<Table.FortressResManager>.Instance.GetItem(mStationData.resourceItemId).ProduceResourceNum * mStationData.level + PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av2));
                Global.mSb.Append("个");
                mOutput3Txt.text = Global.mSb.ToString();
            }
            else if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av3 > 0 && PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av2 == 0)
            {
                Global.mSb.Length = 0;
                Global.mSb.Append("每");
                Global.mSb.Append((Singleton<Table.FortressResManager>.Instance.GetItem(mStationData.resourceItemId).ProduceResourceCycle * (1 - (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av3 / 100f))).ToString("f0"));
                Global.mSb.Append("分钟产出");
                Global.mSb.Append(Singleton<Table.FortressResManager>.Instance.GetItem(mStationData.resourceItemId).ProduceResourceNum * mStationData.level);
                Global.mSb.Append("个");
                mOutput3Txt.text = Global.mSb.ToString();
            }
            else if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av3 > 0 && PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av2 > 0)
            {
                Global.mSb.Length = 0;
                Global.mSb.Append("每");
                Global.mSb.Append((Singleton<Table.FortressResManager>.Instance.GetItem(mStationData.resourceItemId).ProduceResourceCycle * (1 - (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av3 / 100f))).ToString("f0"));
                Global.mSb.Append("分钟产出");
                Global.mSb.Append((Singleton<Table.FortressResManager>.Instance.GetItem(mStationData.resourceItemId).ProduceResourceNum * mStationData.level+ PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av2));
                Global.mSb.Append("个");
                mOutput3Txt.text = Global.mSb.ToString();
            }
            else
            {
                Global.mSb.Length = 0;
                Global.mSb.Append("每");
                Global.mSb.Append(Singleton<Table.FortressResManager>.Instance.GetItem(mStationData.resourceItemId).ProduceResourceCycle);
                Global.mSb.Append("分钟产出");
                Global.mSb.Append((Singleton<Table.FortressResManager>.Instance.GetItem(mStationData.resourceItemId).ProduceResourceNum * mStationData.level));
                Global.mSb.Append("个");
                mOutput3Txt.text = Global.mSb.ToString();
            }

            mOutput4Txt.text = "当前资源：";
            // Names the produced item: the fortress resource row gives an item id, which is looked
            // up in the item table.
            mOutput5Txt.text = Singleton<Table.ItemManager>.Instance.GetItem(Singleton<Table.FortressResManager>.Instance.GetItem(mStationData.resourceItemId).ProduceResourceID).Name;
        }
        else
        {
            mOutput2Txt.text = "--";
            mOutput3Txt.text = "--";
            mOutput4Txt.text = "当前资源：";
            mOutput5Txt.text = "--";
        }
    }
    /// <summary>
    /// 显示资源数
    /// </summary>
    public void DoShowResourceNum()
    {
        Global.mSb.Length = 0;
        Global.mSb.Append(mResourceNum.ToString());
        Global.mSb.Append("个");
        mOutput1Txt.text = Global.mSb.ToString();
    }
    

    /// <summary>
    /// Changes only the stored value; the energy text and bar update when DoShowDetail runs next.
    /// </summary>
    public void SetEnergy(int energy)
    {
        mStationData.electricEnergy = energy;
    }

    /// <summary>
    /// Fills the header, owner, creator, description, level, key count, location and supporter
    /// list, then starts the picture load. It also calls OnDetailShow, which sends a request.
    /// </summary>
    public void UpdateUI()
    {
        if (mStationData == null)
        {
            return;
        }

        // Only the none, blue and green camps recolour the name; any other camp keeps the white
        // set by InitUI.
        if (mStationData.camp == (int)ECampType.CampNone) { mStationNameTxt.color = Global.CampChannelWhiteColor; }
        else if (mStationData.camp == (int)ECampType.CampBlue) { mStationNameTxt.color = Global.CampChannelBlueColor; }
        else if (mStationData.camp == (int)ECampType.CampGreen) { mStationNameTxt.color = Global.CampChannelGreenColor; }
        mStationNameTxt.text = mStationData.name;

        OnDetailShow();

        // With no controller, string 186 is shown in white. With a controller, only blue and green
        // recolour it, so other camps keep whatever colour the text had before.
        if (string.IsNullOrEmpty(mStationData.controllerName))
        {
            mYongYouNameTxt.text = Singleton<Table.StrDicManager>.Instance.GetItem(186).Str;
            mYongYouNameTxt.color = Global.CampChannelWhiteColor;
        }
        else
        {
            mYongYouNameTxt.text = mStationData.controllerName;
            if (mStationData.camp == (int)ECampType.CampBlue) { mYongYouNameTxt.color = Global.CampChannelBlueColor; }
            else if (mStationData.camp == (int)ECampType.CampGreen) { mYongYouNameTxt.color = Global.CampChannelGreenColor; }

        }
      
        mChuangJianNameTxt.text = mStationData.creatorName;

        // The creator's colour comes from creatorCamp, not the station camp, and is only changed
        // for blue or green.
        if (mStationData.creatorCamp == (int)ECampType.CampBlue) { mChuangJianNameTxt.color = Global.CampChannelBlueColor; }
        else if (mStationData.creatorCamp == (int)ECampType.CampGreen) { mChuangJianNameTxt.color = Global.CampChannelGreenColor; }



        mJieShaoTxt.text = mStationData.description;
        mLevelTxt.text = mStationData.level.ToString();
        // Key count is the number of pack items of type 18 whose id matches this station.
        mKeyNumTxt.text = PCompSingleTon<DATA_PlayerInfo>.GetIns.GetPackItemNumByTid(18, mStationData.id).ToString();
        mLocationTxt.text = mStationData.fortressAddress;

        // With supporters, both backgrounds grow (834/783 versus 677/636) to make room for the
        // supporter block. Without them, the block is hidden.
        if (mStationData.addCorePlayerNames.Length > 0)
        {
            mBg1.sizeDelta = new Vector2(mBg1.sizeDelta.x, 834);
            mBg2.sizeDelta = new Vector2(mBg2.sizeDelta.x, 783);
            mSupBg.SetActive(true);
            mSupporterTxt.gameObject.SetActive(true);
            string str1 = string.Empty, str2 = string.Empty;
            // Builds a single rich-text line: each name is wrapped in its camp's colour tags and
            // separated by "、". A newline follows the last name, and string 185 is added after it.
            // With two names, that gives "A、B\n" plus the string.
            for (int i = 0; i < mStationData.addCorePlayerNames.Length; ++i)
            {
                // Only blue and green set str2, and str2 is not cleared between iterations.
                switch ((ECampType)mStationData.addCorePlayerNames[i].playerCamp)
                {
                    case ECampType.CampBlue:
                        str2 = Global.TxtColorCampBlueStr + mStationData.addCorePlayerNames[i].playerName + Global.TxtColorEndStr;
                        break;
                    case ECampType.CampGreen:
                        str2 = Global.TxtColorCampGreenStr + mStationData.addCorePlayerNames[i].playerName + Global.TxtColorEndStr;
                        break;
                }
                str1 += str2;

                if (i < mStationData.addCorePlayerNames.Length - 1)
                {
                    str1 += "、";
                }
                else
                {
                    str1 += "\n";
                }
            }
            str1 += Singleton<Table.StrDicManager>.Instance.GetItem(185).Str;
            mSupporterTxt.text = str1;
        }
        else
        {
            mBg1.sizeDelta = new Vector2(mBg1.sizeDelta.x, 677);
            mBg2.sizeDelta = new Vector2(mBg2.sizeDelta.x, 636);
            mSupBg.SetActive(false);
            mSupporterTxt.gameObject.SetActive(false);
        }

        // load fortress image
        if (mPhotoSprite != null)
        {
            Destroy(mPhotoSprite);
            mPhotoSprite = null;
        }
        LoadFortressImage(mStationData.image);
    }


    public void LoadFortressImage(string headStr)
    {
        StartCoroutine(loadFortressImage(headStr));
    }
    /// <summary>
    /// Prefers a cached URL from PhotoCacheCtrl for this id and image version. When none exists, it
    /// builds a remote URL that asks for a 200×200 crop with a time-version query, then waits for
    /// the download.
    /// </summary>
    IEnumerator loadFortressImage(string str)
    {
        bool islocal = true;
        string url = PCompSingleTon<PhotoCacheCtrl>.GetIns.GetFortressImageUrl(mStationData.id, mStationData.imageVersion);
        if (string.IsNullOrEmpty(url))
        {
            // islocal records whether the cache was used, so only remote downloads are written
            // back to the cache.
            islocal = false;
            url = string.Format(PSystemSetting.GetIns.mFortressPicURL + "{0}?imageView2/1/w/200/h/200/?v={1}", str, PCompSingleTon<PSTime>.GetIns.GetTimeVersion());
        }
        WWW www = new WWW(url);

        yield return www;

        if (www.isDone && www.error == null)
        {
            Texture2D tex = www.texture;
            // Uses the whole texture with a bottom-left pivot. Making the picture visible again
            // undoes the hide colour set by InitUI.
            mPhotoSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
            mFortressImage.sprite = mPhotoSprite;
            mFortressImage.color = Global.ShowColor;
            // The cache entry is written only when it is missing for this id and version, keyed by
            // id, file name and image version.
            if (!islocal && !PCompSingleTon<PhotoCacheCtrl>.GetIns.CheckFCache(mStationData.id, mStationData.imageVersion))
            {
                var temp = new stPhotoCacheIndex
                {
                    id = mStationData.id,
                    filename = mStationData.image,
                    version = mStationData.imageVersion
                };
                PCompSingleTon<PhotoCacheCtrl>.GetIns.ChangeFCache(temp, tex);
            }
        }
        else
        {
            // On failure the picture stays hidden and only the image name is logged.
            Debuger.LogError("loadFortressImage error : " + str);
        }
    }


    protected override void OnCloseUI()
    {
        // Releases assets no longer referenced once the panel closes, such as textures from
        // destroyed sprites.
        Resources.UnloadUnusedAssets();
    }
}
