/*
 * Drives an equipment panel that switches between two sub-views, an AR equipment view and a
 * terminal equipment view, and shows a DPS estimate. InitUIs must run before anything else: it
 * finds child widgets by name, attaches both sub-view components, wires the two arrow buttons and
 * starts on index 0. Each arrow click flips mEquipBarIndex between 0 and 1, rotates the three tab
 * labels, and opens the matching sub-view while closing the other. The choice is also written to
 * the shared DATA_TerminalInfo.mCurStrengthenPanel. OpenSelf recomputes the DPS text from player
 * and main-weapon stats, then reopens whichever sub-view the index selects.
 */
using UnityEngine;
using UnityEngine.UI;
using Table;
public class UI_EquipPanel : PUIBase
{
    /// <summary>
    /// The two sub-views are never both opened by this class: each switch opens one and closes the
    /// other.
    /// </summary>
    public UI_TerminalEquip mTEquip;
    public UI_AREquip mAREquip;
    Button mTurnLeftBtn;
    Button mTurnRightBtn;
    Text mLeftTxt;
    Text mMidTxt;
    Text mRightTxt;
    /// <summary>
    /// Selects the visible sub-view: 0 is the AR view and 1 is the terminal view. The arrow
    /// handlers only ever produce these two values.
    /// </summary>
    int mEquipBarIndex;
    Text mAttackValueTipTxt;
    /// <summary>
    /// The computed DPS number is appended to this prefix to form the tip text.
    /// </summary>
    string mAttackValueTipTxtTemp = "DPS:     ";

    /// <summary>
    /// Set by OpenSelf and cleared by CloseSelf, so other code can ask whether the panel is on
    /// screen.
    /// </summary>
    public bool mIsShow;

    /// <summary>
    /// Adds the sub-view components to the "zd" and "ar" children before calling their InitUIs, so
    /// those children must exist under this object. The labels are then set to a fixed starting
    /// text that matches index 0.
    /// </summary>
    public void InitUIs()
    {
        mTEquip =  PGetChild(gameObject, "zd", true).AddComponent<UI_TerminalEquip>();
        mAREquip = PGetChild(gameObject, "ar", true).AddComponent<UI_AREquip>();
        mTurnLeftBtn = PGetChild(gameObject, "fl_ar", true).GetComponent<Button>();
        mTurnRightBtn = PGetChild(gameObject, "fl_jz", true).GetComponent<Button>();
        mTurnLeftBtn.onClick.AddListener(OnLeftBtnClk);
        mTurnRightBtn.onClick.AddListener(OnRightBtnClk);
        mLeftTxt = PGetChild(gameObject, "zuo_Text01", true).GetComponent<Text>();
        mMidTxt = PGetChild(gameObject, "zhong_Text03", true).GetComponent<Text>();
        mRightTxt = PGetChild(gameObject, "you_Text02", true).GetComponent<Text>();
        mRightTxt.text = mLeftTxt.text;

        mAttackValueTipTxt = PGetChild(gameObject, "zd_Text02", true).GetComponent<Text>();
        mEquipBarIndex = 0;
        mMidTxt.text = "装备";
        mLeftTxt.text = "终端强化";
        mRightTxt.text = "终端强化";
        mTEquip.InitUIs();
        mAREquip.InitUIs();
    }

    public void UpdateAttackValue()
    {
        // The DPS value is only computed when the first AR equipment slot holds an item, meaning
        // its id is above 0.
        if(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[0].equipmentId > 0)
        {
            float mWeaponAttackValue = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.AttackValue + PCompSingleTon<DATA_TerminalInfo>.GetIns.mMyMainWeaponTbInfo.AttackValue;
            float mCriticalRateAdd = (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.CriticalRate + PCompSingleTon<DATA_TerminalInfo>.GetIns.mMyMainWeaponTbInfo.CriticalRate) / 100f;
            float mCriticalDamageAdd = (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.CriticalDamage + PCompSingleTon<DATA_TerminalInfo>.GetIns.mMyMainWeaponTbInfo.CriticalDamage) / 100f;
            float mWeaponAccuracyAdd = (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.Accuracy + PCompSingleTon<DATA_TerminalInfo>.GetIns.mMyMainWeaponTbInfo.Accuracy) / 100f;
            float mEffectValue = PCompSingleTon<DATA_TerminalInfo>.GetIns.mMyMainWeaponTbInfo.AttackSpeed;
            // Expected damage is scaled by average crit, accuracy and attack speed. Example:
            // attack 100, crit rate 0.3, crit damage 1.0, accuracy 1.0, speed 2 gives a crit
            // factor of 0.3*2+0.7 = 1.3 and an accuracy factor of (1+1)*0.5 = 1. The result is
            // 100*1.3*1/2 = 65, which is rounded before display.
            float mAttackValue = mWeaponAttackValue * (mCriticalRateAdd * (1 + mCriticalDamageAdd) + (1 - mCriticalRateAdd)) * ((1 + mWeaponAccuracyAdd) * 0.5f) / mEffectValue;
            mAttackValueTipTxt.text = mAttackValueTipTxtTemp + Mathf.Round(mAttackValue);
        }
        else
        {
            // With no equipment in slot 0, entry 224 of the string dictionary is shown instead of
            // a number.
            mAttackValueTipTxt.text = Singleton<StrDicManager>.Instance.GetItem(224).Str;
        }
       
    }

    void OnLeftBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false, false);
        // (0+1)%2 = 1 and (1+1)%2 = 0, so each click toggles between the two views.
        mEquipBarIndex = (mEquipBarIndex + 1) % 2;
        // The middle label takes the left text, and both side labels take the old middle text.
        // Example: mid "A" with sides "B" becomes mid "B" with sides "A".
        string tempstr = mMidTxt.text;
        mMidTxt.text = mLeftTxt.text;
        mRightTxt.text = tempstr;
        mLeftTxt.text = tempstr;
        EquipBarTurn();
    }

    void OnRightBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false, false);
        mEquipBarIndex = (mEquipBarIndex + 1) % 2;
        string tempstr = mMidTxt.text;
        mMidTxt.text = mLeftTxt.text;
        mRightTxt.text = tempstr;
        mLeftTxt.text = tempstr;
        EquipBarTurn();
    }

    /// <summary>
    /// Applies the index after a click. Unlike OnOpenSelf, it refreshes the player's
    /// equipped-terminal dictionary before showing the terminal view.
    /// </summary>
    void EquipBarTurn()
    {
        if(mEquipBarIndex == 0)
        {
            PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurStrengthenPanel = EStrengthenWindowTpye.AREquipWindow;
            mAREquip.OpenSelf();
            mTEquip.CloseSelf();
        }
        else if (mEquipBarIndex == 1)
        {
            PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurStrengthenPanel = EStrengthenWindowTpye.TerminalEquipWindow;
            // Runs before mTEquip.OpenSelf so the terminal view opens on refreshed data.
            PCompSingleTon<DATA_PlayerInfo>.GetIns.RefreshTEquipedDic();
            mTEquip.OpenSelf();
            mAREquip.CloseSelf();
        }
        else if (mEquipBarIndex == -1)
        {

            PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurStrengthenPanel = EStrengthenWindowTpye.CopyEquipWindow;
            mAREquip.CloseSelf();
            mTEquip.CloseSelf();
        }
    }

    /// <summary>
    /// Reactivates the object if needed and restores full scale. It recomputes DPS so stats changed
    /// while hidden are shown, then restores the sub-view for the current index.
    /// </summary>
    public void OpenSelf()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        transform.localScale = Vector3.one;
        mIsShow = true;
        UpdateAttackValue();
        OnOpenSelf();
    }
    public void CloseSelf()
    {
        // Hides by shrinking to zero scale instead of deactivating, so the object stays active.
        transform.localScale = Vector3.zero;
        mIsShow = false;
    }

    /// <summary>
    /// Re-applies the current index when the panel opens, setting mCurStrengthenPanel and toggling
    /// the sub-views just as a click does, without the data refresh.
    /// </summary>
    void OnOpenSelf()
    {
        if (mEquipBarIndex == 0)
        {
            PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurStrengthenPanel = EStrengthenWindowTpye.AREquipWindow;
            mAREquip.OpenSelf();
            mTEquip.CloseSelf();
        }
        else if (mEquipBarIndex == 1)
        {
            PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurStrengthenPanel = EStrengthenWindowTpye.TerminalEquipWindow;
            mTEquip.OpenSelf();
            mAREquip.CloseSelf();
        }
        else if (mEquipBarIndex == -1)
        {
            PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurStrengthenPanel = EStrengthenWindowTpye.CopyEquipWindow;
            mAREquip.CloseSelf();
            mTEquip.CloseSelf();
        }
    }

}
