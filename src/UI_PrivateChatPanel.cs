/*
 * Runs a private-chat panel with two views, a list of conversations and one conversation's message
 * thread; the shared mPrivateType on DATA_ChatContactInfo decides which view is shown and which
 * parts of UpdateCallback run. OpenPrivateChat either rebuilds the list through
 * UpDateConversitionList or enters a thread through OpenCoversation, which finds or creates the
 * conversation data and then lays out messages in the InitChatUI coroutine. Both views recycle
 * objects: message rows move between this panel and a pool held by WindowUIManager, while list
 * entries move between mPrivateConEList and mPrivateConEPoolList and borrow one of 20 visual rows
 * only while near the viewport. Positions are computed by hand after a frame wait. Messages to the
 * guider contact are stored locally rather than sent, and each one adds to a counter that
 * InitChatUI spends on a random canned reply.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Table;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UI_PrivateChatPanel : PUIBase
{
    /// <summary>
    /// Height of one list entry; UpdateCallback also uses eight of these as the half-width of the
    /// band where entries get a visual row.
    /// </summary>
    private float mCellUIHeight = 120;
    /// <summary>
    /// Vertical gap placed above each list entry, so entries sit 130 units apart.
    /// </summary>
    private float mCellSpace = 10;

    /// <summary>
    /// Starts true so the pull-to-load check in UpdateCallback stays blocked until the first
    /// InitChatUI run finishes.
    /// </summary>
    private bool mIsLoadingMoreChat = true;

    /// <summary>
    /// Message rows now parented under mMoveGridRect; row i shows message (total count minus show
    /// count plus i).
    /// </summary>
    private List<UI_PrivateChatInfo> mPrivateChatInfoList;
    /// <summary>
    /// List entries in use, index-aligned with mConversationInfoList by RefreshChatItemData.
    /// </summary>
    private List<UI_ConversationElement> mPrivateConEList;
    /// <summary>
    /// Spare list entries; they are kept under the list grid rather than destroyed and are reused
    /// before any new one is created.
    /// </summary>
    private List<UI_ConversationElement> mPrivateConEPoolList;

    /// <summary>
    /// The fixed set of visual rows built by InitConversationUI; entries borrow them through
    /// GetUsableUI.
    /// </summary>
    private List<UI_ConversationUI> mPrivateConUIList;

    private GameObject mPrivatePage;

    private GameObject mPrivateMsgArea;
    private RectTransform mScrollRectTrans;
    private ScrollRect mPrivateMsgScrollRect;
    private RectTransform mMoveGridRect;
    private Button mBackChatBtn;
    private Button mGetDetailBtn;
    private Text mChatNameTxt;
    private InputField mInputField;
    private Button mSendMsgBtn;

    private GameObject mChatListPanel;
    private RectTransform mChatListMoveGrid;
    private GridLayoutGroup mChatListGridLayoutGroup;
    private ScrollRect mChatScrollRect;
    private Button mCoverBtn;
    private GameObject mChatTipUI;
    private Button mDeleteBtn;
    private Button mUnReadBtn;

    /// <summary>
    /// Entry that was long-pressed; the delete and unread buttons act on it.
    /// </summary>
    private UI_ConversationElement mChosedChatItem;

    /// <summary>
    /// Running layout cursor shared by both views: it grows positive in RefreshChatInfoData and
    /// negative in InitConversationElements.
    /// </summary>
    private float mPanelHeight = 0;
    /// <summary>
    /// Content height from the previous thread layout; 0 means the next layout scrolls straight to
    /// the newest message. ChatWithGuider resets it through the chat window's instance.
    /// </summary>
    public float mPanelHeightChange = 0;
    /// <summary>
    /// Vertical scroll offset worked out for the thread grid.
    /// </summary>
    private float mPanelPosY = 0;


    /// <summary>
    /// Set once the 20 visual rows exist; decides which coroutine UpDateConversitionList starts.
    /// </summary>
    private bool mIsInitConUI = false;
    /// <summary>
    /// Stays false while the list is being rebuilt, which pauses culling in UpdateCallback.
    /// </summary>
    private bool mIsConUIUpDone = false;

    private float mTempfloat;

    /// <summary>
    /// Read by ChatWithGuider through the chat window to decide whether to refresh this panel.
    /// </summary>
    public bool mIsOpen = false;
    private bool mIsKeyBroadOpen = false;
    /// <summary>
    /// Resting y of the whole page, which MoveBackInputField restores.
    /// </summary>
    private float mRecordMSGAreaLocY = 0;
    float mTimeRecord = 0;


    /// <summary>
    /// Finds children by name and wires the button handlers; the other methods dereference these
    /// fields without null checks.
    /// </summary>
    protected override void AwakeCallback()
    {
        mPrivateChatInfoList = new List<UI_PrivateChatInfo>();
        mPrivateConEList = new List<UI_ConversationElement>();
        mPrivateConUIList = new List<UI_ConversationUI>();
        mPrivateConEPoolList = new List<UI_ConversationElement>();

        mPrivatePage = gameObject;


        mScrollRectTrans = PGetChild(gameObject, "Frame", true).GetComponent<RectTransform>();
        mPrivateMsgScrollRect = mScrollRectTrans.GetComponent<ScrollRect>();
        mPrivateMsgScrollRect.movementType = ScrollRect.MovementType.Clamped;
        mPrivateMsgArea = PGetChild(gameObject, "PrivateMSGArea", true);
        mMoveGridRect = PGetChild(gameObject, "MoveGrid", true).GetComponent<RectTransform>();
        mBackChatBtn = PGetChild(gameObject, "ButtonBack", true).GetComponent<Button>();
        mBackChatBtn.onClick.AddListener(OnBackBtnClk);
        mGetDetailBtn = PGetChild(gameObject, "ButtonDetail", true).GetComponent<Button>();
        mChatNameTxt = PGetChild(gameObject, "ChatName", true).GetComponent<Text>();
        mInputField = PGetChild(gameObject, "InputField", true).GetComponent<InputField>();
        mSendMsgBtn = PGetChild(gameObject, "Send", true).GetComponent<Button>();

        mGetDetailBtn.onClick.AddListener(OnGetDetailBtnClk);
        mSendMsgBtn.onClick.AddListener(OnSendMsgClk);



        mChatListPanel = PGetChild(gameObject, "ChatItemList", true);
        mChatListMoveGrid = PGetChild(mChatListPanel, "MoveGrid", true).GetComponent<RectTransform>();
        // The ScrollRect for the list sits on the parent of its MoveGrid.
        mChatScrollRect = mChatListMoveGrid.transform.parent.GetComponent<ScrollRect>();
        mChatListMoveGrid.transform.localPosition = Vector3.zero;
        mChatListGridLayoutGroup = mChatListMoveGrid.GetComponent<GridLayoutGroup>();
        // The grid layout is turned off so it does not override the positions
        // InitConversationElements sets by hand.
        mChatListGridLayoutGroup.enabled = false;

        mChatTipUI = PGetChild(gameObject, "PrivateTipUI", true);
        mDeleteBtn = PGetChild(gameObject, "ButtonDelete", true).GetComponent<Button>();
        mUnReadBtn = PGetChild(gameObject, "ButtonUnRead", true).GetComponent<Button>();

        mCoverBtn= PGetChild(gameObject, "CoverBtn", true).GetComponent<Button>();
        mCoverBtn.onClick.AddListener(OnCoverBtnClk);
        // The cover stays hidden until a long press opens the tip menu.
        mCoverBtn.gameObject.GSetActive(false);

        mDeleteBtn.onClick.AddListener(OnDeleteBtnClk);
        mUnReadBtn.onClick.AddListener(OnUnReadBtnClk);



        // Recorded before any keyboard shift, so it is the page's resting position.
        mRecordMSGAreaLocY = mPrivatePage.transform.localPosition.y;

        mIsInitConUI = false;
    }


    /// <summary>
    /// Lifts the whole page by the keyboard height, converted from screen pixels to UI units.
    /// </summary>
    private void MoveUpInputField()
    {
        mIsKeyBroadOpen = true;

        // Example: a 620 px keyboard on a 1920 px screen with ScreenSize.y 1080 gives (600 / 1920)
        // * 1080 = 337.5 units of lift.
        float tKeyboardSize = ((SDKManager.GetIns.GetKeyboardSize() - 20) / (float)Screen.height) * PScreenSet.ScreenSize.y;

        mPrivatePage.transform.localPosition = new Vector3(mPrivatePage.transform.localPosition.x, tKeyboardSize + mRecordMSGAreaLocY, 0);
    }

    /// <summary>
    /// Puts the page back at the y recorded in AwakeCallback.
    /// </summary>
    private void MoveBackInputField()
    {
        mIsKeyBroadOpen = false;
        mPrivatePage.transform.localPosition = new Vector3(mPrivatePage.transform.localPosition.x, mRecordMSGAreaLocY, 0);
    }


    /// <summary>
    /// The views are hidden by zero scale rather than deactivation, so both GameObjects stay
    /// active.
    /// </summary>
    public void OpenPrivateChat()
    {
        gameObject.SetActive(true);

        mIsOpen = true;
        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPrivateType == EPrivateChatType.ChatList)
        {
            mPrivateMsgArea.transform.localScale = Vector3.zero;
            mChatListPanel.transform.localScale = Vector3.one;

            UpDateConversitionList();
        }
        else
        {
            mChatListPanel.transform.localScale = Vector3.zero;
            mPrivateMsgArea.transform.localScale = Vector3.one;
            OpenCoversation();
        }
    }


    /// <summary>
    /// Prepares the thread view for mCurContact and starts the layout coroutine.
    /// </summary>
    public void OpenCoversation()
    {
        // For the guider, clears the offline counter and stores the last entry of the offline
        // message UID list in PlayerPrefs.
        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurContact.playerId == PCompSingleTon<DATA_PlayerInfo>.GetIns.mGuider.playerId)
        {
            PCompSingleTon<DATA_ChatContactInfo>.GetIns.mOfflineGuiderNum = 0;

            int tMax = PCompSingleTon<DATA_ChatContactInfo>.GetIns.mOffLineGuiderMsgUIDList.Count;

            if (tMax > 0)
            {
                PlayerPrefs.SetString("OfflineGuiderMsgUID", PCompSingleTon<DATA_ChatContactInfo>.GetIns.mOffLineGuiderMsgUIDList[tMax - 1]);
            }
        }
        // Resets paging to one page, with mPanelHeightChange at 0 so the layout scrolls to the
        // newest message and the grid back at its origin.
        mIsLoadingMoreChat = true;
        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurChatShowCount = PCompSingleTon<DATA_ChatContactInfo>.GetIns.mGroupChatInfoCount;
        mPanelHeightChange = 0;
        mChatListPanel.transform.localScale = Vector3.zero;
        mMoveGridRect.localPosition = Vector3.zero;
        PSetActive(mPrivateMsgArea, true);
        mPrivateMsgArea.transform.localScale = Vector3.one;
        // The profile button is turned off for the guider, so OnGetDetailBtnClk cannot send its
        // request for that contact.
        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurContact.playerId == PCompSingleTon<DATA_PlayerInfo>.GetIns.mGuider.playerId)
        {
            mGetDetailBtn.interactable = false;
        }
        else
        {
            mGetDetailBtn.interactable = true;
        }

        UpdateCampColor();

        // Reuses the stored conversation or creates, registers and saves an empty one; InitChatUI
        // needs mCurConversationData to be non-null.
        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.IsHaveConversation(PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurContact.playerId))
        {
            PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurConversationData = PCompSingleTon<DATA_ChatContactInfo>.GetIns.GetConversationInfoById(PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurContact.playerId);
        }
        else
        {
            ConversationDataClass newConversationData = new ConversationDataClass();
            newConversationData.Init();
            newConversationData.mContactInfo = PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurContact;

            PCompSingleTon<DATA_ChatContactInfo>.GetIns.mConversationInfoList.Add(newConversationData);
            PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurConversationData = newConversationData;
            PCompSingleTon<DATA_ChatContactInfo>.GetIns.SaveConversationList();
        }

        UpDateChatUI();
    }



    public void ClosePrivateChat()
    {
        gameObject.SetActive(false);
        mIsOpen = false;
    }

    /// <summary>
    /// Camps 0, 1 and 2 each pick a colour; any other value leaves the previous colour, while the
    /// name is always set.
    /// </summary>
    public void UpdateCampColor()
    {
        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurContact.playerCamp == 0)
        {
            mChatNameTxt.color = Global.CampChannelWhiteColor;
        }
        else if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurContact.playerCamp == 1)
        {
            mChatNameTxt.color = Global.CampChannelGreenColor;
        }
        else if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurContact.playerCamp == 2)
        {
            mChatNameTxt.color = Global.CampChannelBlueColor;
        }

        mChatNameTxt.text = PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurContact.playerName;
    }

    /// <summary>
    /// Returns from a thread to the list.
    /// </summary>
    private void OnBackBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false);
        // The type switches to ChatList before the current conversation is nulled; UpdateCallback
        // only reads mCurConversationData while the type is SingleChat.
        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPrivateType = EPrivateChatType.ChatList;
        mPrivateMsgArea.transform.localScale = Vector3.zero;
        mChatListPanel.transform.localScale = Vector3.one;
        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurConversationData = null;
        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurChatShowCount = PCompSingleTon<DATA_ChatContactInfo>.GetIns.mGroupChatInfoCount;
        mPanelHeightChange = 0;
        UpDateConversitionList();
    }



    /// <summary>
    /// Opens the tip menu for one entry.
    /// </summary>
    private void OnLongPress(UI_ConversationElement chosed)
    {
        mChosedChatItem = chosed;

        mChatTipUI.GSetActive(true);
        mCoverBtn.gameObject.GSetActive(true);

        // Places the tip right after the cover among siblings, so it is drawn above it and taps
        // elsewhere land on the cover, which closes both.
        mChatTipUI.transform.SetSiblingIndex(mCoverBtn.transform.GetSiblingIndex() + 1);
        
    }

    private void OnCoverBtnClk()
    {
        mChatTipUI.GSetActive(false);
        mCoverBtn.gameObject.GSetActive(false);
    }

    /// <summary>
    /// Needs mChosedChatItem from OnLongPress; the button is only shown by that menu.
    /// </summary>
    private void OnDeleteBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false);
        // The entry leaves the in-use list here; UpDateConversitionList then balances both entry
        // lists against mConversationInfoList.
        mPrivateConEList.Remove(mChosedChatItem);
        mChosedChatItem.DeleteData();
        mChatTipUI.GSetActive(false);
        mCoverBtn.gameObject.GSetActive(false);
        PCompSingleTon<DATA_ChatContactInfo>.GetIns.SaveConversationList();
        UpDateConversitionList();

    }

    /// <summary>
    /// Only marks the entry unread and closes the menu; no save or list rebuild follows.
    /// </summary>
    private void OnUnReadBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false);
        mChosedChatItem.SetUnRead();
        mChatTipUI.GSetActive(false);
        mCoverBtn.gameObject.GSetActive(false);
    }





    /// <summary>
    /// Runs InitChatUI as a coroutine, so the layout lands a frame after the call.
    /// </summary>
    public void UpDateChatUI()
    {
        StartCoroutine(InitChatUI());
    }

    /// <summary>
    /// Clamps the show count, balances message rows against it, then lays them out.
    /// </summary>
    private IEnumerator InitChatUI()
    {

        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurConversationData.mNewNum = 0;

        // Example with a 20-message page: 12 stored messages shows 12; 45 stored with a show count
        // of 60 after paging gives 45.
        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurConversationData.GetListCount() <= PCompSingleTon<DATA_ChatContactInfo>.GetIns.mGroupChatInfoCount)
        {
            PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurChatShowCount = PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurConversationData.GetListCount();

        }else if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurConversationData.GetListCount() < PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurChatShowCount)
        {
            PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurChatShowCount = PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurConversationData.GetListCount();
        }

        // First makes sure pool plus owned rows cover the show count, e.g. show 45, pool 5, owned
        // 20 creates 20 new rows in the pool.
        int tempcount = PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurChatShowCount - PCompSingleTon<WindowUIManager>.GetIns.mPrivateChatUIPoolList.Count - mPrivateChatInfoList.Count;


        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurConversationData.mIsHaveNew = false;

        if (tempcount > 0)
        {
            for (int i = 0; i < tempcount; i++)
            {
                GameObject tempobj = Instantiate(PCompSingleTon<WindowUIManager>.GetIns.mPrivateChatItemUI);
                tempobj.transform.SetParent(PCompSingleTon<WindowUIManager>.GetIns.transform, false);
                UI_PrivateChatInfo tempcomp = tempobj.AddComponent<UI_PrivateChatInfo>();
                PCompSingleTon<WindowUIManager>.GetIns.mPrivateChatUIPoolList.Add(tempcomp);
            }
        }

        // After that step the pool holds enough rows, so RemoveAt(0) has an element each time; a
        // surplus goes back from the front, deactivated.
        tempcount = PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurChatShowCount - mPrivateChatInfoList.Count;

        if (tempcount >= 0)
        {
            for (int i = 0; i < tempcount; i++)
            {
                mPrivateChatInfoList.Add(PCompSingleTon<WindowUIManager>.GetIns.mPrivateChatUIPoolList[0]);

                PCompSingleTon<WindowUIManager>.GetIns.mPrivateChatUIPoolList[0].transform.SetParent(mMoveGridRect.transform, false);
                PCompSingleTon<WindowUIManager>.GetIns.mPrivateChatUIPoolList[0].gameObject.SetActive(true);
                PCompSingleTon<WindowUIManager>.GetIns.mPrivateChatUIPoolList.RemoveAt(0);
            }
        }
        else
        {
            for (int i = 0; i < -tempcount; i++)
            {
                PCompSingleTon<WindowUIManager>.GetIns.mPrivateChatUIPoolList.Add(mPrivateChatInfoList[0]);

                mPrivateChatInfoList[0].transform.SetParent(PCompSingleTon<WindowUIManager>.GetIns.transform, false);
                mPrivateChatInfoList[0].gameObject.SetActive(false);
                mPrivateChatInfoList.RemoveAt(0);
            }
        }

        // The layout runs a frame later, and mIsLoadingMoreChat stays true across the wait,
        // blocking a second pull-load.
        yield return new WaitForEndOfFrame();

        RefreshChatInfoData();

        mIsLoadingMoreChat = false;

        // Each run spends at most one pending guider message on one random reply.
        if(PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurContact.playerId== PCompSingleTon<DATA_PlayerInfo>.GetIns.mGuider.playerId)
        {
            if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mGuiderTalkCount > 0)
            {
                PCompSingleTon<DATA_ChatContactInfo>.GetIns.mGuiderTalkCount--;
                GuiderTalk();
            }
        }
    }

    /// <summary>
    /// Stacks the newest show-count messages downward from 65 units below the top, oldest first.
    /// </summary>
    private void RefreshChatInfoData()
    {
        mPanelHeight = 65;

        // Example: 45 messages with a show count of 20 gives 25, so rows show messages 25 to 44.
        int tempid = PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurConversationData.GetListCount() - PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurChatShowCount;



        for (int i = 0; i < mPrivateChatInfoList.Count; i++)
        {
            mPrivateChatInfoList[i].SetData(PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurConversationData.GetChatInfoList()[tempid + i]);

            mPrivateChatInfoList[i].transform.localPosition = new Vector3(0, -mPanelHeight, 0);
            mPanelHeight += mPrivateChatInfoList[i].mCompHeight + 30;
        }

        mMoveGridRect.sizeDelta = new Vector2(mMoveGridRect.sizeDelta.x, mPanelHeight);

        // Offset that brings the bottom of the content into view, e.g. content 1500 with a 900
        // viewport gives 600.
        mPanelPosY = mPanelHeight - mScrollRectTrans.rect.height;

        // On a later layout the previous height is also taken off: content 2500, previous 1000 and
        // viewport 900 give 600.
        if (mPanelHeightChange == 0)//第一个初始化
        {
            mPanelHeightChange = mPanelHeight;
        }
        else
        {
            mPanelPosY = mPanelPosY - mPanelHeightChange;

            mPanelHeightChange = mPanelHeight;
        }


        // A negative offset, such as content shorter than the viewport, clamps to 0, the top.
        if (mPanelPosY < 0)
        {
            mPanelPosY = 0;
        }

        mMoveGridRect.localPosition = new Vector3(0, mPanelPosY, 0);

    }









    /// <summary>
    /// The first call builds the visual rows and then the entries; later calls only rebuild the
    /// entries.
    /// </summary>
    public void UpDateConversitionList()
    {
        mIsConUIUpDone = false;

        if (!mIsInitConUI)
        {
            StartCoroutine(InitConversationUI());
        }
        else
        {
            StartCoroutine(InitConversationElements());
        }
    }

    /// <summary>
    /// Loads 20 rows, hidden, each reporting long presses to OnLongPress.
    /// </summary>
    IEnumerator InitConversationUI()
    {
        for (int i = 0; i < 20; i++)
        {
            GameObject tempobj = PResMgr.GetObj("uiwidget__new_geren_lie");
            tempobj.transform.SetParent(mChatListMoveGrid.transform, false);
            tempobj.SetActive(false);

            UI_ConversationUI tempui = tempobj.AddComponent<UI_ConversationUI>();
            tempui.OnLongPressBtn = OnLongPress;

            mPrivateConUIList.Add(tempui);
        }
        // The flag is set only after the frame wait, and the entry rebuild is chained from here.
        yield return new WaitForEndOfFrame();
        mIsInitConUI = true;
        StartCoroutine(InitConversationElements());
    }




    /// <summary>
    /// Balances entries against the conversation count in two steps, like InitChatUI, then
    /// positions them a frame later.
    /// </summary>
    private IEnumerator InitConversationElements()
    {




        // Creates only the shortfall as bare objects anchored at the top centre of the grid.
        int tempcount = PCompSingleTon<DATA_ChatContactInfo>.GetIns.mConversationInfoList.Count - mPrivateConEList.Count - mPrivateConEPoolList.Count;
        if (tempcount >= 0)
        {
            for (int i = 0; i < tempcount; i++)
            {
                GameObject tempe = new GameObject("ConElement");
                RectTransform tempr = tempe.AddComponent<RectTransform>();
                tempr.anchorMax = new Vector2(0.5f, 1f);
                tempr.anchorMin = new Vector2(0.5f, 1f);

                tempe.transform.SetParent(mChatListMoveGrid.transform, false);

                UI_ConversationElement tempecomp = tempe.AddComponent<UI_ConversationElement>();
                mPrivateConEPoolList.Add(tempecomp);
            }
        }

        // Example: 7 conversations, 4 in use and 1 spare create 2, then move 3 into use.
        tempcount = PCompSingleTon<DATA_ChatContactInfo>.GetIns.mConversationInfoList.Count - mPrivateConEList.Count;

        if (tempcount >= 0)
        {
            for (int i = 0; i < tempcount; i++)
            {
                mPrivateConEList.Add(mPrivateConEPoolList[0]);
                mPrivateConEPoolList.RemoveAt(0);
            }
        }
        else
        {
            // A surplus goes back to the pool from the front; pooled entries stay under the grid.
            for (int i = 0; i < -tempcount; i++)
            {
                mPrivateConEPoolList.Add(mPrivateConEList[0]);
                mPrivateConEList.RemoveAt(0);


            }
        }

        // Every entry is hidden and every row freed, so UpdateCallback binds rows afresh once
        // mIsConUIUpDone is set.
        for (int i = 0; i < mPrivateConEList.Count; i++)
        {
            mPrivateConEList[i].HideUI();
        }

        for (int i = 0; i < mPrivateConUIList.Count; i++)
        {
            mPrivateConUIList[i].gameObject.SetActive(false);
            mPrivateConUIList[i].mIsUsing = false;
        }

        RefreshChatItemData();

        yield return new WaitForEndOfFrame();

        // Entry i is centred at -(70 + 130 * i): -70, -200, -330, and so on.
        mPanelHeight = 0;

        for (int i = 0; i < mPrivateConEList.Count; i++)
        {
            mPanelHeight -= mCellSpace;
            mPrivateConEList[i].transform.localPosition = new Vector3(20, mPanelHeight - mCellUIHeight / 2, 0);
            mPanelHeight -= mCellUIHeight;


        }

        // Content height is the count times 130, e.g. 5 entries give 650.
        mChatListMoveGrid.sizeDelta = new Vector2(mChatListMoveGrid.sizeDelta.x, -mPanelHeight);

        mIsConUIUpDone = true;


    }

    /// <summary>
    /// Entry i takes conversation i; the entry count must not exceed the conversation count, which
    /// the balancing above keeps equal.
    /// </summary>
    public void RefreshChatItemData()
    {
        for (int i = 0; i < mPrivateConEList.Count; i++)
        {
            mPrivateConEList[i].SetData(PCompSingleTon<DATA_ChatContactInfo>.GetIns.mConversationInfoList[i]);


        }
    }


    /// <summary>
    /// Opens the profile window, then sends request 84 with the contact's id.
    /// </summary>
    private void OnGetDetailBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false);

        PUISingleTon<UI_OtherPlayerInfo>.GetIns.OpenUI();

        JsonData tempjson = new JsonData();
        tempjson["otherPlayerId"] = PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurContact.playerId;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(84, tempjson);
    }



    /// <summary>
    /// The send sound plays even when the input is empty; empty or null text sends nothing and
    /// leaves the field as it is.
    /// </summary>
    private void OnSendMsgClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_lt_fsxx", false);

        if (!string.IsNullOrEmpty(mInputField.text))
        {
            if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurContact.playerId == PCompSingleTon<DATA_PlayerInfo>.GetIns.mGuider.playerId)
            {
                ChatWithGuider(mInputField.text);
            }
            else
            {
                JsonData tempjson = new JsonData();
                tempjson["toPlayerId"] = PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurContact.playerId;
                tempjson["message"] = mInputField.text;
                PCompSingleTon<GameClient>.GetIns.SendHttpReq(55, tempjson);
                Debuger.Log(tempjson.ToJson());
            }
            mInputField.text = string.Empty;
        }
    }



    /// <summary>
    /// Stores a message from the local player to the guider locally and adds it to the in-memory
    /// conversation, with no network request.
    /// </summary>
    private void ChatWithGuider(string mmsg)
    {
        stPrivateChatInfo mstPrivateChatInfo = new stPrivateChatInfo();

        mstPrivateChatInfo.playerId = (int)PCompSingleTon<DATA_PlayerInfo>.GetIns.Data.playerId;
        mstPrivateChatInfo.playerName = PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.name;
        mstPrivateChatInfo.camp = (ECampType)PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp.ToInt();
        mstPrivateChatInfo.message = mmsg;
        mstPrivateChatInfo.time = PCompSingleTon<PSTime>.GetIns.ServerSecond().ToInt();
        mstPrivateChatInfo.receiveId = PCompSingleTon<DATA_PlayerInfo>.GetIns.mGuider.playerId;

        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCheckId = mstPrivateChatInfo.receiveId;

        PCompSingleTon<SQL_LocalMsgManager>.GetIns.AddPersonalMessage(mstPrivateChatInfo.receiveId, mmsg, mstPrivateChatInfo.time, 0);

        // If a conversation exists, the message is appended to it; the thread is refreshed only
        // when it is current and open as SingleChat, and the list is refreshed when the list view
        // is open.
        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.IsHaveConversation(PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCheckId))
        {

            if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurConversationData != null)
            {
                if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurConversationData.mContactInfo.playerId == PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCheckId)
                {
                    PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurConversationData.AddChatInfo(mstPrivateChatInfo);
                    PCompSingleTon<DATA_ChatContactInfo>.GetIns.mIsHaveNewChat = true;

                    if (PUISingleTon<UI_ChatWindow>.IsBuild && PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.mIsOpen && PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPrivateType == EPrivateChatType.SingleChat)
                    {
                        // Zero height change makes the new layout scroll to the newest message.
                        mPanelHeightChange = 0;
                        PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.UpDateChatUI();
                    }
                }
                else
                {
                    PCompSingleTon<DATA_ChatContactInfo>.GetIns.GetConversationInfoById(PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCheckId).AddChatInfo(mstPrivateChatInfo);
                    PCompSingleTon<DATA_ChatContactInfo>.GetIns.mIsHaveNewChat = true;

                    if (PUISingleTon<UI_ChatWindow>.IsBuild && PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.mIsOpen && PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPrivateType == EPrivateChatType.ChatList)
                    {
                        PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.UpDateConversitionList();
                    }
                }
            }
            else
            {
                PCompSingleTon<DATA_ChatContactInfo>.GetIns.GetConversationInfoById(PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCheckId).AddChatInfo(mstPrivateChatInfo);
                PCompSingleTon<DATA_ChatContactInfo>.GetIns.mIsHaveNewChat = true;

                if (PUISingleTon<UI_ChatWindow>.IsBuild && PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.mIsOpen && PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPrivateType == EPrivateChatType.ChatList)
                {
                    PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_lt_jsxx", false);
                    PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.UpDateConversitionList();
                }
            }
        }
        else
        {
            // No conversation yet: one is built from the friend record, given the message, added
            // and saved.
            ConversationDataClass tempconversationInfo = new ConversationDataClass();
            tempconversationInfo.Init();
            tempconversationInfo.mContactInfo = PCompSingleTon<DATA_ChatContactInfo>.GetIns.GetFriendInfoById(mstPrivateChatInfo.receiveId);
            tempconversationInfo.AddChatInfo(mstPrivateChatInfo);
            PCompSingleTon<DATA_ChatContactInfo>.GetIns.mIsHaveNewChat = true;
            PCompSingleTon<DATA_ChatContactInfo>.GetIns.mConversationInfoList.Add(tempconversationInfo);

            if (PUISingleTon<UI_ChatWindow>.IsBuild && PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.mIsOpen && PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPrivateType == EPrivateChatType.ChatList)
            {
                PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.UpDateConversitionList();
            }
            PCompSingleTon<DATA_ChatContactInfo>.GetIns.SaveConversationList();
        }

        // InitChatUI spends this count one reply at a time.
        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mGuiderTalkCount++;

    }




    private void GuiderTalk()
    {
        int tempid = 0;

        // The integer overload excludes the upper bound, so the value is 1 to 8 with equal chance;
        // case 1 uses a table string and the rest fixed text.
        tempid = UnityEngine.Random.Range(1, 9);
        if (tempid == 1)
        {
            PCompSingleTon<TPushHandler>.GetIns.MsgFromGuider(Singleton<Table.StrDicManager>.Instance.GetItem(163).Str, string.Empty, true);
        }
        if (tempid == 2)
        {
            PCompSingleTon<TPushHandler>.GetIns.MsgFromGuider("现在还不能愉快的聊天呢~", string.Empty, true);
        }
        if (tempid == 3)
        {
            PCompSingleTon<TPushHandler>.GetIns.MsgFromGuider("我一般和你说的都是坏消息哦，你可不要讨厌我~", string.Empty, true);
        }
        if (tempid == 4)
        {
            PCompSingleTon<TPushHandler>.GetIns.MsgFromGuider("我不太会说话，只会卖萌~", string.Empty, true);
        }
        if (tempid == 5)
        {
            PCompSingleTon<TPushHandler>.GetIns.MsgFromGuider("我一直在你左右~", string.Empty, true);
        }
        if (tempid == 6)
        {
            PCompSingleTon<TPushHandler>.GetIns.MsgFromGuider("我不聪明，我只是凡事都尽力而为~", string.Empty, true);
        }
        if (tempid == 7)
        {
            PCompSingleTon<TPushHandler>.GetIns.MsgFromGuider("不要再和我说话了，我已经口干舌燥了~", string.Empty, true);
        }
        if (tempid == 8)
        {
            PCompSingleTon<TPushHandler>.GetIns.MsgFromGuider("你不会想让我来段rap吧？", string.Empty, true);
        }
    }

    /// <summary>
    /// Culls list entries in the list view and handles pull-to-load in the thread view.
    /// </summary>
    protected override void UpdateCallback()
    {
        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPrivateType == EPrivateChatType.ChatList)
        {
            if (!mIsInitConUI)
                return;
            if (!mIsConUIUpDone)
                return;

            // The distance is the entry's offset below the grid's scrolled top; for y -1070 with
            // the grid at 500 it is 570, inside the ±960 band, so it gets a row if it has none.
            for (int i = 0; i < mPrivateConEList.Count; i++)
            {
                mTempfloat = -(mPrivateConEList[i].transform.localPosition.y + mChatListMoveGrid.localPosition.y);
                if (mTempfloat < -mCellUIHeight * 8)
                {
                    if (mPrivateConEList[i].mIsShow)
                    {
                        mPrivateConEList[i].HideUI();
                    }
                }
                else
                {
                    if (mTempfloat < mCellUIHeight * 8)
                    {
                        if (!mPrivateConEList[i].mIsShow)
                        {
                            mPrivateConEList[i].SetUI(GetUsableUI());
                        }
                    }
                    else
                    {
                        if (mPrivateConEList[i].mIsShow)
                        {
                            mPrivateConEList[i].HideUI();
                        }
                    }
                }
            }
        }

        // Releasing the touch with the thread pulled more than 150 below its top adds a page, e.g.
        // 45 stored and 20 shown become 40, then 60, which InitChatUI clamps to 45.
        if (Input.GetMouseButtonUp(0) && PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPrivateType == EPrivateChatType.SingleChat)
        {
            if (mMoveGridRect.localPosition.y < -150 && !mIsLoadingMoreChat)
            {
                if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurConversationData.GetListCount() > PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurChatShowCount)
                {
                    PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurChatShowCount += PCompSingleTon<DATA_ChatContactInfo>.GetIns.mGroupChatInfoCount;

                    mIsLoadingMoreChat = true;
                    UpDateChatUI();
                }
            }
        }
    }



    /// <summary>
    /// Returns the first row that is both not marked in use and inactive, or null when all are
    /// taken.
    /// </summary>
    private UI_ConversationUI GetUsableUI()
    {
        for (int i = 0; i < mPrivateConUIList.Count; i++)
        {
            if (!mPrivateConUIList[i].mIsUsing && !mPrivateConUIList[i].gameObject.activeSelf)
            {
                return mPrivateConUIList[i];
            }
        }

        return null;
    }


}
