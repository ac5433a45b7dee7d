/*
 * Shows another player's profile card and offers trade, friend request and private chat actions
 * for that player. Other code fills the public mOtherPlayer fields and then calls UpdateUI, which
 * colours the card by camp and sets the head picture. The head picture comes from a sprite
 * dictionary shared in DATA_OtherPlayerInfo, from PhotoCacheCtrl's local cache, or from a
 * download. OnOpenUI registers the panel with WindowManager and decides whether the add-friend or
 * the chat button shows. The action handlers hand data to other singletons (DATA_PlayerInfo,
 * DATA_ChatContactInfo, GameClient) rather than keeping it here.
 */
using LitJson;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UI_OtherPlayerInfo : PUISingleTon<UI_OtherPlayerInfo>
{

    Text mOtherPlayerNameTxt;
    Text mOtherPlayerLevelTxt;
    Text mOtherPlayerGuildTxt;
    Text mOtherPlayerGuildLvlTxt;
    Text mOtherPlayerMessageBoardTxt;
    Text mOtherPlayerPowerTxt;
    Text mOtherPlayerCampTxt;

    Image mChoseSideImage;
    Image mChoseSideCoverImage, mChoseSideCoverImageB;
    Button mCloseBtn;
    public Button mAskTradeBtn;
    Button mAddBtn;
    Button mChatBtn;
    Image mHeadPicImg;

    /// <summary>
    /// Reset on every open. AddOrChat sets it to true when the player appears in the contact list.
    /// </summary>
    bool misFriend;

    /// <summary>
    /// Public so the caller can fill them before UpdateUI. mOtherPlayerImageV is the picture
    /// version that is checked against the photo cache.
    /// </summary>
    public int mOtherPlayerID, mOtherPlayerCamp, mOtherPlayerLevel, mOtherPlayerPower, mOtherPlayerImageV;
    public string mOtherPlayerHeadPic, mOtherPlayerName, mOtherPlayerMessageBoard;

    /// <summary>
    /// Holds the most recent head sprite, whether it came from the dictionary or from a download.
    /// </summary>
    public Sprite mPhotoSprite;

    protected override void AwakeCallback()
    {
        mUIType = EUIType.OtherPlayerInfoPanel;
        // The panel is kept rather than destroyed. That is why OnOpenUI has to recompute the
        // friend state and button visibility on each open.
        SetNotDestroy();
        SetUILayer(EUIlayer.UIWindowLayer);

        mUIRoot = PResMgr.GetObj("uipanel__geren_jiaoyi");
        mUIRoot.transform.SetParent(this.transform, false);
        FindObj();
    }

    void FindObj()
    {
        // Most children are looked up under this gameObject. The head image is looked up under
        // mUIRoot.
        mOtherPlayerNameTxt = this.PGetChild(gameObject, "wanjia_name", true).GetComponent<Text>();
        mOtherPlayerLevelTxt = this.PGetChild(gameObject, "lv_shuzi", true).GetComponent<Text>();
        mOtherPlayerMessageBoardTxt = this.PGetChild(gameObject, "qianming_Text", true).GetComponent<Text>();

        mCloseBtn = this.PGetChild(gameObject, "ButtonBack", true).GetComponent<Button>();
        mCloseBtn.onClick.AddListener(CloseUI);
        mAskTradeBtn = this.PGetChild(gameObject, "jiaoyi_botton", true).GetComponent<Button>();
        mAskTradeBtn.onClick.AddListener(OnAskTradeBtnClk);
        mAddBtn = this.PGetChild(gameObject, "haoyou_botton", true).GetComponent<Button>();
        mAddBtn.gameObject.GSetActive(true);
        mAddBtn.onClick.AddListener(OnAddBtnClk);
        mChatBtn = this.PGetChild(gameObject, "siliao_botton", true).GetComponent<Button>();
        mChatBtn.gameObject.GSetActive(true);

        mChatBtn.onClick.AddListener(OnChatBtnClk);
        mOtherPlayerPowerTxt = this.PGetChild(gameObject, "Text_zdl01", true).GetComponent<Text>();

        mChoseSideImage = this.PGetChild(gameObject, "zy_button_xz", true).GetComponent<Image>();
        // Turns the grandparent of the camp image to face the 2D camera's position.
        mChoseSideImage.transform.parent.parent.LookAt(CameraCtrl.GetIns.mCamera2D.transform.position);
        mChoseSideCoverImage = this.PGetChild(gameObject, "tx_dianwen", true).GetComponent<Image>();
        mChoseSideCoverImageB = this.PGetChild(gameObject, "tx_dianwen_dw", true).GetComponent<Image>();

        mOtherPlayerCampTxt = this.PGetChild(gameObject, "Text01", true).GetComponent<Text>();
        mHeadPicImg = this.PGetChild(mUIRoot, "touxiang", true).GetComponent<Image>();
    }

    void OnAskTradeBtnClk()
    {
        // The target id is stored in DATA_PlayerInfo before the request goes out, so other code
        // can read it after the reply.
        DATA_PlayerInfo.GetIns.mTradePlayerID = mOtherPlayerID;

        JsonData TempReqData = new JsonData();
        TempReqData["playerBId"] = DATA_PlayerInfo.GetIns.mTradePlayerID;
        // The request is sent with a null callback, so nothing here handles the reply.
        GameClient.GetIns.SendHttpReq((int)EHttpReqType.AskTrade, TempReqData, null);
    }

    /// <summary>
    /// Copies the name, level and camp shown on this card into the trade fields of DATA_PlayerInfo.
    /// </summary>
    public void OnRecordTrade()
    {
        DATA_PlayerInfo.GetIns.mTradePlayerName = mOtherPlayerName;
        DATA_PlayerInfo.GetIns.mTradePlayerLvl = mOtherPlayerLevel;
        DATA_PlayerInfo.GetIns.mTradePlayerCamp = mOtherPlayerCamp;
    }

    void OnAddBtnClk()
    {
        JsonData tempdata = new JsonData();
        tempdata["applyPlayerId"] = mOtherPlayerID;

        GameClient.GetIns.SendHttpReq((int)EHttpReqType.addFriend, tempdata, null);
    }

    void OnChatBtnClk()
    {
        // Sets the chat state to a single private chat with this player before the message UI
        // opens, so the message UI finds the contact already chosen.
        DATA_ChatContactInfo.GetIns.mChatPanel = EChatPanelType.PrivateChat;
        DATA_ChatContactInfo.GetIns.mPrivateType = EPrivateChatType.SingleChat;
        DATA_ChatContactInfo.GetIns.mCurContact.playerId = mOtherPlayerID;
        DATA_ChatContactInfo.GetIns.mCurContact.playerName = mOtherPlayerName;
        DATA_ChatContactInfo.GetIns.mCurContact.playerHeadImage = mOtherPlayerHeadPic;
        DATA_ChatContactInfo.GetIns.mCurContact.playerCamp = mOtherPlayerCamp;

        UI_MainUI.GetIns.MainOpenMessage();
        UI_ChatWindow.GetIns.BtnResetSibling();
        // Putting the private-chat button last among its siblings draws it on top, after
        // BtnResetSibling has restored the order.
        UI_ChatWindow.GetIns.mPrivateChatBtn.transform.SetAsLastSibling();

        CloseUI();
    }

    protected override void OnOpenUI()
    {
        // The check keeps the panel from being added to the window list twice when it is opened
        // again.
        if (!WindowManager.GetIns.mWindowLayerUIList.Contains(this))
        {
            WindowManager.GetIns.mWindowLayerUIList.Add(this);
        }

        misFriend = false;
        JsonData TempData = new JsonData();
        // The friend-list request has no callback. AddOrChat runs at once on the contact list
        // already held in DATA_ChatContactInfo.
        GameClient.GetIns.SendHttpReq((int)EHttpReqType.getFriendList, TempData, null);
        AddOrChat();
    }

    protected override void OnDestroyCallback()
    {

        if (WindowManager.GetIns.mWindowLayerUIList.Contains(this))
        {
            WindowManager.GetIns.mWindowLayerUIList.Remove(this);
        }
    }

    /// <summary>
    /// Camp 0 is white, 1 is green and 2 is blue. Any other value leaves the camp text, colours and
    /// sprite as they were on the last open.
    /// </summary>
    public void UpdateUI()
    {
        if (mOtherPlayerCamp == 0)
        {
            mOtherPlayerNameTxt.color = Global.CampChannelWhiteColor;
        }
        else if (mOtherPlayerCamp == 1)
        {
            mOtherPlayerNameTxt.color = Global.CampChannelGreenColor;
        }
        else if (mOtherPlayerCamp == 2)
        {
            mOtherPlayerNameTxt.color = Global.CampChannelBlueColor;
        }

        if (mOtherPlayerCamp == 0)
        {
            mOtherPlayerNameTxt.color = Global.CampChannelWhiteColor;
            mOtherPlayerCampTxt.text = Global.mWhiteName;
            mOtherPlayerCampTxt.color = Global.CampChannelWhiteColor;

            mChoseSideImage.sprite = SpriteIconManger.GetIns.GetSprite(Global.mWhiteImg);
            mChoseSideCoverImage.color = Global.CampChannelWhiteColor;
            mChoseSideCoverImageB.color = Global.CampChannelWhiteColor;
        }
        else if (mOtherPlayerCamp == 2)
        {
            mOtherPlayerNameTxt.color = Global.CampChannelBlueColor;
            mOtherPlayerCampTxt.text = Global.mBlueName;
            mOtherPlayerCampTxt.color = Global.CampChannelBlueColor;

            mChoseSideImage.sprite = SpriteIconManger.GetIns.GetSprite(Global.mBlueImg);
            mChoseSideCoverImage.color = Global.CampChannelBlueColor;
            mChoseSideCoverImageB.color = Global.CampChannelBlueColor;
        }
        else if (mOtherPlayerCamp == 1)
        {
            mOtherPlayerNameTxt.color = Global.CampChannelGreenColor;
            mOtherPlayerCampTxt.text = Global.mGreenName;
            mOtherPlayerCampTxt.color = Global.CampChannelGreenColor;

            mChoseSideImage.sprite = SpriteIconManger.GetIns.GetSprite(Global.mGreenImg);
            mChoseSideCoverImage.color = Global.CampChannelGreenColor;
            mChoseSideCoverImageB.color = Global.CampChannelGreenColor;
        }

        mOtherPlayerNameTxt.text = mOtherPlayerName;
        mOtherPlayerLevelTxt.text = mOtherPlayerLevel.ToString();
        mOtherPlayerMessageBoardTxt.text = mOtherPlayerMessageBoard;
        mOtherPlayerPowerTxt.text = mOtherPlayerPower.ToString();

        // A sprite in the dictionary is reused only when PhotoCacheCtrl confirms that this id and
        // version are cached. Otherwise it is downloaded again. With no dictionary entry, a
        // picture name containing "default" uses the built-in sprite, and any other name is
        // downloaded.
        if (DATA_OtherPlayerInfo.GetIns.mPlayerHeadDic.ContainsKey(mOtherPlayerID))
        {
            if (PhotoCacheCtrl.GetIns.CheckPCache(mOtherPlayerID, mOtherPlayerImageV))
            {
                if (DATA_OtherPlayerInfo.GetIns.mPlayerHeadDic.TryGetValue(mOtherPlayerID, out mPhotoSprite))
                {
                    mHeadPicImg.sprite = mPhotoSprite;
                    mHeadPicImg.color = Global.ShowColor;
                }
            }
            else
            {
                StartCoroutine(loadNetImage(mOtherPlayerHeadPic));
            }
        }
        else if (mOtherPlayerHeadPic.Contains("default")) 
        {
            mHeadPicImg.sprite = DATA_PlayerInfo.GetIns.mNormalSprite;
            mHeadPicImg.color = Global.ShowColor;
        }
        else
        {
            LoadNetImage(mOtherPlayerHeadPic);
        }
    }

    /// <summary>
    /// The buttons are hidden by setting their scale to zero rather than by deactivating them.
    /// Friends get only the chat button and other players get only the add button.
    /// </summary>
    void AddOrChat()
    {
        // if is ChatOthersInfoPanel then 不能发送好友请求
        if (WindowManager.GetIns.mBaseLayerUIType == EUIType.OtherInfoPanel
            && DATA_ChatContactInfo.GetIns.mChatPanel == EChatPanelType.PrivateChat)
        {
            mAddBtn.transform.localScale = Vector3.zero;
            mChatBtn.transform.localScale = Vector3.zero;
        }
        else
        {
            // The loop does not stop at the first match. Any matching playerId marks the player as
            // a friend.
            for (int i = 0; i < DATA_ChatContactInfo.GetIns.mMyContactInfoList.Count; i++)
            {
                if (DATA_ChatContactInfo.GetIns.mMyContactInfoList[i].playerId == mOtherPlayerID)
                {
                    misFriend = true;
                }
            }
            if (misFriend)
            {
                mAddBtn.transform.localScale = Vector3.zero;
                mChatBtn.transform.localScale = Vector3.one;
            }
            else
            {
                if (!misFriend)
                {
                    mAddBtn.transform.localScale = Vector3.one;
                    mChatBtn.transform.localScale = Vector3.zero;
                }
            }
        }
    }

    //加载头像
    public void LoadNetImage(string headStr)
    {
        StartCoroutine(loadNetImage(headStr));
    }

    IEnumerator loadNetImage(string str)
    {
        bool islocal = true;
        // An empty result from the cache lookup means no local copy exists, so a remote URL is
        // built instead.
        string url = PhotoCacheCtrl.GetIns.GetPlayerImageUrl(mOtherPlayerID, mOtherPlayerImageV);

        if (string.IsNullOrEmpty(url))
        {
            islocal = false;

            // The remote URL is the head base URL plus the picture name, with image-resizing
            // parameters and a time-based version query appended.
            url = string.Format(PSystemSetting.GetIns.mPlayerHeadURL + "{0}?imageView2/1/w/200/h/200/?v={1}", 
                str, PSTime.GetIns.GetTimeVersion());
        }

        WWW www = new WWW(url);
        yield return www;
        if (www.isDone && www.error == null)
        {
            Texture2D tex = www.texture;
            // A pivot of Vector2.zero puts the sprite's pivot at its bottom-left corner.
            mPhotoSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);

            mHeadPicImg.sprite = mPhotoSprite;
            mHeadPicImg.color = Global.ShowColor;

            // Removing any old entry before Add keeps Add from throwing on a duplicate key, so a
            // reload replaces the sprite.
            if (DATA_OtherPlayerInfo.GetIns.mPlayerHeadDic.ContainsKey(mOtherPlayerID))
            {
                DATA_OtherPlayerInfo.GetIns.mPlayerHeadDic.Remove(mOtherPlayerID);
            }

            DATA_OtherPlayerInfo.GetIns.mPlayerHeadDic.Add(mOtherPlayerID, mPhotoSprite);

            // Only a remote download that the cache does not yet hold for this version is written
            // to PhotoCacheCtrl. A load from a local URL is never written back.
            if (!islocal && !PhotoCacheCtrl.GetIns.CheckPCache(mOtherPlayerID, mOtherPlayerImageV))
            {
                stPhotoCacheIndex temp;
                temp = default(stPhotoCacheIndex);

                temp.id = mOtherPlayerID;
                temp.filename = str;
                temp.version = mOtherPlayerImageV;

                PhotoCacheCtrl.GetIns.ChangePCache(temp, tex);
            }

            // Flags the shared dictionary as changed for whatever code reads this flag.
            DATA_OtherPlayerInfo.GetIns.mPlayerHeadDicChange = true;
        }
        else
        {
            Debuger.LogError("loadFortressImage error : " + str);
        }
    }

}
