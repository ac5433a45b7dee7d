/*
 * Shows a top-layer dialog for an upload in progress, with a message line and a percentage.
 * Callers set mType and the message through SetContentStr before opening. For the TeamLoading
 * type, UpdateCallback appends animated dots and copies the SDK_QiNiu upload percentage every
 * frame. It calls UpFail once PGlobalSetting's mUpPicOutTime is exceeded. Outside code reports the
 * result through UpSuc, which closes the dialog, or UpFail, which leaves it open with a failure
 * text; the close button works only after either has run.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class UI_MessageTooltip : PUISingleTon<UI_MessageTooltip>
{
    Button mCloseBtn;
    Text mTipTxt;
    Text mTipPercentTxt;

    int mFontSize = 30;
    bool mIsUpDone;

    public float mLoadTxtEffTime = .15f;
    public int mLoadPointCount = 6;
    string mTipContentStr;

    float mLoadingTxtEffectTime;
    /// <summary>
    /// Counts the dots appended since the last reset and goes back to 0 after mLoadPointCount dots.
    /// </summary>
    float mLoadIndex;


    public EMSGTOOLTIPType mType;
    float starttime;

    protected override void AwakeCallback()
    {
        SetUILayer(EUIlayer.Top);
        mUIRoot = PResMgr.GetObj("uiwidget__jz_shenqing");
        mUIRoot.transform.SetParent(this.transform, false);
        FindObj();
    }

    void FindObj()
    {
        mCloseBtn = PGetChild(this.gameObject, "close_Button", true).GetComponent<Button>();
        mCloseBtn.onClick.AddListener(CloseBtn);
        mTipTxt = PGetChild(this.gameObject, "Text03", true).GetComponent<Text>();
        mTipPercentTxt = PGetChild(this.gameObject, "Text02", true).GetComponent<Text>();
        mTipPercentTxt.text = "0%";
    }

    protected override void OnOpenUI()
    {
        // Reset on every open so the close button is blocked and the animation runs again.
        mIsUpDone = false;
        mTipTxt.text = mTipContentStr;


        switch (mType)
        {
            case EMSGTOOLTIPType.TeamLoading:
                // Both timers start at open: one paces the dots and the other measures the
                // timeout. Other types leave them untouched and get no animation.
                mLoadingTxtEffectTime = Time.time;
                starttime = Time.time;
                mTipPercentTxt.text = "0%";
                break;
        }
    }
    //上传成功状态
    public void UpSuc()
    {
        mIsUpDone = true;
        mTipPercentTxt.text = "100%";

        /////资料升级需要上传
        if (DATA_PlayerInfo.GetIns.mIsCheckStation)
        {

            // When mIsCheckStation is set, a successful upload is followed by HTTP request 125.
            // Its body has the form {"token":…, "info":{"fortressName":…, "introduction":…}}, with
            // the name and introduction taken from UI_CheckStation.
            JsonData mJsData = new JsonData();
            
            mJsData["token"] = DATA_PlayerInfo.GetIns.mUpLoadFortressInfoToken;
            JsonData mInfoJsData = new JsonData();
            mInfoJsData["fortressName"] = UI_CheckStation.GetIns.mFortressName;
            mInfoJsData["introduction"] = UI_CheckStation.GetIns.mIntroduction;
            mJsData["info"] = mInfoJsData;
            GameClient.GetIns.SendHttpReq(125, mJsData);
        }

        CloseUI();
    }

    public void UpFail()
    {
        mIsUpDone = true;
        mTipPercentTxt.text = "0%";
        mTipTxt.text = Singleton<Table.StrDicManager>.Instance.GetItem(364).Str;
        // Clearing the flag means a later UpSuc does not send request 125 for this attempt.
        DATA_PlayerInfo.GetIns.mIsCheckStation = false;
    }

    protected override void UpdateCallback()
    {
        if (mType == EMSGTOOLTIPType.TeamLoading && IsShow && !mIsUpDone)
        {
            // The timeout check runs before the dot animation, and the early return skips the
            // percent update, so the text keeps the "0%" that UpFail set.
            if (Time.time - starttime > PGlobalSetting.GetIns.mUpPicOutTime)
            {
                UpFail();
                return;
            }
            if (Time.time - mLoadingTxtEffectTime > mLoadTxtEffTime)
            {
                // With the defaults, one dot is added every 0.15 s. The first cycle appends to the
                // content text. After six dots, the next step replaces the text with dictionary
                // entry 365 and counting restarts.
                if (mLoadIndex >= mLoadPointCount)
                {
                    mLoadIndex = 0;
                    mTipTxt.text = Singleton<Table.StrDicManager>.Instance.GetItem(365).Str; ;
                }
                else
                {
                    mTipTxt.text = mTipTxt.text + ".";
                    mLoadIndex++;
                }

                mLoadingTxtEffectTime = Time.time;
            }
            // The "f2" format gives two decimals; for example, 37.5 shows as "37.50%".
            mTipPercentTxt.text = PCompSingleTon<SDK_QiNiu>.GetIns.progressPercent.ToString("f2") + "%";

        }
    }

    public void SetContentStr(string str)
    {
        mTipContentStr = str;
    }

    public void SetContentStr(int dicid)
    {
        mTipContentStr = Singleton<Table.StrDicManager>.Instance.GetItem(dicid).Str;
    }

    public void SetTextFontSize(int size)
    {
        mFontSize = size;
    }

    public void CloseBtn()
    {
        if (mIsUpDone)
        {
            CloseUI();
        }
    }
}
