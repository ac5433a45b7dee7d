/*
 * Takes server push messages from TileClient and turns each one into changes to game state and UI.
 * Init has to run once so that each handler is registered under its numeric message id. Each
 * handler then parses the Response into a typed message, logs it as JSON, updates shared
 * singletons such as DATA_ChatContactInfo, DATA_PlayerInfo and SceneCtrl, and refreshes windows
 * only when they are built and showing. Many pushes end up in one of two shared paths:
 * OnPlayerAction adds a battle-progress line to the public feed, and MsgFromGuider stores a
 * private message from the guider contact. None of the handlers read the error argument.
 */
using UnityEngine;
using LitJson;

public class TPushHandler : PCompSingleTon<TPushHandler>
{
	public TPushHandler()
	{
	}

	/// <summary>
	/// Maps each push id to its handler, and no pushes reach this class until this has run. Ids
	/// 1015 to 1017 get no handler here. The registration order is not numeric, because 1008 and
	/// 1009 are registered after 1019.
	/// </summary>
	public void Init()
	{
		PCompSingleTon<TileClient>.GetIns.RegisterHandler(1000, OnPublicChat);
		PCompSingleTon<TileClient>.GetIns.RegisterHandler(1001, OnPrivateChat);
		PCompSingleTon<TileClient>.GetIns.RegisterHandler(1002, OnApplyFortressAdopt);
		PCompSingleTon<TileClient>.GetIns.RegisterHandler(1003, OnApplyFortressRefuse);
		PCompSingleTon<TileClient>.GetIns.RegisterHandler(1004, OnMoveInfo);
		PCompSingleTon<TileClient>.GetIns.RegisterHandler(1005, OnPlayerEnter);
		PCompSingleTon<TileClient>.GetIns.RegisterHandler(1006, OnPlayerLeave);
		PCompSingleTon<TileClient>.GetIns.RegisterHandler(1007, OnStationCopyInfo);
		PCompSingleTon<TileClient>.GetIns.RegisterHandler(1010, OnTradeOpen);
		PCompSingleTon<TileClient>.GetIns.RegisterHandler(1011, OnTradeClose);
		PCompSingleTon<TileClient>.GetIns.RegisterHandler(1012, OnTradeApply);
		PCompSingleTon<TileClient>.GetIns.RegisterHandler(1013, OnTradeLock);
		PCompSingleTon<TileClient>.GetIns.RegisterHandler(1014, OnTradeConfirm);
		PCompSingleTon<TileClient>.GetIns.RegisterHandler(1018, OnTradeSuccess);
		PCompSingleTon<TileClient>.GetIns.RegisterHandler(1019, OnTradeRefuse);
		PCompSingleTon<TileClient>.GetIns.RegisterHandler(1008, OnCreateStation);
		PCompSingleTon<TileClient>.GetIns.RegisterHandler(1009, OnCreateLines);
		PCompSingleTon<TileClient>.GetIns.RegisterHandler(1020, OnFortressCampChange);
		PCompSingleTon<TileClient>.GetIns.RegisterHandler(1021, OnOccupaFortress);
		PCompSingleTon<TileClient>.GetIns.RegisterHandler(1022, OnPlayerUpdateCamp);
		PCompSingleTon<TileClient>.GetIns.RegisterHandler(1023, OnPlayerChangeName);
		PCompSingleTon<TileClient>.GetIns.RegisterHandler(1024, OnPlayerChangeHead);
		PCompSingleTon<TileClient>.GetIns.RegisterHandler(1025, OnApplyPlayerFriend);
		PCompSingleTon<TileClient>.GetIns.RegisterHandler(1026, OnKickOffPlayerMsg);
		PCompSingleTon<TileClient>.GetIns.RegisterHandler(1027, OnPlayerOccupationFortressMsg);
		PCompSingleTon<TileClient>.GetIns.RegisterHandler(1028, OnPlayerLinkLineNotifyMsg);
		PCompSingleTon<TileClient>.GetIns.RegisterHandler(1029, OnPlayerCreateAreaNotifyMsg);
		PCompSingleTon<TileClient>.GetIns.RegisterHandler(1030, OnPlayerDeleteLineNotifyMsg);
		PCompSingleTon<TileClient>.GetIns.RegisterHandler(1031, OnPlayerDeleteAreaNotifyMsg);
		PCompSingleTon<TileClient>.GetIns.RegisterHandler(1032, OnPlayerFortressDestroyItselfMsg);
		PCompSingleTon<TileClient>.GetIns.RegisterHandler(1033, OnGetRankListMsg);
		PCompSingleTon<TileClient>.GetIns.RegisterHandler(1034, OnPlayerLinkLinedDecreaseMsg);
		PCompSingleTon<TileClient>.GetIns.RegisterHandler(1035, OnFortressLevelUp);
		PCompSingleTon<TileClient>.GetIns.RegisterHandler(1036, OnFortressLevelUpGuildMsg);
		PCompSingleTon<TileClient>.GetIns.RegisterHandler(1037, OnFortressEnergyLessGuildMsg);
		// Id 3500 is the only registered id outside the 1000 range, and its handler ends the
		// application.
		PCompSingleTon<TileClient>.GetIns.RegisterHandler(3500, OnServerClose);
	}

	/// <summary>
	/// Copies the wire message into an stPublicChatInfo, casting the numeric camp and channel into
	/// their enums. It trims the stored lists before appending, pushes the entry to the main UI,
	/// and refreshes the chat window only when it is showing the matching list.
	/// </summary>
	private void OnPublicChat(string err, Response response)
	{
		var chatInfo = response.Parse<PublicChatInfo>();
		string json = LitJson.JsonMapper.ToJson(chatInfo);
		Debuger.Log("GetPublicChatInfo -> " + json);
		stPublicChatInfo info = new stPublicChatInfo();
		info.playerId = chatInfo.playerId;
        info.playerName = chatInfo.playerName;
        info.camp = (ECampType)chatInfo.camp;
        info.channel = (EPublicChatChannelType)chatInfo.channel;
        info.message = chatInfo.message;
        info.timeStamp = chatInfo.timeStamp;
        // All three cap checks run whatever channel the incoming message uses. If any counter has
        // reached 50, its Remove method is called once before the new entry is appended. For
        // example, a camp message that arrives while mWorldChannelCount is 50 still triggers
        // RemoveWorldChannelInfo.
        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mBattleProgressCount >= 50)
        {
            PCompSingleTon<DATA_ChatContactInfo>.GetIns.RemoveBattleProgressInfo();
        }
        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mWorldChannelCount >= 50)
        {
            PCompSingleTon<DATA_ChatContactInfo>.GetIns.RemoveWorldChannelInfo();
        }
        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCampChannleCount >= 50)
        {
            PCompSingleTon<DATA_ChatContactInfo>.GetIns.RemoveCampChannelInfo();
        }

		// The entry goes into mPublicChatInfoList whatever its channel. The main UI gets it before
		// any counter changes.
		PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatInfoList.Add(info);
         
        PUISingleTon<UI_MainUI>.GetIns.MsgShowInMain(info);
        // Only the world and camp channels raise a counter here; mBattleProgressCount is only
        // raised in OnPlayerAction. The world refresh requires the open panel to be the message
        // list with the world channel selected.
        if (info.channel == EPublicChatChannelType.WorldChannel)
        {
            PCompSingleTon<DATA_ChatContactInfo>.GetIns.mWorldChannelCount++;
            if (
				PUISingleTon<UI_ChatWindow>.IsBuild &&
				PUISingleTon<UI_ChatWindow>.GetIns.IsShow &&
				PCompSingleTon<DATA_ChatContactInfo>.GetIns.mChatPanel == EChatPanelType.MsgList &&
				PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatChannel == EPublicChatChannelType.WorldChannel)
            {
                PUISingleTon<UI_ChatWindow>.GetIns.mUIPublicChat.UpDateUI();
            }
        }
        else if (info.channel == EPublicChatChannelType.CampChannel)
        {
            PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCampChannleCount++;
            // For camp messages, the refresh checks the panel type but not mPublicChatChannel, so
            // it runs whichever public channel is selected.
            if (
				PUISingleTon<UI_ChatWindow>.IsBuild &&
				PUISingleTon<UI_ChatWindow>.GetIns.IsShow &&
				PCompSingleTon<DATA_ChatContactInfo>.GetIns.mChatPanel == EChatPanelType.MsgList)
            {
                PUISingleTon<UI_ChatWindow>.GetIns.mUIPublicChat.UpDateUI();
            }
        }
    }

	/// <summary>
	/// The same push carries messages this player receives and echoes of messages this player sent.
	/// The handler works out the conversation partner, stores the message locally with its
	/// direction, adds it to the matching conversation or creates one, and then updates the unread
	/// tips.
	/// </summary>
	private void OnPrivateChat(string err, Response response)
	{
		PrivateChatInfo chatInfo = response.Parse<PrivateChatInfo>();
		string json = LitJson.JsonMapper.ToJson(chatInfo);
		GGUIBugLog.Log("GetPrivateChatInfo -> " + json);

		// The display entry keeps the sender as playerId and the receiver as receiveId, whatever
		// the direction.
		stPrivateChatInfo info = new stPrivateChatInfo();
		info.playerId = chatInfo.playerId;
		info.playerName = chatInfo.playerName;
		info.camp = (ECampType)chatInfo.camp;
		info.message = chatInfo.message;
		info.time = chatInfo.msgTime;
		info.receiveId = chatInfo.receivePlayerId;

		// Sets mCheckId to the partner's id. For example, if this player's id is 7, a message from
		// 12 to 7 gives mCheckId 12 and is stored as RECEIVE, while a message from 7 to 12 also
		// gives mCheckId 12 but is stored as SEND.
		if (chatInfo.receivePlayerId == PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.playerId)
		{
			PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCheckId = chatInfo.playerId;
			PCompSingleTon<SQL_LocalMsgManager>.GetIns.AddPersonalMessage(chatInfo.playerId, chatInfo.message, chatInfo.msgTime, (int)EPRIVATEMSGTYPE.RECEIVE);
		}
		else
		{
			PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCheckId = chatInfo.receivePlayerId;
			PCompSingleTon<SQL_LocalMsgManager>.GetIns.AddPersonalMessage(chatInfo.receivePlayerId, chatInfo.message, chatInfo.msgTime, (int)EPRIVATEMSGTYPE.SEND);
		}
		// There are three cases for a known partner. If the open conversation is with them, the
		// message is added and the single-chat view is redrawn. If another conversation is open,
		// the message is added to the partner's conversation and the list is redrawn. If none is
		// open, the message is added and the list is redrawn with a sound.
		if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.IsHaveConversation(PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCheckId))
		{
			if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurConversationData != null)
			{
				if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurConversationData.mContactInfo.playerId == PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCheckId)
				{
					PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurConversationData.AddChatInfo(info, true);
					PCompSingleTon<DATA_ChatContactInfo>.GetIns.mIsHaveNewChat = true;
					if (
						PUISingleTon<UI_ChatWindow>.IsBuild &&
						PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.mIsOpen &&
						PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPrivateType == EPrivateChatType.SingleChat)
					{
						// mPanelHeightChange is reset to 0 before the chat view is rebuilt, so
						// UpDateChatUI starts from no pending height change.
						PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.mPanelHeightChange = 0;
						PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.UpDateChatUI();
					}
				}
				else
				{
					PCompSingleTon<DATA_ChatContactInfo>.GetIns.GetConversationInfoById(PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCheckId).AddChatInfo(info, true);
					PCompSingleTon<DATA_ChatContactInfo>.GetIns.mIsHaveNewChat = true;
					if (
						PUISingleTon<UI_ChatWindow>.IsBuild &&
						PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.mIsOpen &&
						PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPrivateType == EPrivateChatType.ConversationList)
					{
						PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.UpDateConversitionList();
					}
				}
			}
			else
			{
				PCompSingleTon<DATA_ChatContactInfo>.GetIns.GetConversationInfoById(PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCheckId).AddChatInfo(info, true);
				PCompSingleTon<DATA_ChatContactInfo>.GetIns.mIsHaveNewChat = true;
				if (
					PUISingleTon<UI_ChatWindow>.IsBuild &&
					PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.mIsOpen && 
					PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPrivateType == EPrivateChatType.ConversationList)
				{
					// The notification sound plays only in this branch, when no conversation is
					// open and the conversation list is on screen.
					PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_lt_jsxx", false, false);
					PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.UpDateConversitionList();
				}
			}
		}
		else
		{
			// A new conversation takes its contact from the friend list by mCheckId. This is
			// the partner's id whether this player sent or received the message.
			ConversationDataClass conversation = new ConversationDataClass();
			// Init runs before the contact and first message are set on the new conversation.
			conversation.Init();
			conversation.mContactInfo = PCompSingleTon<DATA_ChatContactInfo>.GetIns.GetFriendInfoById(PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCheckId);
			conversation.AddChatInfo(info, true);
			PCompSingleTon<DATA_ChatContactInfo>.GetIns.mIsHaveNewChat = true;

			// The conversation is added to mConversationInfoList before the list view is redrawn
			// and before SaveConversationList runs, so both of them include it.
			PCompSingleTon<DATA_ChatContactInfo>.GetIns.mConversationInfoList.Add(conversation);
			if (
				PUISingleTon<UI_ChatWindow>.IsBuild &&
				PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.mIsOpen && 
				PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPrivateType == EPrivateChatType.ConversationList)
			{
				PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.UpDateConversitionList();
			}
			PCompSingleTon<DATA_ChatContactInfo>.GetIns.SaveConversationList();
		}
		// If the chat window is showing, its own tip is updated. Otherwise the main UI tip is
		// updated, but only when the main UI is built and the player is neither in a station copy
		// nor in the mIsReal state. The two else branches do the same thing.
		if (PUISingleTon<UI_ChatWindow>.IsBuild)
		{
			if (PUISingleTon<UI_ChatWindow>.GetIns.IsShow)
			{
				PUISingleTon<UI_ChatWindow>.GetIns.UpTipPar();
			}
			else
			{
				if (PUISingleTon<UI_MainUI>.IsBuild && !Main.Ins.mIsInStationCopy && !Main.Ins.mIsReal)
				{
					PUISingleTon<UI_MainUI>.GetIns.UpdateUITip();
				}
			}
		}
		else
		{
			if (PUISingleTon<UI_MainUI>.IsBuild && !Main.Ins.mIsInStationCopy && !Main.Ins.mIsReal)
			{
				PUISingleTon<UI_MainUI>.GetIns.UpdateUITip();
			}

		}
	}

	/// <summary>
	/// GetAroundInfo refreshes the surroundings for every recipient. The guider message is raised
	/// only when the push's playerId equals mCreatePlayerId.
	/// </summary>
	private void OnApplyFortressAdopt(string err, Response response)
	{
		var guider = response.Parse<ApplyFortressGuidMsg>();
		string json = LitJson.JsonMapper.ToJson(guider);
		Debuger.Log("ApplyFortressGuidMsg -> " + json);


		PCompSingleTon<SceneCtrl>.GetIns.GetAroundInfo();

		if (guider.playerId == PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerId)
		{
			MsgFromGuider(guider.msg, guider.uid.ToString(), true);
		}
	}

	/// <summary>
	/// Handled the same way as the adoption push: it refreshes the surroundings, then sends a
	/// guider message only when playerId matches mCreatePlayerId.
	/// </summary>
	private void OnApplyFortressRefuse(string err, Response response)
	{
		var guider = response.Parse<ApplyFortressGuidMsg>();
		string json = LitJson.JsonMapper.ToJson(guider);
		Debuger.Log("ApplyFortressGuidMsg -> " + json);

		PCompSingleTon<SceneCtrl>.GetIns.GetAroundInfo();

		if (guider.playerId == PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerId)
		{
			MsgFromGuider(guider.msg, guider.uid.ToString(), true);
		}
	}

	/// <summary>
	/// Moves of the local player are skipped. For any other player the handler either updates or
	/// adds, depending on whether DATA_OtherPlayerInfo already tracks that id, so the first move
	/// seen for a player creates them.
	/// </summary>
	private void OnMoveInfo(string err, Response response)
	{
		var push = response.Parse<PlayerMovePushMsg>();
		string json = LitJson.JsonMapper.ToJson(push);
		Debuger.Log("PlayerMovePushMsg -> " + json);

		if (push.playerId == PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.playerId)
		{
			return;
		}
		stOtherPlayerInfo info = new stOtherPlayerInfo();
		info.playerId = push.playerId;
		info.playerHeadImage = push.playerHeadImage;
		info.latitude = push.latitude;
		info.longitude = push.longitude;
		info.camp = (ECampType)push.camp;
		info.imagev = push.headImageVersion;
		// CheckIsAddPlayer decides between update and add, which keeps a single scene entry per
		// player id.
		if (PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.CheckIsAddPlayer(push.playerId))
		{	
			PCompSingleTon<SceneCtrl>.GetIns.UpOtherPlayer(info);	
		}
		else
		{
			PCompSingleTon<SceneCtrl>.GetIns.AddOtherPlayer(info);
		}
	}

	/// <summary>
	/// Adds the entering player straight away, without the existence check that OnMoveInfo uses,
	/// and then resets the delayed position report.
	/// </summary>
	private void OnPlayerEnter(string err, Response response)
	{
		var areaInfo = response.Parse<PlayerInAreaMsg>();
		string json = LitJson.JsonMapper.ToJson(areaInfo);
		Debuger.Log("PlayerInAreaMsg -> " + json);

		if (areaInfo.playerId == PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.playerId)
		{
			return;
		}
		stOtherPlayerInfo info = new stOtherPlayerInfo();
		info.playerId = areaInfo.playerId;
		info.playerHeadImage = areaInfo.playerHeadImage;
		info.latitude = areaInfo.latitude;
		info.longitude = areaInfo.longitude;
		info.camp = (ECampType)areaInfo.camp;
		info.imagev = areaInfo.headImageVersion;
		PCompSingleTon<SceneCtrl>.GetIns.AddOtherPlayer(info);

		// Cancels any pending report and schedules a new one 5 seconds later, so a burst of
		// entries sends only one report. For example, entries at 0, 2 and 4 seconds lead to a
		// single UpCurPlayerPos call at about 9 seconds.
		CancelInvoke(OnPlayerEnterReport);
		Invoke(OnPlayerEnterReport, 5.0f);
	}

	private void OnPlayerEnterReport()
	{
		PCompSingleTon<MainRole>.GetIns.UpCurPlayerPos();
	}

	/// <summary>
	/// Ignores leave messages about the local player, and otherwise removes that player from the
	/// scene by id.
	/// </summary>
	private void OnPlayerLeave(string err, Response response)
	{
		var areaInfo = response.Parse<PlayerRemoveAreaMsg>();
		string json = LitJson.JsonMapper.ToJson(areaInfo);
		Debuger.Log("PlayerRemoveAreaMsg -> " + json);

		if (areaInfo.playerId == PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.playerId)
		{
			return;
		}
		PCompSingleTon<SceneCtrl>.GetIns.RemovePlayer(areaInfo.playerId);
	}

	/// <summary>
	/// Forwards the battle report text and uid to MsgFromGuider, so it shows up as a private
	/// message from the guider.
	/// </summary>
	private void OnStationCopyInfo(string err, Response response)
	{
		var copyInfo = response.Parse<SendBattleReportMsg>();
		string json = LitJson.JsonMapper.ToJson(copyInfo);
		Debuger.Log("1007 SendBattleReportMsg -> " + json);

        MsgFromGuider(copyInfo.msg, copyInfo.uid.ToString(), true);
	}

	/// <summary>
	/// The message names both traders. The stored partner is whichever of the two is not this
	/// player: if this player is A, the partner is B, and otherwise the partner is A. The trade
	/// window then opens.
	/// </summary>
	private void OnTradeOpen(string err, Response response)
	{
		var info = response.Parse<TranOpenMsg>();
		string json = LitJson.JsonMapper.ToJson(info);
		Debuger.Log("TranOpenMsg -> " + json);

		if (info.playerAId == PCompSingleTon<DATA_PlayerInfo>.GetIns.Data.playerId)
		{
			PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradePlayerID = info.playerBId;
		}
		else
		{
			PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradePlayerID = info.playerAId;
		}
		PUISingleTon<UI_TradeWindow>.GetIns.OpenUI();
	}

	/// <summary>
	/// The "trade closed" tip, taken from the string table by id, appears only when misCancel is
	/// false. The window closes in either case.
	/// </summary>
	private void OnTradeClose(string err, Response response)
	{
		var info = response.Parse<TranCloseMsg>();
		string json = LitJson.JsonMapper.ToJson(info);
		Debuger.Log("TranOpenMsg -> " + json);

		if (!PUISingleTon<UI_TradeWindow>.GetIns.misCancel)
		{
			PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(Table.StrDicManager.Instance.GetItem(125).Str);
		}

		PUISingleTon<UI_TradeWindow>.GetIns.CloseUI();
	}

	/// <summary>
	/// Stores the requester's id, name and level as the trade partner, then opens a two-button
	/// message box. The box text is the requester's name in brackets followed by a string-table
	/// text. Confirm calls StartToTrade and cancel calls RefuseToTrade, and both read
	/// mTradePlayerID.
	/// </summary>
	private void OnTradeApply(string err, Response response)
	{
		var info = response.Parse<TranRequestMsg>();
		string json = LitJson.JsonMapper.ToJson(info);
		Debuger.Log("TranRequestMsg -> " + json);

		PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradePlayerID = info.playerId;
		PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradePlayerName = info.playerName;
		PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradePlayerLvl = info.Level;

		PUISingleTon<UI_MessageBox>.GetIns.mTipContent = EMSGBOX_CONTENT.DoubleBtn;
		string content = Table.StrDicManager.Instance.GetItem(282).Str;
		PUISingleTon<UI_MessageBox>.GetIns.SetContentStr("【"+info.playerName+"】"+content);
		PUISingleTon<UI_MessageBox>.GetIns.SetConfirmStr(Table.StrDicManager.Instance.GetItem(283).Str);
		PUISingleTon<UI_MessageBox>.GetIns.SetCancelStr(Table.StrDicManager.Instance.GetItem(284).Str);
		PUISingleTon<UI_MessageBox>.GetIns.OpenUI();
		PUISingleTon<UI_MessageBox>.GetIns.OnConfirmClk = StartToTrade;
		PUISingleTon<UI_MessageBox>.GetIns.OnCancelClk = RefuseToTrade;
	}

	/// <summary>
	/// Records the partner's locked offer. Items and fortress keys are appended to
	/// mOtherTradeDataList, the partner's gold goes into the window, the lock markers are shown,
	/// and confirm is enabled if this player has already locked.
	/// </summary>
	private void OnTradeLock(string err, Response response)
	{
		var info = response.Parse<TranLockMsg>();
		string json = LitJson.JsonMapper.ToJson(info);
		Debuger.Log("TranLockMsg -> " + json);

		// Each array is checked for null, so an offer with no items or no keys adds nothing for
		// that array.
		if(info.items != null){
			for(int i = 0; i < info.items.Length; i++){
				PackItem newItem = new PackItem();
				newItem.tbId = info.items[i].id;
				newItem.num = info.items[i].num;
				Debuger.Log("ChangeId:"+newItem.tbId.ToString());
				PCompSingleTon<DATA_PlayerInfo>.GetIns.mOtherTradeDataList.Add(newItem);
			}	
		}

		if(info.fortressKeys != null){
			for(int i = 0; i < info.fortressKeys.Length; i++){
				PackItem newItem = new PackItem();
				// Every fortress key becomes a PackItem with table id 18 and also carries its
				// fortress id and name, so several keys share one table id and differ only by
				// fortress.
				newItem.tbId = 18;
				newItem.fortressId = info.fortressKeys[i].fortressId;
				newItem.fortressName = info.fortressKeys[i].fortressName;
				newItem.num = info.fortressKeys[i].num;
				Debuger.Log("ChangeId:"+newItem.tbId.ToString());
				PCompSingleTon<DATA_PlayerInfo>.GetIns.mOtherTradeDataList.Add(newItem);
			}	
		}
			
		// This text field is the only place the partner's gold is kept. OnTradeSuccess later
		// parses it back to compute the new balance.
		PUISingleTon<UI_TradeWindow>.GetIns.mOtherGoldTxt.text = info.money.ToString();

		PUISingleTon<UI_TradeWindow>.GetIns.mOtherLock.GSetActive(true);
		PUISingleTon<UI_TradeWindow>.GetIns.mOtherLockHand.GSetActive(true);
		PUISingleTon<UI_TradeWindow>.GetIns.misOtherLock = true;

		// The confirm button becomes usable only when both sides have locked. Here the partner has
		// just locked, so only misMyLock needs checking.
		if(PUISingleTon<UI_TradeWindow>.GetIns.misMyLock){
			PUISingleTon<UI_TradeWindow>.GetIns.mConfirmTradeBtn.interactable = true;
			PUISingleTon<UI_TradeWindow>.GetIns.mConfirmTradeBtnTxt.color = Global.SetBtnEnableTxtColor(PUISingleTon<UI_TradeWindow>.GetIns.mConfirmTradeBtnTxt);
		}
		PUISingleTon<UI_TradeWindow>.GetIns.UpadteOtherTradeWindowUI();
	}


	/// <summary>
	/// Only sets the flag for the partner's confirmation. Nothing else in the UI changes here.
	/// </summary>
	private void OnTradeConfirm(string err, Response response)
	{
		var info = response.Parse<TranConfirmMsg>();
		string json = LitJson.JsonMapper.ToJson(info);
		Debuger.Log("TranConfirmMsg -> " + json);
		PUISingleTon<UI_TradeWindow>.GetIns.misOtherConfirm = true;
	}

	/// <summary>
	/// The new balance is worked out locally from the two gold text fields: current money, plus the
	/// partner's gold, minus this player's gold. For example, 1000 + 200 − 50 = 1150. The fields
	/// are read before CloseUI runs.
	/// </summary>
	private void OnTradeSuccess(string err, Response response)
	{
		var info = response.Parse<TranSuccessMsg>();
		string json = LitJson.JsonMapper.ToJson(info);
		Debuger.Log("TranSuccessMsg -> " + json);

		PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.money = PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.money + PUISingleTon<UI_TradeWindow>.GetIns.mOtherGoldTxt.text.ToInt() - PUISingleTon<UI_TradeWindow>.GetIns.mGoldIpf.text.ToInt();
		PUISingleTon<UI_MainUI>.GetIns.UpDateUI();
		PUISingleTon<UI_TradeWindow>.GetIns.CloseUI();
	}

	/// <summary>
	/// Shows a system tip made of the refusing player's name in brackets and a string-table text.
	/// </summary>
	private void OnTradeRefuse(string err, Response response)
	{
		var info = response.Parse<RefuseTranMsg>();
		string json = LitJson.JsonMapper.ToJson(info);
		Debuger.Log("TranSuccessMsg -> " + json);

		PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage("["+info.playerName+"]"+Table.StrDicManager.Instance.GetItem(280).Str);
	}

	/// <summary>
	/// Ignored while the player is in a station copy or in battle, and ignored for stations the
	/// local player created. Otherwise the scene builds the station from the message.
	/// </summary>
	private void OnCreateStation(string err, Response response)
	{
		var info = response.Parse<PlayerCreateFortressMsg>();
		string json = LitJson.JsonMapper.ToJson(info);
		Debuger.Log("PlayerCreateFortressMsg -> " + json);
		if (Main.Ins.mIsInStationCopy || Main.Ins.mIsInBattle)
		{
			return;
		}

		if (info.playerId == PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.playerId)
		{
			return;
		}
		PCompSingleTon<SceneCtrl>.GetIns.OnCreateStation(info);
	}

	/// <summary>
	/// Same filters as OnCreateStation: no effect in a station copy or battle, and none for the
	/// local player's own lines.
	/// </summary>
	private void OnCreateLines(string err, Response response)
	{
		var info = response.Parse<PlayerLinkLineMsg>();
		string json = LitJson.JsonMapper.ToJson(info);
		Debuger.Log("PlayerLinkLineMsg -> " + json);
		if (Main.Ins.mIsInStationCopy || Main.Ins.mIsInBattle)
		{
			return;
		}
		if (info.playerId == PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.playerId)
		{
			return;
		}
		PCompSingleTon<SceneCtrl>.GetIns.OnCreateLines(info);
	}

	/// <summary>
	/// Same filters: skipped in a station copy or battle, and for the local player's own changes.
	/// </summary>
	private void OnFortressCampChange(string err, Response response)
	{
		var info = response.Parse<FortressCampChangeMsg>();
		string json = LitJson.JsonMapper.ToJson(info);
		Debuger.Log("FortressCampChangeMsg -> " + json);
		if (Main.Ins.mIsInStationCopy || Main.Ins.mIsInBattle)
		{

			return;
		}
		if (info.playerId == PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.playerId)
		{
			return;
		}
		PCompSingleTon<SceneCtrl>.GetIns.OnFortressCampChange(info);
	}

	/// <summary>
	/// Same filters: skipped in a station copy or battle, and for occupations by the local player.
	/// </summary>
	private void OnOccupaFortress(string err, Response response)
	{
		var info = response.Parse<OccupationFortressMsg>();
		string json = LitJson.JsonMapper.ToJson(info);
		Debuger.Log("OccupationFortressMsg -> " + json);
		if (Main.Ins.mIsInStationCopy || Main.Ins.mIsInBattle)
		{
			return;
		}
		if (info.playerId == PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.playerId)
		{
			return;
		}
		PCompSingleTon<SceneCtrl>.GetIns.OnOccupaFortress(info);
	}

	/// <summary>
	/// Updates the player's camp in three places: the scene, the public chat entries, and the
	/// friend and apply lists. The chat window redraws names and camps only if it is built and
	/// showing. Unlike the map pushes, this runs even for the local player and even in a battle.
	/// </summary>
	private void OnPlayerUpdateCamp(string err, Response response)
	{
		var info = response.Parse<PlayerUpdateCampMsg>();
		string json = LitJson.JsonMapper.ToJson(info);
		Debuger.Log("PlayerUpdateCampMsg -> " + json);
		PCompSingleTon<SceneCtrl>.GetIns.OnPlayerCampUpdate(info);

		PCompSingleTon<DATA_ChatContactInfo>.GetIns.ChangePublicChatCamp(info.playerId, info.camp);
		PCompSingleTon<DATA_ChatContactInfo>.GetIns.ChangeFriendAndApplyCamp(info.playerId, info.camp);

		if (PUISingleTon<UI_ChatWindow>.IsBuild && PUISingleTon<UI_ChatWindow>.GetIns.IsShow)
		{
			PUISingleTon<UI_ChatWindow>.GetIns.OnChangeNameOrCamp();
		}
	}

	/// <summary>
	/// Renames the player in the public chat and in the friend and apply lists. Nothing in the
	/// scene is updated, and the chat window refreshes only while shown.
	/// </summary>
	private void OnPlayerChangeName(string err, Response response)
	{
		var info = response.Parse<PlayerChannelNameMsg>();
		string json = LitJson.JsonMapper.ToJson(info);
		Debuger.Log("PlayerChannelNameMsg -> " + json);

		PCompSingleTon<DATA_ChatContactInfo>.GetIns.ChangePublicChatName(info.playerId, info.playerName);
		PCompSingleTon<DATA_ChatContactInfo>.GetIns.ChangeFriendAndApplyName(info.playerId, info.playerName);

		if (PUISingleTon<UI_ChatWindow>.IsBuild && PUISingleTon<UI_ChatWindow>.GetIns.IsShow)
		{
			PUISingleTon<UI_ChatWindow>.GetIns.OnChangeNameOrCamp();
		}
	}

	/// <summary>
	/// Only the scene reacts to a head-image change. Chat data is left untouched.
	/// </summary>
	private void OnPlayerChangeHead(string err, Response response)
	{
		var info = response.Parse<PlayerUpdateHeadImageMsg>();
		string json = LitJson.JsonMapper.ToJson(info);
		Debuger.Log("PlayerUpdateHeadImageMsg -> " + json);
		PCompSingleTon<SceneCtrl>.GetIns.OnOtherPlayerChangeHead(info);

	}

	/// <summary>
	/// The payload is only logged. The add-friend list is refreshed through DATA_ChatContactInfo.
	/// </summary>
	private void OnApplyPlayerFriend(string err, Response response)
	{
		var info = response.Parse<ApplyPlayerFriendMsg>();
		string json = LitJson.JsonMapper.ToJson(info);
		Debuger.Log("ApplyPlayerFriendMsg -> " + json);
		PCompSingleTon<DATA_ChatContactInfo>.GetIns.RefreshAddFriendList();
	}

	/// <summary>
	/// Each PlayerActionMsg push goes through OnPlayerAction with its own string id. That id
	/// selects the text PushMsgChange builds from msgContent.
	/// </summary>
	private void OnPlayerOccupationFortressMsg(string err, Response response)
	{
		var info = response.Parse<PlayerActionMsg>();
		string json = LitJson.JsonMapper.ToJson(info);
		Debuger.Log("OnPlayerOccupationFortressMsg -> " + json);

		OnPlayerAction(info, 254);
	}

	private void OnPlayerLinkLineNotifyMsg(string err, Response response)
	{
		var info = response.Parse<PlayerActionMsg>();
		string json = LitJson.JsonMapper.ToJson(info);
		Debuger.Log("OnPlayerLinkLineNotifyMsg -> " + json);

		OnPlayerAction(info, 255);
	}

	private void OnPlayerCreateAreaNotifyMsg(string err, Response response)
	{
		var info = response.Parse<PlayerActionMsg>();
		string json = LitJson.JsonMapper.ToJson(info);
		Debuger.Log("OnPlayerCreateAreaNotifyMsg -> " + json);

		// After logging the action, creating an area also asks the server for the camp areas
		// again.
		OnPlayerAction(info, 256);
		PCompSingleTon<SceneCtrl>.GetIns.SendHttpReqGetCampAreaMsg();
	}

	private void OnPlayerDeleteLineNotifyMsg(string err, Response response)
	{
		var info = response.Parse<PlayerActionMsg>();
		string json = LitJson.JsonMapper.ToJson(info);
		Debuger.Log("OnPlayerDeleteLineNotifyMsg -> " + json);

		// Deleting a line requests the camp areas again, the same way area creation does.
		OnPlayerAction(info, 257);
		PCompSingleTon<SceneCtrl>.GetIns.SendHttpReqGetCampAreaMsg();
	}

	private void OnPlayerDeleteAreaNotifyMsg(string err, Response response)
	{
		var info = response.Parse<PlayerActionMsg>();
		string json = LitJson.JsonMapper.ToJson(info);
		Debuger.Log("OnPlayerDeleteAreaNotifyMsg -> " + json);

		// Deleting an area only logs the action. No camp-area request follows.
		OnPlayerAction(info, 258);
	}

	/// <summary>
	/// Forwarded to MsgFromGuider as a guider private message.
	/// </summary>
	private void OnPlayerFortressDestroyItselfMsg(string err, Response response)
	{
		var info = response.Parse<SendBattleReportMsg>();
		string json = LitJson.JsonMapper.ToJson(info);
		Debuger.Log("1032 SendBattleReportMsg -> " + json);
		MsgFromGuider(info.msg, info.uid.ToString(), true);
	}

	/// <summary>
	/// Despite the handler's name, the report is parsed as a SendBattleReportMsg and forwarded to
	/// MsgFromGuider as a guider message.
	/// </summary>
	private void OnGetRankListMsg(string err, Response response)
	{
		var info = response.Parse<SendBattleReportMsg>();
		string json = LitJson.JsonMapper.ToJson(info);
		Debuger.Log("1033 SendBattleReportMsg -> " + json);
		MsgFromGuider(info.msg, info.uid.ToString(), true);
	}

	/// <summary>
	/// Skipped in a station copy or battle. Unlike the other map pushes, it has no local-player
	/// filter.
	/// </summary>
	private void OnPlayerLinkLinedDecreaseMsg(string err, Response response)
	{
		var info = response.Parse<FortressLinkLineLessMsg>();
		string json = LitJson.JsonMapper.ToJson(info);
		Debuger.Log("FortressLinkLineLessMsg -> " + json);
		if (Main.Ins.mIsInStationCopy || Main.Ins.mIsInBattle)
		{

			return;
		}
		PCompSingleTon<SceneCtrl>.GetIns.OnOutAreaFortressChange(info);
	}

	/// <summary>
	/// Skips the local player's own level-ups, but has no station-copy or battle check.
	/// </summary>
	private void OnFortressLevelUp(string err, Response response)
	{
		var info = response.Parse<AddFortressCoreChangeLevelMsg>();
		string json = LitJson.JsonMapper.ToJson(info);
		Debuger.Log("AddFortressCoreChangeLevelMsg -> " + json);

		if (info.playerId == PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.playerId)
		{
			return;
		}
		PCompSingleTon<SceneCtrl>.GetIns.OnStationLevelUp(info);
	}

	/// <summary>
	/// Only the message text and uid are used. They are forwarded to MsgFromGuider.
	/// </summary>
	private void OnFortressLevelUpGuildMsg(string err, Response response)
	{
		var info = response.Parse<AddFortressCoreChangeLevelgGuildMsg>();
		string json = LitJson.JsonMapper.ToJson(info);
		Debuger.Log("1036 AddFortressCoreChangeLevelMsg -> " + json);

		MsgFromGuider(info.msg, info.uid.ToString(), true);
	}

	/// <summary>
	/// Forwarded to MsgFromGuider like the other guider notices.
	/// </summary>
	private void OnFortressEnergyLessGuildMsg(string Error, Response response)
	{
		var info = response.Parse<NpcFortressEnergyLess10Msg>();
		string json = LitJson.JsonMapper.ToJson(info);
		Debuger.Log("1037 NpcFortressEnergyLess10Msg -> " + json);

		MsgFromGuider(info.msg, info.uid.ToString(), true);
	}

	/// <summary>
	/// Builds a synthetic public-chat entry for the battle-progress channel. Its playerId is -1,
	/// its name comes from msgTitle and its camp from toPlayerCamp, and it keeps both fortress ids.
	/// With strid 0 the raw content is used; every caller here passes a nonzero id, so
	/// PushMsgChange always formats the text.
	/// </summary>
	private void OnPlayerAction(PlayerActionMsg info, int strid = 0)
	{
		stPublicChatInfo chatInfo = new stPublicChatInfo();
		chatInfo.playerId = -1;
		chatInfo.playerName = info.msgTitle;
		chatInfo.camp = (ECampType)info.toPlayerCamp;
		chatInfo.fromFortressId = info.fromFortressId;
		chatInfo.toFortressId = info.toFortressId;
		chatInfo.channel = EPublicChatChannelType.BattleProgress;
		if (strid != 0)
		{
			chatInfo.message = PCompSingleTon<DATA_ChatContactInfo>.GetIns.PushMsgChange(info.msgContent, strid, chatInfo.camp);
		}
		else
		{
			chatInfo.message = info.msgContent;
		}

		// These are the same three 50-entry cap checks as in OnPublicChat, and all of them run
		// whatever the entry's channel.
		if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mBattleProgressCount >= 50)
		{
			PCompSingleTon<DATA_ChatContactInfo>.GetIns.RemoveBattleProgressInfo();
		}
		if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mWorldChannelCount >= 50)
		{
			PCompSingleTon<DATA_ChatContactInfo>.GetIns.RemoveWorldChannelInfo();
		}
		if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCampChannleCount >= 50)
		{
			PCompSingleTon<DATA_ChatContactInfo>.GetIns.RemoveCampChannelInfo();
		}
		// Battle entries go into mBattleChatInfoList, not mPublicChatInfoList. The counter is
		// raised after the append.
		PCompSingleTon<DATA_ChatContactInfo>.GetIns.mBattleChatInfoList.Add(chatInfo);
		PUISingleTon<UI_MainUI>.GetIns.MsgShowInMain(chatInfo);
		PCompSingleTon<DATA_ChatContactInfo>.GetIns.mBattleProgressCount += 1;
		// Redraws the battle-progress panel only when the chat window is showing the message list
		// with the battle-progress channel selected.
		if (
			PUISingleTon<UI_ChatWindow>.IsBuild &&
			PUISingleTon<UI_ChatWindow>.GetIns.IsShow &&
			PCompSingleTon<DATA_ChatContactInfo>.GetIns.mChatPanel == EChatPanelType.MsgList &&
			PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatChannel == EPublicChatChannelType.BattleProgress)
		{
			PUISingleTon<UI_ChatWindow>.GetIns.mUIBattleProgress.UpDateUI();
		}
	}

	/// <summary>
	/// Delivers a text as a private message from mGuider to this player. A non-empty uid is first
	/// passed to CheckIsHaveOffLineGuiderMsgUID. The message is stamped with the current server
	/// second, stored locally as RECEIVE, and routed into conversations the same three ways as
	/// OnPrivateChat. Every caller here passes true for isAddNewNum.
	/// </summary>
	public void MsgFromGuider(string gmsg, string uid = "", bool isAddNewNum = true)
	{
		if (!string.IsNullOrEmpty(uid))
		{
			PCompSingleTon<DATA_ChatContactInfo>.GetIns.CheckIsHaveOffLineGuiderMsgUID(uid);	
		}
		stPrivateChatInfo info = new stPrivateChatInfo();
		info.playerId = PCompSingleTon<DATA_PlayerInfo>.GetIns.mGuider.playerId;
		info.playerName = PCompSingleTon<DATA_PlayerInfo>.GetIns.mGuider.playerName;
		info.camp = (ECampType)PCompSingleTon<DATA_PlayerInfo>.GetIns.mGuider.playerCamp;
        // The message shown in chat is DivideDescription(gmsg), but the local store gets gmsg
        // unchanged.
        info.message = Global.DivideDescription(gmsg);
		info.time = PCompSingleTon<PSTime>.GetIns.ServerSecond().ToInt();
		info.receiveId = PCompSingleTon<DATA_PlayerInfo>.GetIns.Data.playerId;
		info.isAddNewNum = isAddNewNum;
		PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCheckId = info.playerId;
		PCompSingleTon<SQL_LocalMsgManager>.GetIns.AddPersonalMessage(info.playerId, gmsg, info.time, (int)EPRIVATEMSGTYPE.RECEIVE);
		if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.IsHaveConversation(PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCheckId))
		{
			if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurConversationData != null)
			{
				if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurConversationData.mContactInfo.playerId == PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCheckId)
				{
					PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCurConversationData.AddChatInfo(info, true);
					PCompSingleTon<DATA_ChatContactInfo>.GetIns.mIsHaveNewChat = true;
					if (
						PUISingleTon<UI_ChatWindow>.IsBuild &&
						PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.mIsOpen &&
						PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPrivateType == EPrivateChatType.SingleChat)
					{
						PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.mPanelHeightChange = 0;
						PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.UpDateChatUI();
					}
				}
				else
				{
					PCompSingleTon<DATA_ChatContactInfo>.GetIns.GetConversationInfoById(PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCheckId).AddChatInfo(info, true);
					PCompSingleTon<DATA_ChatContactInfo>.GetIns.mIsHaveNewChat = true;
					if (
						PUISingleTon<UI_ChatWindow>.IsBuild &&
						PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.mIsOpen &&
						PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPrivateType == EPrivateChatType.ConversationList)
					{
						PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.UpDateConversitionList();
					}
				}
			}
			else
			{
				PCompSingleTon<DATA_ChatContactInfo>.GetIns.GetConversationInfoById(PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCheckId).AddChatInfo(info, true);
				PCompSingleTon<DATA_ChatContactInfo>.GetIns.mIsHaveNewChat = true;
				if (
					PUISingleTon<UI_ChatWindow>.IsBuild &&
					PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.mIsOpen && 
					PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPrivateType == EPrivateChatType.ConversationList)
				{
					PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_lt_jsxx", false, false);
					PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.UpDateConversitionList();
				}
			}
		}
		else
		{
			ConversationDataClass conversation = new ConversationDataClass();
			conversation.Init();
			// The new conversation's contact is looked up by the guider's id, which is the same
			// value as mCheckId here.
			conversation.mContactInfo = PCompSingleTon<DATA_ChatContactInfo>.GetIns.GetFriendInfoById(info.playerId);
			conversation.AddChatInfo(info, true);
			PCompSingleTon<DATA_ChatContactInfo>.GetIns.mIsHaveNewChat = true;

			PCompSingleTon<DATA_ChatContactInfo>.GetIns.mConversationInfoList.Add(conversation);
			if (
				PUISingleTon<UI_ChatWindow>.IsBuild &&
				PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.mIsOpen && 
				PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPrivateType == EPrivateChatType.ConversationList)
			{
				PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.UpDateConversitionList();
			}
			PCompSingleTon<DATA_ChatContactInfo>.GetIns.SaveConversationList();
		}
        // Unlike OnPrivateChat, both tips are updated every time, with no IsBuild, IsShow,
        // station-copy or mIsReal checks.
        PUISingleTon<UI_ChatWindow>.GetIns.UpTipPar();
        PUISingleTon<UI_MainUI>.GetIns.UpdateUITip();
	}

	/// <summary>
	/// Opens a single-button box whose text is a string-table format filled with the message's
	/// time, at font size 35. Confirming quits the application. The stored LoginUniqueToken key is
	/// deleted as soon as the push arrives, before the player confirms.
	/// </summary>
	private void OnKickOffPlayerMsg(string err, Response response)
	{
		var info = response.Parse<KickOffPlayerMsg>();
		string json = LitJson.JsonMapper.ToJson(info);
		Debuger.Log("KickOffPlayerMsg -> " + json);
		PUISingleTon<UI_MessageBox>.GetIns.mTipContent = EMSGBOX_CONTENT.SingleBtn;
		PUISingleTon<UI_MessageBox>.GetIns.SetContentStr(string.Format(Table.StrDicManager.Instance.GetItem(134).Str, info.time));
		PUISingleTon<UI_MessageBox>.GetIns.SetTextFontSize(35);
		PUISingleTon<UI_MessageBox>.GetIns.OpenUI();
		PUISingleTon<UI_MessageBox>.GetIns.OnConfirmClk = ExitByKickOff;
		if (PlayerPrefs.HasKey("LoginUniqueToken"))
		{
			PlayerPrefs.DeleteKey("LoginUniqueToken");
		}
	}

	private void ExitByKickOff()
	{
		// Application.Quit has no effect inside the Unity editor, so this confirm does nothing
		// there.
		Application.Quit();
	}

	/// <summary>
	/// Accepts the trade by sending request 77 to the stored partner id, with no response callback.
	/// </summary>
	private void StartToTrade()
	{
		JsonData str = new JsonData();
		str["playerBId"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradePlayerID;
		PCompSingleTon<GameClient>.GetIns.SendHttpReq(77, str, null);
	}

	/// <summary>
	/// Refuses the trade by sending request 86 for the stored partner id, again with no callback.
	/// </summary>
	private void RefuseToTrade()
	{
		JsonData str = new JsonData();
		str["playerBId"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradePlayerID;
		PCompSingleTon<GameClient>.GetIns.SendHttpReq(86, str, null);
	}

	/// <summary>
	/// The response is not parsed. The box shows string-table id 332 through the overload that
	/// takes an id, and confirming quits the application.
	/// </summary>
	private void OnServerClose(string err, Response response)
	{
		PUISingleTon<UI_MessageBox>.GetIns.mTipContent = EMSGBOX_CONTENT.SingleBtn;
		PUISingleTon<UI_MessageBox>.GetIns.SetContentStr(332);
		PUISingleTon<UI_MessageBox>.GetIns.OpenUI();
		PUISingleTon<UI_MessageBox>.GetIns.OnConfirmClk = ExitByKickOff;
	}
}
