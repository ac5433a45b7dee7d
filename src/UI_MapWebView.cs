/*
 * Runs a map screen whose content is shown in a separate web view controlled by the SDK_UniWebView
 * singleton, and lets the user share a screenshot of it. The screen finds its widgets once at
 * awake and then reopens the web view on each open and on each change of the track hour. Three
 * values go into every OpenWebView call: the toggle's isOn, mTrackHour, and mIsNewOpen, which is
 * true on a fresh open and false after a level change. The two share buttons start one capture
 * coroutine each, and the shared Global.mIsCapture flag keeps captures from overlapping.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_MapWebView : PUISingleTon<UI_MapWebView>
{
    Button mBackBtn;
    Button mSharBtn;
    Button mSharMomentsBtn;
    Toggle mTrackToggle;

    GameObject mTempPanel;
    Text mLevelText;

    Button mLevelBtn1;
    Button mLevelBtn2;
    Button mLevelBtn3;
    Button mLevelBtn4;
    Button mLevelBtn5;
    Button mLevelBtn6;

    GameObject mTitleText;

    /// <summary>
    /// Awake sets this to 0, so until a level button sets it, every OpenWebView call gets 0 hours.
    /// </summary>
    int mTrackHour = 48;

    /// <summary>
    /// Passed to OpenWebView as its third argument. OnOpenUI sets it to true and each level handler
    /// sets it to false.
    /// </summary>
    bool mIsNewOpen = true;

    protected override void AwakeCallback()
    {
        SetUILayer(EUIlayer.SecUIWindowLayer);

        mUIRoot = PResMgr.GetObj("uipanel__map_ck_guiji");
        mUIRoot.transform.SetParent(this.transform, false);

        mBackBtn = this.PGetChild(mUIRoot, "ButtonBack", true).GetComponent<Button>();
        mBackBtn.onClick.AddListener(OnButtonBackClk);

        mSharBtn = this.PGetChild(mUIRoot, "hy_botton", true).GetComponent<Button>();
        mSharBtn.onClick.AddListener(OnShareBtnClk);

        mSharMomentsBtn = this.PGetChild(mUIRoot, "pyq_botton", true).GetComponent<Button>();
        mSharMomentsBtn.onClick.AddListener(OnShareMomentsBtnClk);

        mTrackToggle = this.PGetChild(mUIRoot, "kaiguan01", true).GetComponent<Toggle>();

        mTempPanel = this.PGetChild(mUIRoot, "Button_time", true);
        mLevelBtn1 = this.PGetChild(mTempPanel, "1xiaoshi",true).GetComponent<Button>();
        mLevelBtn2 = this.PGetChild(mTempPanel, "2xiaoshi",true).GetComponent<Button>();
        mLevelBtn3 = this.PGetChild(mTempPanel, "5xiaoshi",true).GetComponent<Button>();
        mLevelBtn4 = this.PGetChild(mTempPanel, "12xiaoshi",true).GetComponent<Button>();
        mLevelBtn5 = this.PGetChild(mTempPanel, "24xiaoshi",true).GetComponent<Button>();
        mLevelBtn6 = this.PGetChild(mTempPanel, "48xiaoshi",true).GetComponent<Button>();
        mLevelText = this.PGetChild(mTempPanel, "Text_queren",true).GetComponent<Text>();

        mTitleText = this.PGetChild(mUIRoot, "title_Text01",true);
        mTitleText.SetActive(false);

        mLevelBtn1.onClick.AddListener(OnLevelBtnClk1);
        mLevelBtn2.onClick.AddListener(OnLevelBtnClk2);
        mLevelBtn3.onClick.AddListener(OnLevelBtnClk3);
        mLevelBtn4.onClick.AddListener(OnLevelBtnClk4);
        mLevelBtn5.onClick.AddListener(OnLevelBtnClk5);
        mLevelBtn6.onClick.AddListener(OnLevelBtnClk6);

        // All six level buttons start hidden. Their listeners are attached anyway, so the buttons
        // work as soon as other code shows them.
        mLevelBtn1.gameObject.SetActive(false);
        mLevelBtn2.gameObject.SetActive(false);
        mLevelBtn3.gameObject.SetActive(false);
        mLevelBtn4.gameObject.SetActive(false);
        mLevelBtn5.gameObject.SetActive(false);
        mLevelBtn6.gameObject.SetActive(false);

        mTrackHour = 0;

        // Placeholder label with no hour count, matching mTrackHour being 0.
        mLevelText.text = "最近--小时";

        mTrackToggle.isOn = false;
        // With the component disabled the user cannot switch the toggle, so the first argument to
        // OpenWebView stays false.
        mTrackToggle.enabled = false;
    }

    protected override void OnOpenUI()
    {
        mIsNewOpen = true;
        ShowWebView();
    }

    void OnToggleClk(bool val)
    {
        if (SDK_UniWebView.GetIns.mIsShow)
        {
            SDK_UniWebView.GetIns.OpenWebView(mTrackToggle.isOn, mTrackHour, true);
        }
    }

    void OnButtonBackClk()
    {
        // In the editor CloseUI runs here and also again at the end of the method.
        if(Application.platform == RuntimePlatform.WindowsEditor || Application.platform  == RuntimePlatform.OSXEditor)
        {
            CloseUI();
        }
        UI_MainUI.GetIns.BackToTheMain();
        
        SDK_UniWebView.GetIns.StopLoad();

        // Hides the web view with no transition edge over 0.4 seconds, after loading has been
        // stopped.
        SDK_UniWebView.GetIns.mUniWebView.Hide(false, UniWebViewTransitionEdge.None, 0.4F, null);

        CloseUI();
    }

    void OnShareBtnClk()
    {
        // A capture that is still running blocks this click, so two coroutines never write the
        // same file at once.
        if (Global.mIsCapture)
        {
            return;
        }
        Global.mIsCapture = true;
        StartCoroutine(GetCaptureChat());
    }

    void OnShareMomentsBtnClk()
    {
        if (Global.mIsCapture)
        {
            return;
        }
        Global.mIsCapture = true;
        StartCoroutine(GetCaptureMoments());
    }
        
    /// <summary>
    /// Every level handler follows one pattern. It ignores the click while the web view is not
    /// shown, and it ignores a click on the hour already chosen so the page is not reloaded.
    /// Otherwise it stores the hour, updates the label and reopens the web view as a change rather
    /// than a fresh open. Example: pressing the 5-hour button while mTrackHour is 2 sets 5, the
    /// label text and mIsNewOpen = false, then calls ShowWebView.
    /// </summary>
    void OnLevelBtnClk1()
    {
        if (!SDK_UniWebView.GetIns.mIsShow)
        {
            return;
        }

        if (mTrackHour == 1)
        {
            return;
        }
        mTrackHour = 1;
        mLevelText.text = "最近1小时";
        mIsNewOpen = false;

        ShowWebView();
    }

    void OnLevelBtnClk2()
    {
        if (!SDK_UniWebView.GetIns.mIsShow)
        {
            return;
        }

        if (mTrackHour == 2)
        {
            return;
        }
        mTrackHour = 2;
        mLevelText.text = "最近2小时";
        mIsNewOpen = false;

        ShowWebView();
    }

    void OnLevelBtnClk3()
    {
        if (!SDK_UniWebView.GetIns.mIsShow)
        {
            return;
        }

        if (mTrackHour == 5)
        {
            return;
        }
        mTrackHour = 5;
        mLevelText.text = "最近5小时";
        mIsNewOpen = false;

        ShowWebView();
    }

    void OnLevelBtnClk4()
    {
        if (!SDK_UniWebView.GetIns.mIsShow)
        {
            return;
        }

        if (mTrackHour == 12)
        {
            return;
        }
        mTrackHour = 12;
        mLevelText.text = "最近12小时";
        mIsNewOpen = false;

        ShowWebView();
    }

    void OnLevelBtnClk5()
    {
        if (!SDK_UniWebView.GetIns.mIsShow)
        {
            return;
        }

        if (mTrackHour == 24)
        {
            return;
        }
        mTrackHour = 24;
        mLevelText.text = "最近24小时";
        mIsNewOpen = false;

        ShowWebView();
    }

    private void OnLevelBtnClk6()
    {
        if (!SDK_UniWebView.GetIns.mIsShow)
        {
            return;
        }

        if (mTrackHour == 48)
        {
            return;
        }
        mTrackHour = 48;
        mLevelText.text = "最近48小时";
        mIsNewOpen = false;

        ShowWebView();
    }


    /// <summary>
    /// The single place where this screen passes the toggle state, the hour and the fresh-open flag
    /// to the web view.
    /// </summary>
    private void ShowWebView()
    {
        SDK_UniWebView.GetIns.OpenWebView(mTrackToggle.isOn, mTrackHour,mIsNewOpen);
    }

    IEnumerator GetCaptureChat()
    {
        // ReadPixels reads the screen buffer, so the coroutine waits for the end of the frame,
        // when rendering has finished, before it reads.
        yield return new WaitForEndOfFrame();
        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        // Copies the whole screen, from 0,0 to Screen.width by Screen.height, into the texture.
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        // The PNG is encoded before Compress runs, so the file holds the uncompressed pixels.
        byte[] imagebytes = tex.EncodeToPNG();
        tex.Compress(false);
        // Both share paths write the same file name under persistentDataPath, so each capture
        // overwrites the previous one.
        System.IO.File.WriteAllBytes(Application.persistentDataPath + "/screencapture.png", imagebytes);
        Destroy(tex);

        if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Global.mIsCapture is cleared only inside this platform branch, after the share call
            // returns.
            SDK_Share.GetIns.ShareCurScreenToWeChat();
            Global.mIsCapture = false;
        }
    }

    IEnumerator GetCaptureMoments()
    {
        // Same steps as GetCaptureChat; only the share call differs.
        yield return new WaitForEndOfFrame();
        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        byte[] imagebytes = tex.EncodeToPNG();
        tex.Compress(false);
        System.IO.File.WriteAllBytes(Application.persistentDataPath + "/screencapture.png", imagebytes);
        Destroy(tex);

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            SDK_Share.GetIns.ShareCurScreenToWeChatMoments();
            Global.mIsCapture = false;
        }
    }
}
