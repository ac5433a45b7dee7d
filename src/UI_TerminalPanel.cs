/*
 * Drives the main terminal screen: it wires the level-up, info, bag and synthesize buttons, and
 * attaches the info and equip sub-panels as components during InitUIs. Opening sets the shared
 * current window type to Terminal, opens the equip sub-panel and re-checks whether the terminal
 * can level up, which toggles a tip marker on the level-up button. Switching to bag or synthesize
 * records the new window type on DATA_TerminalInfo, closes the equip sub-panel's mTEquip, opens
 * the target panel on UI_TerminalWindow and hides this one. Level-up either sends request 52
 * directly or opens the upgrade panel when materials are required.
 */
using DG.Tweening;
using LitJson;
using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// 终端
/// </summary>
public class UI_TerminalPanel : PUIBase
{
    Button mLevelUpBtn;
    Button mPackBagBtn;
    Button mSynthesizeBtn;
    Button mInfoBtn;
    GameObject mCanLevelUpTip;
    Text mBattleStrengthTxt;

    public UI_EquipPanel mEquipPanel;
    public UI_TerminalInfoPanel mTerminalInfoPanel;

    private float mBarMaxWidth = 352f;

    public bool mIsShow;

    public void InitUIs()
    {
        mLevelUpBtn = PGetChild(gameObject, "sj_botton").GetComponent<Button>();
        mInfoBtn = PGetChild(gameObject, "xinxi_botton").GetComponent<Button>();
        mPackBagBtn = PGetChild(gameObject, "fl_beibao").GetComponent<Button>();
        mSynthesizeBtn = PGetChild(gameObject, "fl_hecheng").GetComponent<Button>();
        mLevelUpBtn.onClick.AddListener(OnLevelUpBtnClk);
        mInfoBtn.onClick.AddListener(OnInfoBtnClk);
        mPackBagBtn.onClick.AddListener(OnPackBagBtnClk);
        mSynthesizeBtn.onClick.AddListener(OnSynthesizeBtnClk);

        //两个子模块
        mTerminalInfoPanel = PGetChild(gameObject, "xiangqing").AddComponent<UI_TerminalInfoPanel>();
        mEquipPanel = PGetChild(gameObject, "qianghua").AddComponent<UI_EquipPanel>();
        // The tip is a child of the level-up button, so it can only be found after mLevelUpBtn is
        // assigned.
        mCanLevelUpTip = PGetChild(mLevelUpBtn.gameObject, "tishi");

        // The sub-panels cache their own children here; their OpenSelf and UpdateInfo rely on
        // those fields being set.
        mTerminalInfoPanel.InitUIs();
        mEquipPanel.InitUIs();
    }

    private void OnLevelUpBtnClk()
    {
        // When all three material costs in the current level row are zero or less, no materials
        // are needed, so the request is sent straight away if allowed; otherwise the upgrade panel
        // opens to show the costs.
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData.CostNo0 <= 0
            && PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData.CostNo1 <= 0
            && PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData.CostNo2 <= 0)
        {
            // This is the flag cached by CheckUpEnable at the last open; when it is false, system
            // message 334 is shown instead.
            if (PCompSingleTon<DATA_TerminalInfo>.GetIns.mIsTerminalCanUp)
            {
                PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false);

                JsonData tData = new JsonData();
                // Request 52 goes out with an empty JSON body and a null callback, the same call
                // the upgrade panel's confirm button makes.
                PCompSingleTon<GameClient>.GetIns.SendHttpReq(52, tData, null);
            }
            else
            {
                PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(334);
            }
        }
        else
        {
            PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalUpPanel.OpenSelf();
        }
    }

    private void OnInfoBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false);
        mTerminalInfoPanel.OpenSelf();
        mTerminalInfoPanel.UpdateInfo();
    }

    private void OnPackBagBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false);
        PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurTerminalPanel = ETerminalWindowType.PackBag;
        PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.mTEquip.CloseSelf();//关闭装备面板
        PUISingleTon<UI_TerminalWindow>.GetIns.mPackBagPanel.OpenSelf();
        // Passing true also hides the level-up tip through OnCloseSelf.
        CloseSelf(true);
    }

    private void OnSynthesizeBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false);

        // Follows the same path as the bag button: it hides this panel, records the window type,
        // opens the target panel and closes the equip view.
        CloseSelf(true);
        PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurTerminalPanel = ETerminalWindowType.Synthesize;
        PUISingleTon<UI_TerminalWindow>.GetIns.mSynthesizeList.OpenSelf();
        PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.mTEquip.CloseSelf();
    }

    public void UpDateUI()
    {
        float tBarPercent = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.electricEnergy / (float)PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.MaxEnergy;
        if (tBarPercent >= 1)
        {
            tBarPercent = 1f;
        }

        tBarPercent = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.currentExperience / (float)PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData.Exp;
        if (tBarPercent >= 1)
        {
            tBarPercent = 1f;
        }
    }

    public void OpenSelf()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        transform.localScale = Vector3.one;
        mIsShow = true;
        OnOpenSelf();
    }

    private void closeSelf()
    {
        CloseSelf(true);
    }

    /// <summary>
    /// With val false the panel hides but the level-up tip keeps its state; the default is true.
    /// </summary>
    public void CloseSelf(bool val = true)
    {
        transform.localScale = Vector3.zero;
        mIsShow = false;
        if (val == true)
        {
            OnCloseSelf();
        }
    }

    private void OnCloseSelf()
    {
        mCanLevelUpTip.SetActive(false);
    }

    private void OnOpenSelf()
    {
        PCompSingleTon<DATA_TerminalInfo>.GetIns.mCurTerminalPanel = ETerminalWindowType.Terminal;
        mEquipPanel.OpenSelf();
        CheckUpEnable();
    }

    public void CheckUpEnable()
    {
        // The result is stored on the shared DATA_TerminalInfo so OnLevelUpBtnClk and
        // UI_TerminalUpPanel.OnOpenSelf can read it later.
        PCompSingleTon<DATA_TerminalInfo>.GetIns.mIsTerminalCanUp = PCompSingleTon<DATA_TerminalInfo>.GetIns.CheckCanLevelUp();
        if (PCompSingleTon<DATA_TerminalInfo>.GetIns.mIsTerminalCanUp)
        {
            mCanLevelUpTip.SetActive(true);
        }
        else
        {
            mCanLevelUpTip.SetActive(false);
        }
    }
}
