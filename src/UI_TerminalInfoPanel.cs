/*
 * Shows a read-only panel of the player's battle stats, adding the main weapon's table values to
 * the player's own battle values for attack, accuracy and both critical stats. InitUIs must run
 * once before anything else: it clears the shown flag, caches the text fields by fixed child names
 * under "nr_Text01", and wires the back button to CloseSelf. OpenSelf makes the panel visible and
 * brings it to the front, and UpdateInfo then fills the texts from the player and terminal data
 * singletons. Closing only shrinks the scale to zero, so the object stays active.
 */
using UnityEngine.UI;
using UnityEngine;

public class UI_TerminalInfoPanel : PUIBase
{
    GameObject mTBattleAttribute;
    Text mTAttack;
    Text mTAtkSpd;
    Text mTDenfence;
    Text mTMaxEnergy;
    Text mTSightAera;
    Text mEnergyRecoveryRate;
    Text mBuffNum;

    Text mAccuracy;
    Text mCriticalRate;
    Text mCriticalDamage;

    Button mCoverBtn;

    /// <summary>
    /// True between OpenSelf and CloseSelf, so other code can ask whether the panel is currently
    /// showing.
    /// </summary>
    public bool mIsShow;

    public void InitUIs()
    {
        mIsShow = false;
        FindObj();
    }

    private void FindObj()
    {
        mTBattleAttribute = PGetChild(gameObject, "nr_Text01");
        mTAttack = PGetChild(mTBattleAttribute, "Text01").GetComponent<Text>();
        mTAtkSpd = PGetChild(mTBattleAttribute, "Text02").GetComponent<Text>();
        mTDenfence = PGetChild(mTBattleAttribute, "Text03").GetComponent<Text>();
        mTMaxEnergy = PGetChild(mTBattleAttribute, "Text04").GetComponent<Text>();
        mEnergyRecoveryRate = PGetChild(mTBattleAttribute, "Text05").GetComponent<Text>();
        mBuffNum = PGetChild(mTBattleAttribute, "Text07").GetComponent<Text>();
        mTSightAera = PGetChild(mTBattleAttribute, "Text08").GetComponent<Text>();

        mAccuracy = PGetChild(mTBattleAttribute, "Text10").GetComponent<Text>();
        mCriticalRate = PGetChild(mTBattleAttribute, "Text11").GetComponent<Text>();
        mCriticalDamage = PGetChild(mTBattleAttribute, "Text12").GetComponent<Text>();
        mCoverBtn = PGetChild(gameObject, "ButtonBack").GetComponent<Button>();

        // The back cover closes the panel through CloseSelf, which also plays the button sound.
        mCoverBtn.onClick.AddListener(CloseSelf);
    }

    public void UpdateInfo()
    {
        // The shown attack is the player's battle attack plus the main weapon's table attack, e.g.
        // 40 + 15 displays "55".
        mTAttack.text = (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.AttackValue + PCompSingleTon<DATA_TerminalInfo>.GetIns.mMyMainWeaponTbInfo.AttackValue).ToString();
        // Attack speed comes from the equipment in slot 0 of the equipment bar; an id of 0 means
        // that slot is empty, so "0" is shown instead of doing a table lookup.
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[0].equipmentId == 0)
        {
            mTAtkSpd.text = "0";
        }
        else
        {
            // "f1" prints one decimal place, e.g. 2 shows as "2.0" and 1.5 as "1.5".
            mTAtkSpd.text = Table.EquipManager.Instance.GetItem(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[0].equipmentId).AttackSpeed.ToString("f1");
        }

        mTDenfence.text = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.DefenceValue.ToString();
        mTMaxEnergy.text = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.MaxEnergy.ToString();
        mTSightAera.text = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.ViewRadius.ToString();
        mEnergyRecoveryRate.text = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.HealSpeed.ToString();
        // The strengthen mod count is read from the terminal table row for type 1 at the player's
        // current level.
        mBuffNum.text = Table.TerminalManager.Instance.GetItem(1, PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level).StrengthenModNum.ToString();
        // Each percent stat is the player value plus the weapon value with "%" appended, e.g. 80 +
        // 5 shows "85%".
        mAccuracy.text = (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.Accuracy + PCompSingleTon<DATA_TerminalInfo>.GetIns.mMyMainWeaponTbInfo.Accuracy).ToString() + "%";
        mCriticalRate.text = (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.CriticalRate + PCompSingleTon<DATA_TerminalInfo>.GetIns.mMyMainWeaponTbInfo.CriticalRate).ToString() + "%";
        mCriticalDamage.text = (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.CriticalDamage + PCompSingleTon<DATA_TerminalInfo>.GetIns.mMyMainWeaponTbInfo.CriticalDamage).ToString() + "%";
    }

    public void OpenSelf()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        // Visibility is driven by scale: one shows the panel and zero hides it while the object
        // stays active.
        transform.localScale = Vector3.one;
        // Moving to last sibling draws this panel above its siblings under the same parent.
        transform.SetAsLastSibling();
        mIsShow = true;
    }

    public void CloseSelf()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false);

        // Hiding by scale keeps the cached references and listeners alive, so OpenSelf only has to
        // restore the scale.
        transform.localScale = Vector3.zero;
        mIsShow = false;
    }
}
