/*
 * Progress dialog shown on the logo layer while a picture upload runs. After opening,
 * UpdateCallback copies SDK_QiNiu's progressPercent into the percent text every frame until UpSuc
 * or UpFail is called. UpSuc closes the dialog at once, while UpFail leaves the failure text on
 * screen. The close button works only after either has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_UpPicProcess : PUISingleTon<UI_UpPicProcess>
{
    Text mProcessNumTxt;
    Text mTipTxt;

    bool mIsUpDone;

    Button mCloseBtn;

    protected override void AwakeCallback()
    {
        SetUILayer(EUIlayer.Logo);

        mUIRoot = PResMgr.GetObj("uiwidget__sc_jindu");
        mUIRoot.transform.SetParent(this.transform, false);

        mProcessNumTxt = PGetChild(this.gameObject, "Text01", true).GetComponent<Text>();
        mTipTxt = PGetChild(this.gameObject, "Text03", true).GetComponent<Text>();

        mCloseBtn = PGetChild(this.gameObject, "close_Button", true).GetComponent<Button>();
        mCloseBtn.onClick.AddListener(CloseBtn);
        mProcessNumTxt.text = "0%";
    }

    protected override void OnOpenUI()
    {
        // Reset on each open so the close button is blocked again and polling resumes.
        mIsUpDone = false;

        mProcessNumTxt.text = "0%";
        mTipTxt.text = Singleton<Table.StrDicManager>.Instance.GetItem(354).Str;
    }
    protected override void UpdateCallback()
    {
        if (IsShow && !mIsUpDone)
        {
            // Shown with two decimals; for example, 12.3 appears as "12.30%".
            mProcessNumTxt.text = PCompSingleTon<SDK_QiNiu>.GetIns.progressPercent.ToString("f2") + "%";
        }
    }


    public void UpSuc()
    {
        mIsUpDone = true;

        mProcessNumTxt.text = "100%";
        mTipTxt.text = Singleton<Table.StrDicManager>.Instance.GetItem(355).Str;

        CloseUI();
    }

    public void UpFail()
    {
        mIsUpDone = true;
        mProcessNumTxt.text = "0%";
        mTipTxt.text = Singleton<Table.StrDicManager>.Instance.GetItem(356).Str;
    }

    public void CloseBtn()
    {
        if (mIsUpDone)
        {
            CloseUI();
        }
    }
}
