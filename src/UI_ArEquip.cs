/*
 * Runs a seven-slot equipment panel in which each slot is a button with an "icon" child that shows
 * the equipped item, and slots four to seven also show a count text. Clicking an empty slot stores
 * its one-based slot number and required item type in DATA_TerminalInfo, then opens the terminal
 * window's equipment chooser. Clicking a filled slot's icon opens the item-detail window: its A
 * button leads to a confirmation box and an un-carry request, and its B button reopens the chooser
 * in change mode. The public EquipEquipmentN methods send a carry or change request for the chosen
 * item, and DATA_PlayerInfo.mIsChangeEquip decides which one. InitUIs must run before OpenSelf,
 * because OpenSelf redraws the slots through lists that FindObj fills.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UI_AREquip : PUIBase
{
    //par
    public bool mIsShow;

    //zhu
    private Button mBox1Btn;
    private Button mBox2Btn;
    private Button mBox3Btn;
    private Button mBox4Btn;
    private Button mBox5Btn;
    private Button mBox6Btn;
    private Button mBox7Btn;

    /// <summary>
    /// Icon images in slot order, so list position equals the zero-based arEquipmentBar index used
    /// by UpdateEUI, InitEquipUI and TakeOffIcon.
    /// </summary>
    private List<Image> mBoxIcon;
    private Image mBox1Icon;
    private Image mBox2Icon;
    private Image mBox3Icon;
    private Image mBox4Icon;
    private Image mBox5Icon;
    private Image mBox6Icon;
    private Image mBox7Icon;

    private Button mBox1IconBtn;
    private Button mBox2IconBtn;
    private Button mBox3IconBtn;
    private Button mBox4IconBtn;
    private Button mBox5IconBtn;
    private Button mBox6IconBtn;
    private Button mBox7IconBtn;

    /// <summary>
    /// Holds only the count texts of slots four to seven, so a bar index maps to position index
    /// minus 3.
    /// </summary>
    private List<Text> mBoxIconTxt;
    private Text mBox4IconTxt;
    private Text mBox5IconTxt;
    private Text mBox6IconTxt;
    private Text mBox7IconTxt;

    /// <summary>
    /// Zero-based bar index of the filled slot whose icon was clicked last. ChangeEquip and
    /// DoTakeOff read it later, from callbacks that run after the detail window or message box.
    /// </summary>
    private int mCurTakeoffIndex;

    //fun
    public void InitUIs()
    {
        // Both lists must exist before FindObj, which only appends to them.
        mBoxIcon = new List<Image>();
        mBoxIconTxt = new List<Text>();

        FindObj();
    }

    /// <summary>
    /// 获取物体
    /// </summary>
    private void FindObj()
    {
        // Slots six and seven bind to "gezi15" and "gezi14" in that order, so child names don't
        // follow slot order.
        mBox1Btn = PGetChild(this.gameObject, "gezi09").GetComponent<Button>();
        mBox2Btn = PGetChild(this.gameObject, "gezi10").GetComponent<Button>();

        //line
        mBox3Btn = PGetChild(this.gameObject, "gezi11").GetComponent<Button>();
        // Slot three's button starts hidden, but its icon and listeners are still wired, so every
        // list keeps one entry per slot and the indices stay aligned.
        mBox3Btn.gameObject.SetActive(false);

        mBox4Btn = PGetChild(this.gameObject, "gezi12").GetComponent<Button>();

        mBox5Btn = PGetChild(this.gameObject, "gezi13").GetComponent<Button>();

        mBox6Btn = PGetChild(this.gameObject, "gezi15").GetComponent<Button>();

        mBox7Btn = PGetChild(this.gameObject, "gezi14").GetComponent<Button>();

        mBox1Btn.onClick.AddListener(OnBox1BtnClk);
        mBox2Btn.onClick.AddListener(OnBox2BtnClk);
        mBox3Btn.onClick.AddListener(OnBox3BtnClk);
        mBox4Btn.onClick.AddListener(OnBox4BtnClk);
        mBox5Btn.onClick.AddListener(OnBox5BtnClk);
        mBox6Btn.onClick.AddListener(OnBox6BtnClk);
        mBox7Btn.onClick.AddListener(OnBox7BtnClk);

        // Each Add must follow slot order; swapping two would draw one slot's item in another
        // slot.
        mBox1Icon = PGetChild(mBox1Btn.gameObject, "icon").GetComponent<Image>();
        mBoxIcon.Add(mBox1Icon);
        mBox2Icon = PGetChild(mBox2Btn.gameObject, "icon").GetComponent<Image>();
        mBoxIcon.Add(mBox2Icon);
        mBox3Icon = PGetChild(mBox3Btn.gameObject, "icon").GetComponent<Image>();
        mBoxIcon.Add(mBox3Icon);
        mBox4Icon = PGetChild(mBox4Btn.gameObject, "icon").GetComponent<Image>();
        mBoxIcon.Add(mBox4Icon);
        mBox5Icon = PGetChild(mBox5Btn.gameObject, "icon").GetComponent<Image>();
        mBoxIcon.Add(mBox5Icon);
        mBox6Icon = PGetChild(mBox6Btn.gameObject, "icon").GetComponent<Image>();
        mBoxIcon.Add(mBox6Icon);
        mBox7Icon = PGetChild(mBox7Btn.gameObject, "icon").GetComponent<Image>();
        mBoxIcon.Add(mBox7Icon);

        // The same "icon" child also carries a Button, which drives the detail, take-off and
        // change path for a slot that already holds an item.
        mBox1IconBtn = PGetChild(mBox1Btn.gameObject, "icon").GetComponent<Button>();
        mBox2IconBtn = PGetChild(mBox2Btn.gameObject, "icon").GetComponent<Button>();
        mBox3IconBtn = PGetChild(mBox3Btn.gameObject, "icon").GetComponent<Button>();
        mBox4IconBtn = PGetChild(mBox4Btn.gameObject, "icon").GetComponent<Button>();
        mBox5IconBtn = PGetChild(mBox5Btn.gameObject, "icon").GetComponent<Button>();
        mBox6IconBtn = PGetChild(mBox6Btn.gameObject, "icon").GetComponent<Button>();
        mBox7IconBtn = PGetChild(mBox7Btn.gameObject, "icon").GetComponent<Button>();

        //line
        mBox1IconBtn.onClick.AddListener(OnBox1IconBtnClk);
        mBox2IconBtn.onClick.AddListener(OnBox2IconBtnClk);
        mBox3IconBtn.onClick.AddListener(OnBox3IconBtnClk);
        mBox4IconBtn.onClick.AddListener(OnBox4IconBtnClk);
        mBox5IconBtn.onClick.AddListener(OnBox5IconBtnClk);
        mBox6IconBtn.onClick.AddListener(OnBox6IconBtnClk);
        mBox7IconBtn.onClick.AddListener(OnBox7IconBtnClk);

        //line
        mBox4IconTxt = PGetChild(mBox4IconBtn.gameObject, "Text01").GetComponent<Text>();
        mBox5IconTxt = PGetChild(mBox5IconBtn.gameObject, "Text01").GetComponent<Text>();
        mBox6IconTxt = PGetChild(mBox6IconBtn.gameObject, "Text01").GetComponent<Text>();
        mBox7IconTxt = PGetChild(mBox7IconBtn.gameObject, "Text01").GetComponent<Text>();

        //line
        mBoxIconTxt.Add(mBox4IconTxt);
        mBoxIconTxt.Add(mBox5IconTxt);
        mBoxIconTxt.Add(mBox6IconTxt);
        mBoxIconTxt.Add(mBox7IconTxt);
    }

    /// <summary>
    /// 更新界面
    /// </summary>
    private void InitEquipUI()
    {
        // Each bar index i also indexes mBoxIcon, which holds seven entries.
        for (int i = 0; i < PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar.Length; i++)
        {
            // An equipmentId of 0 marks an empty slot. Any other id is drawn with its icon and,
            // for slots four to seven, its count.
            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[i].equipmentId != 0)
            {
                UpdateEUI(i, PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[i].equipmentId);
            }
            else
            {
                // Hiding the icon object also hides its Button and the count text under it.
                mBoxIcon[i].gameObject.GSetActive(false);
            }
        }
    }

    //装备一个
    private void OnBox1BtnClk()
    {
        //如果该装备位置上有装备，不打开装备选择界面
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[0].equipmentId > 0)
        {
            // A filled slot is handled by its icon button instead, so no sound plays and no
            // chooser opens here.
            return;
        }

        //播放声音
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");

        //初始化 要装备的物品类型
        PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedTermianlItemType = ETermianlItemType.ARRemoteMain;
        // mCurChoseBox is one-based (1 to 7), while arEquipmentBar is zero-based; ChangeEquip adds
        // 1 to its index for the same reason.
        PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurChoseBox = 1;

        // The chooser runs after the type and box are set, so those two assignments must come
        // before this call.
        PUISingleTon<UI_TerminalWindow>.GetIns.mEquipChosePanel.OpenSelf(false);
    }

    //装备两个
    private void OnBox2BtnClk()
    {
        // Same flow as slot one, for bar index 1 with the secondary remote type.
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[1].equipmentId > 0)
        {
            return;
        }

        //播放声音
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");

        //初始化 要装备的物品类型 
        PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedTermianlItemType = ETermianlItemType.ARRemoteSecondary;
        // Box 2 pairs with bar index 1.
        PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurChoseBox = 2;

        PUISingleTon<UI_TerminalWindow>.GetIns.mEquipChosePanel.OpenSelf(false);
    }

    //装备近战
    private void OnBox3BtnClk()
    {
        // Same flow for bar index 2, the slot whose button is hidden by FindObj.
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[2].equipmentId > 0)
        {
            return;
        }

        //播放声音
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");

        //初始化 要装备的物品类型
        PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedTermianlItemType = ETermianlItemType.ARCloseWeapon;
        PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurChoseBox = 3;

        PUISingleTon<UI_TerminalWindow>.GetIns.mEquipChosePanel.OpenSelf(false);
    }

    //装备特种武器
    private void OnBox4BtnClk()
    {
        // Same flow for bar index 3, the first slot that also shows a count.
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[3].equipmentId > 0)
        {
            return;
        }

        //播放声音
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");

        //初始化 要装备的物品类型 
        PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedTermianlItemType = ETermianlItemType.ARSpecialWeapon;
        PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurChoseBox = 4;

        PUISingleTon<UI_TerminalWindow>.GetIns.mEquipChosePanel.OpenSelf(false);
    }

    //装备特种导弹
    private void OnBox5BtnClk()
    {
        // Same flow for bar index 4.
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[4].equipmentId > 0)
        {
            return;
        }

        //播放声音
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");

        //初始化 要装备的物品类型 
        PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedTermianlItemType = ETermianlItemType.ARSpecialMissile;
        PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurChoseBox = 5;

        PUISingleTon<UI_TerminalWindow>.GetIns.mEquipChosePanel.OpenSelf(false);
    }

    //装备治疗
    private void OnBox6BtnClk()
    {
        // Same flow for bar index 5, bound to child "gezi15".
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[5].equipmentId > 0)
        {
            return;
        }

        //播放声音
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");

        //初始化 要装备的物品类型
        PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedTermianlItemType = ETermianlItemType.ARCure;
        PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurChoseBox = 6;

        PUISingleTon<UI_TerminalWindow>.GetIns.mEquipChosePanel.OpenSelf(false);
    }

    //装备增益
    private void OnBox7BtnClk()
    {
        // Same flow for bar index 6, bound to child "gezi14".
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[6].equipmentId > 0)
        {
            return;
        }

        //播放声音
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");

        //初始化 要装备的物品类型 
        PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedTermianlItemType = ETermianlItemType.ARBuff;
        PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurChoseBox = 7;

        PUISingleTon<UI_TerminalWindow>.GetIns.mEquipChosePanel.OpenSelf(false);
    }

    //卸载武器
    private void OnBox1IconBtnClk()
    {
        // The index is stored before the window opens because the A and B callbacks assigned below
        // run later and read it.
        mCurTakeoffIndex = 0;

        // The detail window is filled with the id currently in bar slot 0 and switched to its
        // change-equipment layout before it opens.
        PUISingleTon<UI_ItemDetail>.GetIns.SetCheckInfo(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[0].equipmentId);
        PUISingleTon<UI_ItemDetail>.GetIns.ToChangeEquip();
        PUISingleTon<UI_ItemDetail>.GetIns.OpenUI();
        // Plain assignment replaces whatever handlers another slot set before, so A and B always
        // act on the slot stored just above.
        PUISingleTon<UI_ItemDetail>.GetIns.AButtonClk = UpadateTakeOff;
        PUISingleTon<UI_ItemDetail>.GetIns.BButtonClk = ChangeEquip;
    }

    private void OnBox2IconBtnClk()
    {
        // Same as slot one's icon handler, using bar index 1.
        mCurTakeoffIndex = 1;

        PUISingleTon<UI_ItemDetail>.GetIns.SetCheckInfo(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[1].equipmentId);
        PUISingleTon<UI_ItemDetail>.GetIns.ToChangeEquip();
        PUISingleTon<UI_ItemDetail>.GetIns.OpenUI();
        PUISingleTon<UI_ItemDetail>.GetIns.AButtonClk = UpadateTakeOff;
        PUISingleTon<UI_ItemDetail>.GetIns.BButtonClk = ChangeEquip;
    }

    private void OnBox3IconBtnClk()
    {
        // Same as slot one's icon handler, using bar index 2.
        mCurTakeoffIndex = 2;

        PUISingleTon<UI_ItemDetail>.GetIns.SetCheckInfo(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[2].equipmentId);
        PUISingleTon<UI_ItemDetail>.GetIns.ToChangeEquip();
        PUISingleTon<UI_ItemDetail>.GetIns.OpenUI();
        PUISingleTon<UI_ItemDetail>.GetIns.AButtonClk = UpadateTakeOff;
        PUISingleTon<UI_ItemDetail>.GetIns.BButtonClk = ChangeEquip;
    }

    private void OnBox4IconBtnClk()
    {
        // Same as slot one's icon handler, using bar index 3.
        mCurTakeoffIndex = 3;

        PUISingleTon<UI_ItemDetail>.GetIns.SetCheckInfo(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[3].equipmentId);
        PUISingleTon<UI_ItemDetail>.GetIns.ToChangeEquip();
        PUISingleTon<UI_ItemDetail>.GetIns.OpenUI();
        PUISingleTon<UI_ItemDetail>.GetIns.AButtonClk = UpadateTakeOff;
        PUISingleTon<UI_ItemDetail>.GetIns.BButtonClk = ChangeEquip;
    }

    private void OnBox5IconBtnClk()
    {
        // Same as slot one's icon handler, using bar index 4.
        mCurTakeoffIndex = 4;

        PUISingleTon<UI_ItemDetail>.GetIns.SetCheckInfo(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[4].equipmentId);
        PUISingleTon<UI_ItemDetail>.GetIns.ToChangeEquip();
        PUISingleTon<UI_ItemDetail>.GetIns.OpenUI();
        PUISingleTon<UI_ItemDetail>.GetIns.AButtonClk = UpadateTakeOff;
        PUISingleTon<UI_ItemDetail>.GetIns.BButtonClk = ChangeEquip;
    }

    private void OnBox6IconBtnClk()
    {
        // Same as slot one's icon handler, using bar index 5.
        mCurTakeoffIndex = 5;

        PUISingleTon<UI_ItemDetail>.GetIns.SetCheckInfo(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[5].equipmentId);
        PUISingleTon<UI_ItemDetail>.GetIns.ToChangeEquip();
        PUISingleTon<UI_ItemDetail>.GetIns.OpenUI();
        PUISingleTon<UI_ItemDetail>.GetIns.AButtonClk = UpadateTakeOff;
        PUISingleTon<UI_ItemDetail>.GetIns.BButtonClk = ChangeEquip;
    }

    private void OnBox7IconBtnClk()
    {
        // Same as slot one's icon handler, using bar index 6.
        mCurTakeoffIndex = 6;

        PUISingleTon<UI_ItemDetail>.GetIns.SetCheckInfo(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[6].equipmentId);
        PUISingleTon<UI_ItemDetail>.GetIns.ToChangeEquip();
        PUISingleTon<UI_ItemDetail>.GetIns.OpenUI();
        PUISingleTon<UI_ItemDetail>.GetIns.AButtonClk = UpadateTakeOff;
        PUISingleTon<UI_ItemDetail>.GetIns.BButtonClk = ChangeEquip;
    }

    //更换装备
    private void ChangeEquip()
    {
        // Setting this flag makes the next SendCarryEquip send REQ_CHANGE_EQUIP instead of
        // REQ_CARRY_EQUIPMENT. Nothing in this class sets it back to false.
        PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsChangeEquip = true;
        PUISingleTon<UI_ItemDetail>.GetIns.CloseUI();

        // Converts back to the chooser's one-based box number. For example, index 3 gives box 4.
        PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurChoseBox = mCurTakeoffIndex + 1;

        // Maps the index to the same item types the empty-slot handlers use; index 3 gives
        // ARSpecialWeapon, as in OnBox4BtnClk. An index outside 0 to 6 leaves the previous type in
        // place.
        if (mCurTakeoffIndex == 0)
        {
            PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedTermianlItemType = ETermianlItemType.ARRemoteMain;
        }
        else if (mCurTakeoffIndex == 1)
        {
            PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedTermianlItemType = ETermianlItemType.ARRemoteSecondary;
        }
        else if (mCurTakeoffIndex == 2)
        {
            PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedTermianlItemType = ETermianlItemType.ARCloseWeapon;
        }
        else if (mCurTakeoffIndex == 3)
        {
            PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedTermianlItemType = ETermianlItemType.ARSpecialWeapon;
        }
        else if (mCurTakeoffIndex == 4)
        {
            PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedTermianlItemType = ETermianlItemType.ARSpecialMissile;
        }
        else if (mCurTakeoffIndex == 5)
        {
            PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedTermianlItemType = ETermianlItemType.ARCure;
        }
        else if (mCurTakeoffIndex == 6)
        {
            PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedTermianlItemType = ETermianlItemType.ARBuff;
        }
        // The chooser opens exactly as it does for an empty slot; only the mIsChangeEquip flag set
        // above tells the later send to use the change request.
        PUISingleTon<UI_TerminalWindow>.GetIns.mEquipChosePanel.OpenSelf(false);
    }

    //装备器械点击确认之后调用
    //主远程
    public void EquipEquipment1()
    {
        //换装武器
        //发送包
        SendCarryEquip(1, 0, (int)PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedEquipItem.mItemInfo.tbId);
    }

    //副远程
    public void EquipEquipment2()
    {
        //换装武器

        //发送包
        SendCarryEquip(1, 1, (int)PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedEquipItem.mItemInfo.tbId);
    }

    //近战
    public void EquipEquipment3()
    {
        //换装武器

        //发送包
        SendCarryEquip(1, 2, (int)PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedEquipItem.mItemInfo.tbId);
    }

    /// <summary>
    /// Slots four to seven also pass the chosen item's num, cast to int, as the fourth argument;
    /// slots one to three leave the default of 1. Every call uses bar type 1.
    /// </summary>
    public void EquipEquipment4()
    {
        //换装武器

        //发送包
        SendCarryEquip(1, 3, (int)PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedEquipItem.mItemInfo.tbId, (int)PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedEquipItem.mItemInfo.num);
    }

    /// <summary>
    /// Bar index 4, otherwise the same as EquipEquipment4.
    /// </summary>
    public void EquipEquipment5()
    {
        //换装武器

        //发送包
        SendCarryEquip(1, 4, (int)PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedEquipItem.mItemInfo.tbId, (int)PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedEquipItem.mItemInfo.num);
    }

    /// <summary>
    /// Bar index 5, otherwise the same as EquipEquipment4.
    /// </summary>
    public void EquipEquipment6()
    {
        //换装武器

        //发送包
        SendCarryEquip(1, 5, (int)PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedEquipItem.mItemInfo.tbId, (int)PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedEquipItem.mItemInfo.num);
    }

    /// <summary>
    /// Bar index 6, otherwise the same as EquipEquipment4.
    /// </summary>
    public void EquipEquipment7()
    {
        //换装武器

        //发送包
        SendCarryEquip(1, 6, (int)PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedEquipItem.mItemInfo.tbId, (int)PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedEquipItem.mItemInfo.num);
    }

    //更新图片
    public void UpdateEUI(int boxnum, int equipID)
    {
        //更新图片
        mBoxIcon[boxnum].gameObject.GSetActive(true);
        // The icon name comes from the equipment table entry for equipID and is resolved to a
        // sprite through SpriteIconManger.
        mBoxIcon[boxnum].sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite(Table.EquipManager.Instance.GetItem(equipID).Icon);

        //更新数量
        if (boxnum >= 3)
        {
            // The count is the player's pack count for that item id, not a value stored in the
            // bar. For example, boxnum 5 writes mBoxIconTxt[2], which is slot six's text.
            mBoxIconTxt[boxnum - 3].text = PCompSingleTon<DATA_PlayerInfo>.GetIns.GetPackItemNumByTid(equipID).ToString();
        }
    }

    //卸下武器
    private void UpadateTakeOff()
    {
        // Shows a two-button box with string 290 from the string table, and only its confirm
        // button triggers the un-carry request.
        PUISingleTon<UI_MessageBox>.GetIns.mTipContent = EMSGBOX_CONTENT.DoubleBtn;
        PUISingleTon<UI_MessageBox>.GetIns.SetContentStr(Table.StrDicManager.Instance.GetItem(290).Str);
        PUISingleTon<UI_MessageBox>.GetIns.OpenUI();
        // The confirm handler is replaced on each call, so it always runs DoTakeOff for the
        // current panel. The detail window is then closed beneath the box.
        PUISingleTon<UI_MessageBox>.GetIns.OnConfirmClk = DoTakeOff;

        //设置下层界面状态
        PUISingleTon<UI_ItemDetail>.GetIns.CloseUI();
    }

    private void DoTakeOff()
    {
        // Uses the index saved by the icon click that opened the detail window.
        SendDopEquip(mCurTakeoffIndex);
    }

    //卸下武器的图标
    public void TakeOffIcon(int index)
    {
        // Only hides the icon; the count text and bar data are left as they are.
        mBoxIcon[index].gameObject.GSetActive(false);
    }

    //发送包
    private void SendCarryEquip(int type, int index, int id, int num = 1)
    {
        // Both branches build the same JSON fields (bar type, bar index, item id) and differ only
        // in the request id they send.
        if (!PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsChangeEquip)
        {
            JsonData mJD = new JsonData();
            mJD["equipmentBarType"] = type;
            mJD["equipmentBarIndex"] = index;
            mJD["equipmentId"] = id;

            PCompSingleTon<GameClient>.GetIns.SendHttpReq((int)EHTTP_REQ.REQ_CARRY_EQUIPMENT, mJD);
        }
        else
        {
            JsonData mJD = new JsonData();
            mJD["equipmentBarType"] = type;
            mJD["equipmentBarIndex"] = index;
            mJD["equipmentId"] = id;
            PCompSingleTon<GameClient>.GetIns.SendHttpReq((int)EHTTP_REQ.REQ_CHANGE_EQUIP, mJD);
        }
    }

    private void SendDopEquip(int index)
    {
        // The un-carry request sends only bar type 1 and the slot index, with no item id.
        JsonData mJD = new JsonData();
        mJD["equipmentBarType"] = 1;
        mJD["equipmentBarIndex"] = index;

        PCompSingleTon<GameClient>.GetIns.SendHttpReq((int)EHTTP_REQ.REQ_UN_CARRY_EQUIPMENT, mJD);
    }

    /// <summary>
    /// 打开界面
    /// </summary>
    public void OpenSelf()
    {
        //打开界面
        if (!this.gameObject.activeSelf)
        {
            // Activation is only needed the first time, because CloseSelf hides the panel by
            // scaling it rather than deactivating it.
            this.gameObject.SetActive(true);
        }
        // Restoring the scale is what makes the panel visible again after CloseSelf.
        this.transform.localScale = Vector3.one;

        // The slots are redrawn from current player data on every open, so the icons reflect any
        // changes made while the panel was closed.
        mIsShow = true;

        //初始化界面
        InitEquipUI();
    }

    public void CloseSelf()
    {
        // Scale zero hides the panel while the GameObject stays active, and OpenSelf undoes this.
        this.transform.localScale = Vector3.zero;
        mIsShow = false;
    }
}
