/*
 * Drives a three-slot equipment bar, sent as bar type 2 in its requests, whose state comes from
 * the fortressEquipmentBar array of DATA_PlayerInfo. Clicking an empty slot stores a 1-based box
 * number and an item type in DATA_TerminalInfo, then opens the terminal window's equipment
 * chooser. Clicking a filled slot's icon opens UI_ItemDetail: its A button leads to a confirmed
 * take-off, and its B button removes the item and reopens the chooser for that slot.
 * mCurTakeoffIndex carries the 0-based slot from the icon click into those callbacks. Equip and
 * take-off go out as HTTP requests through GameClient, while icons are redrawn by OpenSelf,
 * UpdateEUI and TakeOffIcon.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine;
using LitJson;

public class UI_CopyEquip : PUIBase
{
    /// <summary>
    /// True between OpenSelf and CloseSelf; the panel is hidden by scale, so gameObject.activeSelf
    /// does not reflect this.
    /// </summary>
    public bool mIsShow;

    private Button mBox1Btn;
    private Button mBox2Btn;
    private Button mBox3Btn;
    /// <summary>
    /// Icons in slot order, so index 0, 1 and 2 match the fortressEquipmentBar indexes and the
    /// boxnum and index arguments of UpdateEUI and TakeOffIcon.
    /// </summary>
    private List<Image> mBoxIcon;
    private Image mBox1Icon;
    private Image mBox2Icon;
    private Image mBox3Icon;

    private Button mBox1IconBtn;
    private Button mBox2IconBtn;
    private Button mBox3IconBtn;

    /// <summary>
    /// 0-based slot of the last icon clicked, read later by ChangeEquip and DoTakeOff; DoTakeOff
    /// may run only after a message box confirm.
    /// </summary>
    private int mCurTakeoffIndex;

    public void InitUIs()
    {
        // Created before FindObj because FindObj appends to it.
        mBoxIcon = new List<Image>();
        FindObj();
    }

    private void FindObj()
    {
        mBox1Btn = PGetChild(gameObject, "gezi06").GetComponent<Button>();
        mBox2Btn = PGetChild(gameObject, "gezi07").GetComponent<Button>();
        mBox3Btn = PGetChild(gameObject, "gezi08").GetComponent<Button>();
        mBox1Btn.onClick.AddListener(OnBox1BtnClk);
        mBox2Btn.onClick.AddListener(OnBox2BtnClk);
        mBox3Btn.onClick.AddListener(OnBox3BtnClk);

        mBox1Icon = PGetChild(mBox1Btn.gameObject, "icon").GetComponent<Image>();
        // The Add calls follow slots 1, 2, 3, which is what makes each mBoxIcon index equal its
        // bar index.
        mBoxIcon.Add(mBox1Icon);
        mBox2Icon = PGetChild(mBox2Btn.gameObject, "icon").GetComponent<Image>();
        mBoxIcon.Add(mBox2Icon);
        mBox3Icon = PGetChild(mBox3Btn.gameObject, "icon").GetComponent<Image>();
        mBoxIcon.Add(mBox3Icon);

        // The same icon child carries both the Image and a Button, so hiding an empty slot's icon
        // also takes away its click target and leaves only the box button.
        mBox1IconBtn = PGetChild(mBox1Btn.gameObject, "icon").GetComponent<Button>();
        mBox2IconBtn = PGetChild(mBox2Btn.gameObject, "icon").GetComponent<Button>();
        mBox3IconBtn = PGetChild(mBox3Btn.gameObject, "icon").GetComponent<Button>();
        mBox1IconBtn.onClick.AddListener(OnBox1IconBtnClk);
        mBox2IconBtn.onClick.AddListener(OnBox2IconBtnClk);
        mBox3IconBtn.onClick.AddListener(OnBox3IconBtnClk);
    }

    private void InitEquipUI()
    {
        // Indexes mBoxIcon by bar index, so the bar must not have more than three entries; an id
        // of 0 marks an empty slot and hides its icon.
        for(int i = 0;i< PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.fortressEquipmentBar.Length;i++)
        {
            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.fortressEquipmentBar[i].equipmentId != 0)
            {
                UpdateEUI(i, (int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.fortressEquipmentBar[i].equipmentId);
            }
            else
            {
                mBoxIcon[i].gameObject.GSetActive(false);
            }
        }
    }

    private void OnBox1BtnClk()
    {
        // An occupied slot, with an id above 0, ignores the box click; a filled slot is changed
        // through its icon instead.
        if(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.fortressEquipmentBar[0].equipmentId>0)
        {
            return;
        }
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");
        PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedTermianlItemType = ETermianlItemType.CopyMainWeapon;
        // mCurChoseBox is 1-based, so slot 0 is stored as box 1; the other two box handlers store
        // 2 and 3 with their own item types.
        PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurChoseBox = 1;
        PUISingleTon<UI_TerminalWindow>.GetIns.mEquipChosePanel.OpenSelf();
    }

    private void OnBox2BtnClk()
    {
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.fortressEquipmentBar[1].equipmentId > 0)
        {
            return;
        }
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");
        PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedTermianlItemType = ETermianlItemType.CopyBomn;
        PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurChoseBox = 2;
        PUISingleTon<UI_TerminalWindow>.GetIns.mEquipChosePanel.OpenSelf();
    }

    private void OnBox3BtnClk()
    {
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.fortressEquipmentBar[2].equipmentId > 0)
        {
            return;
        }
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");
        PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedTermianlItemType = ETermianlItemType.CopyCure;
        PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurChoseBox = 3;
        PUISingleTon<UI_TerminalWindow>.GetIns.mEquipChosePanel.OpenSelf();
    }

    //已装备装备左键
    private void OnBox1IconBtnClk()
    {
        // The detail callbacks are reassigned on every click, so UI_ItemDetail points back at this
        // panel with the slot just clicked.
        mCurTakeoffIndex = 0;
        PUISingleTon<UI_ItemDetail>.GetIns.SetCheckInfo(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.fortressEquipmentBar[0].equipmentId);
        PUISingleTon<UI_ItemDetail>.GetIns.ToChangeEquip();
        PUISingleTon<UI_ItemDetail>.GetIns.OpenUI();
        PUISingleTon<UI_ItemDetail>.GetIns.AButtonClk = UpadateTakeOff;
        PUISingleTon<UI_ItemDetail>.GetIns.BButtonClk = ChangeEquip;
    }

    //已装备装备左键
    private void OnBox2IconBtnClk()
    {
        mCurTakeoffIndex =1;
        PUISingleTon<UI_ItemDetail>.GetIns.SetCheckInfo(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.fortressEquipmentBar[1].equipmentId);
        PUISingleTon<UI_ItemDetail>.GetIns.ToChangeEquip();
        PUISingleTon<UI_ItemDetail>.GetIns.OpenUI();
        PUISingleTon<UI_ItemDetail>.GetIns.AButtonClk = UpadateTakeOff;
        PUISingleTon<UI_ItemDetail>.GetIns.BButtonClk = ChangeEquip;
    }

    //已装备装备左键
    private void OnBox3IconBtnClk()
    {
        mCurTakeoffIndex = 2;
        PUISingleTon<UI_ItemDetail>.GetIns.SetCheckInfo(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.fortressEquipmentBar[2].equipmentId);
        PUISingleTon<UI_ItemDetail>.GetIns.ToChangeEquip();
        PUISingleTon<UI_ItemDetail>.GetIns.OpenUI();
        PUISingleTon<UI_ItemDetail>.GetIns.AButtonClk = UpadateTakeOff;
        PUISingleTon<UI_ItemDetail>.GetIns.BButtonClk = ChangeEquip;
    }

    //已装备装备  点击更换
    private void ChangeEquip()
    {
        // Sends the take-off request straight away, without the message box used by
        // UpadateTakeOff, and then reopens the chooser for the same slot.
        DoTakeOff();
        PUISingleTon<UI_ItemDetail>.GetIns.CloseUI();
        // Converts back to the 1-based box number; for example slot 1 becomes box 2 with CopyBomn,
        // as in OnBox2BtnClk, while an index outside 0 to 2 leaves the previous item type in
        // place.
        PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurChoseBox = mCurTakeoffIndex + 1;
        if(mCurTakeoffIndex ==0)
        {
            PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedTermianlItemType = ETermianlItemType.CopyMainWeapon;
        }
        else if (mCurTakeoffIndex == 1)
        {
            PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedTermianlItemType = ETermianlItemType.CopyBomn;
        }
        else if (mCurTakeoffIndex == 2)
        {
            PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedTermianlItemType = ETermianlItemType.CopyCure;
        }
        PUISingleTon<UI_TerminalWindow>.GetIns.mEquipChosePanel.OpenSelf();
    }

    public void EquipEquipment1()
    {
        // Slot 0 request with the chosen item's table id; the count argument is fixed at 1 here,
        // while the other two slots pass the item's num.
        SendCarryEquip(2, 0, (int)PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedEquipItem.mItemInfo.tbId,1);
    }

    public void EquipEquipment2()
    {
        SendCarryEquip(2, 1, (int)PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedEquipItem.mItemInfo.tbId, (int)PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedEquipItem.mItemInfo.num);
    }

    public void EquipEquipment3()
    {
        SendCarryEquip(2, 2, (int)PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedEquipItem.mItemInfo.tbId, (int)PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedEquipItem.mItemInfo.num);
    }
    //更新已装备武器UI  0:武器 1：炸弹 2：增益
    public void UpdateEUI(int boxnum,int equipID)
    {
        mBoxIcon[boxnum].gameObject.GSetActive(true);
        // Gets the icon name from the equip table by id, then the sprite by that name; the slot is
        // activated first so an emptied slot shows again.
        mBoxIcon[boxnum].sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite(Singleton<Table.EquipManager>.Instance.GetItem(equipID).Icon);
    }


    //卸载装备
    private void UpadateTakeOff()
    {
        // Only shows a two-button confirmation; the request is sent by DoTakeOff once confirm is
        // clicked, and the detail window closes either way.
        PUISingleTon<UI_MessageBox>.GetIns.mTipContent =  EMSGBOX_CONTENT.DoubleBtn;
        PUISingleTon<UI_MessageBox>.GetIns.SetContentStr("是否卸下基站副本装备");
        PUISingleTon<UI_MessageBox>.GetIns.OpenUI();
        PUISingleTon<UI_MessageBox>.GetIns.OnConfirmClk = DoTakeOff;
        PUISingleTon<UI_ItemDetail>.GetIns.CloseUI();
    }

    private void DoTakeOff()
    {
        // Uses whatever slot mCurTakeoffIndex holds at that moment; the icon is not hidden here,
        // TakeOffIcon does that.
        SendDopEquip(mCurTakeoffIndex);
    }

    //卸载
    public void TakeOffIcon(int index)
    {
        mBoxIcon[index].gameObject.GSetActive(false);
    }

    #region 网络消息
    /// <summary>
    /// Builds the JSON body from bar type, slot index and equipment id and sends it as request 69;
    /// this method handles no response.
    /// </summary>
    private void SendCarryEquip(int type,int index,int id,int num=1)
    {
        JsonData _data = new JsonData();
        _data["equipmentBarType"] = type;
        _data["equipmentBarIndex"] = index;
        _data["equipmentId"] = id;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(69, _data);
    }

    private void SendDopEquip(int index)
    {
        JsonData _data = new JsonData();
        _data["equipmentBarType"] = 2;
        _data["equipmentBarIndex"] = index;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(70, _data);
    }

    #endregion

    public void OpenSelf()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        // Scale, not activation, shows and hides the panel; CloseSelf sets it back to zero.
        transform.localScale = UnityEngine.Vector3.one;
        mIsShow = true;

        // Redraws every slot from player data on each open.
        InitEquipUI();

    }


    public void CloseSelf()
    {
        transform.localScale = UnityEngine.Vector3.zero;
        mIsShow = false;
    }
}
