/*
 * Drives the title loading screen, where a progress bar fills in stages toward targets set by
 * callers, with tip text and logo animations. A dialog can offer a resource download or say that
 * the server is closed. Opening the UI starts the first stage and calls OnFirstEnd when that stage
 * ends; StartCheck and CheckEnd raise the target, and reaching 1 plays the final animation and
 * raises OnRealEnter. The checkup flag lets only the first call to ShowConfirmToUp or ShowTemp
 * open the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class UI_EmptyForLoadingWnd : PUISingleTon<UI_EmptyForLoadingWnd>
{

    private bool isOpen = false;
    Animator mLogoAnim;

    GameObject mConfirmUpPanel;
    Text mUpSizeTip;
    Button mConfirmBtn;
    Button mCancelBtn;
    Text mTipTxt;
    GameObject mLogo;
    RectTransform mProgressTransform;
    GameObject mBaseBack;

    private float mTargetRate = 0f;
    private float mCurRate = 0f;
    private float mMaxWidth = 432f;

    private float mFirstRate = 0.3f;
    private bool first = false;
    private bool second = false;
    private bool checkup = false;
    protected override void AwakeCallback()
    {
        base.SetUILayer(EUIlayer.BottomMost);
        Object UIPrefab = Resources.Load("TestUI/title_loading");
        mUIRoot = Object.Instantiate(UIPrefab) as GameObject;
        mUIRoot.name = UIPrefab.name;
        mUIRoot.transform.SetParent(transform, false);

        mLogo = PGetChild(mUIRoot, "logo");
        mLogoAnim = mLogo.GetComponent<Animator>();
        mBaseBack = PGetChild(mUIRoot, "Screen_heart_z");
        mProgressTransform = PGetChild(mUIRoot, "tiao").GetComponent<RectTransform>();

        mConfirmUpPanel = PGetChild(mUIRoot, "ty_xinxitishi");
        mUpSizeTip = PGetChild(mConfirmUpPanel, "wenzi").GetComponent<Text>();
        mConfirmBtn = PGetChild(mConfirmUpPanel, "queren_botton").GetComponent<Button>();
        mCancelBtn = PGetChild(mConfirmUpPanel, "quxiao_botton").GetComponent<Button>();      

        mTipTxt = PGetChild(mUIRoot,"TextTip").GetComponent<Text>();


        mConfirmBtn.onClick.AddListener(ConfirmToUp);
        mCancelBtn.onClick.AddListener(CancelUp);
    }
    /// <summary>
    /// Starts the first stage toward a random target of 0.4–0.5 and passes FirstLoadEnd and 2f to
    /// Invoke to end it.
    /// </summary>
    protected override void OnOpenUI()
    {
        mLogoAnim.Play("title_loading01");
        mTargetRate = Random.Range(0.4f, 0.5f);
        first = true;
        Invoke(FirstLoadEnd, 2f);

    }

    void FirstLoadEnd()
    {
        first = false;
        mLogoAnim.Play("title_loading_stop");
        if (OnFirstEnd != null)
        {
            OnFirstEnd.Invoke();
        }
    }
    public void StartCheck()
    {

        mTargetRate = Random.Range(0.7f, 0.8f);
        mTipTxt.text = "连接至轨道卫星进行定位...";
    }

    public void CheckEnd()
    {
        mTargetRate = 1f;
        second = true;
        mTipTxt.text = "通讯正常！正在启动猎人终端...";
 
    }

    /// <summary>
    /// The bar width is set from mCurRate before it grows. Each step adds deltaTime / 2 * target,
    /// so any target is reached in about two seconds. Example: target 1 from 0.45 grows by 0.5 per
    /// second and takes about 1.1 seconds. The bar moves only while first or second is set.
    /// </summary>
    protected override void UpdateCallback()
    {
        if (first && mCurRate < mTargetRate)
        {

            mProgressTransform.sizeDelta = new Vector2(mMaxWidth * mCurRate, mProgressTransform.sizeDelta.y);
            mCurRate += Time.deltaTime / 2f * mTargetRate;
        }


        if (second && mCurRate < mTargetRate)
        {
            mProgressTransform.sizeDelta = new Vector2(mMaxWidth * mCurRate, mProgressTransform.sizeDelta.y);
            mCurRate += Time.deltaTime / 2f * mTargetRate;
        }

        if (mCurRate >= mTargetRate)
        {
            // Zeroing the target makes this branch run once; afterwards mCurRate is never below 0,
            // so the bar stops.
            if (mTargetRate == 1f)
            {
                mTargetRate = 0f;
                mLogoAnim.Play("title_loading02_born");
                if (OnRealEnter != null)
                {
                    OnRealEnter.Invoke();
                }
            }
        }
    }
    public void ShowConfirmToUp()
    {
        if (checkup)
            return;
        checkup = true;
        mConfirmUpPanel.SetActive(true);
        // The size is divided by 1024 and shown with two decimals, so 5120 shows as 5.00.
        mUpSizeTip.text = "检测到猎人终端更新(" + (PCompSingleTon<PResUpdateMgr>.GetIns.mNeedDownLoadSize / 1024f).ToString("f2") + "M)\n是否下载？";


    }
    void ConfirmToUp()
    {

        mConfirmUpPanel.SetActive(false);
        mTipTxt.text = string.Empty;
        Invoke(StartUp, 0.5f);

    }

    /// <summary>
    /// Opens the data update UI, switches the game state to resource loading and starts resource
    /// processing.
    /// </summary>
    void StartUp()
    {
        UI_GameDataUp.GetIns.OpenUI();
        Global.GameState = EGameState.GAME_LoadRes;
        PCompSingleTon<UpdateResManager>.GetIns.ProcessRes();
    }


    public void ShowBaseBack()
    {
        mTipTxt.gameObject.SetActive(false);
        mBaseBack.SetActive(true);
    }
    void CancelUp()
    {
        Application.Quit();
    }

    public PAction OnFirstEnd;
    public PAction OnConfrimToUp;
    public PAction OnRealEnter;

    public void SetTipText(string str)
    {
        mTipTxt.text = str;
    }

    /// <summary>
    /// Reuses the update dialog as a notice and rewires both buttons so that either one quits the
    /// application.
    /// </summary>
    public void ShowTemp()
    {
        if (checkup)
            return;
        checkup = true;
        mConfirmUpPanel.SetActive(true);
        mUpSizeTip.text = "服务器暂未开放，敬请期待！";
        mConfirmBtn.GetComponentInChildren<Text>().text = "确 定";
        mConfirmBtn.onClick.RemoveAllListeners();
        mCancelBtn.onClick.RemoveAllListeners();
        mConfirmBtn.onClick.AddListener(CancelUp);
        mCancelBtn.onClick.AddListener(CancelUp);
    }
}
