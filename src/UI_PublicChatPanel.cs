/*
 * Shows the public chat list and its send box on top of the chat data held in the
 * DATA_ChatContactInfo singleton. AwakeCallback finds the child widgets, wires the buttons and
 * fills a pool of mInitUICount hidden rows. UpDateUI then moves rows between the pool and the
 * visible grid so their count matches the current view channel, fills them from the shared message
 * list and scrolls to its end. The channel drop list is shown and hidden by scaling it between
 * zero and one, and the chosen send channel is written back to the shared data. Clicking a sender
 * name opens a small menu whose buttons act on the id saved in mChoseNameId.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_PublicChatPanel : PUIBase
{
    /// <summary>
    /// Rows now shown in the grid, in the same order as the messages they display;
    /// RefreshListUIData writes each message into the row at the matching position.
    /// </summary>
    List<UI_BattleProgressInfo> mPublicChatInfoList;
    /// <summary>
    /// Hidden spare rows parked under mPoolRoot; rows move between this list and
    /// mPublicChatInfoList and are not destroyed by this class.
    /// </summary>
    List<UI_BattleProgressInfo> mPublicChatInfoPoolList;

    GameObject mMsgArea;
    RectTransform mMoveGridRect;
    ScrollRect mScrollRect;
    RectTransform mScrollRectTrans;
    GameObject mPoolRoot;
    InputField mInputField;
    Button mSendMsgBtn;
    /// <summary>
    /// Time of the last sent message, used by OnSendMsgClk for the send cooldown. It is also set in
    /// AwakeCallback, so the first send waits one cooldown from panel creation.
    /// </summary>
    public float mRecordTime;

    public Button mDropdown;
    /// <summary>
    /// Tracks whether the drop list is shown; every handler that changes mDropList's scale updates
    /// it to match.
    /// </summary>
    public bool misDropdownOpen;
    public Transform mDropList;
    public Button world_Button_01;
    public Button zhenying_Button_02;
    public Button gonghui_Button_03;
    public GameObject world_01;
    public GameObject world_02;
    public GameObject zhenying_01;
    public Image zhenying_01deng;
    public GameObject zhenying_02;
    public Image zhenying_02deng;
    public GameObject zhenyingCover;
    public GameObject gonghui_01;
    public GameObject gonghui_02;
    public Image gonghui_02deng;
    public GameObject gonghuiCover;
    /// <summary>
    /// Channel picked in the drop list: 1 for world, 2 for camp, 3 for guild, as set by the channel
    /// handlers and OpenPublicChat.
    /// </summary>
    public int mDropDownValue = 1;

    public Text mChatChannelTxt;
    public Image mInputBG;
    public Image mChannelBG;
    public Image mChatWindowBG;
    public Image mArrow;

    Button mCoverBtn;
    GameObject mPublicTipUI;
    Button mDetailBtn;
    Button mAddFriendBtn;
    Button mPrivateChatBtn;

    public bool mIsOpen;


    /// <summary>
    /// Rows to move into or out of the grid in the latest RefreshListUI pass; both are reset to
    /// zero at its start.
    /// </summary>
    int mAddUICount = 0;
    int mRemoveUICount = 0;
    /// <summary>
    /// Number of rows prebuilt in InitListUI; the grid can only take rows while the pool still
    /// holds spares.
    /// </summary>
    int mInitUICount = 100;
    /// <summary>
    /// Total height of the filled rows, summed in RefreshListUIData and used as the grid height.
    /// </summary>
    float mPanelHeight = 0.0f;
    float mPanelPosY = 0f;

    /// <summary>
    /// Player id of the sender last clicked, read by the detail, add friend and private chat
    /// buttons.
    /// </summary>
    int mChoseNameId = 0;

    bool mIsKeyBroadOpen;
    /// <summary>
    /// Resting local y of the panel, saved once in AwakeCallback; both keyboard moves place the
    /// panel relative to it.
    /// </summary>
    float mRecordMSGAreaLocY;

    float mTimeRecord;

    protected override void AwakeCallback()
    {
        mPublicChatInfoList = new List<UI_BattleProgressInfo>();
        mPublicChatInfoPoolList = new List<UI_BattleProgressInfo>();
        mRecordTime = Time.time;

        mPoolRoot = PGetChild(this.gameObject,"PoolRoot");
        // The moving message area is this panel itself, so keyboard moves shift the whole panel.
        mMsgArea = this.gameObject;
        mMoveGridRect = PGetChild(this.gameObject, "MoveGrid").GetComponent<RectTransform>();
        mScrollRect = PGetChild(this.gameObject, "Frame").GetComponent<ScrollRect>();
        mScrollRectTrans = mScrollRect.GetComponent<RectTransform>();
        mInputField = PGetChild(this.gameObject, "InputField").GetComponent<InputField>();
        mSendMsgBtn = PGetChild(this.gameObject, "Send").GetComponent<Button>();

        mDropdown = PGetChild(this.gameObject,"liebiao").GetComponent<Button>();
        mDropList = PGetChild(this.gameObject, "tanchu_di").transform;
        // The drop list stays active and is hidden by zero scale instead, so opening it later is
        // only a scale change.
        mDropList.gameObject.GSetActive(true);
        mDropList.localScale = Vector3.zero;
        world_Button_01 = PGetChild(this.gameObject, "world_Button_01").GetComponent<Button>();
        zhenying_Button_02 = PGetChild(this.gameObject,"zhenying_Button_02").GetComponent<Button>();
        gonghui_Button_03 = PGetChild(this.gameObject, "gonghui_Button_03").GetComponent<Button>();
        // The guild button starts disabled, and its idle graphic and lamp are drawn with the
        // shared grey material.
        gonghui_Button_03.interactable = false;
        mChatChannelTxt = PGetChild(this.gameObject, "world_text").GetComponent<Text>();
        mInputBG = PGetChild(this.gameObject, "InputField").GetComponent<Image>();
        // This frame image is looked up under the parent object, not under this panel.
        mChatWindowBG = PGetChild(this.gameObject.transform.parent.gameObject, "bianse_kuang").GetComponent<Image>();
        mArrow = PGetChild(this.gameObject, "jiantou").GetComponent<Image>();
        world_01 = PGetChild(this.gameObject, "world_01");
        world_02 = PGetChild(this.gameObject, "world_02");
        zhenying_01 = PGetChild(this.gameObject, "zhenying_01");
        zhenying_01deng = PGetChild(zhenying_01, "deng").GetComponent<Image>();
        zhenying_02 = PGetChild(this.gameObject, "zhenying_02");
        zhenying_02deng = PGetChild(zhenying_02, "deng").GetComponent<Image>();
        gonghui_01 = PGetChild(this.gameObject, "gonghui_01");
        gonghui_02 = PGetChild(this.gameObject, "gonghui_02");
        gonghui_02.GetComponent<Image>().material = PCompSingleTon<DATA_PlayerInfo>.GetIns.mUIGreyMat;
        gonghui_02deng = PGetChild(gonghui_02,"deng").GetComponent<Image>();
        gonghui_02deng.material = PCompSingleTon<DATA_PlayerInfo>.GetIns.mUIGreyMat;

        mDropdown.onClick.AddListener(OnDropDownValueChange);
        mSendMsgBtn.onClick.AddListener(OnSendMsgClk);
        world_Button_01.onClick.AddListener(Onworld_Button_01Clk);
        zhenying_Button_02.onClick.AddListener(Onzhenying_Button_02Clk);
        gonghui_Button_03.onClick.AddListener(Ongonghui_Button_03Clk);

        mCoverBtn = PGetChild(this.gameObject, "CoverBtn").GetComponent<Button>();
        mCoverBtn.onClick.AddListener(OnCoverBtnClk);

        mPublicTipUI = PGetChild(this.gameObject, "PublicTipUI");
        mDetailBtn = PGetChild(this.gameObject, "ButtonDetail").GetComponent<Button>();
        mAddFriendBtn = PGetChild(this.gameObject, "ButtonAddFriend").GetComponent<Button>();
        mPrivateChatBtn = PGetChild(this.gameObject, "ButtonPrivateChat").GetComponent<Button>();
        mDetailBtn.onClick.AddListener(OnGetDetailClk);
        mAddFriendBtn.onClick.AddListener(OnAddFriendClk);
        mPrivateChatBtn.onClick.AddListener(OnBeginChatClk);

        // Read before any keyboard move, so it holds the untouched position.
        mRecordMSGAreaLocY = mMsgArea.transform.localPosition.y;

        // Runs last, after mPoolRoot has been found, because the pooled rows are parented to it.
        InitListUI();

    }

    void MoveUpInputField()
    {
        mIsKeyBroadOpen = true;

        // Converts the keyboard height from device pixels to UI units, less a 20 pixel margin.
        // Example: keyboard 620, PScreenSet height 1280, Screen.height 1920 gives 600/1920*1280 =
        // 400.
        float tempBroadHeight = (SDKManager.GetIns.GetKeyboardSize() - 20) / (float)Screen.height * PScreenSet.ScreenSize.y;
        // The lift is added to the saved resting y, not the current y, so calling this again while
        // the keyboard is up does not stack the offset.
        mMsgArea.transform.localPosition = new Vector3(mMsgArea.transform.localPosition.x, tempBroadHeight+mRecordMSGAreaLocY, 0f);
    }

    void MoveBackInputField()
    {
        mIsKeyBroadOpen = false;
        // Restores the y saved in AwakeCallback; x is kept and z is set to zero.
        mMsgArea.transform.localPosition = new Vector3(mMsgArea.transform.localPosition.x, mRecordMSGAreaLocY, 0f);
    }

    public void OpenPublicChat()
    {
        this.gameObject.SetActive(true);
        mIsOpen = true;
        // Reopening always starts with the drop list closed.
        mDropList.localScale = Vector3.zero;
        misDropdownOpen = false;
        // Tints both camp lamps by the player's camp; any other camp value leaves their previous
        // color.
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp == CampType.blue)
        {
            zhenying_01deng.color = Global.CampChannelBlueColor;
            zhenying_02deng.color = Global.CampChannelBlueColor;

        }
        else if (PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp == CampType.green)
        {
            zhenying_01deng.color = Global.CampChannelGreenColor;
            zhenying_02deng.color = Global.CampChannelGreenColor;
        }
        // The send channel follows the channel being viewed, so a message typed right after
        // opening goes to the channel on screen; any other view channel leaves both values
        // unchanged.
        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatChannel == EPublicChatChannelType.CampChannel)
        {
            mDropDownValue = 2;
            PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicSendChannel = EPublicChatChannelType.CampChannel;
        }
        else if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatChannel == EPublicChatChannelType.WorldChannel)
        {
            mDropDownValue = 1;
            PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicSendChannel = EPublicChatChannelType.WorldChannel;
        }
        // All three buttons go to their 02 state, then world is switched to 01, whichever channel
        // was just chosen.
        resetchannelbutton();
        world_01.GSetActive(true);
        world_02.GSetActive(false);
        UpDateUI();
    }

    public void UpDateUI()
    {
        // Row count is adjusted before filling, because RefreshListUIData indexes
        // mPublicChatInfoList by message position.
        RefreshListUI();
        RefreshListUIData();
    }

    #region GenDataListUI
    void InitListUI()
    {
        for (int i = 0; i < mInitUICount; ++i)
        {
            // Each row is a copy of the shared chat item prefab with a UI_BattleProgressInfo
            // added, parented without keeping its world position and left inactive.
            GameObject tempObj = GameObject.Instantiate(PCompSingleTon<WindowUIManager>.GetIns.mPublicChatItemUI);
            tempObj.transform.SetParent(mPoolRoot.transform, false);
            UI_BattleProgressInfo tempComp = tempObj.AddComponent<UI_BattleProgressInfo>();
            tempObj.SetActive(false);
            mPublicChatInfoPoolList.Add(tempComp);
        }
    }

    void RefreshListUI()
    {
        // At most one of the two counts ends up nonzero; if the view channel is neither camp nor
        // world, both stay zero and the rows are left as they are.
        mAddUICount = 0;
        mRemoveUICount = 0;

        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatChannel == EPublicChatChannelType.CampChannel)
        {
            // Camp view sizes the grid from the shared mCampChannleCount rather than by counting
            // entries; RefreshListUIData then fills one row per camp entry, so the two must agree.
            if (mPublicChatInfoList.Count < PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCampChannleCount)
            {
                mAddUICount = PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCampChannleCount - mPublicChatInfoList.Count;
            }
            else
            {
                mRemoveUICount = mPublicChatInfoList.Count - PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCampChannleCount;
            }
        }
        else if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatChannel == EPublicChatChannelType.WorldChannel)
        {
            // Example: 5 rows shown and 8 messages give mAddUICount 3; 8 rows and 6 messages give
            // mRemoveUICount 2.
            if (mPublicChatInfoList.Count < PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatInfoList.Count)
            {
                mAddUICount = PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatInfoList.Count - mPublicChatInfoList.Count;
            }
            else
            {
                mRemoveUICount = mPublicChatInfoList.Count - PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatInfoList.Count;
            }
        }

        if (mAddUICount > 0)
        {
            for (int i = 0; i < mAddUICount; ++i)
            {
                // Takes the front of the pool, reparents it into the grid and appends it to the
                // end of the shown list.
                mPublicChatInfoPoolList[0].gameObject.SetActive(true);
                mPublicChatInfoPoolList[0].transform.SetParent(mMoveGridRect.transform, false);
                mPublicChatInfoList.Add(mPublicChatInfoPoolList[0]);
                mPublicChatInfoPoolList.RemoveAt(0);
            }
        }

        if (mRemoveUICount > 0)
        {
            for (int i = 0; i < mRemoveUICount; ++i)
            {
                // Returns rows from the front of the shown list to the end of the pool; the
                // contents of the remaining rows are rewritten in RefreshListUIData anyway.
                mPublicChatInfoList[0].gameObject.SetActive(false);
                mPublicChatInfoList[0].transform.SetParent(mPoolRoot.transform, false);
                mPublicChatInfoPoolList.Add(mPublicChatInfoList[0]);
                mPublicChatInfoList.RemoveAt(0);
            }
        }
    }

    void RefreshListUIData()
    {
        // The shared list is sorted only while this flag is false; setting it first means later
        // refreshes skip the sort until the flag is cleared elsewhere.
        if (!PCompSingleTon<DATA_ChatContactInfo>.GetIns.mIsSortOffline)
        {
            PCompSingleTon<DATA_ChatContactInfo>.GetIns.mIsSortOffline = true;
            PublicChatInfoListSort();
        }

        mPanelHeight = 0.0f;
        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatChannel == EPublicChatChannelType.CampChannel)
        {
            int i = 0;
            for (int j = 0; j < PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatInfoList.Count; ++j)
            {
                // Only camp entries take a row: j walks every message while i counts filled rows,
                // so row i holds the i-th camp message.
                if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatInfoList[j].channel == EPublicChatChannelType.CampChannel)
                {
                    mPublicChatInfoList[i].SetData(PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatInfoList[j]);
                    // Rows stack downward from the grid origin: with heights 40 and 60 the rows
                    // sit at y 0 and -40 and the total becomes 100.
                    mPublicChatInfoList[i].transform.localPosition = new Vector3(0, -mPanelHeight, 0);
                    // The name callback is set on every fill, so a row reused from the pool always
                    // reports to this panel.
                    mPublicChatInfoList[i].OnNameClk = OnChatNameClk;
                    mPanelHeight += mPublicChatInfoList[i].mCompHeight;
                    i++;
                }
            }
        }
        else if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatChannel == EPublicChatChannelType.WorldChannel)
        {
            for (int i = 0; i < PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatInfoList.Count; ++i)
            {
                mPublicChatInfoList[i].SetData(PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatInfoList[i]);
                mPublicChatInfoList[i].transform.localPosition = new Vector3(0, -mPanelHeight, 0);
                mPublicChatInfoList[i].OnNameClk = OnChatNameClk;
                mPanelHeight += mPublicChatInfoList[i].mCompHeight;
            }
        }

        mMoveGridRect.sizeDelta = new Vector2(mMoveGridRect.sizeDelta.x, mPanelHeight);
        // Overflow of the content past the viewport: content 900 high in a 600 viewport gives 300,
        // and the grid is raised by that much so the last rows, those with the largest timestamps
        // after sorting, are in view. Content no taller than the viewport gives zero or less, and
        // the grid rests at the origin.
        mPanelPosY = mMoveGridRect.sizeDelta.y - mScrollRectTrans.rect.height;

        if (mPanelPosY > 0)
        {
            mMoveGridRect.localPosition = new Vector3(0, mPanelPosY, 0);
        }
        else
        {
            mMoveGridRect.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Bubble sort of the shared message list by ascending timeStamp, done in place so every reader
    /// of the list sees the new order. Neighbours swap only when strictly greater, so messages with
    /// equal timestamps keep their relative order; an empty or one-item list skips the loops.
    /// </summary>
    public void PublicChatInfoListSort()
    {
        for (int i = 0; i < PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatInfoList.Count - 1; ++i)
        {
            for (int j = 0; j < PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatInfoList.Count - 1 - i; ++j)
            {
                if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatInfoList[j].timeStamp > PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatInfoList[j + 1].timeStamp)
                {
                    stPublicChatInfo tempChatInfo = PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatInfoList[j];
                    PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatInfoList[j] = PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatInfoList[j + 1];
                    PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatInfoList[j + 1] = tempChatInfo;
                }
            }
        }
    }

    #endregion

    public void ClosePublicChat()
    {
        // Closing only deactivates the panel; the rows and the shared data are left as they are.
        this.gameObject.SetActive(false);
        mIsOpen = false;
    }
    
    void OnDropDownValueChange()
    {
        // Toggles the drop list by scale, with the flag recording which state it is in.
        if (misDropdownOpen ==false){
            mDropList.localScale = Vector3.one;
            misDropdownOpen = true;
        }else if (misDropdownOpen){
            mDropList.localScale = Vector3.zero;
            misDropdownOpen = false;
        }
    }
    void Onworld_Button_01Clk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false, false);
        mInputBG.color = Global.WorldChannelColor;
        mDropList.localScale = Vector3.zero;
        misDropdownOpen = false;
        mDropDownValue = 1;
        // Picking a channel sets only the send channel, not the channel being viewed, so the list
        // content is not refreshed here.
        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicSendChannel = EPublicChatChannelType.WorldChannel;
        mChatChannelTxt.text = "全";
        mChatChannelTxt.color = Global.WorldChannelColor;
        resetchannelbutton();
        world_01.GSetActive(true);
        world_02.GSetActive(false);
    }
    void Onzhenying_Button_02Clk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false, false);
        // The input background follows Attrib.camp, while the channel label below follows
        // mCreatePlayerCamp; CampNone leaves the label color unchanged.
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp == CampType.blue)
        {
            mInputBG.color = Global.CampChannelBlueColor;
        }
        else if (PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp == CampType.green)
        {
            mInputBG.color = Global.CampChannelGreenColor;
        }
        mDropList.localScale = Vector3.zero;
        misDropdownOpen = false;
        mDropDownValue = 2;
        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicSendChannel = EPublicChatChannelType.CampChannel;
        mChatChannelTxt.text = "阵";
        switch (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerCamp)
        {
            case ECampType.CampBlue:
                mChatChannelTxt.color = Global.CampChannelBlueColor;
                break;
            case ECampType.CampGreen:
                mChatChannelTxt.color = Global.CampChannelGreenColor;
                break;
            case ECampType.CampNone:
                break;
        }
        resetchannelbutton();
        zhenying_01.GSetActive(true);
        zhenying_02.GSetActive(false);
    }
    void Ongonghui_Button_03Clk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false, false);
        mInputBG.color = Global.GuildChannelColor;
        mDropList.localScale = Vector3.zero;
        misDropdownOpen = false;
        mDropDownValue = 3;
        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicSendChannel = EPublicChatChannelType.GuildChannel;
        // The guild handler sets the label text but keeps the label's previous color.
        mChatChannelTxt.text = "团";
        resetchannelbutton();
        gonghui_01.GSetActive(true);
        gonghui_02.GSetActive(false);
    }

    /// <summary>
    /// 发送信息
    /// </summary>
    void OnSendMsgClk()
    {
        // Cooldown check: with a cooldown of 3 and the last send at 10.0, a click at 12.5 gives
        // 2.5, not above 3, so the tip message is shown and nothing is sent. Once the cooldown has
        // passed the sound plays even if the input is empty, and the timer restarts only after an
        // actual send.
        if ((Time.time - mRecordTime) > PGlobalSetting.GetIns.mPublicChatInputCDTime)
        {
            PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_lt_fsyx", false, false);
            if (!string.IsNullOrEmpty(mInputField.text))
            {
                LitJson.JsonData jsonObj = new LitJson.JsonData();
                // The request carries the send channel as its integer enum value together with the
                // raw input text.
                jsonObj["channel"] = (int)PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicSendChannel;
                jsonObj["message"] = mInputField.text;

                PCompSingleTon<GameClient>.GetIns.SendHttpReq((int)EReqType.Chat, jsonObj);
                mRecordTime = Time.time;

                Debuger.Log(jsonObj.ToJson());

                //发送消息请求,并清空数据
                mInputField.text = string.Empty;
            }

        }
        else
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(323);
        }
    }

    void OnChatNameClk(int id)
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false, false);
		// Clicks on the player's own name do nothing beyond the sound.
		if(id == PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.playerId)
			return;
        mChoseNameId = id;
        mPublicTipUI.GSetActive(true);
        // The menu takes the converted pointer position, and its x is then reset to zero so only
        // the vertical position follows the click.
        mPublicTipUI.transform.localPosition = PCommon.ConvertTo2DPos(Input.mousePosition);
        mPublicTipUI.transform.localPosition = new Vector3(0f, mPublicTipUI.transform.localPosition.y, 0f);
        // The cover button catches a click outside the menu; OnCoverBtnClk hides both again.
        mCoverBtn.gameObject.GSetActive(true);
        // Friends get the private chat button and anyone else the add friend button, so only one
        // of the two is shown.
        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.IsFriend(id))
        {
            mAddFriendBtn.gameObject.GSetActive(false);
            mPrivateChatBtn.gameObject.GSetActive(true);
        }
        else
        {
            mAddFriendBtn.gameObject.GSetActive(true);
            mPrivateChatBtn.gameObject.GSetActive(false);
        }
    }

    //获取玩家详情
    void OnGetDetailClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false, false);
        mPublicTipUI.GSetActive(false);
        // The id is set before OpenUI so the window has it when it opens; the lookup request is
        // sent afterwards.
        PUISingleTon<UI_OtherPlayerInfo>.GetIns.mOtherPlayerID = mChoseNameId;
        PUISingleTon<UI_OtherPlayerInfo>.GetIns.OpenUI();
        LitJson.JsonData tempJsonObj = new LitJson.JsonData();
        tempJsonObj["otherPlayerId"] = mChoseNameId;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq((int)EReqType.FindOtherPlayer, tempJsonObj);
    }

    //申请加好友
    void OnAddFriendClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false, false);
        LitJson.JsonData tempJsonObj = new LitJson.JsonData();
        tempJsonObj["applyPlayerId"] = mChoseNameId;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq((int)EReqType.ApplyAddFriend, tempJsonObj);

        mPublicTipUI.GSetActive(false);
    }

    void OnBeginChatClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false, false);
        mPublicTipUI.GSetActive(false);

        // The contact is looked up in the friend list, matching OnChatNameClk showing this button
        // only for friends. The chat state is written to the shared data before the window opens.
        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurContact = PCompSingleTon<DATA_ChatContactInfo>.GetIns.GetFriendInfoById(mChoseNameId);
        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mChatPanel = EChatPanelType.PrivateChat;
        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPrivateType = EPrivateChatType.SingleChat;

        PUISingleTon<UI_ChatWindow>.GetIns.OpenUI();
    }

    void OnCoverBtnClk()
    {
        mPublicTipUI.GSetActive(false);
        mCoverBtn.gameObject.GSetActive(false);
    }

    void resetchannelbutton()
    {
        // Puts every channel button into its 02 state; each caller then switches one button to 01.
        world_01.GSetActive(false);
        world_02.GSetActive(true);
        zhenying_01.GSetActive(false);
        zhenying_02.GSetActive(true);
        gonghui_01.GSetActive(false);
        gonghui_02.GSetActive(true);
    }
}
