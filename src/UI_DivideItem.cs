/*
 * Shows a split-item dialog where the player picks how many of an item to split off. Before
 * calling `UpdateUI`, a caller sets `mItemID`, `mHaveNum`, `mTipStr` (and `mItemName` for item 18)
 * and a confirm callback in `OnConfirmClk`. `UpdateUI` fills the count, tip and icon. The plus and
 * minus buttons and the value-change listener keep the input between 1 and `mHaveNum`. Confirm
 * runs the callback and closes, and cancel or back only close. While the dialog is open it is
 * registered in `WindowManager`'s window-layer list, and it is removed from that list on destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using StaticStr = StaticStrings.DivideItemStrs;
using StaticStrGeneral = StaticStrings.Common;
/************************************************************************/
/*拆分道具
 * */
/************************************************************************/
public class UI_DivideItem : PUISingleTon<UI_DivideItem>
{
    public int mItemID = 0;
    public string mTipStr;
    public string mItemName;
    Button mBackBtn;
    Button mDivideBtn;
    Button mCancelBtn;
    Text mCancelTxt;
    Button mAddBtn = null;
    Button mMinusBtn = null;
    Image mIconImg;
    public Text mDivideNumTxt;
    public InputField mDivideNumInput;
    public Text mTipTxt;
    Text mWarningTxt;
    Text mReminderTxt;
    Text mNumText;
    public int mHaveNum = 0;
    /// <summary>
    /// Invoked by the divide button before the dialog closes; it is null-checked, so leaving it
    /// unset just closes the dialog.
    /// </summary>
    public PAction OnConfirmClk;

    protected override void AwakeCallback()
    {
        this.SetUILayer(EUIlayer.Layer200);
        this.SetNotDestroy();
        GameObject mBBDepositObj = PResMgr.GetObj("uiwidget__bb_caifenlan");
        mBBDepositObj.transform.SetParent(this.transform, false);
        FindObj();
    }
    void FindObj()
    {
        mBackBtn = this.PGetChild(this.gameObject, StaticStr.BBPanel_BACK, true).GetComponent<Button>();
        mDivideBtn = this.PGetChild(this.gameObject, StaticStr.BBPanel_DIVIDE, true).GetComponent<Button>();
        mCancelBtn = this.PGetChild(this.gameObject, StaticStr.BBPanel_CANCEL, true).GetComponent<Button>();
        mNumText = this.PGetChild(this.gameObject, StaticStr.BBPanel_NUMTEXT, true).GetComponent<Text>();
        mAddBtn = this.PGetChild(this.gameObject, StaticStr.BBPanel_ADD, true).GetComponent<Button>();
        mMinusBtn = this.PGetChild(this.gameObject, StaticStr.BBPanel_MINUS, true).GetComponent<Button>();
        mBackBtn.onClick.AddListener(CloseUI);
        mDivideBtn.onClick.AddListener(OnDivideBtnClk);
        mCancelBtn.onClick.AddListener(OnCancelBtnClk);
        mAddBtn.onClick.AddListener(OnAddBtnClk);
        mMinusBtn.onClick.AddListener(OnMinusBtnClk);

        mDivideNumInput = PGetChild(gameObject, StaticStr.BBPanel_DIVIDENUMINPUT).GetComponent<InputField>();
        // Integer validation limits typing to digits and a sign; the change listener below then
        // clamps the value.
        mDivideNumInput.characterValidation = InputField.CharacterValidation.Integer;
        mDivideNumInput.onValueChange.AddListener(OnDivideNumInputChg);

        mTipTxt = PGetChild(gameObject, StaticStr.BBPanel_TIPTEXT).GetComponent<Text>();
        mWarningTxt = PGetChild(gameObject, StaticStr.BBPanel_WARNING).GetComponent<Text>();
        mReminderTxt = PGetChild(gameObject, StaticStr.BBPanel_REMINDER).GetComponent<Text>();
        mReminderTxt.text = Singleton<Table.StrDicManager>.Instance.GetItem(350).Str;
        mIconImg = PGetChild(gameObject, StaticStr.BBPanel_ICON).GetComponent<Image>();
    }
    protected override void OnOpenUI()
    {
        // The contains check keeps the dialog in the list at most once across repeated opens.
        if (!WindowManager.GetIns.mWindowLayerUIList.Contains(this))
        {
            WindowManager.GetIns.mWindowLayerUIList.Add(this);
        }
        // While a `UI_TradeWindow` instance exists the warning text is hidden; otherwise it gets
        // string table entry 346.
        if (PUISingleTon<UI_TradeWindow>.IsBuild)
            mWarningTxt.gameObject.SetActive(false);
        else
            mWarningTxt.text = Singleton<Table.StrDicManager>.Instance.GetItem(346).Str;
    }
    protected override void OnDestroyCallback()
    {
        if (WindowManager.GetIns.mWindowLayerUIList.Contains(this))
        {
            WindowManager.GetIns.mWindowLayerUIList.Remove(this);
        }
    }

    public void UpdateUI()
    {
        // Every refresh starts the split count at 1.
        this.mDivideNumInput.text = 1.ToString();
        // `Global.mSb` is a shared `StringBuilder`; truncating `Length` to 0 clears it before each
        // string is built. For example, `mHaveNum` 7 gives "x7".
        Global.mSb.Length = 0;
        Global.mSb.Append("x");
        Global.mSb.Append(mHaveNum);
        this.mNumText.text = Global.mSb.ToString();

        // IDs above 1000000 are looked up in `EquipManager`, and all others in `ItemManager`. The
        // tip text is `mTipStr`, a newline, the name, then "?".
        if (mItemID > 1000000)//装备
        {
            Global.mSb.Length = 0;
            Global.mSb.Append(mTipStr);
            Global.mSb.Append("\n");
            Global.mSb.Append(Singleton<Table.EquipManager>.Instance.GetItem(mItemID).Name);
            Global.mSb.Append("?");
            this.mTipTxt.text = Global.mSb.ToString();
            this.mIconImg.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite(Singleton<Table.EquipManager>.Instance.GetItem(mItemID).Icon);
        }
        else
        {
            Global.mSb.Length = 0;
            Global.mSb.Append(mTipStr);
            Global.mSb.Append("\n");
            // For item 18 the name comes from `mItemName` instead of the table, but the icon is
            // still read from the item table.
            if (mItemID != 18)
                Global.mSb.Append(Singleton<Table.ItemManager>.Instance.GetItem(mItemID).Name);
            else
                Global.mSb.Append(mItemName);
            Global.mSb.Append("?");
            this.mTipTxt.text = Global.mSb.ToString();
            this.mIconImg.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite(Singleton<Table.ItemManager>.Instance.GetItem(mItemID).Icon);
        }
    }

    void OnDivideBtnClk()
    {
        if (OnConfirmClk != null)
            OnConfirmClk();
        this.CloseUI();
    }
    void OnCancelBtnClk()
    {
        // Closes through the singleton accessor, the same instance the back button closes
        // directly.
        PUISingleTon<UI_DivideItem>.GetIns.CloseUI();
    }

    void OnAddBtnClk()
    {
        // Raises the count by one only while the result stays at or below `mHaveNum`. With
        // `mHaveNum` 5, "4" becomes "5" and "5" stays "5".
        if (mDivideNumInput.text.ToInt() + 1 <= mHaveNum)
            mDivideNumInput.text = (mDivideNumInput.text.ToInt() + 1).ToString();
        else if (mDivideNumInput.text.ToInt() + 1 == mHaveNum)//最后一滴
            mDivideNumInput.text = mHaveNum.ToString();
    }
    void OnMinusBtnClk()
    {
        // Lowers the count by one with a floor of 1, so "3" becomes "2" and "1" stays "1".
        if (mDivideNumInput.text.ToInt() - 1 >= 1)
            mDivideNumInput.text = (mDivideNumInput.text.ToInt() - 1).ToString();
        else if (mDivideNumInput.text.ToInt() - 1 < 1)
            mDivideNumInput.text = 1.ToString();
    }

    /// <summary>
    /// 拆分数量input值改变回调函数
    /// </summary>
    /// <param name="str">改变后字符串</param>
    void OnDivideNumInputChg(string str)
    {
        int num;
        // Empty, non-numeric, zero or negative text is reset to "1". Assigning the text fires this
        // listener again with the new value.
        if (string.IsNullOrEmpty(str) || !int.TryParse(str, out num) || num <= 0)
        { mDivideNumInput.text = 1.ToString(); return; }
        // Values at or above the held count become the held count. For example, with `mHaveNum` 5,
        // typing "9" shows "5".
        if (num >= mHaveNum)
            mDivideNumInput.text = mHaveNum.ToString();
    }
}
