/*
 * Shows an item-detail popup for one backpack entry, a looked-up item id, or a chest reward. It
 * displays a preview model or icon, the level, the holding limit, the type, stats and up to three
 * action buttons. SetDate fills the view from a PackItem and binds the two action delegates.
 * SetCheckInfo fills it read-only from an id. ToChestOpen, Topickup and ToChangeEquip choose which
 * buttons appear, and OnOpenUI then runs UpdateUI to finish names, counts and button states. Ids
 * above 1000000 are read from EquipManager as equipment and all others from ItemManager. While
 * mIsChestTip is set, each close shows the next chest reward until the reward list runs out.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;
using Table;
/// <summary>
/// Singleton popup placed on the second UI layer. It caches its child controls once in FindObj, and
/// each SetDate or SetCheckInfo call rewrites those controls in place.
/// </summary>
public class UI_ItemDetail : PUISingleTon<UI_ItemDetail> {

    // 道具详情UI
	//UIroot -------------前缀:ui_root__
	//mInfo1 -------------前缀:nr_Text__
	//mInfo2 -------------前缀:nr_Text__
	//mInfo3 -------------前缀:nr_Text__
	//mItemLvlTxt--------------前缀:lv_
    //mItemTypeTxt--------------前缀:type_
    //mOverlayNum------------
    //misTradeTips-------------前缀:istrade_
    //mIsEquiped---------------前缀:yizhuangbei_
    //mKindValue---------------
	//mDetailTxt -------------
	//mExtraTxt -------------
	//mCloseBtn ---------------前缀:ButtonBack
	//mUseBtn ---------------前缀:sy_botton
	//mThrowBtn ---------------前缀:dq_botton
	//mPickUpBtn ---------------前缀:sq_botton
	//mPickUpBtnTxt --- ---前缀:sq_botton_Text_queren
    //mRawImage---------------前缀:ImgItem_
    //mNameTxt---------------前缀:Text_name_
    //mContentTxt---------------前缀:Text_shuoming_
    //mNumTxt---------------前缀:Text_shuliang_
    //ABtnTxt---------------前缀:sy_botton_Text_queren_
    //BBtnTxt---------------前缀:dq_botton_Text_queren_

    #region 各控件
    private GameObject mInfo1;
    private GameObject mInfo2;
    private GameObject mInfo3;
    /// <summary>
    /// True when the shown equipment's Type is TermianBuff. In that case all stats are written to
    /// the third info text, which is shown alone in place of the first two.
    /// </summary>
    private bool mIsTEquip = false; 
    private Text mItemLvlTxt;
    private Text mOverlayNumTxt;
    private Text mItemTypeTxt;
    private GameObject misTradeTips;
    private GameObject mIsEquiped;
    private Text mKindValue;
    private Text mDetailTxt;
    private Text mExtraTxt;
    private Text mTEquipTxt;
    private Button mCloseBtn;
    private Button mUseBtn;
    private Button mThrowBtn;
    private Button mPickUpBtn;
    private Text mPickUpBtnTxt;
    private RawImage mRawImage;
    /// <summary>
    /// Icon prefab instance shown in place of mRawImage for ids 19, 20 and 21. SetCheckInfo,
    /// CloseSelf and the last chest close destroy it; other paths only overwrite the reference.
    /// </summary>
    private GameObject mTempImage;
    private Text mNameTxt;
    private Text mContentTxt;
    private Text mNumTxt;
    /// <summary>
    /// These two background rects are resized on every fill so their height follows the stat text
    /// or the fixed item layout.
    /// </summary>
    private RectTransform mMoveBottom1;
    private RectTransform mMoveBottom2;
    #endregion

    #region 传递参数
    //壳体引用
    public stEntitiesBase mChoseNpc;
    /// <summary>
    /// Scene role that OnPickUpSuc removes from DATA_SceneData.mSceneObjList and from the scene.
    /// The id, detectionIndex, posIndex and type sent by the pick-up code come from mChoseNpc.
    /// </summary>
    public SceneRole mChoseNpcRole;
    //道具数据
    private PackItem mPackData;
    /// <summary>
    /// Set only when the last filled id was 1000000 or below. OnPickUpClk, OnUseItem, UpdateUI and
    /// UpDateOnOperate read it later, so it must be filled before any of them runs.
    /// </summary>
    private Item mItemData;
    /// <summary>
    /// Set only when the last filled id was above 1000000. UpdateUI and OnEquip read it to label
    /// the item and to mark it as equipped.
    /// </summary>
    private Equip mEquipData;
    //关闭后调用
    public PAction OnCloseDetail;
    //是否能操作
    private bool mIsOperate = false;
    //是否仅查看
    private bool mIsCheak=false;
    //是否宝箱奖励
    private bool mIsChestTip = false;
    //按键文字
    private Text ABtnTxt;
    private Text BBtnTxt;
    //按钮绑定函数
    public PAction AButtonClk;
    /// <summary>
    /// The button listeners call these two delegates instead of fixed handlers. SetDate binds A to
    /// OnUseItem and B to ThrowItem, and UpdateUI rebinds A to EquipItem for equipment, so changing
    /// behaviour never needs the listeners to be rewired.
    /// </summary>
    public PAction BButtonClk;
    //宝箱打开动画
    private Animator mChestOpenAntor;
    //等级文字默认颜色
    private Color mDefaultColor;
    #endregion


    /// <summary>
    /// Runs once when the singleton is built. It marks the panel to survive scene changes, loads
    /// the panel prefab under this object, and then caches its controls.
    /// </summary>
    protected override void AwakeCallback()//初始化
    {
        mUIType = EUIType.SecondLayer;
        SetNotDestroy();//切换场景不删除UI
        SetUILayer(EUIlayer.UnityGUILayer);
		// SetParent with false keeps the prefab's local layout values instead of its world
		// position.
		mUIRoot = PResMgr.GetObj ("uipanel__wupin_xinxi");
		mUIRoot.transform.SetParent (this.transform,false);
		// Must run after the panel is parented, because every PGetChild lookup searches under this
		// object.
		FindObj ();
    }

	/// <summary>
	/// Finds each control by child name, takes its component, and adds each button listener once.
	/// If a name is missing from the prefab, the GetComponent call that follows fails.
	/// </summary>
	void FindObj () {
        mInfo1 = PGetChild(gameObject, "nr_Text01");
        mInfo2 = PGetChild(gameObject, "nr_Text02");
        mInfo3 = PGetChild(gameObject, "nr_Text03");
        mItemLvlTxt = PGetChild(gameObject, "lv").GetComponent<Text>();
        mOverlayNumTxt=PGetChild(gameObject,"overlaynum").GetComponent<Text>();
        mItemTypeTxt = PGetChild(gameObject, "type").GetComponent<Text>();
        misTradeTips=PGetChild(gameObject, "istrade");
        // The trade tip and the energy line start hidden. SetDate and SetCheckInfo turn them on
        // again only for items that need them.
        PGameObjectExtend.GSetActive(misTradeTips,false);//是否商财
        mIsEquiped = PGetChild(gameObject, "yizhuangbei");//是否已装备
        PGameObjectExtend.GSetActive(misTradeTips, false);

        mKindValue = PGetChild(gameObject, "kindvalue").GetComponent<Text>();
        PGameObjectExtend.GSetActive(mKindValue.gameObject, false);
        mDetailTxt = mInfo1.GetComponent<Text>();
        mExtraTxt = mInfo2.GetComponent<Text>();
        // The three info objects double as Text holders: info1 holds the main stat column, info2
        // holds the accuracy and critical column, and info3 holds the full list for TermianBuff
        // equipment.
        mTEquipTxt = mInfo3.GetComponent<Text>();
        mMoveBottom1 = PGetChild(gameObject, "di01").GetComponent<RectTransform>();
        mMoveBottom2=PGetChild(gameObject,"gezi_di").GetComponent<RectTransform>();
        mCloseBtn = PGetChild(gameObject, "ButtonBack").GetComponent<Button>();
        // The close button is routed through OnCoverBtnClk, so in chest mode a close advances to
        // the next reward instead of closing the popup.
        mCloseBtn.onClick.AddListener(OnCoverBtnClk);
        mRawImage = PGetChild(gameObject, "RawImage").GetComponent<RawImage>();
        mRawImage.gameObject.SetActive(true);
        mNameTxt = PGetChild(gameObject, "Text_name").GetComponent<Text>();
        mContentTxt = PGetChild(gameObject, "Text_shuoming").GetComponent<Text>();
        mNumTxt = PGetChild(gameObject, "Text_shuliang").GetComponent<Text>();

        mUseBtn = PGetChild(gameObject, "sy_botton").GetComponent<Button>();
        // The use and extract listeners only forward to AButtonClk and BButtonClk, which are
        // rebound on every fill.
        mUseBtn.onClick.AddListener(OnUseClk);
        mThrowBtn= PGetChild(gameObject, "dq_botton").GetComponent<Button>();
        mThrowBtn.onClick.AddListener(OnThrowClk);
        mPickUpBtn = PGetChild(gameObject, "sq_botton").GetComponent<Button>();
        mPickUpBtn.onClick.AddListener(OnPickUpClk);
        // Each button's label is a child named Text_queren. The label is cached so its text and
        // colour can follow the enabled state.
        ABtnTxt = PGetChild(mUseBtn.gameObject, "Text_queren").GetComponent<Text>();
        BBtnTxt = PGetChild(mThrowBtn.gameObject, "Text_queren").GetComponent<Text>();
        // The panel root's Animator plays the chest open, stop and close clips, and it is turned
        // on here so those clips can play.
        mChestOpenAntor = mUIRoot.GetComponent<Animator>();
        mChestOpenAntor.enabled = true;
        // Remembers the prefab colour of the level text so it can be restored after a level shown
        // in the InsufficientLevel colour.
        mDefaultColor = mItemLvlTxt.color;
	}

    /// <summary>
    /// 道具详情数据
    /// </summary>
    /// <param name="data"></param>
    /// <param name="isoperate">true能操作，false仅查看</param>
    public void SetDate(PackItem data,bool isoperate = false) {
        // Clears check mode and chest mode because this path always shows a real backpack entry.
        // ToChestOpen or Topickup must come after this call if their button layout is wanted.
        mIsCheak = false;
        mIsChestTip = false;
        mPackData = data;
        // For tbId 19, 20 or 21 the preview RawImage is hidden and a fixed icon prefab is created
        // at the same local position under the same parent. Any other id sends the 3D preview to
        // the RawImage.
        if (mPackData.tbId == 19)
        {
            PSetActive(mRawImage.gameObject, false);
            mTempImage = PResMgr.GetObj("uiwidget__icon_cc001");
            mTempImage.transform.SetParent(mRawImage.transform.parent, false);
            mTempImage.transform.localPosition = mRawImage.transform.localPosition;
        }
        else if (mPackData.tbId == 20)
        {
            PSetActive(mRawImage.gameObject, false);
            mTempImage = PResMgr.GetObj("uiwidget__icon_cc002");
            mTempImage.transform.SetParent(mRawImage.transform.parent, false);
            mTempImage.transform.localPosition = mRawImage.transform.localPosition;
        }
        else if (mPackData.tbId == 21)
        {
            PSetActive(mRawImage.gameObject, false);
            mTempImage = PResMgr.GetObj("uiwidget__icon_cc003");
            mTempImage.transform.SetParent(mRawImage.transform.parent, false);
            mTempImage.transform.localPosition = mRawImage.transform.localPosition;
        }
        else
        {
            PSetActive(mRawImage.gameObject, true);
            // Points ModelShowCtrl's output at this RawImage before ShowItemAndRotate is called
            // below, so the model renders into this popup.
            PCompSingleTon<ModelShowCtrl>.GetIns.SetTargetRawImage(mRawImage);
        }
        // The id range decides the data source: for example, 1000123 is read as equipment from
        // EquipManager, while 7131 is read as an item from ItemManager.
        if (data.tbId > 1000000)
        {
            #region 装备
            mEquipData = Singleton<EquipManager>.Instance.GetItem((int)mPackData.tbId);
            PCompSingleTon<ModelShowCtrl>.GetIns.ShowItemAndRotate(mEquipData.Model);
            PCompSingleTon<ModelShowCtrl>.GetIns.SetWeaponOffset(mEquipData.ID);
            mItemLvlTxt.text = mEquipData.Level.ToString() + "级";
            // A level above the player's is drawn in the InsufficientLevel colour. For example,
            // equipment Level 30 with player level 25 turns red, while Level 25 keeps
            // mDefaultColor.
            if (mEquipData.Level > PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level)
            {
                mItemLvlTxt.color = Global.InsufficientLevel;
            }
            else
            {
                mItemLvlTxt.color = mDefaultColor;
            }
            // An OverlayNum of exactly 9999 hides the holding-limit line. Any other value, such as
            // 5, shows the template text with 5 inserted between its two fixed parts.
            if(mEquipData.OverlayNum!=9999)
            {
                PGameObjectExtend.GSetActive(mOverlayNumTxt.gameObject,true);
                mOverlayNumTxt.text="持有上限"+mEquipData.OverlayNum+"个";
            }
            else
            {
                PGameObjectExtend.GSetActive(mOverlayNumTxt.gameObject, false);
            }
            if(mEquipData.Type==ETableEquipKind.TermianBuff)
            {
                mIsTEquip = true;
            }
            else
            {
                mIsTEquip = false;
            }
            // The equipped mark is hidden first and then set if the id matches any equipment-bar
            // slot or any terminalStrengthen entry. Without the reset, a mark from the previous
            // item would stay.
            PGameObjectExtend.GSetActive(mIsEquiped, false);
            for (int i = 0; i < PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar.Length; i++)
            {
                if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[i].equipmentId == mEquipData.ID)
                {
                    PGameObjectExtend.GSetActive(mIsEquiped, true);
                }
            }
            for (int i = 0; i < PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen.Length; i++)
            {
                if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen[i] == mEquipData.ID)
                {
                    PGameObjectExtend.GSetActive(mIsEquiped, true);
                }
            }
            PGameObjectExtend.GSetActive(misTradeTips, false);
            PGameObjectExtend.GSetActive(mKindValue.gameObject, false);
            string type = string.Empty;
            // The type label comes from mEquipDic, keyed by the integer value of the equipment
            // Type.
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mEquipDic.TryGetValue((int)mEquipData.Type,out type);
            mItemTypeTxt.text = type.ToString();
            // GetEquipProperty is called before the loop that reads mEquipPorperyList, so the list
            // is prepared for this equipment before the stat texts are built.
            PCompSingleTon<DATA_PlayerInfo>.GetIns.GetEquipProperty(mEquipData);
            string txt1 = string.Empty;
            string txt2 = string.Empty;
            string txt3 = string.Empty;
			string tempKindTxt = string.Empty;
            #region 添加属性
            // Each stat line is a format template from mEquipPropertyDic with the value inserted.
            // TermianBuff copies every stat into txt3. Accuracy and CriticalDamage go to txt2.
            // AttackSpeed goes to txt1 with one decimal, and adds a blank line to txt2 so the
            // columns stay row-aligned. All other stats go to txt1. For example, Attack 10,
            // AttackSpeed 2, Accuracy 5 gives txt1 = attack line + "2.0" line, and txt2 = blank
            // line + accuracy line.
            for (int i = 0; i < PCompSingleTon<DATA_PlayerInfo>.GetIns.mEquipPorperyList.Count; i++ )
            {
                PCompSingleTon<DATA_PlayerInfo>.GetIns.mEquipPropertyDic.TryGetValue((int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mEquipPorperyList[i].propertyType, out tempKindTxt);
                if (mIsTEquip)
                {
                    if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mEquipPorperyList[i].propertyType == Table.EEquipProperty.AttackSpeed)
                    {
                        // AttackSpeed alone is formatted as "0.0", so a value of 2 shows as 2.0
                        // while other stats use their default formatting.
                        txt3 += string.Format(tempKindTxt, PCompSingleTon<DATA_PlayerInfo>.GetIns.mEquipPorperyList[i].value.ToString("0.0"));
                        txt3 += "\n";
                    }
                    else
                    {
                        txt3 += string.Format(tempKindTxt, PCompSingleTon<DATA_PlayerInfo>.GetIns.mEquipPorperyList[i].value);
                        txt3 += "\n";
                    }
                }
                if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mEquipPorperyList[i].propertyType == Table.EEquipProperty.Accuracy ||
                    PCompSingleTon<DATA_PlayerInfo>.GetIns.mEquipPorperyList[i].propertyType == Table.EEquipProperty.CriticalDamage)
                {
                    txt2 += string.Format(tempKindTxt, PCompSingleTon<DATA_PlayerInfo>.GetIns.mEquipPorperyList[i].value);
                    txt2 += "\n";
                }
                else if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mEquipPorperyList[i].propertyType == Table.EEquipProperty.AttackSpeed)
                {
                    txt2 += "\n";
                    txt1 += string.Format(tempKindTxt, PCompSingleTon<DATA_PlayerInfo>.GetIns.mEquipPorperyList[i].value.ToString("0.0"));
                    txt1 += "\n";
                }
                else
                {
                    txt1 += string.Format(tempKindTxt, PCompSingleTon<DATA_PlayerInfo>.GetIns.mEquipPorperyList[i].value);
                    txt1 += "\n";
                }
                tempKindTxt = string.Empty;
            }
            #endregion
            mDetailTxt.text = txt1;
            mExtraTxt.text = txt2;
            mTEquipTxt.text = txt3;
            // The buttons sit below the main stat text: y = -180 - preferredHeight, and the
            // backgrounds become 660 + h and 510 + h. For example, a text height of 60 gives
            // buttons at -240 and backgrounds of 720 and 570.
            mUseBtn.transform.localPosition = new Vector3(mUseBtn.transform.localPosition.x, -180-mDetailTxt.preferredHeight , 0);
            mThrowBtn.transform.localPosition = new Vector3(mThrowBtn.transform.localPosition.x, -180 - mDetailTxt.preferredHeight, 0);
            mPickUpBtn.transform.localPosition = new Vector3(mPickUpBtn.transform.localPosition.x, -180 - mDetailTxt.preferredHeight, 0);
            mMoveBottom1.sizeDelta = new Vector2(mMoveBottom1.sizeDelta.x, 660 + mDetailTxt.preferredHeight );
            mMoveBottom2.sizeDelta = new Vector2(mMoveBottom2.sizeDelta.x, 510 + mDetailTxt.preferredHeight);
            // TermianBuff equipment shows only the txt3 column. Other equipment shows the
            // two-column layout built from txt1 and txt2.
            if(mIsTEquip)
            {
                mInfo3.SetActive(true);
                mInfo1.SetActive(false);
                mInfo2.SetActive(false);
            }
            else
            {
                mInfo1.SetActive(true);
                mInfo2.SetActive(true);
                mInfo3.SetActive(false);
            }
            ABtnTxt.text = "装备";
            #endregion
        }
        else
        {
            #region  道具
            // Plain items can never show the equipped mark, so the B button further down always
            // stays enabled for them.
            PGameObjectExtend.GSetActive(mIsEquiped, false);
            mItemData = Singleton<ItemManager>.Instance.GetItem((int)mPackData.tbId);
            if (mItemData.Kind == ETableItemKind.Build)
            {
                // For the single Build id 7131, the use button is disabled and its label greyed at
                // fill time. The preview model is shown for every Build item either way.
                if (mItemData.ID == 7131) //土质地基
                {
                    mUseBtn.interactable = false; ;
                    ABtnTxt.color = Global.SetBtnUnableTxtColor(ABtnTxt);
                }
                PCompSingleTon<ModelShowCtrl>.GetIns.ShowItemAndRotate(mItemData.Model);
            }
            else
            {
                PCompSingleTon<ModelShowCtrl>.GetIns.ShowItemAndRotate(mItemData.Model);
            }
            // Items compare RequireLevel with the player's level, the same way equipment compares
            // Level.
            mItemLvlTxt.text = mItemData.RequireLevel.ToString() + "级";
            if (mItemData.RequireLevel > PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level)
            {
                mItemLvlTxt.color = Global.InsufficientLevel;
            }
            else
            {
                mItemLvlTxt.color = mDefaultColor;
            }
            if (mItemData.OverlayNum != 9999)
            {
                PGameObjectExtend.GSetActive(mOverlayNumTxt.gameObject, true);
                mOverlayNumTxt.text = "持有上限" + mItemData.OverlayNum + "个";
            }
            else
            {
                PGameObjectExtend.GSetActive(mOverlayNumTxt.gameObject, false);
            }
            string type = string.Empty;
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mItemDic.TryGetValue((int)mItemData.Kind,out type);
            mItemTypeTxt.text = type.ToString();
            // IsTrade equal to 1 hides the trade tip; any other value shows it.
            if (mItemData.IsTrade == 1)//非交易
            {
                PGameObjectExtend.GSetActive(misTradeTips,false);
            }
            else
            {
                PGameObjectExtend.GSetActive(misTradeTips, true);
            }
            // PowerItem shows the energy-gain line and uses a taller fixed layout: buttons at -270
            // and backgrounds of 750 and 620. Other items use buttons at -140 and backgrounds of
            // 620 and 470.
            if (mItemData.Kind == ETableItemKind.PowerItem)
            {
                PGameObjectExtend.GSetActive(mKindValue.gameObject, true);
                mKindValue.text = "当前能量值+" + mItemData.KindValue;
                mUseBtn.transform.localPosition = new Vector3(mUseBtn.transform.localPosition.x, -270, 0);
                mThrowBtn.transform.localPosition = new Vector3(mThrowBtn.transform.localPosition.x, -270, 0);
                mPickUpBtn.transform.localPosition = new Vector3(mPickUpBtn.transform.localPosition.x, -270, 0);
                mMoveBottom1.sizeDelta = new Vector2(mMoveBottom1.sizeDelta.x,  750);
                mMoveBottom2.sizeDelta = new Vector2(mMoveBottom2.sizeDelta.x, 620);
            }
            else
            {
                PGameObjectExtend.GSetActive(mKindValue.gameObject, false);
                mUseBtn.transform.localPosition = new Vector3(mUseBtn.transform.localPosition.x, -140, 0);
                mThrowBtn.transform.localPosition = new Vector3(mThrowBtn.transform.localPosition.x, -140, 0);
                mPickUpBtn.transform.localPosition = new Vector3(mPickUpBtn.transform.localPosition.x, -140, 0);
                mMoveBottom1.sizeDelta = new Vector2(mMoveBottom1.sizeDelta.x, 620);
                mMoveBottom2.sizeDelta = new Vector2(mMoveBottom2.sizeDelta.x, 470);
            }
            // Items have no stat columns, so all three info texts are hidden.
            mInfo1.SetActive(false);
            mInfo2.SetActive(false);
            mInfo3.SetActive(false);
            ABtnTxt.text = "使用";
            #endregion
        }
        //操作状态
        mIsOperate = isoperate;
        //首按键绑定
        AButtonClk=new PAction(OnUseItem);
        // Default bindings for every fill: A uses the item and B extracts it. UpdateUI later swaps
        // A to EquipItem for equipment opened from the backpack.
        BButtonClk=new PAction(ThrowItem);
        // The pick-up button is hidden after every fill; only Topickup shows it again. The B label
        // is reset here because ToChangeEquip may have changed it.
        PGameObjectExtend.GSetActive(mPickUpBtn.gameObject, false);
        BBtnTxt.text = "提取";
        // Reads the equipped mark set in the equipment branch above. While the item is worn,
        // extraction is disabled.
        if (mIsEquiped.activeSelf)
        {
            mThrowBtn.interactable=false;
            BBtnTxt.color = Global.SetBtnUnableTxtColor(BBtnTxt);
        }
        else
        {
            mThrowBtn.interactable = true;
            BBtnTxt.color = Global.SetBtnEnableTxtColor(BBtnTxt); ;
        }
    }
    //查询
    public void SetCheckInfo(int itemID)
    {
        // Check mode shows data for any id without a backpack entry. UpdateUI then only clears the
        // count, because name and description are filled in this method.
        mIsCheak = true;
        if (mTempImage != null)
        {
            // Any icon left from an earlier fill is destroyed before a new one may be created, so
            // only one icon sits over the preview.
            Destroy(mTempImage);
        }
        if (itemID == 19)
        {
            PSetActive(mRawImage.gameObject, false);
            mTempImage = PResMgr.GetObj("uiwidget__icon_cc001");
            mTempImage.transform.SetParent(mRawImage.transform.parent, false);
            mTempImage.transform.localPosition = mRawImage.transform.localPosition;
        }
        else if (itemID == 20)
        {
            PSetActive(mRawImage.gameObject, false);
            mTempImage = PResMgr.GetObj("uiwidget__icon_cc002");
            mTempImage.transform.SetParent(mRawImage.transform.parent, false);
            mTempImage.transform.localPosition = mRawImage.transform.localPosition;
        }
        else if (itemID == 21)
        {
            PSetActive(mRawImage.gameObject, false);
            mTempImage = PResMgr.GetObj("uiwidget__icon_cc003");
            mTempImage.transform.SetParent(mRawImage.transform.parent, false);
            mTempImage.transform.localPosition = mRawImage.transform.localPosition;
        }
        else
        {
            PSetActive(mRawImage.gameObject, true);
            PCompSingleTon<ModelShowCtrl>.GetIns.SetTargetRawImage(mRawImage);
        }
        // Check mode hides all three action buttons, so the view is read-only whatever ToChestOpen
        // or Topickup set before.
        mUseBtn.gameObject.SetActive(false);
        ABtnTxt.color = Global.SetBtnUnableTxtColor(ABtnTxt);
        mThrowBtn.gameObject.SetActive(false);
        PGameObjectExtend.GSetActive(mPickUpBtn.gameObject, false);
        if (itemID > 1000000)
        {
            #region 装备
            mEquipData = Singleton<EquipManager>.Instance.GetItem(itemID);
            PCompSingleTon<ModelShowCtrl>.GetIns.ShowItemAndRotate(mEquipData.Model);
            PCompSingleTon<ModelShowCtrl>.GetIns.SetWeaponOffset(mEquipData.ID);
            mItemLvlTxt.text = mEquipData.Level.ToString() + "级";
            if (mEquipData.Level > PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level)
            {
                mItemLvlTxt.color = Global.InsufficientLevel;
            }
            else
            {
                mItemLvlTxt.color = mDefaultColor;
            }
            if (mEquipData.OverlayNum != 9999)
            {
                PGameObjectExtend.GSetActive(mOverlayNumTxt.gameObject, true);
                mOverlayNumTxt.text = "持有上限" + mEquipData.OverlayNum + "个";
            }
            else
            {
                PGameObjectExtend.GSetActive(mOverlayNumTxt.gameObject, false);
            }
            if (mEquipData.Type == ETableEquipKind.TermianBuff)
            {
                mIsTEquip = true;
            }
            else
            {
                mIsTEquip = false;
            }
            PGameObjectExtend.GSetActive(mIsEquiped, false);
            PGameObjectExtend.GSetActive(mKindValue.gameObject, false);
            for (int i = 0; i < PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar.Length; i++)
            {
                if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[i].equipmentId == mEquipData.ID)
                {
                    PGameObjectExtend.GSetActive(mIsEquiped, true);
                }
            }
            for (int i = 0; i < PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen.Length; i++)
            {
                if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen[i] == mEquipData.ID)
                {
                    PGameObjectExtend.GSetActive(mIsEquiped, true);
                }
            }
            PGameObjectExtend.GSetActive(misTradeTips, false);
            string type = string.Empty;
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mEquipDic.TryGetValue((int)mEquipData.Type, out type);
            mItemTypeTxt.text = type.ToString();
            // Unlike SetDate, the name and the split description are written here, because
            // UpdateUI skips them in check mode.
            mNameTxt.text = mEquipData.Name;
            string description = Global.DivideDescription(mEquipData.Description);
            mContentTxt.text = description;
            PCompSingleTon<DATA_PlayerInfo>.GetIns.GetEquipProperty(mEquipData);
            string txt1 = string.Empty;
            string txt2 = string.Empty;
            string txt3 = string.Empty;
			string tempKindTxt = string.Empty;
            #region 添加属性
            for (int i = 0; i < PCompSingleTon<DATA_PlayerInfo>.GetIns.mEquipPorperyList.Count; i++)
            {
                PCompSingleTon<DATA_PlayerInfo>.GetIns.mEquipPropertyDic.TryGetValue((int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mEquipPorperyList[i].propertyType, out tempKindTxt);
                if (mIsTEquip)
                {
                    if(PCompSingleTon<DATA_PlayerInfo>.GetIns.mEquipPorperyList[i].propertyType==Table.EEquipProperty.AttackSpeed)
                    {
                        txt3 += string.Format(tempKindTxt, PCompSingleTon<DATA_PlayerInfo>.GetIns.mEquipPorperyList[i].value.ToString("0.0"));
                        txt3 += "\n";
                    }
                    else
                    {
                        txt3 += string.Format(tempKindTxt, PCompSingleTon<DATA_PlayerInfo>.GetIns.mEquipPorperyList[i].value);
                        txt3 += "\n";
                    }
                }
                if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mEquipPorperyList[i].propertyType == Table.EEquipProperty.Accuracy ||
                    PCompSingleTon<DATA_PlayerInfo>.GetIns.mEquipPorperyList[i].propertyType == Table.EEquipProperty.CriticalDamage)
                {
                    txt2 += string.Format(tempKindTxt, PCompSingleTon<DATA_PlayerInfo>.GetIns.mEquipPorperyList[i].value);
                    txt2 += "\n";
                }
                else if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mEquipPorperyList[i].propertyType == Table.EEquipProperty.AttackSpeed)
                {
                    txt2 += "\n";
                    txt1 += string.Format(tempKindTxt, PCompSingleTon<DATA_PlayerInfo>.GetIns.mEquipPorperyList[i].value.ToString("0.0"));
                    txt1 += "\n";
                }
                else
                {
                    txt1 += string.Format(tempKindTxt, PCompSingleTon<DATA_PlayerInfo>.GetIns.mEquipPorperyList[i].value);
                    txt1 += "\n";
                }
                tempKindTxt = string.Empty;
            }
            #endregion
            mDetailTxt.text = txt1;
            mExtraTxt.text = txt2;
            mTEquipTxt.text = txt3;
            mUseBtn.transform.localPosition = new Vector3(mUseBtn.transform.localPosition.x, -180 - mDetailTxt.preferredHeight, 0);
            mThrowBtn.transform.localPosition = new Vector3(mThrowBtn.transform.localPosition.x, -180 - mDetailTxt.preferredHeight, 0);
            mPickUpBtn.transform.localPosition = new Vector3(mPickUpBtn.transform.localPosition.x, -180 - mDetailTxt.preferredHeight, 0);
            // Chest mode, set beforehand by ToChestOpen, uses a background shorter by 120: 540 + h
            // instead of 660 + h. The other background and the button positions are the same in
            // both modes.
            if (mIsChestTip)
            {
                mMoveBottom1.sizeDelta = new Vector2(mMoveBottom1.sizeDelta.x, 540 + mDetailTxt.preferredHeight);
            }
            else
            {
                mMoveBottom1.sizeDelta = new Vector2(mMoveBottom1.sizeDelta.x, 660 + mDetailTxt.preferredHeight);
            }
            mMoveBottom2.sizeDelta = new Vector2(mMoveBottom2.sizeDelta.x, 510 + mDetailTxt.preferredHeight);
            if (mIsTEquip)
            {
                mInfo3.SetActive(true);
                mInfo1.SetActive(false);
                mInfo2.SetActive(false);
            }
            else
            {
                mInfo1.SetActive(true);
                mInfo2.SetActive(true);
                mInfo3.SetActive(false);
            }
            // Both buttons are reset to enabled with normal labels even though they are hidden.
            // This keeps a later ToChangeEquip or fill from starting with a greyed state.
            mUseBtn.interactable = true;
            ABtnTxt.color = Global.SetBtnEnableTxtColor(ABtnTxt);
            mThrowBtn.interactable = true;
            BBtnTxt.color = Global.SetBtnEnableTxtColor(BBtnTxt);
            #endregion
        }
        else
        {
            #region 道具
            PGameObjectExtend.GSetActive(mIsEquiped, false);
            mItemData = Singleton<ItemManager>.Instance.GetItem(itemID);
            PCompSingleTon<ModelShowCtrl>.GetIns.ShowItemAndRotate(mItemData.Model);
            mItemLvlTxt.text = mItemData.RequireLevel.ToString() + "级";
            if (mItemData.RequireLevel > PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level)
            {
                mItemLvlTxt.color = Global.InsufficientLevel;
            }
            else
            {
                mItemLvlTxt.color = mDefaultColor;
            }
            if (mItemData.OverlayNum != 9999)
            {
                PGameObjectExtend.GSetActive(mOverlayNumTxt.gameObject, true);
                mOverlayNumTxt.text = "持有上限" + mItemData.OverlayNum + "个";
            }
            else
            {
                PGameObjectExtend.GSetActive(mOverlayNumTxt.gameObject, false);
            }
            // Check mode never shows the trade tip, whatever the item's IsTrade value is.
            PGameObjectExtend.GSetActive(misTradeTips, false);
            string type = string.Empty;
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mItemDic.TryGetValue((int)mItemData.Kind, out type);
            mItemTypeTxt.text = type.ToString();
            mNameTxt.text = mItemData.Name;
            string description = Global.DivideDescription(mItemData.Description);
            mContentTxt.text = description;
			if (mItemData.Kind == ETableItemKind.PowerItem)
			{
                PGameObjectExtend.GSetActive(mKindValue.gameObject, true);
				mKindValue.text = "当前能量值+" + mItemData.KindValue;
                mUseBtn.transform.localPosition = new Vector3(mUseBtn.transform.localPosition.x, -270, 0);
                mThrowBtn.transform.localPosition = new Vector3(mThrowBtn.transform.localPosition.x, -270, 0);
                mPickUpBtn.transform.localPosition = new Vector3(mPickUpBtn.transform.localPosition.x, -270, 0);
                // In chest mode the PowerItem background becomes 650 instead of 750; below, other
                // items get 500 instead of 620. The second background keeps the same value in both
                // modes.
                if (mIsChestTip)
                {
                    mMoveBottom1.sizeDelta = new Vector2(mMoveBottom1.sizeDelta.x, 650);
                }
                else
                {
                    mMoveBottom1.sizeDelta = new Vector2(mMoveBottom1.sizeDelta.x, 750);
                }
                mMoveBottom2.sizeDelta = new Vector2(mMoveBottom2.sizeDelta.x, 620);
			}
			else
			{
                PGameObjectExtend.GSetActive(mKindValue.gameObject, false);
                mUseBtn.transform.localPosition = new Vector3(mUseBtn.transform.localPosition.x, -140, 0);
                mThrowBtn.transform.localPosition = new Vector3(mThrowBtn.transform.localPosition.x, -140, 0);
                mPickUpBtn.transform.localPosition = new Vector3(mPickUpBtn.transform.localPosition.x, -140, 0);
                if (mIsChestTip)
                {
                    mMoveBottom1.sizeDelta = new Vector2(mMoveBottom1.sizeDelta.x, 500);
                }
                else
                {
                    mMoveBottom1.sizeDelta = new Vector2(mMoveBottom1.sizeDelta.x, 620);
                }
                mMoveBottom2.sizeDelta = new Vector2(mMoveBottom2.sizeDelta.x, 470);
			}
            mInfo1.SetActive(false);
            mInfo2.SetActive(false);
            mInfo3.SetActive(false);
            #endregion
        }
    }

    #region 宝箱提示
    /// <summary>
    /// Hides every action button and sets chest mode. It should be called before SetCheckInfo, so
    /// the shorter layout applies, and before OpenUI, so OnOpenUI starts the chest animation.
    /// </summary>
    public void ToChestOpen()
    {
        mUseBtn.gameObject.SetActive(false);
        mThrowBtn.gameObject.SetActive(false);
        PGameObjectExtend.GSetActive(mPickUpBtn.gameObject, false);
        mIsChestTip = true;
    }
    #endregion

    #region 壳体提示
    /// <summary>
    /// Shows only the pick-up button, for an entity picked in the scene, and leaves chest mode so
    /// closing simply closes.
    /// </summary>
    public void Topickup()
    {
        mUseBtn.gameObject.SetActive(false);
        mThrowBtn.gameObject.SetActive(false);
        PGameObjectExtend.GSetActive(mPickUpBtn.gameObject, true);
        mIsChestTip = false;
    }
    #endregion

    #region 更换终端信息
    /// <summary>
    /// Shows both buttons and relabels them to the unequip and change texts. Only the labels
    /// change; AButtonClk and BButtonClk keep whatever SetDate and UpdateUI bound.
    /// </summary>
    public void ToChangeEquip()
    {
        mIsChestTip = false;
        mUseBtn.gameObject.SetActive(true);
        mThrowBtn.gameObject.SetActive(true);
        PGameObjectExtend.GSetActive(mPickUpBtn.gameObject, false);
        mUseBtn.interactable = true;
        ABtnTxt.color = Global.SetBtnEnableTxtColor(ABtnTxt);
        ABtnTxt.text = "卸下";
        BBtnTxt.text = "更换";
    }
    #endregion

    #region 壳体拾取
    /// <summary>
    /// For PowerDebris, only the full-energy message 109 is handled here and no request is sent.
    /// Any other kind sends request 51 with the scene entity's id, detectionIndex and posIndex. The
    /// close button is then locked until ResetCloseBtn runs 5 seconds later.
    /// </summary>
    private void OnPickUpClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");
        if (mItemData.Kind == ETableItemKind.PowerDebris)
        {
            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.electricEnergy >= PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.MaxEnergy)
            {
                PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(109);
            }
        }
        else
        {
            JsonData sendata1 = new JsonData();
            sendata1["itemId"] = mChoseNpc.id;
            sendata1["detectionIndex"] = mChoseNpc.detectionIndex;
            sendata1["posIndex"] = mChoseNpc.posIndex;
            PCompSingleTon<GameClient>.GetIns.SendHttpReq(51, sendata1);
            mCloseBtn.interactable = false;
            Invoke(ResetCloseBtn, 5f);
        }
    }
    //能量碎片
    private void UseEnergyAdd()
    {
        // Sends request 39 with the item id and records the entry in mDeletePackItem. The use
        // button is then locked; ResetUseBtn unlocks it after 5 seconds unless UpDateOnOperate
        // cancels the reset first.
        JsonData sendata = new JsonData();
        sendata["itemId"] = (int)mPackData.tbId;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(39, sendata);
        PCompSingleTon<DATA_PlayerInfo>.GetIns.mDeletePackItem = mPackData;
        mUseBtn.interactable = false;
        ABtnTxt.color = Global.SetBtnUnableTxtColor(ABtnTxt); 
        Invoke(ResetUseBtn, 5f);
    }
    private void ResetCloseBtn()
    {
        mCloseBtn.interactable = true;
    }
    /// <summary>
    /// Runs after a pick-up. Item and FortressKey entities are removed both from the scene object
    /// list and from the scene; other types stay. Item id 18 sends request 17 with empty data. Any
    /// other item adds one unit to the package with the "Key" tag. The popup closes in both cases.
    /// </summary>
    public void OnPickUpSuc()
    {
        if (mChoseNpcRole != null)
        {
            if (mChoseNpc.type == EEntitiesType.Item) //（启程）
            {
                PCompSingleTon<DATA_SceneData>.GetIns.mSceneObjList.Remove(mChoseNpcRole);
                mChoseNpcRole.RemoveRole();
            }
            if (mChoseNpc.type == EEntitiesType.FortressKey)//要塞秘钥
            {
                PCompSingleTon<DATA_SceneData>.GetIns.mSceneObjList.Remove(mChoseNpcRole);
                mChoseNpcRole.RemoveRole(); 
            }
        }
        if (mItemData.ID == 18)
        {
            JsonData sendData = new JsonData();
            PCompSingleTon<GameClient>.GetIns.SendHttpReq(17, sendData);
        }
        else
        {
            PCompSingleTon<DATA_PlayerInfo>.GetIns.AddPackageItemByIDAndNum(mItemData.ID, 1, 0, "Key");
        }
        CloseUI();
    }
    #endregion

    /// <summary>
    /// Adds this window to WindowManager's list only once, because the Contains check keeps a
    /// reopen from adding a duplicate. It then starts the preview and refreshes the controls, and
    /// in chest mode it plays the open animation.
    /// </summary>
    protected override void OnOpenUI(){//打开界面
        if (!WindowManager.GetIns.mWindowLayerUIList.Contains(this))
        {
            WindowManager.GetIns.mWindowLayerUIList.Add(this);
        }
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_tips");
        PCompSingleTon<ModelShowCtrl>.GetIns.ActiveComp();
        UpdateUI();
        if (mIsChestTip)
        {
            DelayOpenChestTip();
        }
    }


    //更新界面信息
    private void UpdateUI()
    {
        // Finishes a fill. In check mode only the count is cleared. Otherwise the count reads "x"
        // plus num, so 3 shows x3, and the name, description and button states are set from the
        // stored data.
        if (mIsCheak)//查询状态
        {
            mNumTxt.text = string.Empty;
        }
        else
        {
            mNumTxt.text = "x" + mPackData.num;
            if (mPackData.tbId > 1000000)
            {
                #region 装备
                mNameTxt.text = mEquipData.Name;
                string description = Global.DivideDescription(mEquipData.Description);
                mContentTxt.text = description;
                // Equipment shows both buttons regardless of mIsOperate. A stays enabled except
                // for TermianBuff, which cannot be equipped from here.
                mUseBtn.gameObject.SetActive(true);
                mThrowBtn.gameObject.SetActive(true);
                mUseBtn.interactable = true;
                ABtnTxt.color = Global.SetBtnEnableTxtColor(ABtnTxt);
                if (mEquipData.Type == ETableEquipKind.TermianBuff)
                {
                    mUseBtn.interactable = false;
                    ABtnTxt.color = Global.SetBtnUnableTxtColor(ABtnTxt);
                }
                //绑定装备事件
                AButtonClk=new PAction(EquipItem);
                #endregion
            }
            else
            {
                mNameTxt.text = mItemData.Name;
                string description = Global.DivideDescription(mItemData.Description);
                mContentTxt.text = description;
                // FortressCore, PowerItem and Recipes items get an enabled A button when the view
                // is operable. Every other item kind shows A greyed and B enabled, and a
                // non-operable view hides both buttons.
                if (mItemData.Kind == ETableItemKind.FortressCore || mItemData.Kind == ETableItemKind.PowerItem
                    ||mItemData.Kind==ETableItemKind.Recipes)//要塞和能量碎片的可以使用
                {
                    if (mIsOperate)
                    {
                        mUseBtn.gameObject.SetActive(true);
                        mThrowBtn.gameObject.SetActive(true);
                        mUseBtn.interactable = true;
                        ABtnTxt.color = Global.SetBtnEnableTxtColor(ABtnTxt);
                        mThrowBtn.interactable = true;
                        BBtnTxt.color = Global.SetBtnEnableTxtColor(BBtnTxt);
                    }
                    else
                    {
                        mUseBtn.gameObject.SetActive(false);
                        mThrowBtn.gameObject.SetActive(false);
                    }
                }
                else
                {
                    // Build items with KindValue 50 follow the same button states as the general
                    // branch below.
                    if (mItemData.Kind == ETableItemKind.Build && mItemData.KindValue == 50)//天堑
                    {
                        if (mIsOperate)
                        {
                            mUseBtn.gameObject.SetActive(true);
                            mThrowBtn.gameObject.SetActive(true);
                            mUseBtn.interactable = false;
                            ABtnTxt.color = Global.SetBtnUnableTxtColor(ABtnTxt);
                            mThrowBtn.interactable = true;
                            BBtnTxt.color = Global.SetBtnEnableTxtColor(BBtnTxt);
                        }
                        else
                        {
                            mUseBtn.gameObject.SetActive(false);
                            mThrowBtn.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        if (mIsOperate)
                        {
                            mUseBtn.gameObject.SetActive(true);
                            mThrowBtn.gameObject.SetActive(true);
                            mUseBtn.interactable = false;
                            ABtnTxt.color = Global.SetBtnUnableTxtColor(ABtnTxt);
                            mThrowBtn.interactable = true;
                            BBtnTxt.color = Global.SetBtnEnableTxtColor(BBtnTxt);
                        }
                        else
                        {
                            mUseBtn.gameObject.SetActive(false);
                            mThrowBtn.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
    }
    #region 装备事件
    /// <summary>
    /// Maps the equipment Type to an equipment-bar slot: main ranged 0, secondary ranged 1, close
    /// weapon 2, special weapon 3, special missile 4, cure 5, buff 6. If that slot already holds an
    /// equipmentId above 0, request 119 is sent; otherwise request 69. Both use bar type 1. For
    /// example, a cure item with slot 5 filled sends 119 with index 5. TermianBuff sends nothing,
    /// and the popup closes in every case.
    /// </summary>
    private void EquipItem()
    {
        if (Singleton<EquipManager>.Instance.GetItem((int)mPackData.tbId).Type == ETableEquipKind.ARRemoteMain)//主远程
        {
            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[0].equipmentId > 0)//有装备时
            {
                JsonData sendData = new JsonData();
                sendData["equipmentBarType"] = 1;
                sendData["equipmentBarIndex"] = 0;
                sendData["equipmentId"] = mPackData.tbId.ToInt();
                PCompSingleTon<GameClient>.GetIns.SendHttpReq(119, sendData);
            }
            else
            {
                JsonData sendData = new JsonData();
                sendData["equipmentBarType"] = 1;
                sendData["equipmentBarIndex"] = 0;
                sendData["equipmentId"] = mPackData.tbId.ToInt();
                PCompSingleTon<GameClient>.GetIns.SendHttpReq(69, sendData);
            }
        }
        else if (Singleton<EquipManager>.Instance.GetItem((int)mPackData.tbId).Type == ETableEquipKind.ARRemoteSecondary)//副远程
        {
            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[1].equipmentId > 0)//有装备时
            {
                JsonData sendData = new JsonData();
                sendData["equipmentBarType"] = 1;
                sendData["equipmentBarIndex"] = 1;
                sendData["equipmentId"] = mPackData.tbId.ToInt();
                PCompSingleTon<GameClient>.GetIns.SendHttpReq(119, sendData);
            }
            else
            {
                JsonData sendData = new JsonData();
                sendData["equipmentBarType"] = 1;
                sendData["equipmentBarIndex"] = 1;
                sendData["equipmentId"] = mPackData.tbId.ToInt();
                PCompSingleTon<GameClient>.GetIns.SendHttpReq(69, sendData);
            }
        }
        else if (Singleton<EquipManager>.Instance.GetItem((int)mPackData.tbId).Type == ETableEquipKind.ARCloseWeapon)//近战
        {
            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[2].equipmentId > 0)//有装备时
            {
                JsonData sendData = new JsonData();
                sendData["equipmentBarType"] = 1;
                sendData["equipmentBarIndex"] = 2;
                sendData["equipmentId"] = mPackData.tbId.ToInt();
                PCompSingleTon<GameClient>.GetIns.SendHttpReq(119, sendData);
            }
            else
            {
                JsonData sendData = new JsonData();
                sendData["equipmentBarType"] = 1;
                sendData["equipmentBarIndex"] = 2;
                sendData["equipmentId"] = mPackData.tbId.ToInt();
                PCompSingleTon<GameClient>.GetIns.SendHttpReq(69, sendData);
            }
        }
        else if (Singleton<EquipManager>.Instance.GetItem((int)mPackData.tbId).Type == ETableEquipKind.ARSpecialWeapon)//魁影类武器
        {
            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[3].equipmentId > 0)//有装备时
            {
                JsonData sendData = new JsonData();
                sendData["equipmentBarType"] = 1;
                sendData["equipmentBarIndex"] = 3;
                sendData["equipmentId"] = mPackData.tbId.ToInt();
                PCompSingleTon<GameClient>.GetIns.SendHttpReq(119, sendData);
            }
            else
            {
                JsonData sendData = new JsonData();
                sendData["equipmentBarType"] = 1;
                sendData["equipmentBarIndex"] = 3;
                sendData["equipmentId"] = mPackData.tbId.ToInt();
                PCompSingleTon<GameClient>.GetIns.SendHttpReq(69, sendData);
            }
        }
        else if (Singleton<EquipManager>.Instance.GetItem((int)mPackData.tbId).Type == ETableEquipKind.ARSpecialMissile)//QTE
        {
            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[4].equipmentId > 0)//有装备时
            {
                JsonData sendData = new JsonData();
                sendData["equipmentBarType"] = 1;
                sendData["equipmentBarIndex"] = 4;
                sendData["equipmentId"] = mPackData.tbId.ToInt();
                PCompSingleTon<GameClient>.GetIns.SendHttpReq(119, sendData);
            }
            else
            {
                JsonData sendData = new JsonData();
                sendData["equipmentBarType"] = 1;
                sendData["equipmentBarIndex"] = 4;
                sendData["equipmentId"] = mPackData.tbId.ToInt();
                PCompSingleTon<GameClient>.GetIns.SendHttpReq(69, sendData);
            }
        }
        else if (Singleton<EquipManager>.Instance.GetItem((int)mPackData.tbId).Type == ETableEquipKind.ARCure)//治疗
        {
            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[5].equipmentId > 0)//有装备时
            {
                JsonData sendData = new JsonData();
                sendData["equipmentBarType"] = 1;
                sendData["equipmentBarIndex"] = 5;
                sendData["equipmentId"] = mPackData.tbId.ToInt();
                PCompSingleTon<GameClient>.GetIns.SendHttpReq(119, sendData);
            }
            else
            {
                JsonData sendData = new JsonData();
                sendData["equipmentBarType"] = 1;
                sendData["equipmentBarIndex"] = 5;
                sendData["equipmentId"] = mPackData.tbId.ToInt();
                PCompSingleTon<GameClient>.GetIns.SendHttpReq(69, sendData);
            }
        }
        else if (Singleton<EquipManager>.Instance.GetItem((int)mPackData.tbId).Type == ETableEquipKind.ARBuff)//冲锋
        {
            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[6].equipmentId > 0)//有装备时
            {
                JsonData sendData = new JsonData();
                sendData["equipmentBarType"] = 1;
                sendData["equipmentBarIndex"] = 6;
                sendData["equipmentId"] = mPackData.tbId.ToInt();
                PCompSingleTon<GameClient>.GetIns.SendHttpReq(119, sendData);
            }
            else
            {
                JsonData sendData = new JsonData();
                sendData["equipmentBarType"] = 1;
                sendData["equipmentBarIndex"] = 6;
                sendData["equipmentId"] = mPackData.tbId.ToInt();
                PCompSingleTon<GameClient>.GetIns.SendHttpReq(69, sendData);
            }
        }
        else if (Singleton<EquipManager>.Instance.GetItem((int)mPackData.tbId).Type == ETableEquipKind.TermianBuff)//终端增强	
        {

        }
        PUISingleTon<UI_ItemDetail>.GetIns.CloseUI();
    }
    #endregion

    #region 操作更新
    /// <summary>
    /// Refreshes the popup after an operation. Pending button resets are cancelled first so they
    /// cannot override the states set here. A count of 0 or less closes the popup.
    /// </summary>
    public void UpDateOnOperate()
    {
        CancelInvoke(ResetUseBtn);
        CancelInvoke(ResetThrowBtn);
        if (mPackData.num <= 0)
        {
            CloseSelf();
            return;
        }
        mNumTxt.text = "x" + mPackData.num;
        // Equipment gets both buttons enabled when operable. Items repeat UpdateUI's rule:
        // FortressCore, PowerItem and Recipes enable A, and other kinds grey it out.
        if (mPackData.tbId > 1000000)
        {
            if (mIsOperate)
            {
                mUseBtn.gameObject.SetActive(true);
                mThrowBtn.gameObject.SetActive(true);
                mUseBtn.interactable = true;
                ABtnTxt.color = Global.SetBtnEnableTxtColor(ABtnTxt);
                mThrowBtn.interactable = true;
                BBtnTxt.color = Global.SetBtnEnableTxtColor(BBtnTxt);
            }
            else
            {
                mUseBtn.gameObject.SetActive(false);
                mThrowBtn.gameObject.SetActive(false);
            }
        }
        else
        {
            if (mItemData.Kind == ETableItemKind.FortressCore || mItemData.Kind == ETableItemKind.PowerItem
                 || mItemData.Kind == ETableItemKind.Recipes)//要塞和能量碎片的可以使用
            {
                if (mIsOperate)
                {
                    mUseBtn.gameObject.SetActive(true);
                    mThrowBtn.gameObject.SetActive(true);
                    mUseBtn.interactable = true;
                    ABtnTxt.color = Global.SetBtnEnableTxtColor(ABtnTxt);
                    mThrowBtn.interactable = true;
                    BBtnTxt.color = Global.SetBtnEnableTxtColor(BBtnTxt);
                }
                else
                {
                    mUseBtn.gameObject.SetActive(false);
                    mThrowBtn.gameObject.SetActive(false);
                }
            }
            else
            {
                if (mIsOperate)
                {
                    mUseBtn.gameObject.SetActive(true);
                    mThrowBtn.gameObject.SetActive(true);
                    mUseBtn.interactable = false;
                    ABtnTxt.color = Global.SetBtnUnableTxtColor(ABtnTxt);
                    mThrowBtn.interactable = true;
                    BBtnTxt.color = Global.SetBtnEnableTxtColor(BBtnTxt);
                }
                else
                {
                    mUseBtn.gameObject.SetActive(false);
                    mThrowBtn.gameObject.SetActive(false);
                }
            }
        }

    }
    #endregion

    #region 装备
    /// <summary>
    /// Sets the equipped mark when mEquipData's id is now in an equipment slot or a
    /// terminalStrengthen entry. It never clears the mark, so unequipping needs a new fill.
    /// </summary>
    public void OnEquip()
	{
		for (int i = 0; i < PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar.Length; i++)
		{
			if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[i].equipmentId == mEquipData.ID)
			{
				PGameObjectExtend.GSetActive(mIsEquiped, true);
			}
		}
		for (int i = 0; i < PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen.Length; i++)
		{
			if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen[i] == mEquipData.ID)
			{
				PGameObjectExtend.GSetActive(mIsEquiped, true);
			}
		}
	}
	#endregion

    #region 物品使用
    /// <summary>
    /// Forwards the use click to whichever action SetDate or UpdateUI bound last.
    /// </summary>
    private void OnUseClk()
    {
        AButtonClk();
    }
    //物品使用
    private void OnUseItem()
    {
        // FortressCore needs CheckFortressDis to pass for the main role's position. It then opens
        // UI_CreateStation with this item and closes; otherwise string 101 is shown with the
        // minimum fortress distance inserted.
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");
        if (mItemData.Kind == ETableItemKind.FortressCore)
        {
            if (PCompSingleTon<SceneCtrl>.GetIns.CheckFortressDis(PCompSingleTon<MainRole>.GetIns.transform.position))//边界检测
            {
                PUISingleTon<UI_CreateStation>.GetIns.OpenUI();
                PUISingleTon<UI_CreateStation>.GetIns.SetBagItemIndex((int)mPackData.tbId);
                PCompSingleTon<DATA_PlayerInfo>.GetIns.mDeletePackItem = mPackData;
                CloseUI();
            }
            else
            {
                PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(string.Format(Singleton<StrDicManager>.Instance.GetItem(101).Str, PGlobalSetting.GetIns.mFortressMinDis));
            }
        }
        else if (mItemData.Kind == ETableItemKind.PowerItem)
        {
            // PowerItem shows message 109 when electricEnergy has reached MaxEnergy, and otherwise
            // sends the energy request through UseEnergyAdd.
            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.electricEnergy >= PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.MaxEnergy)
            {
                PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(109);
            }
            else
            {
                UseEnergyAdd();
            }
        }
        else if (mItemData.Kind == ETableItemKind.Recipes)
        {
            // A recipe is sent with request 73 only when the player's level is at least
            // RequireLevel; otherwise message 173 is shown.
            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level >= mItemData.RequireLevel)
            {
                PCompSingleTon<DATA_PlayerInfo>.GetIns.mDeletePackItem = mPackData;
                JsonData sendData = new JsonData();
                sendData["itemId"] = (int)mPackData.tbId;
                PCompSingleTon<GameClient>.GetIns.SendHttpReq(73, sendData);
                Invoke(ResetUseBtn, 5f);
            }
            else
            {
                PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(173);
            }
        }
        else
        {
            // Any other kind is used through request 39, and the use button stays locked for 5
            // seconds or until UpDateOnOperate runs.
            JsonData sendData = new JsonData();
            sendData["itemId"] = (int)mPackData.tbId;
            PCompSingleTon<GameClient>.GetIns.SendHttpReq(39, sendData);
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mDeletePackItem = mPackData;
            mUseBtn.interactable = false;
            ABtnTxt.color = Global.SetBtnUnableTxtColor(ABtnTxt);
            Invoke(ResetUseBtn, 5f);
        }
    }
    /// <summary>
    /// Delayed unlock for the use button, scheduled by the use paths and cancelled by
    /// UpDateOnOperate.
    /// </summary>
    private void ResetUseBtn()
    {
        mUseBtn.interactable = true;
        ABtnTxt.color = Global.SetBtnEnableTxtColor(ABtnTxt);
    }
    #endregion

    #region 物品提取
    private void ResetThrowBtn()
    {
        mThrowBtn.interactable = true;
        BBtnTxt.color = Global.SetBtnEnableTxtColor(BBtnTxt);
    }
    private void OnThrowClk()
    {
        BButtonClk();
    }
    /// <summary>
    /// Locks the B button for 1 second to block repeat presses. An entry with index above 0 sends
    /// request 20 and only passes the id and count to UI_DivideItem. Index 0 or below opens
    /// UI_DivideItem with OnDivide as its confirm action instead.
    /// </summary>
    private void ThrowItem()
    {
        mThrowBtn.interactable = false;
        BBtnTxt.color = Global.SetBtnUnableTxtColor(BBtnTxt);
        if (mPackData.index > 0)
        {
            JsonData sendData = new JsonData();
            sendData["index"] = mPackData.index.ToInt();
            PCompSingleTon<GameClient>.GetIns.SendHttpReq(20, sendData);
            PUISingleTon<UI_DivideItem>.GetIns.mItemID = (int)mPackData.tbId;
            PUISingleTon<UI_DivideItem>.GetIns.mHaveNum = (int)mPackData.num;
        }
        else
        {
            PUISingleTon<UI_DivideItem>.GetIns.mTipStr = "确认提取";
            PUISingleTon<UI_DivideItem>.GetIns.OnConfirmClk = OnDivide;
            PUISingleTon<UI_DivideItem>.GetIns.mItemID = (int)mPackData.tbId;
            PUISingleTon<UI_DivideItem>.GetIns.mHaveNum = (int)mPackData.num;
            PUISingleTon<UI_DivideItem>.GetIns.OpenUI();
        }
        // Refreshes UI_DivideItem on both paths, so it shows the id and count just stored.
        PUISingleTon<UI_DivideItem>.GetIns.UpdateUI();
        Invoke(ResetThrowBtn, 1f);
    }
    //物品提取
    public void OnDivide()
    {
        // The amount defaults to 1 and is read from the divide dialog's input only once that
        // dialog exists. Request 21 then carries the item id and that amount.
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_wpxh");
        int num = 1;
        if (PUISingleTon<UI_DivideItem>.IsBuild)
        {
            num = PUISingleTon<UI_DivideItem>.GetIns.mDivideNumInput.text.ToInt();
        }
        JsonData sendData = new JsonData();
        sendData["itemId"] = mPackData.tbId.ToInt();
        sendData["num"] = num;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(21, sendData);
    }
    #endregion

    //关闭自己
    public void CloseSelf()
    {
        // Clears chest mode and stops the preview. OnCloseDetail is called once and then set to
        // null so it does not fire again on a later close, and the temporary icon is destroyed
        // before the panel closes.
        mIsChestTip = false;
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");
        PCompSingleTon<ModelShowCtrl>.GetIns.DisableComp();
        if (OnCloseDetail != null)
        {
            OnCloseDetail();
        }
        OnCloseDetail = null;
        if (mTempImage != null)
        {
            Destroy(mTempImage);
        }
        CloseUI();
    }

    /// <summary>
    /// Removes this window from WindowManager's list, undoing the registration made in OnOpenUI.
    /// </summary>
    protected override void OnDestroyCallback()
    {
        if (WindowManager.GetIns.mWindowLayerUIList.Contains(this))
        {
            WindowManager.GetIns.mWindowLayerUIList.Remove(this);
        }
    }
    /// <summary>
    /// 关闭窗体
    /// </summary>
    private void OnCoverBtnClk()
    {
        // In chest mode a close plays the close clip and awards reward number mChestRewardNum,
        // which is counted from 1. If rewards remain, it shows the next one and opens it after 0.7
        // seconds. For example, with 3 rewards and a counter of 1, reward[0] is awarded and
        // reward[1] is shown. At a counter of 3, reward[2] is awarded, the counter becomes 4, and
        // the chest is finished.
        if (mIsChestTip)
        {
            mChestOpenAntor.Play("map_baoxiang_close");
            List<int> temp = new List<int>();
            temp.Clear();
            temp.Add(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurChoseChest.mChestReward[PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurChoseChest.mChestRewardNum - 1]);
            PUISingleTon<UI_MainUI>.GetIns.AwardItems(temp, PCompSingleTon<MainRole>.GetIns.transform.position);
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurChoseChest.mChestRewardNum++;
            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurChoseChest.mChestRewardNum <= PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurChoseChest.mChestReward.Count)
            {
                // The next reward is loaded at once through SetCheckInfo, while its open animation
                // waits 0.7 seconds. The close button stays locked until StayOpenChestTip unlocks
                // it.
                PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurChoseChest.RewardPop();
                mCloseBtn.interactable = false;
                ToChestOpen();
                Invoke(DelayOpenChestTip, 0.7f);
                SetCheckInfo(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurChoseChest.mChestReward[PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurChoseChest.mChestRewardNum - 1]);
            }
            else
            {
                // Last reward handed out: chest mode is cleared and the icon destroyed before the
                // popup closes, and only then is BoomShakalaka called on the chosen chest.
                mIsChestTip = false;
                if (mTempImage != null)
                {
                    Destroy(mTempImage);
                }
                closeself();
                PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurChoseChest.BoomShakalaka();
            }
        }
        else
        {
            // Outside chest mode the close button behaves like CloseSelf.
            CloseSelf();
        }
    }
    /// <summary>
    /// Plays the chest open sound and clip with the close button locked, then switches to the stop
    /// clip 0.6 seconds later. From a close press this locks the button for about 1.3 seconds in
    /// total.
    /// </summary>
    private void DelayOpenChestTip()
    {
        UpdateUI();
        mCloseBtn.interactable = false;
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__map_baoxiang_open");
        mChestOpenAntor.Play("map_baoxiang_open");
        Invoke(StayOpenChestTip, 0.6f);
    }
    private void StayOpenChestTip()
    {
        // Holds the opened chest on the stop clip and unlocks the close button, so the next close
        // can advance or finish the chest.
        mChestOpenAntor.Play("map_baoxiang_stop");
        mCloseBtn.interactable = true;
    }
}
