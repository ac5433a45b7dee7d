/*
 * Takes a camera photo for a new character, then uploads it and shows it locally at the same time.
 * The camera button registers AndroidTakePhotoMsg with UI_AndroidTakePhoto. When that fires,
 * messgae builds the disk path, hides the picker, wires the SDK_QiNiu callbacks and starts the
 * upload. messgae2 then starts LoadTexture on a file URL. LoadTexture stores the texture and
 * sprite in DATA_PlayerInfo, replaces the player's entry in the shared head dictionary, caches the
 * photo if it is not cached yet, and closes the screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Head photo picker at character creation; upload results go to UI_TitleCreat, and the photo is
/// cached as version 0.
/// </summary>
public class UI_UpHeadFirst : PUISingleTon<UI_UpHeadFirst>
{

    Button mPaizhaoBtn;
    Button mTukuBtn;
    Button mCloseBtn;
    AndroidJavaObject androidJo;

    public PAction OnStartUp;

    protected override void AwakeCallback()
    {
        SetUILayer(EUIlayer.Logo);
        SetDestroyImmediate(true);
        mUIRoot = PResMgr.GetObj("uiwidget__xinxi_gai_tx");
        mUIRoot.transform.SetParent(this.transform, false);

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
            androidJo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }

        this.gameObject.name = TagConfig.mUploadHeadName;

    }

    protected override void OnOpenUI()
    {
        // messgae hides mUIRoot, so opening again must re-show it; otherwise a reopened picker
        // would show nothing.
        PSetActive(mUIRoot, true);
    }
    void OnPaizhaoClick()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false);

        PCompSingleTon<UI_AndroidTakePhoto>.GetIns.ActiveComp();
        // This is an assignment, not +=, so it replaces whatever handler another screen left
        // there.
        PCompSingleTon<UI_AndroidTakePhoto>.GetIns.OnTakePhotoDone = AndroidTakePhotoMsg;
    }

    void OnTukuClick()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false);
        SDKManager.GetIns.mMainAndroidJO.Call("OpenAlbum", 40, 200);
    }

    void AndroidTakePhotoMsg()
    {
        // The capture is read back by a fixed file name, so every camera photo resolves to the
        // same path.
        messgae("photocapture.jpg");
    }

    void messgae(string str)
    {

        GGUIBugLog.Log("UploadHeadImagePath: " + str);

        string path = string.Empty;

        path = Application.persistentDataPath + "/" + str;

        GGUIBugLog.Log("Path: " + path);

        //首次头像上传 回调
        if(OnStartUp!=null)
        {
            // OnStartUp runs before the upload starts, and the root is hidden so the picker is
            // gone while the photo uploads.
            OnStartUp();
        }
        mUIRoot.SetActive(false);
        // Unlike UI_UpHead, the callbacks are set before the upload call, so UI_TitleCreat gets
        // success, failure and progress.
        PCompSingleTon<SDK_QiNiu>.GetIns.OnQiniuUpSuc = UI_TitleCreat.GetIns.OnPhotoUpSuc;
        PCompSingleTon<SDK_QiNiu>.GetIns.OnQiniuUpFail = UI_TitleCreat.GetIns.OnPhotoUpFail;
        PCompSingleTon<SDK_QiNiu>.GetIns.OnQiniuUpProgress = UI_TitleCreat.GetIns.OnPhoteUpProgress;
        // The upload key is also stored as the cache filename in LoadTexture, so the cached file
        // and the uploaded object share one name.
        PCompSingleTon<SDK_QiNiu>.GetIns.UploadHeadPicToQiNiu(DATA_PlayerInfo.GetIns.mUpLoadHeadToken,
            path, DATA_PlayerInfo.GetIns.mUpLoadHeadKey);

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
        // The sprite spans the whole texture and uses Vector2.zero, a bottom-left pivot.
        DATA_PlayerInfo.GetIns.mHeadSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height),
            Vector2.zero);
        DATA_PlayerInfo.GetIns.mIsHeadChange = true;

        //本地头像刷新
        DATA_PlayerInfo.GetIns.mIsHeadRefresh = true;

        // Remove before Add, because Dictionary.Add throws on a key that is already present.
        if (DATA_OtherPlayerInfo.GetIns.mPlayerHeadDic.ContainsKey(DATA_PlayerInfo.GetIns.mCreatePlayerId))
        {
            DATA_OtherPlayerInfo.GetIns.mPlayerHeadDic.Remove(DATA_PlayerInfo.GetIns.mCreatePlayerId);
        }
        DATA_OtherPlayerInfo.GetIns.mPlayerHeadDic.Add(DATA_PlayerInfo.GetIns.mCreatePlayerId, DATA_PlayerInfo.GetIns.mHeadSprite);

        // The first photo always uses version 0, and the player's head version counter is not
        // raised.
        if (!PCompSingleTon<PhotoCacheCtrl>.GetIns.CheckPCache(DATA_PlayerInfo.GetIns.mCreatePlayerId,0))
        {
            //本地存储头像
            stPhotoCacheIndex temp = new stPhotoCacheIndex();
            temp.id = DATA_PlayerInfo.GetIns.mCreatePlayerId;
            temp.filename = DATA_PlayerInfo.GetIns.mUpLoadHeadKey;
            temp.version = 0;

            PCompSingleTon<PhotoCacheCtrl>.GetIns.ChangePCache(temp, tex);
        }

        // Closing happens when the local load finishes, whatever the upload's state; upload
        // results reach UI_TitleCreat through the callbacks instead.
        CloseUI();
    }

}
