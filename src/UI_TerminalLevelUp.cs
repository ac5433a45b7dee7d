/*
 * Level-up popup that plays a sound and shows the current terminal level and the attack gained
 * over the previous level. When the level raised StrengthenModNum it also shows an unlock hint,
 * and it closes itself 2.5 after opening. Values come from DATA_PlayerInfo and from
 * Table.TerminalManager rows with first key 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_TerminalLevelUp : PUISingleTon<UI_TerminalLevelUp>
{
    Text mLevelNumTxt;
    Text mTerminalForceTxt;
    GameObject mUnLockTips;

    protected override void AwakeCallback()
    {
        SetDestroyImmediate(true);
        SetUILayer(EUIlayer.Middle);
        mUIRoot = PResMgr.GetObj("uiwidget__levelup");
        mUIRoot.transform.SetParent(this.transform, false);
        FindObj();
    }

    void FindObj()
    {
        mLevelNumTxt = PGetChild(this.gameObject, "lv_shuzi", true).GetComponent<Text>();
        mTerminalForceTxt = PGetChild(this.gameObject, "lv_shuzi01", true).GetComponent<Text>();
        mUnLockTips = PGetChild(this.gameObject, "Text_wenzi03", true);
    }

    protected override void OnOpenUI()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_levelup", false);
        mLevelNumTxt.text = DATA_PlayerInfo.GetIns.mTData.level.ToString();
        // Attack gain is this level's AttackValue minus the previous level's; for example, 120 at
        // level 5 and 100 at level 4 shows "20". A row for level - 1 must exist, so level 1 relies
        // on a level 0 row.
        mTerminalForceTxt.text = (Table.TerminalManager.Instance.GetItem(1, DATA_PlayerInfo.GetIns.mTData.level).AttackValue
            - Table.TerminalManager.Instance.GetItem(1, DATA_PlayerInfo.GetIns.mTData.level - 1).AttackValue).ToString();
        //是否升级解锁了战术板
        if ((Table.TerminalManager.Instance.GetItem(1, DATA_PlayerInfo.GetIns.mTData.level).StrengthenModNum 
            - Table.TerminalManager.Instance.GetItem(1, DATA_PlayerInfo.GetIns.mTData.level - 1).StrengthenModNum) > 0)
        {
            mUnLockTips.GSetActive(true);
        }
        else {
            mUnLockTips.GSetActive(false);
        }
        // The close is scheduled, so the popup needs no button.
        Invoke(CloseSelf, 2.5f);
    }

    void CloseSelf()
    {
        CloseUI();
    }


}
