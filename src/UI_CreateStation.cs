/*
 * Collects a photo, a name and a description for a new station, then sends them with a position as
 * HTTP request 10. The photo button hands off to the UI_AndroidTakePhoto component, whose
 * completion callback loads photocapture.jpg from persistent data into the preview. Apply checks,
 * in order, that a photo was taken, that a name is present and that the name is legal, showing a
 * message and stopping at the first failure. The bag item index comes from SetBagItemIndex and
 * stays 0 if that was never called.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System.IO;
using Holoville.HOTween;
using Table;

public class UI_CreateStation : PUISingleTon<UI_CreateStation>
{
    Button mCloseBtn;

    Button mPhotoBtn;
    Image mPhotoImage;
    Button mApplyBtn;
    GameObject mPlusImage;
    GameObject mTxtTip;
    Text mPhotoTxt;

    InputField mNameTxt;
    InputField mDescriptionTxt;
    Text mRequestInfoTxt;

		    
    int mBagItemIndex;

    Texture2D mPhotoTexture;
    Sprite mPhotoSprite;
    bool mIsGetPhoto = false;

    string tempLa = "0";
    string tempLo= "0";


    AndroidJavaObject androidJo ;
    protected override void AwakeCallback()
    {
        SetDestroyImmediate(true);
        SetUILayer(EUIlayer.BaseLayer);
        mUIRoot = (GameObject)PResMgr.GetObj("uipanel__cj_new_jizhan");
        mUIRoot.transform.SetParent(transform, false);
        FindObj();

    }

    
    void FindObj()
    {
        mCloseBtn = PGetChild(gameObject, "close_Button", true).GetComponent<Button>();
        mCloseBtn.onClick.AddListener(CloseUI);

        mPhotoBtn = PGetChild(gameObject, "jz_di", true).GetComponent<Button>();
        mPhotoBtn.onClick.AddListener(OnPhotoBtnClk);
        mPhotoImage = PGetChild(mPhotoBtn.gameObject, "jz_tu", true).GetComponent<Image>();
        mPlusImage = PGetChild(mPhotoBtn.gameObject, "tianjia", true);
        mTxtTip = PGetChild(mPhotoBtn.gameObject, "paizhao", true);

        mPhotoTxt = mTxtTip.GetComponent<Text>();
        mPhotoTxt.text = Singleton<StrDicManager>.Instance.GetItem(218).Str;

        mApplyBtn = PGetChild(gameObject, "sq_botton", true).GetComponent<Button>();
        mApplyBtn.onClick.AddListener(OnApplyBtnClk);

        mNameTxt = PGetChild(gameObject, "name", true).GetComponent<InputField>();
        // Limits the station name to 10 characters while the player types.
        mNameTxt.characterLimit = 10;        

        mDescriptionTxt = PGetChild(gameObject, "neirong", true).GetComponent<InputField>();

        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            androidJo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }

        gameObject.name = "UploadHeadImage";

    }

    protected override void OnOpenUI()
    {
    }

    public void SetBagItemIndex(int value)
    {
        mBagItemIndex = value;
    }

    void OnPhotoBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");
        PCompSingleTon<UI_AndroidTakePhoto>.GetIns.ActiveComp();
        // Assigned on every click, replacing any earlier handler on the shared photo component.
        PCompSingleTon<UI_AndroidTakePhoto>.GetIns.OnTakePhotoDone = AndroidTakePhotoMsg;
    }

    void AndroidTakePhotoMsg()
    {
        messgae("photocapture.jpg");
    }


    void OnApplyBtnClk()
    {
        
        if (!mIsGetPhoto)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(108);
            return;
        }

        if (string.IsNullOrEmpty(mNameTxt.text))
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(Singleton<StrDicManager>.Instance.GetItem(298).Str);
            return;
        }

        if (!Global.CheakNameIsLegal(mNameTxt.text))
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(360);
            return;
        }

        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");
        JsonData jd = new JsonData();
        jd["bagItemId"] = mBagItemIndex;
        jd["fortressName"] = mNameTxt.text;

        if (string.IsNullOrEmpty(mDescriptionTxt.text))
        {
            jd["description"] = Singleton<StrDicManager>.Instance.GetItem(239).Str;
        }
        else
        {
            jd["description"] = mDescriptionTxt.text;
        }
        jd["requestInfo"] = string.Empty;
        // In the editor the position is the main role's x and z converted by Common.GpsOfGamePos;
        // on devices it is the location SDK's stored position. In both cases x is sent as latitude
        // and y as longitude.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            Vector2 gpsPos = Common.GpsOfGamePos(PCompSingleTon<MainRole>.GetIns.transform.position.x, PCompSingleTon<MainRole>.GetIns.transform.position.z);
            jd["latitude"] = (double)gpsPos.x;
            jd["longitude"] = (double)gpsPos.y;
        }
        else
        {
            jd["latitude"] = (double)PCompSingleTon<SDK_Location>.GetIns.mLocationPos.x;
            jd["longitude"] = (double)PCompSingleTon<SDK_Location>.GetIns.mLocationPos.y;
        }

        // The photo itself is not in this payload; only its file name was stored on
        // SceneCtrl.mPhotoPath when it was taken.
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(10, jd);
    }


    void messgae(string str)
    {
        GGUIBugLog.Log(("UploadHeadImagePath: " + str));
        // The bare file name goes to SceneCtrl, and messgae2 turns it into a full URL for loading.
        PCompSingleTon<SceneCtrl>.GetIns.mPhotoPath = str;
        messgae2(str);
    }



    void messgae2(string str)
    {
        string url = string.Empty;
 
        url = "file://" +UnityEngine.Application.persistentDataPath +"/" + str;
        StartCoroutine(LoadTexture(url));
    }

    IEnumerator LoadTexture(string str)
    {
        WWW www = new WWW(str);

        yield return www;

        // Runs once the load has finished; the sprite covers the whole texture and has its pivot
        // at the bottom-left corner.
        mPhotoTexture = www.texture;
        mPhotoSprite = Sprite.Create(mPhotoTexture, new Rect(0, 0, mPhotoTexture.width, mPhotoTexture.height), Vector2.zero);

        // OnApplyBtnClk gets past its first check only once this flag is set.
        mIsGetPhoto = true;
        mPhotoImage.sprite = mPhotoSprite;
        mPlusImage.SetActive(false);
        mTxtTip.SetActive(false);
    }
}
