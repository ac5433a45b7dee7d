/*
 * Head-picture picker with a camera button, an album button and a close button. The camera path
 * activates UI_AndroidTakePhoto and, when that reports done, handles the fixed file
 * "photocapture.jpg". The album path asks the Android activity held by SDKManager to open the
 * album. messgae takes a file name under persistentDataPath, starts an upload through SDK_QiNiu,
 * opens UI_UpPicProcess for progress and also loads the file locally. LoadTexture then stores the
 * picture as the player's head texture and sprite, bumps the head version, updates the head
 * dictionary and photo cache, and closes the picker.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UI_UpHead : PUISingleTon<UI_UpHead>
{

    Button mPaizhaoBtn;
    Button mTukuBtn;
    Button mCloseBtn;
    AndroidJavaObject androidJo;

    protected override void AwakeCallback()
    {
        SetUILayer(EUIlayer.Timer);

        GameObject obj = PResMgr.GetObj("uiwidget__xinxi_gai_tx");
        obj.transform.SetParent(this.transform, false);

        FindObj();
    }

    void FindObj()
    {
        mPaizhaoBtn = PGetChild(this.gameObject, "Button_paizhao", true).GetComponent<Button>();
        mPaizhaoBtn.onClick.AddListener(OnPaizhaoClick);

        mTukuBtn = PGetChild(this.gameObject, "Button_tuku", true).GetComponent<Button>();
        mTukuBtn.onClick.AddListener(OnTukuClick);

        mCloseBtn = PGetChild(this.gameObject, "close_Button", true).GetComponent<Button>();
        mCloseBtn.onClick.AddListener(CloseUI);


        if (Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            // Set only on Android; on other platforms androidJo stays null.
            androidJo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }

        this.gameObject.name = TagConfig.mUploadHeadName;

    }

    void OnPaizhaoClick()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false);

        PCompSingleTon<UI_AndroidTakePhoto>.GetIns.ActiveComp();
        // The callback is assigned after ActiveComp and replaces any earlier handler.
        PCompSingleTon<UI_AndroidTakePhoto>.GetIns.OnTakePhotoDone = AndroidTakePhotoMsg;
    }

    void OnTukuClick()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false);
        SDKManager.GetIns.mMainAndroidJO.Call("OpenAlbum", 40, 200);
    }

    void AndroidTakePhotoMsg()
    {
        messgae("photocapture.jpg");
    }

    void messgae(string str)
    {

        GGUIBugLog.Log("UploadHeadImagePath: " + str);

        string path = string.Empty;

        path = Application.persistentDataPath + "/" + str;

        GGUIBugLog.Log("Path: " + path);

        // The callbacks are cleared before uploading so handlers left by earlier uploads do not
        // fire for this one; UI_UpPicProcess tracks progress by polling progressPercent.
        PCompSingleTon<SDK_QiNiu>.GetIns.OnQiniuUpSuc = null;
        PCompSingleTon<SDK_QiNiu>.GetIns.OnQiniuUpFail = null;
        PCompSingleTon<SDK_QiNiu>.GetIns.OnQiniuUpProgress = null;

        PCompSingleTon<SDK_QiNiu>.GetIns.UploadHeadPicToQiNiu(DATA_PlayerInfo.GetIns.mUpLoadHeadToken,
            path, DATA_PlayerInfo.GetIns.mUpLoadHeadKey);

        UI_UpPicProcess.GetIns.OpenUI();

        // The local load starts right after the upload begins and does not wait for its result.
        messgae2(str);
    }

    void messgae2(string str)
    {
        string path = string.Empty;

        path = "file://" + Application.persistentDataPath + "/" + str;

        StartCoroutine(LoadTexture(path));
    }

    IEnumerator LoadTexture(string str)
    {
        WWW www = new WWW(str);
        yield return www;

        Texture2D tex = www.texture;
        DATA_PlayerInfo.GetIns.mHeadTexture2D = tex;
        // The sprite covers the whole texture, with its pivot at the bottom-left corner
        // (Vector2.zero).
        DATA_PlayerInfo.GetIns.mHeadSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height),
            Vector2.zero);
        DATA_PlayerInfo.GetIns.mIsHeadChange = true;

        //本地头像刷新
        DATA_PlayerInfo.GetIns.mIsHeadRefresh = true;
      
        // The version bump makes the cache check below compare against a new version.
        DATA_PlayerInfo.GetIns.mCreateHeadVersion++;
        // Removing the entry first avoids the exception that Dictionary.Add throws on a duplicate
        // key.
        if (DATA_OtherPlayerInfo.GetIns.mPlayerHeadDic.ContainsKey(DATA_PlayerInfo.GetIns.mCreatePlayerId))
        {
            DATA_OtherPlayerInfo.GetIns.mPlayerHeadDic.Remove(DATA_PlayerInfo.GetIns.mCreatePlayerId);
        }
        DATA_OtherPlayerInfo.GetIns.mPlayerHeadDic.Add(DATA_PlayerInfo.GetIns.mCreatePlayerId, DATA_PlayerInfo.GetIns.mHeadSprite);

        // The cache is written only when CheckPCache reports no entry for this id and new version;
        // the file is keyed by mUpLoadHeadKey.
        if (!PCompSingleTon<PhotoCacheCtrl>.GetIns.CheckPCache(DATA_PlayerInfo.GetIns.mCreatePlayerId, DATA_PlayerInfo.GetIns.mCreateHeadVersion))
        {
            //本地存储头像
            stPhotoCacheIndex temp = new stPhotoCacheIndex();
            temp.id = DATA_PlayerInfo.GetIns.mCreatePlayerId;
            temp.filename = DATA_PlayerInfo.GetIns.mUpLoadHeadKey;
            temp.version = DATA_PlayerInfo.GetIns.mCreateHeadVersion;

            PCompSingleTon<PhotoCacheCtrl>.GetIns.ChangePCache(temp,tex);
        }

        CloseUI();
    }
}
