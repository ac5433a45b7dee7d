/*
 * Runs the ID card screen that follows character creation: the player drags the card down to start
 * entering the game, and a load bar then shows progress until loading finishes. Opening the UI
 * plays an intro animation and schedules Page9, which fills the card with the created player's
 * camp, name, registration time and head image, then hands the card to a ScrollRect after 2.5 s.
 * UpdateCallback clamps the dragged card and, once it passes the ready position, sends the login
 * request. Callbacks registered on LoginLoadCtrl then show the progress bar, switch the game
 * state, and finally play the exit animation and close. mIsStart is the shared flag that separates
 * the drag phase from the loading phase.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UI_IDCard : PUISingleTon<UI_IDCard> {

    /// <summary>
    /// Width of the bar at 100%. UpdateCallback scales it by mLoadRate / 100, so a rate of 40 gives
    /// 0.4 * 517.5 = 207 units.
    /// </summary>
    float mProgressMaxWidth = 517.5f;
    GameObject mIDCardPage;
    GameObject mIDCardPanel;
    Animator mIDCardPanelAnim;
    Animator mIDCardEff;
    Button mIDEntryBtn;
    Text mIDNameTxt;

    Text mIDTime;
    Button mChoseSideBtn;
    Image mChoseSideImage;
    Image mChoseSideCoverImage;
    Image mChoseSideCoverImageB;
    Text mChoseSideTxt;
    Text mIDCardPageTxt;


    //加载进度UI
    GameObject mLoginProgress;
    Animator mLoginProgressAnim;
    RectTransform mProgressImageRect;
    Text mProgressText;
    Text mProgressTipText;

    //头像界面
    Image mIDHeadImage;
    GameObject mIDEnterTip;

    /// <summary>
    /// Vertical limits for the dragged card in local space. A card at or below -127 counts as
    /// released and triggers entry. A card at or above 145 is pinned there.
    /// </summary>
    float mIDReadyPos = -127f;
    float mIDMaxPos = 145f;
    float mIDTempMove;
    Vector3 mIDCardInitPos;
    ScrollRect mIDScrollRect;
    Animator mIDPanelAnim;
    Animator mIDCardAnim;
    Animator mIDBaseAnim;
    Animator mIDAnimator;

    /// <summary>
    /// False while the card can still trigger entry. True once the request has been sent and
    /// UpdateCallback only drives the load bar.
    /// </summary>
    bool mIsStart = false;

    /// <summary>
    /// Builds the UI root from the asset and parents it under this object, keeping its local layout
    /// because of the false argument. This must run before FindObj, which looks up children through
    /// mUIRoot.
    /// </summary>
    protected override void AwakeCallback()
    {
        SetDestroyImmediate(true);
        SetUILayer(EUIlayer.EUIL_Loading);
        mUIRoot = GetAsset("uipanel__title_chuangjian01");
        mUIRoot.transform.SetParent(transform, false);
        
        FindObj();
    }

    /// <summary>
    /// Caches the widgets by child name. The card and base animators start inactive, so nothing of
    /// the card shows until Page9 activates them.
    /// </summary>
    void FindObj()
    {
        //init page
        mIDCardPage = PGetChild(gameObject, "cj_jinru", true);
        mIDCardPanel = PGetChild(mIDCardPage, "idka", true);
        mIDPanelAnim = PGetChild(mUIRoot, "diwen", true).GetComponent<Animator>();
        mIDCardPanelAnim = mIDCardPanel.GetComponent<Animator>();
        mIDCardEff = PGetChild(mIDCardPage, "jiantou", true).GetComponent<Animator>();
        mIDCardEff.enabled = true;
        mIDCardEff.Play("jiantou02");
        mIDEntryBtn = mIDCardPage.GetComponent<Button>();
        mIDNameTxt = PGetChild(mIDCardPage, "Text_renshu", true).GetComponent<Text>();
        mIDTime = PGetChild(mIDCardPage, "Text_renshu01", true).GetComponent<Text>();
        mChoseSideBtn = PGetChild(mIDCardPage, "zy_button", true).GetComponent<Button>();
        // The button's parent is aimed at the 2D camera position, and the button itself is turned
        // 180 degrees around Y relative to that parent.
        mChoseSideBtn.transform.localEulerAngles = new Vector3(0, 180, 0);
        mChoseSideBtn.transform.parent.LookAt(PCompSingleTon<CameraCtrl>.GetIns.mCamera2D.transform.position);
        mChoseSideImage = PGetChild(mIDCardPage, "zy_button_xz", true).GetComponent<Image>();
        mChoseSideCoverImage = PGetChild(mIDCardPage, "tx_dianwen", true).GetComponent<Image>();

        mChoseSideCoverImageB = PGetChild(mIDCardPage, "tx_dianwen_dw", true).GetComponent<Image>();

        mChoseSideTxt = PGetChild(mIDCardPage, "Text_mingcheng", true).GetComponent<Text>();
        mIDCardPageTxt = PGetChild(mIDCardPage, "Text01", true).GetComponent<Text>();
        mIDHeadImage = PGetChild(mIDCardPage, "touxiang", true).GetComponent<Image>();
        mIDEnterTip = PGetChild(mIDCardPage, "idka1", true);
        mIDScrollRect = PGetChild(mIDCardPage, "idka_hd", true).GetComponent<ScrollRect>();
        mIDCardAnim = PGetChild(mIDScrollRect.gameObject, "idka", true).GetComponent<Animator>();
        mIDBaseAnim = PGetChild(mIDCardPage, "idka_dibu", true).GetComponent<Animator>();
        mIDCardAnim.gameObject.SetActive(false);
        mIDBaseAnim.gameObject.SetActive(false);
        mIDCardAnim.enabled = true;
        mIDBaseAnim.enabled = true;

        //init progress
        mLoginProgress = PGetChild(gameObject, "zj_dutiao", true);
        mLoginProgressAnim = mLoginProgress.GetComponent<Animator>();
        mLoginProgressAnim.enabled = true;

        mProgressImageRect = PGetChild(mLoginProgress, "nl_tiao", true).GetComponent<RectTransform>();
        mProgressText = PGetChild(mLoginProgress, "Text01", true).GetComponent<Text>();
        mProgressTipText = PGetChild(mLoginProgress, "Text", true).GetComponent<Text>();
        // The bar starts at zero width and keeps its current height, matching the "0%" label.
        mProgressImageRect.sizeDelta = new Vector2(0, mProgressImageRect.sizeDelta.y);
        mProgressText.text = "0%";


        mIDAnimator = mUIRoot.GetComponent<Animator>();
        mIDAnimator.enabled = true;
    }

    /// <summary>
    /// ResetAllPage hides the card page, so only the intro animation plays until Page9 runs 0.7 s
    /// later.
    /// </summary>
    protected override void OnOpenUI()
    {
        PUISingleTon<UI_EmptyForLoadingWnd>.GetIns.ShowBaseBack();
        ResetAllPage();
        mIDPanelAnim.Play("title_chuangjian_born");
        Invoke(Page9, 0.7f);
        if(PUISingleTon<UI_TitleCreat>.IsBuild)
        {
            PUISingleTon<UI_TitleCreat>.GetIns.CloseUI();
        }
        // The three login callbacks are only assigned if LoginLoadCtrl already exists when the UI
        // opens.
        if (PCompSingleTon<LoginLoadCtrl>.IsBuild)
        {
            PCompSingleTon<LoginLoadCtrl>.GetIns.OnLoginDone = OnEnterGameOk;
            PCompSingleTon<LoginLoadCtrl>.GetIns.OnLoginError = OnEnterGameError;
            PCompSingleTon<LoginLoadCtrl>.GetIns.OnLoadDone = OnLoadPorgressDone;
        }
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__bgm_game01", true, true);
        // The previous background music object is destroyed after the new track has been started.
        if(Main.Ins.BGMObj != null)
        {
            Main.Ins.BGMObj.DODestroy();
        }
    }


    /// <summary>
    /// In the drag phase, the card is clamped to mIDMaxPos, and reaching mIDReadyPos freezes
    /// scrolling, snaps the card in place and calls EntryGame. Setting mIsStart here means the
    /// request goes out only once per drag. In the loading phase the bar follows mLoadRate, but
    /// only while the state is GAME_Loading.
    /// </summary>
    protected override void UpdateCallback()
    {
        if (!mIsStart)
        {
            if (mIDCardPanel.transform.localPosition.y >= mIDMaxPos)
            {
                mIDCardPanel.transform.localPosition = new Vector3(0, mIDMaxPos, 0);
            }
            if (mIDCardPanel.transform.localPosition.y <= mIDReadyPos)
            {
                mIDScrollRect.enabled = false;
                mIDCardPanel.transform.localPosition = new Vector3(0, mIDReadyPos, 0);
                mIsStart = true;
                PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__tx_zhujiemian", false, false);
                EntryGame();
            }
        }
        else
        {
            if (Global.GameState == EGameState.GAME_Loading)
            {
                if (PCompSingleTon<LoginLoadCtrl>.IsBuild)
                {
                    mProgressImageRect.sizeDelta = new Vector2((PCompSingleTon<LoginLoadCtrl>.GetIns.mLoadRate * 0.01f) * mProgressMaxWidth, mProgressImageRect.sizeDelta.y);
                    // The "f0" format rounds to a whole number, so a rate of 62.7 shows as "63%".
                    mProgressText.text = PCompSingleTon<LoginLoadCtrl>.GetIns.mLoadRate.ToString("f0") + "%";
                }

            }
        }
    }

    /// <summary>
    /// Shows the card with scrolling disabled, so the intro clips play undisturbed. EnableScroll
    /// turns scrolling on 2.5 s later. Only the blue and green camps restyle the side button and
    /// name; any other camp leaves them as they are.
    /// </summary>
    void Page9()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_wpxh", false, false);
        mIDScrollRect.enabled = false;
        ResetAllPage();
        mIDCardPage.SetActive(true);
        mIDCardAnim.gameObject.SetActive(true);
        mIDBaseAnim.gameObject.SetActive(true);
        mIDCardEff.Play("jiantou");
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerCamp == ECampType.CampBlue)
        {
            mChoseSideBtn.interactable = false;
            mChoseSideImage.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite(Global.mBlueImg);
            mChoseSideCoverImage.color = Global.CampChannelBlueColor;
            mChoseSideCoverImageB.color = Global.CampChannelBlueColor;
            mChoseSideTxt.color = Global.CampChannelBlueColor;
            mChoseSideTxt.text = Global.mBlueName;
        }
        else if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerCamp == ECampType.CampGreen)
        {
            mChoseSideBtn.interactable = false;
            mChoseSideImage.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite(Global.mGreenImg);
            mChoseSideCoverImage.color = Global.CampChannelGreenColor;
            mChoseSideCoverImageB.color = Global.CampChannelGreenColor;
            mChoseSideTxt.color = Global.CampChannelGreenColor;
            mChoseSideTxt.text = Global.mGreenName;
        }
        switch (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerCamp)
        {
            case ECampType.CampBlue:
                mIDNameTxt.text = "猎人代号：" + Global.TxtColorCampBlueStr + PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerName.ToString() + Global.TxtColorEndStr;
                break;
            case ECampType.CampGreen:
                mIDNameTxt.text = "猎人代号：" + Global.TxtColorCampGreenStr + PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerName.ToString() + Global.TxtColorEndStr;
                break;
        }
        mIDTime.text = "申请时间：" + PCompSingleTon<DATA_PlayerInfo>.GetIns.registrationTime;
        // The card's caption comes from string table entry 223.
        mIDCardPageTxt.text = Singleton<Table.StrDicManager>.Instance.GetItem(223).Str;

        // Head image selection: if a sprite is stored for this id and the photo cache holds the
        // same version, that sprite is reused. TryGetValue writes it straight into
        // DATA_PlayerInfo.mHeadSprite. A stored sprite with a stale cache triggers a download.
        // With no stored sprite, names containing "default" use mNormalSprite and all others are
        // downloaded.
        if (PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerHeadDic.ContainsKey(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerId))
        {
            if (PCompSingleTon<PhotoCacheCtrl>.GetIns.CheckPCache(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerId, PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreateHeadVersion))
            {
                if (PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerHeadDic.TryGetValue(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerId, out PCompSingleTon<DATA_PlayerInfo>.GetIns.mHeadSprite))
                {
                    mIDHeadImage.sprite = PCompSingleTon<DATA_PlayerInfo>.GetIns.mHeadSprite;
                    mIDHeadImage.color = Global.ShowColor;
                }
            }
            else
            {
                StartCoroutine(loadNetImage(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreateHeadImage));
            }

        }
        else
        {
            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreateHeadImage.Contains("default"))
            {
                mIDHeadImage.sprite = PCompSingleTon<DATA_PlayerInfo>.GetIns.mNormalSprite;
                mIDHeadImage.color = Global.ShowColor;
            }
            else
            {
                LoadNetImage(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreateHeadImage);
            }
        }
        Invoke(EnableScroll, 2.5f);
    }

    /// <summary>
    /// Disabling the card animators stops their clips from writing the card transform while the
    /// ScrollRect moves it.
    /// </summary>
    void EnableScroll()
    {
        mIDScrollRect.enabled = true;
        mIDCardPanelAnim.enabled = false;
        mIDCardAnim.enabled = false;
        mIDBaseAnim.enabled = false;
    }

    void LoadNetImage(string headStr)
    {
        StartCoroutine(loadNetImage(headStr));
    }

    void OnEnterGameOk()
    {
        StartLoadProgress();
    }

    /// <summary>
    /// Clearing the flag lets UpdateCallback run its position checks again. The ScrollRect keeps
    /// the disabled state set when the card was released.
    /// </summary>
    void OnEnterGameError()
    {
        mIsStart = false;
    }

    /// <summary>
    /// Asks the photo cache for a URL matching this id and version. An empty result means nothing
    /// is cached, so it builds a remote URL from the head file name, with 200x200 image parameters
    /// and a time-version query. A failed download only logs an error and leaves the head image
    /// unchanged.
    /// </summary>
    IEnumerator loadNetImage(string str)
    {
        bool islocal = true;
        string url = PCompSingleTon<PhotoCacheCtrl>.GetIns.GetPlayerImageUrl(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerId, PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreateHeadVersion);
        if (string.IsNullOrEmpty(url))
        {
            islocal = false;
            url = string.Format(PSystemSetting.GetIns.mPlayerHeadURL+"{0}?imageView2/1/w/200/h/200/?v={1}", str, PCompSingleTon<PSTime>.GetIns.GetTimeVersion());

        }

        WWW www = new WWW(url);
        yield return www;

        if (www.isDone && www.error == null)
        {
            Texture2D tex = www.texture;
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mHeadTexture2D = tex;
            // The sprite covers the full texture, with its pivot at the bottom-left corner
            // (Vector2.zero).
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mHeadSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
            mIDHeadImage.sprite = PCompSingleTon<DATA_PlayerInfo>.GetIns.mHeadSprite;
            mIDHeadImage.color = Global.ShowColor;

            // The old entry is removed first because Dictionary.Add throws on a duplicate key.
            if (PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerHeadDic.ContainsKey(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerId))
            {
                PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerHeadDic.Remove(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerId);

            }
            PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerHeadDic.Add(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerId, PCompSingleTon<DATA_PlayerInfo>.GetIns.mHeadSprite);

            // Only remotely fetched images are written to the photo cache, and only when the cache
            // lacks this id and version.
            if (!islocal)
            {
                //缓存网络图片
                if (!PCompSingleTon<PhotoCacheCtrl>.GetIns.CheckPCache(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerId, PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreateHeadVersion))
                {
                    stPhotoCacheIndex temp = new stPhotoCacheIndex();
                    temp.id = PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerId;
                    temp.filename = str;
                    temp.version = PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreateHeadVersion;

                    PCompSingleTon<PhotoCacheCtrl>.GetIns.ChangePCache(temp, tex);
                }
            }
        }
        else
        {
            Debuger.LogError("loadFortressImage error : " + str);
        }
    }

    /// <summary>
    /// Swaps the entry tip for the load bar and plays the bar's intro animation. One second later
    /// StartLogined switches the game state.
    /// </summary>
    void StartLoadProgress()
    {
        mLoginProgress.SetActive(true);
        mIDEnterTip.SetActive(false);
        mLoginProgressAnim.Play("zj_dutiao");
        base.Invoke(StartLogined, 1f);
    }

    void StartLogined()
    {
        Global.GameState = EGameState.GAME_Logined;
    }

    void ResetAllPage()
    {
        mIDCardPage.GSetActive(false);


    }

    /// <summary>
    /// Sends request 1 with the auth token and location. Location x is sent as latitude and y as
    /// longitude.
    /// </summary>
    void EntryGame()
    {
        LitJson.JsonData tempSend = new LitJson.JsonData();
        tempSend["token"] = Global.AuthToken;
        tempSend["latitude"] = PCompSingleTon<SDK_Location>.GetIns.mLocationPos.x;
        tempSend["longitude"] = PCompSingleTon<SDK_Location>.GetIns.mLocationPos.y;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(1, tempSend, null);

    }

    /// <summary>
    /// Closes the loading backdrop and starts the main UI's enter animation after 0.37 s. It also
    /// plays this screen's exit clip and closes the UI after 1 s, so the clip runs before the UI is
    /// closed.
    /// </summary>
    void OnLoadPorgressDone()
    {
        PUISingleTon<UI_EmptyForLoadingWnd>.GetIns.CloseUI();
        Invoke(OnMainUIPlay, 0.37f);
        mIDAnimator.Play("title_chuangjian_01_die");
        Invoke(OnAnimDone, 1f);
    }

    void OnMainUIPlay()
    {
        if(PUISingleTon<UI_MainUI>.IsBuild)
        {
            PUISingleTon<UI_MainUI>.GetIns.PlayEnterAnim();
        }
    }

    void OnAnimDone()
    {
        CloseUI();
    }
}
