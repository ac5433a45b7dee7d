/*
 * Drives a form for applying for a station with a photo, a name and a description. A photo is
 * taken through Android code and read back as "photocapture.jpg" from persistent storage. It is
 * then loaded with WWW into a sprite, which sets the flag the apply step requires. Apply checks
 * the photo, name, description and name legality in order. It copies the texts into the public
 * fields and sends SQUARE_OPEN with an empty payload. DATA_PlayerInfo.mIsCheckStation blocks a
 * second request until the panel is closed through OnCloseUIClk.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;
using Table;


public class UI_CheckStation : PUISingleTon<UI_CheckStation>
{
    private Button mCloseBtn;
    private Button mPhotoBtn;
    private Button mPhotoBackBtn;
    private Image mPhotoImage;
    private Button mApplyBtn;
    private Button mApplyRuleBtn;
    private Button mApplyRuleCloseBtn;
    private GameObject mApplyRulePanel;
    private GameObject mPlusImage;
    private GameObject mTxtTip;
    private Text mPhotoTxt;

    private InputField mNameTxt;
    private string mInputName;
    private InputField mDescriptionTxt;

    private int mBagItemIndex = 0;

    private Texture2D mPhotoTexture;
    private Sprite mPhotoSprite;
    /// <summary>
    /// Becomes true only once LoadTexture has built the sprite; OnApplyBtnClk refuses to proceed
    /// until then.
    /// </summary>
    private bool mIsGetPhoto = false;

    /// <summary>
    /// Filled by OnApplyBtnClk. The SQUARE_OPEN request carries an empty JsonData, so the name and
    /// introduction are not part of that payload.
    /// </summary>
    public string mFortressName = string.Empty;
    public string mIntroduction = string.Empty;

    private string tempLa = "0";
    private string tempLo = "0";
    /// <summary>
    /// Assigned only when running on Android, so it stays null on other platforms.
    /// </summary>
    private AndroidJavaObject androidJo;

    protected override void AwakeCallback()
    {
        SetDestroyImmediate(true);
        SetUILayer(EUIlayer.Second);
        mUIRoot = PResMgr.GetObj("uipanel__cj_new_jizhan");
        mUIRoot.transform.SetParent(transform, false);
        FindObj();
    }

    private void FindObj()
    {
        mCloseBtn = PGetChild(gameObject, "close_Button", true).GetComponent<Button>();
        mCloseBtn.onClick.AddListener(OnCloseUIClk);

        mPhotoBtn = PGetChild(gameObject, "jz_di", true).GetComponent<Button>();
        mPhotoBtn.onClick.AddListener(OnPhotoBtnClk);

        mPhotoBackBtn = PGetChild(gameObject, "by_botton", true).GetComponent<Button>();
        mPhotoBackBtn.onClick.AddListener(OnPhotoBackBtnClk);

        mApplyRuleBtn = PGetChild(gameObject, "guifan_Button", true).GetComponent<Button>();
        mApplyRuleBtn.onClick.AddListener(OnApplyRulePanelOpen);

        mApplyRulePanel = PGetChild(gameObject, "guifan_nr", true);

        mApplyRuleCloseBtn = PGetChild(mApplyRulePanel, "close_Button", true).GetComponent<Button>();
        mApplyRuleCloseBtn.onClick.AddListener(OnApplyRulePanelClose);


        mPhotoImage = PGetChild(mPhotoBtn.gameObject, "jz_tu", true).GetComponent<Image>();
        mPlusImage = PGetChild(mPhotoBtn.gameObject, "tianjia", true);
        mTxtTip = PGetChild(mPhotoBtn.gameObject, "paizhao", true);

        mPhotoTxt = mTxtTip.GetComponent<Text>();
        mPhotoTxt.text = Singleton<StrDicManager>.Instance.GetItem(218).Str;

        mApplyBtn = PGetChild(gameObject, "sq_botton", true).GetComponent<Button>();
        mApplyBtn.onClick.AddListener(OnApplyBtnClk);

        mNameTxt = PGetChild(gameObject, "name", true).GetComponent<InputField>();
        mNameTxt.onValueChanged.AddListener(OnValueChange);
        // Starting limit only; OnValueChange recalculates it from the text on every edit.
        mNameTxt.characterLimit = 16;
        mDescriptionTxt = PGetChild(gameObject, "neirong", true).GetComponent<InputField>();//inputfield
        if (Application.platform == RuntimePlatform.Android)
        {
            // Uses the standard UnityPlayer class to get the current Android activity.
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            androidJo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }
        this.name = "UploadHeadImage";
    }

    protected override void OnOpenUI()
    {
    }

    /// <summary>
    /// Clearing the flag here lets a later apply send SQUARE_OPEN again.
    /// </summary>
    public void OnCloseUIClk()
    {
        CloseUI();
        PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsCheckStation = false;
    }

    public void SetBagItemIndex(int value)
    {
        mBagItemIndex = value;
    }

    void OnPhotoBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false);

        // Passes the two integer arguments unchanged to the Android "OpenCamera" method on
        // SDKManager's Java object.
        SDKManager.GetIns.mMainAndroidJO.Call("OpenCamera", 100, 640);

    }

    void OnPhotoBackBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false);

        // The callback is set right after activation. When the photo step reports done,
        // AndroidTakePhotoMsg loads the fixed file name.
        PCompSingleTon<UI_AndroidTakePhoto>.GetIns.ActiveComp();
        PCompSingleTon<UI_AndroidTakePhoto>.GetIns.OnTakePhotoDone = AndroidTakePhotoMsg;
    }

    /// <summary>
    /// Uses the same filtering as the rename dialog, with a fixed budget of 16 in place of a field.
    /// </summary>
    void OnValueChange(string str)
    {
        //特殊字符
        if (Global.ImproperChar(str, out mInputName))
        {
            mNameTxt.text = mInputName;
        }
        //限制字符长度
        mNameTxt.characterLimit = 16 - mNameTxt.text.GetChineseCharCount();
        if (mNameTxt.text.Length > mNameTxt.characterLimit)
        {
            mInputName = mNameTxt.text;
            mNameTxt.text = mInputName.Substring(0, mNameTxt.characterLimit);
        }
    }

    void OnApplyRulePanelOpen()
    {
        mApplyRulePanel.SetActive(true);
    }

    void OnApplyRulePanelClose()
    {
        mApplyRulePanel.SetActive(false);
    }

    void AndroidTakePhotoMsg()
    {
        messgae("photocapture.jpg");
    }

    /// <summary>
    /// Each failed check shows a message and returns before the click sound plays. The photo is
    /// checked first, then both texts, then name legality.
    /// </summary>
    void OnApplyBtnClk()
    {
        if (mIsGetPhoto==false)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(108);
            return;
        }

        if (string.IsNullOrEmpty(mNameTxt.text))
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(Singleton<StrDicManager>.Instance.GetItem(298).Str);
            return;
        }
        if (string.IsNullOrEmpty(mDescriptionTxt.text))
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(Singleton<StrDicManager>.Instance.GetItem(298).Str);
            return;
        }
        if (!Global.CheakNameIsLegal(mNameTxt.text))
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(360);
            return;
        }

        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false);

        mFortressName = mNameTxt.text;

        if (string.IsNullOrEmpty(mDescriptionTxt.text))
        {
            mIntroduction = Singleton<StrDicManager>.Instance.GetItem(239).Str;
        }
        else
        {
            mIntroduction = mDescriptionTxt.text;
        }

        // The flag is set before the request goes out, so a repeat click shows message 362 without
        // sending again.
        if(!PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsCheckStation)
        {
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsCheckStation = true;
            JsonData sendData = new JsonData();
            PCompSingleTon<GameClient>.GetIns.SendHttpReq((int)EM_REQ.SQUARE_OPEN, sendData);
        }
        else
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(362);
        }
    }

    private void messgae(string str)
    {
        GGUIBugLog.Log("UploadHeadImagePath: " + str);
        // Records the bare file name on SceneCtrl before building the full path for loading.
        PCompSingleTon<SceneCtrl>.GetIns.mPhotoPath = str;
        messgae2(str);
    }

    void messgae2(string str)
    {
        string imgpath = "";
        imgpath = "file://" + Application.persistentDataPath + "/" + str;
        StartCoroutine(LoadTexture(imgpath));
    }

    private IEnumerator LoadTexture(string str)
    {
        WWW www = new WWW(str); //imgpath是传回来的本地图片路径
        // Suspends the coroutine until WWW has finished reading the local file.
        yield return www;
        mPhotoTexture = www.texture;
        // The sprite covers the whole texture, and its pivot is Vector2.zero, the bottom-left
        // corner.
        mPhotoSprite = Sprite.Create(mPhotoTexture, new Rect(0, 0, mPhotoTexture.width, mPhotoTexture.height), Vector2.zero);
        mIsGetPhoto = true;

        mPhotoImage.sprite = mPhotoSprite;
        // Hides the plus icon and the photo prompt so only the loaded picture shows on the photo
        // button.
        mPlusImage.SetActive(false);
        mTxtTip.SetActive(false);
    }
}
