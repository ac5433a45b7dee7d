/*
 * Builds and runs a chat window with five tabs (battle progress, world, camp, guild and private)
 * on top of three panel components that it attaches at runtime. Setup happens in two steps:
 * AwakeCallback only sets the window type and layer, and StartInitUI must then be called to load
 * the prefab, wire the buttons and hide the window, with mIsInitDone marking when that is
 * finished. The chosen panel and public channel are stored in the shared DATA_ChatContactInfo
 * singleton, so the tab handlers write to it and OnOpenUI reads from it to restore the same view.
 * Every tab switch follows one pattern: reset the highlights and sibling order, highlight the
 * chosen tab, tint the backgrounds, then open one panel and close the others.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//聊天界面
public class UI_ChatWindow : PUISingleTon<UI_ChatWindow>
{
    /// <summary>
    /// Added in FindObj, so these are null until the InitUIs coroutine has run.
    /// </summary>
    public UI_BattleProgressPanel mUIBattleProgress;
    public UI_PublicChatPanel mUIPublicChat;
    public UI_PrivateChatPanel mUIPrivateChat;

    Button mBattleProgressBtn;
    Button mPublicChatBtn;
    Button mCampChatBtn;
    Button mGuildChatBtn;
    public Button mPrivateChatBtn;

    /// <summary>
    /// Every tab has two state children: Choosen1 (xz01) is shown when the tab is not selected and
    /// Choosen2 (xz02) when it is.
    /// </summary>
    GameObject mBattleProgressBtn_Choosen1;
    GameObject mBattleProgressBtn_Choosen2;

    GameObject mPublicChatBtn_Choosen1;
    GameObject mPublicChatBtn_Choosen2;

    GameObject mCampChatBtn_Choosen1;
    GameObject mCampChatBtn_Choosen2;
    /// <summary>
    /// Image on the camp tab's selected state, tinted blue or green to match the player's camp.
    /// </summary>
    Image mCampChatBG;

    GameObject mGuildChatBtn_Choosen1;
    GameObject mGuildChatBtn_Choosen2;

    GameObject mPrivateChatBtn_Choosen1;
    GameObject mPrivateChatBtn_Choosen2;

    Image mInputBG;
    Image mChannelBG;
    Image mChatWindowBG;

    GameObject mNewChatUpTip;
    Text mNewChatUpTxt;

    /// <summary>
    /// Recomputed on each OnOpenUI; the camp and guild handlers use them to refuse the tab with a
    /// system message.
    /// </summary>
    bool misHaveCamp;
    bool misHaveGuild;

    /// <summary>
    /// Becomes true one frame after the prefab is set up; callers should check it before using the
    /// panel fields.
    /// </summary>
    public bool mIsInitDone;
    bool mHasOpen;

    /// <summary>
    /// 初始化组件
    /// </summary>
    protected override void AwakeCallback()
    {
        mUIType = EUIType.Chat;
        SetNotDestroy();
        SetUILayer(EUIlayer.Normal);

    }

    public void StartInitUI()
    {
        // Has to be called explicitly, because AwakeCallback does not load or wire anything.
        StartCoroutine(InitUIs());
    }

    IEnumerator InitUIs()
    {
        mUIRoot = PResMgr.GetObj("uipanel__new_liaotianlan");
        PGameObjectExtend.GSetActive(mUIRoot, true);

        mUIRoot.transform.SetParent(transform, false);

        // Both content roots are activated before FindObj attaches panel components to them, and
        // FindObj then hides siliao again.
        PGameObjectExtend.GSetActive(PGetChild(gameObject, "liaotianlan_nr", true), true);
        PGameObjectExtend.GSetActive(PGetChild(gameObject, "siliao", true), true);

        FindObj();
        ResetChoose();

        mHasOpen = false;

        // Waits until the end of the frame before marking setup done and hiding the whole window.
        yield return new WaitForEndOfFrame();

        mIsInitDone = true;

        PSetActive(gameObject, false);
    }

    void FindObj()
    {
        // AddComponent is called on every StartInitUI call, so calling StartInitUI more than once
        // attaches another copy of each panel.
        mUIBattleProgress = PGetChild(gameObject, "zk", true).AddComponent<UI_BattleProgressPanel>();
        mUIPublicChat = PGetChild(gameObject, "liaotianlan_nr", true).AddComponent<UI_PublicChatPanel>();
        mUIPrivateChat = PGetChild(gameObject, "siliao", true).AddComponent<UI_PrivateChatPanel>();

        PGetChild(gameObject, "liaotianlan_nr", true).transform.localScale = Vector3.one;
        // The private panel starts hidden; OnOpenUI or the private tab decides later whether to
        // show it.
        PGetChild(gameObject, "siliao", true).gameObject.SetActive(false);

        mBattleProgressBtn = PGetChild(gameObject, "fl_zk", true).GetComponent<Button>();
        mPublicChatBtn = PGetChild(gameObject, "fl_World", true).GetComponent<Button>();
        mCampChatBtn = PGetChild(gameObject, "fl_zhenying", true).GetComponent<Button>();
        mGuildChatBtn = PGetChild(gameObject, "fl_gonghui", true).GetComponent<Button>();
        mPrivateChatBtn = PGetChild(gameObject, "fl_siliao", true).GetComponent<Button>();

        mBattleProgressBtn.onClick.AddListener(OnBattleProgressBtnClk);
        mPublicChatBtn.onClick.AddListener(OnPublicChatBtnClk);
        mCampChatBtn.onClick.AddListener(OnCampChatBtnClk);
        mGuildChatBtn.onClick.AddListener(OnGuildChatBtnClk);
        mPrivateChatBtn.onClick.AddListener(OnPrivateChatBtnClk);

        mBattleProgressBtn_Choosen1 = PGetChild(mBattleProgressBtn.gameObject, "xz01", true);
        mBattleProgressBtn_Choosen2 = PGetChild(mBattleProgressBtn.gameObject, "xz02", true);

        //公聊 世界
        mPublicChatBtn_Choosen1 = PGetChild(PGetChild(gameObject, "fl_World", true), "xz01", true);
        mPublicChatBtn_Choosen2 = PGetChild(PGetChild(gameObject, "fl_World", true), "xz02", true);

        //公聊 阵营
        mCampChatBtn_Choosen1 = PGetChild(PGetChild(gameObject, "fl_zhenying", true), "xz01", true);
        mCampChatBtn_Choosen2 = PGetChild(PGetChild(gameObject, "fl_zhenying", true), "xz02", true);
        mCampChatBG = mCampChatBtn_Choosen2.GetComponent<Image>();
        // Players in neither CampBlue nor CampGreen keep the prefab's default colour on the camp
        // tab.
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp == ECampType.CampBlue)
        {
            mCampChatBG.color = Global.CampChannelBlueColor;
        }
        else if(PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp == ECampType.CampGreen)
        {
            mCampChatBG.color = Global.CampChannelGreenColor;
        }

        //公聊 公会
        mGuildChatBtn_Choosen1 = PGetChild(PGetChild(gameObject, "fl_gonghui", true), "xz01", true);
        mGuildChatBtn_Choosen2 = PGetChild(PGetChild(gameObject, "fl_gonghui", true), "xz02", true);

        //私聊
        mPrivateChatBtn_Choosen1 = PGetChild(PGetChild(gameObject, "fl_siliao", true), "xz01", true);
        mPrivateChatBtn_Choosen2 = PGetChild(PGetChild(gameObject, "fl_siliao", true), "xz02", true);

        mInputBG = PGetChild(gameObject, "InputField", true).GetComponent<Image>();
        mChatWindowBG = PGetChild(gameObject, "bianse_kuang",true).GetComponent<Image>();

        mNewChatUpTip = PGetChild(gameObject, "tishi", true);
        mNewChatUpTxt = PGetChild(mNewChatUpTip, "Text", true).GetComponent<Text>();
    }
    protected override void OnOpenUI()
    {
        // A camp value of 0 counts as having no camp, which blocks the camp tab in
        // OnCampChatBtnClk.
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp == 0)
        {
            misHaveCamp = false;
        }
        else
        {
            misHaveCamp = true;
        }

        // Always false here, so the guild tab always stops at message 136.
        misHaveGuild = false;

        // Restores whichever panel and channel were stored in DATA_ChatContactInfo when the window
        // was last used.
        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mChatPanel == EChatPanelType.PublicChat)
        {
            mUIBattleProgress.CloseBattleProgress();
            mUIPublicChat.OpenPublicChat();
            mUIPrivateChat.ClosePrivateChat();

            // The public panel was opened just above; for battle progress it is swapped straight
            // back out for the progress panel.
            if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatChannel == EPublicChatChannelType.BattleProgress)
            {
                mUIBattleProgress.OpenBattleProgress();
                mUIPublicChat.ClosePublicChat();

                ResetChoose();
                PGameObjectExtend.GSetActive(mBattleProgressBtn_Choosen2.gameObject, true);
                PGameObjectExtend.GSetActive(mBattleProgressBtn_Choosen1.gameObject, false);
            }
            else if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatChannel == EPublicChatChannelType.WorldChannel)
            {
                mInputBG.color = Global.WorldChannelColor;
                mChatWindowBG.color = Global.WorldChannelColor;

                ResetChoose();
                PGameObjectExtend.GSetActive(mPublicChatBtn_Choosen2.gameObject, true);
                PGameObjectExtend.GSetActive(mPublicChatBtn_Choosen1.gameObject, false);

                // Players who have not joined a camp cannot switch send channels, so the dropdown
                // is disabled and its arrow hidden by scaling it to zero.
                if (PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp == ECampType.NotJoin)
                {
                    mUIPublicChat.mDropdown.interactable = false;
                    mUIPublicChat.mArrow.transform.localScale = Vector3.zero;
                }
                else
                {
                    mUIPublicChat.mDropdown.interactable = true;
                    mUIPublicChat.mArrow.transform.localScale = Vector3.one;
                }
            }
            else if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatChannel == EPublicChatChannelType.CampChannel)
            {
                if (PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp == ECampType.CampBlue)
                {
                    mInputBG.color = Global.CampChannelBlueColor;
                    mChatWindowBG.color = Global.CampChannelBlueColor;
                    mCampChatBG.color = Global.CampChannelBlueColor;
                }
                else if (PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp == ECampType.CampGreen)
                {
                    mInputBG.color = Global.CampChannelGreenColor;
                    mChatWindowBG.color = Global.CampChannelGreenColor;
                    mCampChatBG.color = Global.CampChannelGreenColor;
                }
                ResetChoose();
                PGameObjectExtend.GSetActive(mCampChatBtn_Choosen2.gameObject, true);
                PGameObjectExtend.GSetActive(mCampChatBtn_Choosen1.gameObject, false);
            }
            else if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatChannel == EPublicChatChannelType.GuildChannel)
            {
                mInputBG.color = Global.GuildChannelColor;
                mChatWindowBG.color = Global.GuildChannelColor;

                ResetChoose();
                PGameObjectExtend.GSetActive(mGuildChatBtn_Choosen2.gameObject, true);
                PGameObjectExtend.GSetActive(mGuildChatBtn_Choosen1.gameObject, false);
            }
            // Refreshes the unread badge only in the public panel; the private branch clears the
            // flag and hides the badge instead.
            ShowNewChatUpTip();
        }
        else if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mChatPanel == EChatPanelType.PrivateChat)
        {
            mUIBattleProgress.CloseBattleProgress();
            mUIPublicChat.ClosePublicChat();
            mUIPrivateChat.OpenPrivateChat();

            mChatWindowBG.color = Global.PrivateChannelColor;

            ResetChoose();
            PGameObjectExtend.GSetActive(mPrivateChatBtn_Choosen2.gameObject, true);
            PGameObjectExtend.GSetActive(mPrivateChatBtn_Choosen1.gameObject, false);

            // Viewing the private panel counts as reading, so the new-chat flag is cleared.
            PCompSingleTon<DATA_ChatContactInfo>.GetIns.mIsHaveNewChat = false;
            mNewChatUpTip.SetActive(false);
        }
    }

    void OnBattleProgressBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false, false);

        // Clicking the tab that is already showing does nothing, so the sound is the only effect.
        if(PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatChannel == EPublicChatChannelType.BattleProgress
            && PCompSingleTon<DATA_ChatContactInfo>.GetIns.mChatPanel == EChatPanelType.PublicChat)
        {
            return;
        }

        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatChannel = EPublicChatChannelType.BattleProgress;

        ShowNewChatUpTip();
        // Reset the tab order first, then raise the chosen tab so it is drawn above the others.
        BtnResetSibling();
        mBattleProgressBtn.transform.SetAsLastSibling();

        ResetChoose();
        PGameObjectExtend.GSetActive(mBattleProgressBtn_Choosen2, true);
        PGameObjectExtend.GSetActive(mBattleProgressBtn_Choosen1, false);

        mUIBattleProgress.OpenBattleProgress();
        mUIPublicChat.ClosePublicChat();
        mUIPrivateChat.ClosePrivateChat();

        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mChatPanel = EChatPanelType.PublicChat;
    }

    void OnPublicChatBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false, false);

        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatChannel == EPublicChatChannelType.WorldChannel
            && PCompSingleTon<DATA_ChatContactInfo>.GetIns.mChatPanel == EChatPanelType.PublicChat)
        {
            return;
        }

        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mChatPanel = EChatPanelType.PublicChat;
        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatChannel = EPublicChatChannelType.WorldChannel;

        ShowNewChatUpTip();
        BtnResetSibling();
        mPublicChatBtn.transform.SetAsLastSibling();

        ResetChoose();
        PGameObjectExtend.GSetActive(mPublicChatBtn_Choosen2, true);
        PGameObjectExtend.GSetActive(mPublicChatBtn_Choosen1, false);

        mInputBG.color = Global.WorldChannelColor;
        mChatWindowBG.color = Global.WorldChannelColor;

        mUIBattleProgress.CloseBattleProgress();
        mUIPublicChat.OpenPublicChat();
        mUIPrivateChat.ClosePrivateChat();

        // Collapses the dropdown list and sets the dropdown value: 1 is used for world here and 2
        // for camp in OnCampChatBtnClk.
        mUIPublicChat.mDropList.localScale = Vector3.zero;
        mUIPublicChat.mDropDownValue = 1;

        // The send channel is kept apart from the viewed channel; choosing the world tab resets
        // both to world.
        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicSendChannel = EPublicChatChannelType.WorldChannel;
        mUIPublicChat.mChatChannelTxt.text = "全";
        mUIPublicChat.mChatChannelTxt.color = Global.WorldChannelColor;

        if(PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp == ECampType.NotJoin)
        {
            mUIPublicChat.mDropdown.interactable = false;
            mUIPublicChat.mArrow.transform.localScale = Vector3.zero;
        }
        else
        {
            mUIPublicChat.mDropdown.interactable = true;
            mUIPublicChat.mArrow.transform.localScale = Vector3.one;
        }

        // Redraws the public message list after the channel and send settings have changed.
        mUIPublicChat.UpDateUI();
    }

    void OnCampChatBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false, false);
        // misHaveCamp comes from the last OnOpenUI, so a camp joined while the window is open is
        // only seen after reopening it.
        if (!misHaveCamp)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(135);
            return;
        }

        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatChannel == EPublicChatChannelType.CampChannel
            && PCompSingleTon<DATA_ChatContactInfo>.GetIns.mChatPanel == EChatPanelType.PublicChat)
        {
            return;
        }

        ShowNewChatUpTip();
        BtnResetSibling();
        mCampChatBtn.transform.SetAsLastSibling();

        ResetChoose();
        PGameObjectExtend.GSetActive(mCampChatBtn_Choosen2, true);
        PGameObjectExtend.GSetActive(mCampChatBtn_Choosen1, false);

        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp == ECampType.CampBlue)
        {
            mInputBG.color = Global.CampChannelBlueColor;
            mChatWindowBG.color = Global.CampChannelBlueColor;
        }
        else if (PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp == ECampType.CampGreen)
        {
            mInputBG.color = Global.CampChannelGreenColor;
            mChatWindowBG.color = Global.CampChannelGreenColor;
        }

        mUIBattleProgress.CloseBattleProgress();
        mUIPublicChat.OpenPublicChat();
        mUIPrivateChat.ClosePrivateChat();

        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mChatPanel = EChatPanelType.PublicChat;
        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatChannel = EPublicChatChannelType.CampChannel;

        mUIPublicChat.mDropList.localScale = Vector3.zero;
        mUIPublicChat.mDropDownValue = 2;

        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicSendChannel = EPublicChatChannelType.CampChannel;
        mUIPublicChat.mChatChannelTxt.text = "阵";
        // The label colour is taken from mCreatePlayerCamp rather than Attrib.camp; any other
        // value leaves the colour unchanged.
        switch (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerCamp)
        {
            case ECampType.CampBlue:
                mUIPublicChat.mChatChannelTxt.color = Global.CampChannelBlueColor;
                break;
            case ECampType.CampGreen:
                mUIPublicChat.mChatChannelTxt.color = Global.CampChannelGreenColor;
                break;
        }
        PGameObjectExtend.GSetActive(mUIPublicChat.zhenying_01, true);
        PGameObjectExtend.GSetActive(mUIPublicChat.zhenying_02, false);

        // Selectable.colors is a struct, so it is copied, changed and assigned back; a white
        // disabled colour stops the locked dropdown from looking greyed out.
        ColorBlock aNow = mUIPublicChat.mDropdown.colors;
        aNow.disabledColor = Color.white;
        mUIPublicChat.mDropdown.colors = aNow;
        mUIPublicChat.mDropdown.interactable = false;

        mUIPublicChat.mArrow.transform.localScale = Vector3.zero;


        mUIPublicChat.UpDateUI();
    }

    void OnGuildChatBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false, false);
        if (!misHaveGuild)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(136);
            return;
        }

        // Only shows the badge; no panel or channel state changes for this tab.
        ShowNewChatUpTip();
    }

    void OnPrivateChatBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false, false);
        // Checks only the panel, so clicking this tab again while the private panel is showing
        // does nothing.
        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mChatPanel == EChatPanelType.PrivateChat)
        {
            return;
        }

        BtnResetSibling();
        mPrivateChatBtn.transform.SetAsLastSibling();

        // Only the window background changes; the input background keeps the last public channel's
        // colour.
        mChatWindowBG.color = Global.PrivateChannelColor;

        ResetChoose();
        PGameObjectExtend.GSetActive(mPrivateChatBtn_Choosen2, true);
        PGameObjectExtend.GSetActive(mPrivateChatBtn_Choosen1, false);

        mUIBattleProgress.CloseBattleProgress();
        mUIPublicChat.ClosePublicChat();
        mUIPrivateChat.OpenPrivateChat();

        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mChatPanel = EChatPanelType.PrivateChat;
        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mIsHaveNewChat = false;
        mNewChatUpTip.SetActive(false);
    }

    /// <summary>
    /// Puts every tab into its unselected state; callers then turn on Choosen2 for the one tab they
    /// select.
    /// </summary>
    void ResetChoose()
    {
        //战况
        PGameObjectExtend.GSetActive(mBattleProgressBtn_Choosen1, true);
        PGameObjectExtend.GSetActive(mBattleProgressBtn_Choosen2, false);

        //世界
        PGameObjectExtend.GSetActive(mPublicChatBtn_Choosen1, true);
        PGameObjectExtend.GSetActive(mPublicChatBtn_Choosen2, false);

        //阵营
        PGameObjectExtend.GSetActive(mCampChatBtn_Choosen1, true);
        PGameObjectExtend.GSetActive(mCampChatBtn_Choosen2, false);

        //公会
        PGameObjectExtend.GSetActive(mGuildChatBtn_Choosen1.gameObject, true);
        PGameObjectExtend.GSetActive(mGuildChatBtn_Choosen2.gameObject, false);

        //私聊
        PGameObjectExtend.GSetActive(mPrivateChatBtn_Choosen1, true);
        PGameObjectExtend.GSetActive(mPrivateChatBtn_Choosen2, false);
    }

    /// <summary>
    /// Each call moves its object to the end, so the final order is battle progress, private,
    /// badge, guild, camp, world, with world drawn on top; the caller then raises the chosen tab
    /// above all of them.
    /// </summary>
    public void BtnResetSibling()
    {
        mBattleProgressBtn.transform.SetAsLastSibling();
        mPrivateChatBtn.transform.SetAsLastSibling();
        mNewChatUpTip.transform.SetAsLastSibling();

        mGuildChatBtn.transform.SetAsLastSibling();
        mCampChatBtn.transform.SetAsLastSibling();
        mPublicChatBtn.transform.SetAsLastSibling();
    }

    /// <summary>
    /// Shows the camp tab unselected and tints its selected-state image for the newly chosen camp.
    /// </summary>
    public void OnChoseSide()
    {
        mCampChatBtn.gameObject.SetActive(true);

        PGameObjectExtend.GSetActive(mCampChatBtn_Choosen1, true);
        PGameObjectExtend.GSetActive(mCampChatBtn_Choosen2, false);

        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp == ECampType.CampBlue)
        {
            mCampChatBG.color = Global.CampChannelBlueColor;
        }
        else if (PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp == ECampType.CampGreen)
        {
            mCampChatBG.color = Global.CampChannelGreenColor;
        }
    }

    /// <summary>
    /// Redraws only when the public panel is the current one; the private panel is not refreshed
    /// here.
    /// </summary>
    public void OnChangeNameOrCamp()
    {
        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mChatPanel == EChatPanelType.PublicChat)
        {
            mUIPublicChat.UpDateUI();
        }
    }

    /// <summary>
    /// When a message arrives while the private panel is showing, the new-chat flag is cleared
    /// instead of showing the badge.
    /// </summary>
    public void UpTipPar()
    {
        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mChatPanel == EChatPanelType.PublicChat)
        {
            ShowNewChatUpTip();
        }
        else
        {
            PCompSingleTon<DATA_ChatContactInfo>.GetIns.mIsHaveNewChat = false;
        }
    }

    void ShowNewChatUpTip()
    {
        // The count comes back as a string: "0" hides the badge, and any other value such as "3"
        // is shown on it.
        if (!string.Equals(PCompSingleTon<DATA_ChatContactInfo>.GetIns.GetConversationListCount(), "0"))
        {
            mNewChatUpTxt.text = PCompSingleTon<DATA_ChatContactInfo>.GetIns.GetConversationListCount();
            mNewChatUpTip.SetActive(true);
        }
        else
        {
            mNewChatUpTip.SetActive(false);
        }
    }

    /// <summary>
    /// Closes only the panels that report being open, and leaves mChatPanel unchanged so the next
    /// OnOpenUI restores the same view.
    /// </summary>
    protected override void OnCloseUI()
    {
        if (mUIPrivateChat.mIsOpen)
        {
            mUIPrivateChat.ClosePrivateChat();
        }

        if (mUIPublicChat.mIsOpen)
        {
            mUIPublicChat.ClosePublicChat();
        }
    }
}
