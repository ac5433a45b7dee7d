/*
 * Shows a popup for one fortress key: its station's name, level, controller, energy, combat
 * figures and picture, plus buttons to pick the key up, recharge the fortress or extract keys from
 * the pack. Callers set mPackData and call SetData before opening, then choose a mode with
 * ToPickUp or ToCheak; ToCheak also assigns the delegates that the recharge and drop buttons
 * invoke. OnOpenUI sends request 36, and UpdateUI and DoShowDetail then fill the fields from
 * mStationData and the table row that SetData picked. Button handlers send HTTP requests, and the
 * public success methods (OnPickUpSuc, ReChangeSuc, UpDateOnOperate) react to the answers.
 */
using DG.Tweening;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using System;
using Table;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Single shared instance, created through PUISingleTon and kept alive across scene loads by
/// AwakeCallback.
/// </summary>
public class UI_FortressKeyDetail : PUISingleTon<UI_FortressKeyDetail>
{
    public PackItem mPackData;

    public stEntitiesBase mChoseNpc;

    public SceneRole mChoseNpcRole;

    Button mCloseBtn;

    Text mNameTxt;

    Text mLvelTxt;

    Text mControllerTxt;

    int mHaveNum;

    Text mHaveNumTxt;

    RectTransform mEnergyBarRect;

    Text mElectricEnergyTxt1;
    Text mElectricEnergyTxt2;

    public StationData mStationData;

    private Table.Fortress mFortressTbData;

    private Table.FortressMiracle mMiracleTbData;

    //能量球大小变化范围
    float mEnergyRectWight = 450f;
        
    Button mDropBtn;
    Button mReChargeBtn;

    Text mABtnTxt;
    Text mBBtnTxt;

    GameObject mCheakStateButtons;
    Button mPickUpBtn;

    /// <summary>
    /// Invoked by the recharge button; ToCheak sets it to DoRecharge, and the drop button uses
    /// BButtonClk, which ToCheak sets to DoDropKey.
    /// </summary>
    public PAction AButtonClk;
    public PAction BButtonClk;

    /// <summary>
    /// True in check mode and false in pick-up mode; UpdateUI reads it to decide whether to lock
    /// recharging for a station of another camp.
    /// </summary>
    bool misCheak;

    Button mOpenFortressInfoBtn;

    Button mCopyDetailBtn;
    Button mPicDetailBtn;
    GameObject mDetailWindow;
    Button mBackToPicBtn;

    Text mDetailTitleTxt;
    Text mDetail1Txt;
    Text mDetail2Txt;
    Text mDetail3Txt;
    Text mDetail4Txt;
    Text mDetail5Txt;
    
    //限时物品图片
    Image   mFortressImage;
    /// <summary>
    /// Sprite built from the downloaded picture; UpdateUI destroys the old one before loading the
    /// next, so only one is held at a time.
    /// </summary>
    public Sprite mPhotoSprite;

    //详情背景图
    RectTransform mBg1;
    RectTransform mBg2;

    GameObject mRechargeEff;
    
    /// <summary>
    /// Builds the window from the prefab, parents it to this object and then binds its child
    /// widgets, so FindObj can only run after the root is attached.
    /// </summary>
    protected override void AwakeCallback()
    {
        mUIType = EUIType.Box;
        SetNotDestroy();
        SetUILayer(EUIlayer.PopUpWindow);
        mUIRoot = PResMgr.GetObj("uiwidget__key_xinxi");
        mUIRoot.transform.SetParent(transform, false);
        FindObj();
    }

    /// <summary>
    /// Looks up every child widget by its name under this object and wires each button's listener
    /// once; any node that is not found fails at GetComponent.
    /// </summary>
    void FindObj()
    {
        mCloseBtn = PGetChild(gameObject, "close_Button").GetComponent<Button>();
        mCloseBtn.onClick.AddListener(CloseUI);

        //道具名字
        mNameTxt = PGetChild(gameObject, "name").GetComponent<Text>();
        //道具等级
        mLvelTxt = PGetChild(gameObject, "lv").GetComponent<Text>();
        //占领者名字
        mControllerTxt = PGetChild(gameObject, "name01").GetComponent<Text>();

        //己方占有数
        mHaveNumTxt = PGetChild(gameObject, "shuliang").GetComponent<Text>();
        
        //2选1的按钮共有节点
        mCheakStateButtons = PGetChild(gameObject, "botton03");

        //拾取按钮
        mPickUpBtn = PGetChild(gameObject, "Button_sq").GetComponent<Button>();
        mPickUpBtn.onClick.AddListener(DoPickUp);
        mDropBtn = PGetChild(gameObject, "dq_botton").GetComponent<Button>();
        mDropBtn.onClick.AddListener(OnDropBtnClk);
        mReChargeBtn = PGetChild(gameObject, "cn_botton").GetComponent<Button>();
        mReChargeBtn.onClick.AddListener(OnReChargeBtnClk);
        
        //提取按钮文字
        mABtnTxt = PGetChild(mReChargeBtn.gameObject, "Text_queren").GetComponent<Text>();
        mBBtnTxt = PGetChild(mDropBtn.gameObject, "Text_queren").GetComponent<Text>();
        
        //打开要塞信息窗口按钮
        mOpenFortressInfoBtn = PGetChild(gameObject, "Button_xq").GetComponent<Button>();
        mOpenFortressInfoBtn.onClick.AddListener(OnOpenFortressInfoBtnClk);

        //显示钥匙参数按钮
        mCopyDetailBtn = PGetChild(gameObject, "xq_Button").GetComponent<Button>();
        mPicDetailBtn = PGetChild(gameObject, "jz_tu").GetComponent<Button>();
        mCopyDetailBtn.onClick.AddListener(OnDetailShow);
        // The copy detail button and the picture both open the same parameter window.
        mPicDetailBtn.onClick.AddListener(OnDetailShow);

        //钥匙参数显示窗口
        mDetailWindow = PGetChild(gameObject, "jz_xiangqing");
        //参数窗口点击切换回钥匙图片
        mBackToPicBtn = PGetChild(gameObject, "jz_xiangqing").GetComponent<Button>();
        // The Button sits on the detail window node itself, so a click anywhere on the open window
        // hides it again.
        mBackToPicBtn.onClick.AddListener(OnBackToPicBtnClk);
        
        //显示要塞参数
        mDetailTitleTxt = PGetChild(mDetailWindow, "nr_Text01").GetComponent<Text>();
        // The five value texts are children of the title text, so each value lines up with one of
        // the title lines that DoShowDetail writes.
        mDetail1Txt = PGetChild(mDetailTitleTxt.gameObject, "Text01").GetComponent<Text>();
        mDetail2Txt = PGetChild(mDetailTitleTxt.gameObject, "Text02").GetComponent<Text>();
        mDetail3Txt = PGetChild(mDetailTitleTxt.gameObject, "Text03").GetComponent<Text>();
        mDetail4Txt = PGetChild(mDetailTitleTxt.gameObject, "Text04").GetComponent<Text>();
        mDetail5Txt = PGetChild(mDetailTitleTxt.gameObject, "Text05").GetComponent<Text>();

        //物品图片
        mFortressImage = PGetChild(gameObject, "jz_tu").GetComponent<Image>();
        
        //能量数值
        mElectricEnergyTxt1 = PGetChild(PGetChild(gameObject, "nl_di03"), "Text01").GetComponent<Text>();
        //要塞能量上限
        mElectricEnergyTxt2 = PGetChild(PGetChild(gameObject, "nl_di03"), "Text03").GetComponent<Text>();

        mEnergyBarRect = PGetChild(gameObject, "nl_tiao").GetComponent<RectTransform>();
        mBg1 = PGetChild(gameObject, "di").GetComponent<RectTransform>();
        mBg2 = PGetChild(gameObject, "diwen").GetComponent<RectTransform>();

        // The recharge particle is loaded once, parented to this window and kept hidden until
        // ReChangeSuc plays it.
        mRechargeEff = PResMgr.GetObj("particle__tx_ui_jizhan_cn");
        mRechargeEff.transform.SetParent(this.transform, false);
        mRechargeEff.SetActive(false);
    }
    /// <summary>
    /// Runs on every open: registers the window in the shared list once, resets the buttons, then
    /// asks the server for this key's fortress with request 36, so mPackData must already be set.
    /// </summary>
    protected override void OnOpenUI()
    {
        //背景板窗口类型一样，点击关闭按钮需要合并窗口到一个LIST
        if (!WindowManager.GetIns.mWindowLayerUIList.Contains(this))
        {
            WindowManager.GetIns.mWindowLayerUIList.Add(this);
        }

        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_tips");
        // InitUI must run before any answer comes back, because it re-enables the buttons that the
        // later detail and camp checks may disable.
        InitUI();

        JsonData data = new JsonData();
        data["fortressId"] = mPackData.fortressId.ToInt();
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(36, data);
    }

    protected override void OnCloseUI()
    {
        //关闭钥匙窗口时同时关闭额外的参数窗口
        PSetActive(mDetailWindow, false);
        // Frees assets that nothing references any longer after the window closes.
        Resources.UnloadUnusedAssets();
    }
    /// <summary>
    /// Puts both action buttons back to enabled and hides the recharge effect, clearing what
    /// DoShowDetail, UpdateUI or DoDropKey left disabled last time.
    /// </summary>
    void InitUI()
    {
        mReChargeBtn.interactable = true;
        mABtnTxt.color = Global.SetBtnEnableTxtColor(mABtnTxt);
        mDropBtn.interactable = true;
        mBBtnTxt.color = Global.SetBtnEnableTxtColor(mBBtnTxt);
        mRechargeEff.SetActive(false);
    }

    /// <summary>
    /// Fills the header from mStationData, which SetData must have set. The name is blue or green
    /// for those two camps and white for any other camp. With no controller the text comes from
    /// string 186 in white; otherwise the controller's name takes the camp color, and for other
    /// camps it keeps the color it already had.
    /// </summary>
    public void UpdateUI()
    {
        if (mStationData.camp == ECAMP.Blue)
        {
            mNameTxt.color = Global.CampChannelBlueColor;
        }
        else if (mStationData.camp == ECAMP.Green)
        {
            mNameTxt.color = Global.CampChannelGreenColor;
        }
        else
        {
            mNameTxt.color = Global.CampChannelWhiteColor;
        }

        mNameTxt.text = mStationData.name;

        mLvelTxt.text = mStationData.level.ToString();

        // The count is the number of KEY items in the player's pack whose table id equals this
        // key's fortressId.
        mHaveNumTxt.text = PCompSingleTon<DATA_PlayerInfo>.GetIns.GetPackItemNumByTid((int)ITEMSUBTYPE.KEY, (int)mPackData.fortressId).ToString();
        
        if (string.IsNullOrEmpty(mStationData.controllerName))
        {
            mControllerTxt.text =Singleton<Table.StrDicManager>.Instance.GetItem(186).Str;
            mControllerTxt.color = Global.CampChannelWhiteColor;
        }
        else
        {
            mControllerTxt.text = mStationData.controllerName;
            if (mStationData.camp == ECAMP.Blue)
            {
                mControllerTxt.color = Global.CampChannelBlueColor;
            }
            else if (mStationData.camp == ECAMP.Green)
            {
                mControllerTxt.color = Global.CampChannelGreenColor;
            }
        }

        // In check mode a station of another camp than the player's cannot be recharged, so the
        // button is locked for as long as the window stays open.
        if (mStationData.camp != PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp && misCheak)
        {
            mReChargeBtn.interactable = false;
            mABtnTxt.color = Global.SetBtnUnableTxtColor(mABtnTxt);
        }

        if (mPhotoSprite != null)
        {
            // Destroys the previous picture's sprite before the coroutine starts, so a new station
            // never shows or leaks the old one.
            GameObject.Destroy(mPhotoSprite);
            mPhotoSprite = null;
        }

        LoadFortressImage(mStationData.image);
    }

    /// <summary>
    /// Called after a pick-up or extract changes the pack: refreshes the key count and closes the
    /// window once no key of this fortress is left.
    /// </summary>
    public void UpDateOnOperate()
    {
        
        mHaveNumTxt.text = PCompSingleTon<DATA_PlayerInfo>.GetIns.GetPackItemNumByTid((int)ITEMSUBTYPE.KEY, (int)mPackData.fortressId).ToString();

        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.GetPackItemNumByTid((int)ITEMSUBTYPE.KEY, (int)mPackData.fortressId) == 0)
        {
            CloseUI();
        }
    }

    /// <summary>
    /// Chooses the table data that DoShowDetail reads. An id below 100000 is looked up as a miracle
    /// and turned into a temporary fortress row; any other id reads FortressManager row (1, level).
    /// For example, id 5000 uses the miracle table and id 200000 at level 3 uses row (1, 3).
    /// </summary>
    public void SetData(StationData data)
    {
        mStationData = data;
        if (mStationData.id < 100000)
        {
            mMiracleTbData = Singleton<Table.FortressMiracleManager>.Instance.GetItem((int)mStationData.id);
            mFortressTbData = Singleton<Table.FortressMiracleManager>.Instance.MakeTempFortressTbInfo(mMiracleTbData);
        }
        else
        {
            mFortressTbData = Singleton<FortressManager>.Instance.GetItem(1, (int)mStationData.level);
        }
    }

    /// <summary>
    /// Pick-up mode shows only the pick-up button and sets the shorter background heights, 791 and
    /// 749.
    /// </summary>
    public void ToPickUp()
    {
        misCheak = false;
        mCheakStateButtons.GSetActive(false);
        mPickUpBtn.gameObject.GSetActive(true);
        mBg1.sizeDelta = new Vector2(mBg1.sizeDelta.x, 791);
        mBg2.sizeDelta = new Vector2(mBg2.sizeDelta.x, 749);
    }

    /// <summary>
    /// Check mode shows the recharge/drop pair, binds their delegates and sets the taller
    /// background heights, 868 and 822; call it before either button can be clicked.
    /// </summary>
    public void ToCheak()
    {
        
        misCheak = true;
        mCheakStateButtons.GSetActive(true);
        mPickUpBtn.gameObject.GSetActive(false);
        AButtonClk = DoRecharge;
        BButtonClk = DoDropKey;
        mBg1.sizeDelta = new Vector2(mBg1.sizeDelta.x, 868);
        mBg2.sizeDelta = new Vector2(mBg2.sizeDelta.x, 822);
    }

    /*
    打开要塞详细参数窗口
     */
    private void OnDetailShow()
    {
        mDetailWindow.GSetActive(true);
    }

    /// <summary>
    /// 显示详细数据
    /// </summary>
    public void DoShowDetail()
    {
        //让参数显示窗口显示固定的说明
        Global.mSb.Length = 0;
        // Global.mSb is a shared builder, so its Length is reset to zero before each new text is
        // built.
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

        Global.mSb.Length = 0;
        // The energy cap is MaxEnergy plus the bonus av5. For example, MaxEnergy 1000, av5 200 and
        // energy 600 show "1000+200", give per = 600 / 1200 = 0.5 and a bar width of 225.
        Global.mSb.AppendFormat("{0}",mStationData.electricEnergy);
        mElectricEnergyTxt1.text = Global.mSb.ToString();
        float per;
        if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av5 == 0)
        {
            Global.mSb.Length = 0;
            Global.mSb.AppendFormat("{0}",mFortressTbData.MaxEnergy);
            mElectricEnergyTxt2.text = Global.mSb.ToString();
            // The energy is cast to int first, which drops any fraction before the division.
            per = (int)mStationData.electricEnergy / (float)mFortressTbData.MaxEnergy;
        }
        else
        {
            Global.mSb.Length = 0;
            Global.mSb.AppendFormat("{0}+{1}",mFortressTbData.MaxEnergy,PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av5.ToString());
            mElectricEnergyTxt2.text = Global.mSb.ToString();
            per = (int)mStationData.electricEnergy / ((float)mFortressTbData.MaxEnergy + (float)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av5);
        }

        //电量维持在合适参数上
        if (per >= 1f)
        {
            per = 1f;
            mReChargeBtn.interactable = false;
            mABtnTxt.color = Global.SetBtnUnableTxtColor(mABtnTxt);
        }
        mEnergyBarRect.sizeDelta = new Vector2(mEnergyRectWight * per, mEnergyBarRect.sizeDelta.y);

        if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av6 == 0)
        {
            // Attack and defence show the table value alone, or "value+bonus" when av6 or av7 is
            // not zero.
            mDetail1Txt.text = mFortressTbData.AttackValue.ToString();
        }
        else
        {
            Global.mSb.Length = 0;
            Global.mSb.AppendFormat("{0}", mFortressTbData.AttackValue.ToString());
            Global.mSb.AppendFormat( "+");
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
            Global.mSb.AppendFormat("{0}", mFortressTbData.DefenceValue.ToString());
            Global.mSb.AppendFormat( "+");
            Global.mSb.AppendFormat( PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av7.ToString());
            mDetail2Txt.text = Global.mSb.ToString();
        }
        // Attack range takes string 261 as its unit, the same unit used for the link distance
        // below.
        mDetail3Txt.text = mFortressTbData.AttackRange.ToString() + Singleton<Table.StrDicManager>.Instance.GetItem(UIString.STRING_ID_261).Str;

        if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av8 == 0)
        {
            Global.mSb.Length = 0;
            Global.mSb.AppendFormat( "{0}",mFortressTbData.MaxLinkDistance);
            Global.mSb.AppendFormat( Singleton<Table.StrDicManager>.Instance.GetItem(UIString.STRING_ID_261).Str);
            mDetail4Txt.text = Global.mSb.ToString();
        }
        else
        {
            Global.mSb.Length = 0;
            // A non-zero av8 is shown as a percentage of the distance: 500 with av8 20 gives
            // "500*120%" followed by the unit.
            Global.mSb.AppendFormat( "{0}",mFortressTbData.MaxLinkDistance);
            Global.mSb.AppendFormat("*");
            Global.mSb.AppendFormat("{0}", (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av8 + 100));
            Global.mSb.AppendFormat("%");
            Global.mSb.AppendFormat( Singleton<StrDicManager>.Instance.GetItem(UIString.STRING_ID_261).Str);//米
            mDetail4Txt.text = Global.mSb.ToString();
        }
        if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av4 == 0)
        {
            Global.mSb.Length = 0;
            Global.mSb.Append(mFortressTbData.ConsumptionEnergy);
            Global.mSb.Append("能量/小时");
            mDetail5Txt.text = Global.mSb.ToString();
        }
        else
        {
            Global.mSb.Length = 0;
            // Unlike av8, av4 is shown as the percentage itself with no 100 added: consumption 10
            // with av4 80 gives "10*80%" and then the per-hour label.
            Global.mSb.Append(mFortressTbData.ConsumptionEnergy);
            Global.mSb.Append("*" );
            Global.mSb.Append(PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av4);
            Global.mSb.Append("%");
            Global.mSb.Append("能量/小时" );
            mDetail5Txt.text = Global.mSb.ToString();
        }
     }

    /*
    关闭要塞详细参数窗口
     */
    private void OnBackToPicBtnClk()
    {
        // Only hides the parameter window; the key window stays open.
        mDetailWindow.GSetActive(false);
    }

    /// <summary>
    /// Confirm callback of the UI_DivideItem dialog opened by DoDropKey. It reads the amount from
    /// the dialog's input and uses 1 if the dialog was never built, then sends request 96 with
    /// fortressId and num.
    /// </summary>
    private void OnDivide()
    {
        //直接进行提取
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_wpxh");
        int haveNum = 1;
        if (PUISingleTon<UI_DivideItem>.IsBuild)
        {
            haveNum = PUISingleTon<UI_DivideItem>.GetIns.mDivideNumInput.text.ToInt();
        }
        
        JsonData data = new JsonData();
        data["fortressId"] = mPackData.fortressId.ToInt();
        data["num"] = haveNum;

        PCompSingleTon<GameClient>.GetIns.SendHttpReq(96, data);
    }

    /// <summary>
    /// Asks the server to pick up the chosen scene entity, sending its id, detection index and
    /// position index with request 51. The close button is locked for 5 seconds so the window
    /// cannot be dismissed while the reply is pending; OnPickUpSuc closes it on success.
    /// </summary>
    private void DoPickUp()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");
        JsonData data = new JsonData();
        data["itemId"] = mChoseNpc.id;
        data["detectionIndex"] = mChoseNpc.detectionIndex;
        data["posIndex"] = mChoseNpc.posIndex;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(51, data);

        mCloseBtn.interactable = false;
        // Invoke finds the method by its name, so renaming ResetCloseBtn would leave the close
        // button locked.
        Invoke("ResetCloseBtn", 5f);
    }

    void ResetCloseBtn()
    {
        mCloseBtn.interactable = true;
    }

    /// <summary>
    /// Called when the pick-up succeeds. An Item or FortressKey entity is taken out of the scene
    /// list and its role removed; other types stay. It then sends request 17 with an empty body and
    /// closes the window.
    /// </summary>
    public void OnPickUpSuc()
    {
        if (mChoseNpcRole != null)
        {
            if (mChoseNpc.type == EEntitiesType.Item)
            {
                PCompSingleTon<DATA_SceneData>.GetIns.mSceneObjList.Remove(mChoseNpcRole);
                mChoseNpcRole.RemoveRole();
            }

            if (mChoseNpc.type == EEntitiesType.FortressKey)
            {
                PCompSingleTon<DATA_SceneData>.GetIns.mSceneObjList.Remove(mChoseNpcRole);
                mChoseNpcRole.RemoveRole();
            }
        }

        JsonData data = new JsonData();
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(17, data);

        CloseUI();
    }

    private void OnDropBtnClk()
    {
        // BButtonClk is assigned only in ToCheak, so this depends on check mode having been set at
        // least once.
        BButtonClk();
    }
    
    /// <summary>
    /// Locks the drop button for one second. A pack entry with an index above zero is sent straight
    /// to request 20. Otherwise the UI_DivideItem dialog opens with this key's table id and count,
    /// and OnDivide sends the request once the player confirms.
    /// </summary>
    private void DoDropKey()
    {
        mDropBtn.interactable = false;
        mBBtnTxt.color = Global.SetBtnUnableTxtColor(mBBtnTxt);

        if (mPackData.index > 0)
        {
            JsonData data = new JsonData();
            data["index"] = mPackData.index.ToInt();
            PCompSingleTon<GameClient>.GetIns.SendHttpReq(20,data);
        }
        else
        {
            PUISingleTon<UI_DivideItem>.GetIns.mTipStr = "确认提取";
            PUISingleTon<UI_DivideItem>.GetIns.OnConfirmClk = OnDivide;
            PUISingleTon<UI_DivideItem>.GetIns.mItemID = (int)mPackData.tbId;
            PUISingleTon<UI_DivideItem>.GetIns.mHaveNum = (int)mPackData.num;
            PUISingleTon<UI_DivideItem>.GetIns.OpenUI();
        }
        // Runs in both branches, so the divide dialog is refreshed even when the request went
        // straight to the server.
        PUISingleTon<UI_DivideItem>.GetIns.UpdateUI();
        // ResetThrowBtn is also found by name through Invoke.
        Invoke("ResetThrowBtn",1f);
    }

    void ResetThrowBtn()
    {
        mDropBtn.interactable = true;
        mBBtnTxt.color = Global.SetBtnEnableTxtColor(mBBtnTxt);
    }

    private void OnReChargeBtnClk()
    {
        AButtonClk();
    }
    /// <summary>
    /// Stops with an error tip when the player's energy is below the recharge cost. Otherwise it
    /// sends request 97 with the station id and the current GPS position, with x as latitude and y
    /// as longitude.
    /// </summary>
    private void DoRecharge()
    {
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.electricEnergy < PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.Recharge)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(ERROR_CODE.PLAYERELECTRICENERGYNOTENOUGH);
            return;
        }
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");
        JsonData data = new JsonData();
        data["fortressId"] = ((int)mStationData.id).ToInt();
        data["latitude"] = (double)PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSPos.x;
        data["longitude"] = (double)PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSPos.y;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(97, data);
    }

    /// <summary>
    /// Called when recharging succeeds: plays the sound and restarts the particle that FindObj
    /// created and hid.
    /// </summary>
    public void ReChangeSuc()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_ui_jizhan_cn");
        mRechargeEff.SetActive(true);
        mRechargeEff.PlayParticle();
    }

    private void OnOpenFortressInfoBtnClk()
    {
        PUISingleTon<UI_BStationDetail>.GetIns.OpenUI();
        PUISingleTon<UI_BStationDetail>.GetIns.UpdateUI();
    }

    /// <summary>
    /// Rewrites both energy texts from mStationData the same way DoShowDetail does, and locks the
    /// recharge button when the energy reaches the cap.
    /// </summary>
    public void UpdateEnergy(int curEnergy)
    {
        mElectricEnergyTxt1.text = string.Format("{0}", mStationData.electricEnergy);
        float  per;
        if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av5 == 0)
        {
            mElectricEnergyTxt2.text = string.Format("{0}",mFortressTbData.MaxEnergy);
            per = (int)mStationData.electricEnergy / (float)mFortressTbData.MaxEnergy;
        }
        else
        {
            mElectricEnergyTxt2.text = string.Format("{0}+{1}",mFortressTbData.MaxEnergy,PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av5);
            per = (int)mStationData.electricEnergy / ((float)mFortressTbData.MaxEnergy + (float)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData.av5);
        }
        if (per >= 1f)
        {
            per = 1f;
            mReChargeBtn.interactable = false;
            mABtnTxt.color = Global.SetBtnUnableTxtColor(mABtnTxt);
        }
    }

    /// <summary>
    /// 要塞 物品图片  
    /// </summary>
    /// <param name="headStr"></param>
    public void LoadFortressImage(string headStr)
    {
        StartCoroutine(loadFortressImage(headStr));
    }
    /// <summary>
    /// Asks PhotoCacheCtrl for a cached URL keyed by station id and image version; if there is
    /// none, it builds the remote URL from the image name and marks the load as not local.
    /// </summary>
    IEnumerator loadFortressImage(string str)
    {
        bool islocal = true;
        string url = PCompSingleTon<PhotoCacheCtrl>.GetIns.GetFortressImageUrl((int)mStationData.id, (int)mStationData.imageVersion);
        if (string.IsNullOrEmpty(url))
        {
            islocal = false;
            // The query string requests a 200 by 200 view, and the time version makes the request
            // URL change as that version changes.
            url = string.Format(PSystemSetting.GetIns.mFortressPicURL + "{0}?imageView2/1/w/200/h/200/?v={1}", str, PCompSingleTon<PSTime>.GetIns.GetTimeVersion());
        }
        WWW www = new WWW(url);

        yield return www;

        if (www.isDone && www.error == null)
        {

            Texture2D tex = www.texture;
            // The sprite covers the whole texture with its pivot at the bottom-left corner
            // (Vector2.zero).
            mPhotoSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
            mFortressImage.sprite = mPhotoSprite;
            mFortressImage.color = Global.ShowColor;

            // Only a remote download that is not yet cached for this id and version is written to
            // the cache, so the next open loads the cached copy.
            if (!islocal && PCompSingleTon<PhotoCacheCtrl>.GetIns.CheckFCache((int)mStationData.id, (int)mStationData.imageVersion) == false)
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
            // On failure the old sprite has already been destroyed by UpdateUI, so the image keeps
            // no picture from this load.
            Debuger.LogError("loadFortressImage error : " + str);
        }
    }
}
