/*
 * A reusable dialog on the top UI layer with three layouts chosen by mTipContent: a fixed energy
 * warning, a single centred confirm button, or confirm and cancel side by side. Content, labels
 * and font size are read when it opens, so they must be set before opening. OnOpenUI clears both
 * callbacks, the close flags and all button listeners before building the layout, so OnConfirmClk
 * and OnCancelClk must be assigned after opening. OnCloseUI restores the default labels and font
 * size 50 and stops any countdown, so customisations last for one showing.
 */
using Table;

using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;
using LitJson;

public class UI_MessageBox : PUISingleTon<UI_MessageBox>
{
    public bool mIsConfirmClose = true;
    public bool mIsCancelClose = true;


    GameObject mConfirm;
    Button mConfirmBtn;
    public PAction OnConfirmClk;
    Text mConfirmText;
    GameObject mCancel;
    Button mCancelBtn;
    Text mCancelText;
    public PAction OnCancelClk;
    GameObject mTipText;
    Text mTipContentText;
    string mTipContentStr;
    string mConfirmStr = "确认";
    string mCancelStr = "取消";
    int mFontSize = 50;

    public bool misCountDown;
    public float mStartCountTime;
    public int mCurCD;
    public string mCDStr;

    public EMSGBOX_CONTENT mTipContent;

    protected override void AwakeCallback()
    {
		SetUILayer(EUIlayer.SuperLayer);
        mUIRoot = (GameObject)PResMgr.GetObj("uiwidget__ty_xinxitishi");
        mUIRoot.transform.SetParent(transform, false);
        FindObj();
    }

    void FindObj()
    {
        mConfirm = PGetChild(gameObject, "queren_botton", true);
        mConfirmBtn = mConfirm.GetComponent<Button>();
        mConfirmText = PGetChild(mConfirm, "Text_queren", true).GetComponent<Text>();
        mCancel = PGetChild(gameObject, "quxiao_botton", true);
        mCancelBtn = mCancel.GetComponent<Button>();
        mCancelText = PGetChild(mCancel, "Text_quxiao", true).GetComponent<Text>();
        mTipText = PGetChild(gameObject, "wenzi", true);
        mTipContentText = mTipText.GetComponent<Text>();
    }

    public void SetContentStr(string str)
    {
        mTipContentStr = str;
    }

    public void SetContentStr(int dicid)
    {
        mTipContentStr = Singleton<Table.StrDicManager>.Instance.GetItem(dicid).Str;
    }

    public void SetConfirmStr(string str)
    {
        mConfirmStr = str;
    }

    public void SetCancelStr(string str)
    {
        mCancelStr = str;
    }

    public void SetTextFontSize(int size)
    {
        mFontSize = size;
    }

    protected override void OnOpenUI()
    {
        OnConfirmClk = null;
        OnCancelClk = null;
        mIsConfirmClose = false;
        mIsCancelClose = false;
        mConfirmBtn.onClick.RemoveAllListeners();
        mCancelBtn.onClick.RemoveAllListeners();
        // Any other mTipContent value leaves both buttons without listeners.
        switch (mTipContent)
        {
            case EMSGBOX_CONTENT.EnergyOut:
                EnergyOut();
                break;
            case EMSGBOX_CONTENT.SingleBtn:
                SingleBtn();
                break;
            case EMSGBOX_CONTENT.DoubleBtn:
                DoubleBtn();
                break;
        }
    }

    #region 能量充足时使用能量块
    void EnergyOut()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");
        // This layout ignores the content string, label strings and font size set by the caller.
        mTipContentText.text = "此能量块的能量已超出需要的能量，是否继续使用?";
        mConfirm.GSetActive(true);
        // Confirm sits on the right at x 151 and cancel on the left at x -151, both 216 units
        // below centre.
        mConfirm.transform.localPosition = new Vector3(151, -216f, 0);
        mConfirmText.text = "确认";
        mCancel.GSetActive(true);
        mCancel.transform.localPosition = new Vector3(-151, -216f, 0);
        mCancelText.text ="取消";

        mConfirmBtn.onClick.AddListener(ClickConfirm);
        mCancelBtn.onClick.AddListener(ClickCancel);
    }
    #endregion

    #region 单按钮提示信息
    void SingleBtn()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");
        mTipContentText.text = mTipContentStr;
        mTipContentText.fontSize = mFontSize;
        mConfirm.GSetActive(true);
        mConfirm.transform.localPosition = new Vector3(0, -216f, 0);
        mConfirmText.text = mConfirmStr;
        mConfirmBtn.onClick.AddListener(ClickConfirm);

        mCancel.GSetActive(false);
    }
    #endregion

    #region 双按钮提示信息
    void DoubleBtn()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");
        mTipContentText.text = mTipContentStr;
        mTipContentText.fontSize = mFontSize;
        mConfirm.GSetActive(true);
        mConfirm.transform.localPosition = new Vector3(151, -216f, 0);
        mConfirmText.text = mConfirmStr;
        mCancel.GSetActive(true);
        mCancel.transform.localPosition = new Vector3(-151, -216f, 0);
        mCancelText.text = mCancelStr;

        mConfirmBtn.onClick.AddListener(ClickConfirm);
        mCancelBtn.onClick.AddListener(ClickCancel);
    }
    #endregion


    // 按钮事件
    void ClickConfirm()
    {
        // The flag is set before the callback runs, so the callback can set it back to false to
        // keep the box open; with no callback the box always closes.
        mIsConfirmClose = true;
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");
        if (OnConfirmClk != null)
        {
            OnConfirmClk();
        }
        if (mIsConfirmClose)
        {
            CloseUI();
        }
    }

    void ClickCancel()
    {
        // Same rule as ClickConfirm: OnCancelClk may clear mIsCancelClose to keep the box open.
        mIsCancelClose = true;
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");
        if (OnCancelClk != null)
        {
            OnCancelClk();
        }
        if (mIsCancelClose)
        {
            CloseUI();
        }
    }

    protected override void OnCloseUI()
    {
        // mTipContentStr is not reset, so a later opening reuses it unless it is replaced.
        misCountDown = false;
        mConfirmStr = "确认";
        mCancelStr = "取消";
        mFontSize = 50;
    }


    public void CountDownSetContentStr(string str, int countdown)
    {
        misCountDown = true;
        // Uses real time, so the countdown keeps running even when the time scale is 0.
        mStartCountTime = Time.realtimeSinceStartup;
        mCurCD = countdown;
        mCDStr = str;
    }

    protected override void UpdateCallback()
    {
        if (misCountDown)
        {
            float cur = Time.realtimeSinceStartup;
            // Elapsed time is truncated to whole seconds, so a 10 second countdown shows 7 after
            // 3.7 seconds. At 0 or below the value clamps to 0 and updating stops.
            int nCD = mCurCD - (int)(cur - mStartCountTime);
            if (nCD <= 0)
            {
                nCD = 0;
                misCountDown = false;
            }
            // Overwrites the message text every frame while counting, replacing the text the
            // layout set.
            mTipContentText.text = (mCDStr + "\n" + nCD.ToString() + "秒");
        }
    }
}
