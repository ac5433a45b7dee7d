/*
 * Shows the player's profile panel: ID, name, camp, head image and an editable message board, with
 * buttons that open other windows. The panel is not built in Awake; StartInitUI runs a coroutine
 * that loads the prefab, wires every control, waits for the end of the frame, sets mIsInitDone and
 * hides the object, so StartInitUI has to run before the panel is opened. Each open refreshes the
 * texts and camp colours and may ask the server for head info. Each close sends the message board
 * if it was edited, and UpdateCallback polls DATA_PlayerInfo.mIsHeadChange to swap in a new head
 * sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using LitJson;
using UnityEngine.Events;

public class UI_HunterInfo : PUISingleTon<UI_HunterInfo>
{
    private Button mChoseSideBtn;
    private Image mChoseSideImage;
    private Image mChoseSideCoverImage;
    private Image mChoseSideCoverImageB;
    private Button mSettingBtn;
    private Button mChangeNameBtn;
    private Button mChangeHeadBtn;
    private Text mPlayerNameTxt;
    private Text mLevelTxt;
    private Text mCurrentExpTxt;
    private Text mTotalExpTxt;
    private Text mIDTxt;
    private InputField mPersonalSingTxt;
    private bool misMessageboardChanged = false;
    private GameObject mExpBarImage;
    private RectTransform mExpBarRect;
    private Text mCampNameTxt;
    private Text mCombatPowerTxt;
    private Image mHeadImage;
    private Material mRawImageMat;
    private Button mRecordBtn;
    private Button mRankListBtn;
    private Button mEpicBtn;

    private float mExpBarMaxHeight = 390f;
    /// <summary>
    /// Stays false until one frame after the panel is built.
    /// </summary>
    public bool mIsInitDone = false;
    /// <summary>
    /// Lets UpdateUI load the message board from player data only on the first open; later opens
    /// keep whatever the input holds.
    /// </summary>
    private bool mHasOpen = false;


    protected override void AwakeCallback()
    {
        mUIType = EUIType.UIOneUI;
        SetNotDestroy();
        SetUILayer(EUIlayer.DataLayer);
    
        mIsInitDone = false;
    }

    public void StartInitUI()
    {
        StartCoroutine(InitUIs());
    }

    private IEnumerator InitUIs()
    {
        // The prefab is loaded here rather than in Awake, so FindObj and UpdateUI have nothing to
        // find until this coroutine has run.
        mUIRoot = PResMgr.GetObj("uipanel__js_xinxi");
        mUIRoot.transform.SetParent(this.transform, false);

        FindObj();

        mHasOpen = false;

        // The flag is set and the object hidden only after the frame ends, leaving the panel built
        // but inactive.
        yield return new WaitForEndOfFrame();
        mIsInitDone = true;

        PSetActive(gameObject, false);
    }
  
    private void FindObj()
    {
        mChoseSideBtn = PGetChild(gameObject, "zy_button").GetComponent<Button>();

        mChoseSideBtn.onClick.AddListener(OnChoseSideClk);

        // The button is turned 180 degrees about y, and its parent is rotated to face the 2D
        // camera's position.
        mChoseSideBtn.transform.localEulerAngles = new Vector3(0, 180, 0);
        mChoseSideBtn.transform.parent.LookAt(PCompSingleTon<CameraCtrl>.GetIns.mCamera2D.transform.position);

        mChoseSideImage = PGetChild(gameObject, "zy_button_xz").GetComponent<Image>();
        mChoseSideCoverImage = PGetChild(gameObject, "tx_dianwen").GetComponent<Image>();
        mChoseSideCoverImageB = PGetChild(gameObject, "tx_dianwen_dw").GetComponent<Image>();

        mSettingBtn = PGetChild(gameObject, "set_button").GetComponent<Button>();
        mSettingBtn.onClick.AddListener(OnSettingClk);

        mChangeHeadBtn = PGetChild(gameObject, "custom_Button").GetComponent<Button>();
        mChangeHeadBtn.onClick.AddListener(OnChangeHeadClk);

        mChangeNameBtn = PGetChild(gameObject, "rename_Button").GetComponent<Button>();
        // Rename is enabled here: set to false, nothing would ever enable it and UI_ChangeName could not open.
        mChangeNameBtn.interactable = true;
        mChangeNameBtn.onClick.AddListener(OnChangeNameClk);

        mPlayerNameTxt = PGetChild(PGetChild(gameObject, "wanjia_name"), "Text").GetComponent<Text>();
        mIDTxt = PGetChild(PGetChild(gameObject, "Text_id"), "Text_idl01").GetComponent<Text>();

        mPersonalSingTxt = PGetChild(gameObject, "liuyanban").GetComponent<InputField>();

        mPersonalSingTxt.onValueChange.AddListener(OnPersonalSingTxtChg);

        mCampNameTxt = gameObject.GetChild("Text01").GetComponent<Text>();
        mHeadImage = PGetChild(mUIRoot, "touxiang").GetComponent<Image>();
        // The head sprite is read from player data now, and again in UpdateHead whenever
        // mIsHeadChange is set.
        mHeadImage.sprite = PCompSingleTon<DATA_PlayerInfo>.GetIns.mHeadSprite;
        mHeadImage.color = Global.ShowColor;

        mEpicBtn = PGetChild(gameObject, "fl_shishi").GetComponent<Button>();
        mEpicBtn.onClick.AddListener(OnEpicBtnClk);
        mRecordBtn = PGetChild(gameObject, "fl_zhanji").GetComponent<Button>();
        mRecordBtn.onClick.AddListener(OnRecordBtnClk);
        mRankListBtn = PGetChild(gameObject, "fl_phb").GetComponent<Button>();
        mRankListBtn.onClick.AddListener(OnRankListBtnClk);
  
    }

    protected override void OnOpenUI()
    {
        // Reset on each open so only edits made during this opening are sent on close.
        misMessageboardChanged = false;

        UpdateUI();

        // A zero stamp sends the request without setting the stamp; otherwise the request goes out
        // only when more than 10 seconds have passed since the stamp, which then moves to now.
        // Example: stamp 50, opened at 58, nothing is sent; opened at 61, it is sent and the stamp
        // becomes 61.
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mUpLoadFreshTime == 0)
        {
            GetUpHeadInfo();
        }
        else if (Time.time - PCompSingleTon<DATA_PlayerInfo>.GetIns.mUpLoadFreshTime > 10.0f)
        {
            GetUpHeadInfo();

            PCompSingleTon<DATA_PlayerInfo>.GetIns.mUpLoadFreshTime = Time.time;
        }
    }

    protected override void OnCloseUI()
    {
        if (misMessageboardChanged)
        {
            // The message board is saved only here on close, not on each keystroke.
            OnConfirmEditBtnClk();

            misMessageboardChanged = false;
        }
    }

    private void GetUpHeadInfo()
    {
        JsonData jsonData = new JsonData();
        // Request 3 goes out with an empty body and no callback.
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(3, jsonData, null);
    }

    protected override void UpdateCallback()
    {
        // Polled every frame; UpdateHead clears the flag, so each change is applied once.
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsHeadChange)
        {
            UpdateHead();
        }
    }

    private void OnChoseSideClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false, false);
        PUISingleTon<UI_ChoseSide>.GetIns.OpenUI();
    }

    private void OnSettingClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false, false);
        PUISingleTon<UI_SystemSetting>.GetIns.OpenUI();
    }

    private void OnChangeNameClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false, false);
        PUISingleTon<UI_ChangeName>.GetIns.OpenUI();
    }

    private void OnChangeHeadClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false, false);
        PUISingleTon<UI_UpHead>.GetIns.OpenUI();
    }

    private void OnPersonalSingTxtChg(string str)
    {
        // Caps the message at 30 characters: a 35-character entry keeps its first 30. Any change,
        // including one cut this way, marks the board for saving on close.
        if (str.Length > 30)
        {
            mPersonalSingTxt.text = str.Substring(0, 30);
        }

        misMessageboardChanged = true;
    }

    private void OnConfirmEditBtnClk()
    {
        JsonData jsonData = new JsonData();
        // Request 6 carries the input's current text under messageBord.
        jsonData["messageBord"] = mPersonalSingTxt.text;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(6, jsonData, null);
    }

    private void OnRecordBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false, false);

        JsonData jsonData = new JsonData();
        // Request 89 is sent and the achievement window opens at once, without waiting for a
        // reply.
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(89, jsonData, null);

        PUISingleTon<UI_AchievementWindow>.GetIns.OpenUI();
    }

    private void OnRankListBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false, false);

        JsonData jsonData = new JsonData();
        // Request 90 is sent; this handler opens no window itself.
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(90, jsonData, null);
    }

    private void OnEpicBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false, false);
        PUISingleTon<UI_EpicWindow>.GetIns.OpenUI();
    }

    public void UpdateUI()
    {
        // The ID text comes from ConfusionId applied to mCreatePlayerId.
        mIDTxt.text = PCompSingleTon<DATA_PlayerInfo>.GetIns.ConfusionId(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerId).ToString();
        if (!mHasOpen)
        {
            mPersonalSingTxt.text = PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.attrib.messageBord;
            mHasOpen = true;
        }

        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.experience != 0)
        {
            float exp = (float)(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.currentExperience) / (float)(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData.Exp);
            if (exp >= 1f)
            {
                exp = 1f;
            }
        }

        // The camp picks the colours, camp name and icon: with no camp the choose-side button
        // stays clickable, while Blue or Green disables it. A camp matching none of the three
        // leaves whatever was set before, though the player name below is updated in every case.
        if ((int)PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp == (int)ECampType.ECamp_None)
        {
            mChoseSideBtn.interactable = true;
            mPlayerNameTxt.color = Global.CampChannelWhiteColor;

            mCampNameTxt.text = Global.mWhiteName;
            mCampNameTxt.color = Global.CampChannelWhiteColor;

            mChoseSideImage.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite(Global.mWhiteImg);
            mChoseSideCoverImage.color = Global.CampChannelWhiteColor;
            mChoseSideCoverImageB.color = Global.CampChannelWhiteColor;
        }
        else if ((int)PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp == (int)ECampType.ECamp_Blue)
        {
            mChoseSideBtn.interactable = false;
            mPlayerNameTxt.color = Global.CampChannelBlueColor;

            mCampNameTxt.text = Global.mBlueName;
            mCampNameTxt.color = Global.CampChannelBlueColor;

            mChoseSideImage.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite(Global.mBlueImg);
            mChoseSideCoverImage.color = Global.CampChannelBlueColor;
            mChoseSideCoverImageB.color = Global.CampChannelBlueColor;
        }
        else if ((int)PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp == (int)ECampType.ECamp_Green)
        {
            mChoseSideBtn.interactable = false;
            mPlayerNameTxt.color = Global.CampChannelGreenColor;

            mCampNameTxt.text = Global.mGreenName;
            mCampNameTxt.color = Global.CampChannelGreenColor;

            mChoseSideImage.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite(Global.mGreenImg);
            mChoseSideCoverImage.color = Global.CampChannelGreenColor;
            mChoseSideCoverImageB.color = Global.CampChannelGreenColor;
        }

        mPlayerNameTxt.text = PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.attrib.name;
    }

    public void UpdateHead()
    {
        mHeadImage.sprite = PCompSingleTon<DATA_PlayerInfo>.GetIns.mHeadSprite;
        mHeadImage.color = Global.ShowColor;
        // Clearing the flag stops UpdateCallback from applying the same sprite again next frame.
        PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsHeadChange = false;
    }

    private void halen(float a, float b, float c)  // 海伦公式求面积
    {    // s=sqr(p*(p-a)(p-b)(p-c)) a,b,c三角形的三边长
        float p = (a + b + c) / 2;
        float s = p * (p - a) * (p - b) * (p - c);
        s = Mathf.Sqrt(s);
    }
}
