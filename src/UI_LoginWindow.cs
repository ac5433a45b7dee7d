/*
 * Runs a phone-number login panel. The field handlers enable the captcha and login buttons only
 * when the inputs reach exact lengths. A captcha request starts a 60-second countdown that
 * UpdateCallback advances each frame using real time. The login button passes the stored number,
 * captcha and invitation text to GameClient.UserAuthAToken. A second tips panel is loaded hidden
 * and supplies a quit button, and closing the window moves an authed game state back to login.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UI_LoginWindow : PUISingleTon<UI_LoginWindow>
{
    GameObject mLoginTitle;
    InputField mMobileNumberIpf;
    InputField mCaptchaIpf;
    InputField mInvitationIpf;
    Button mGetCaptchaBtn;
    Text mCountDownTxt;
    Button mLoginBtn;
    /// <summary>
    /// These strings are copied from the input fields on every change so the click handlers read
    /// the latest text; FindObj resets them to empty.
    /// </summary>
    public string mMobileNumber;
    public string mCaptcha;
    public string mUnquireid;

    GameObject mLoginTips;
    Button mExitBtn;
    Button mReLogBtn;
    Text mTipsTxt;

    protected override void AwakeCallback()
    {
		
		this.SetDestroyImmediate (true);
		this.SetUILayer(EUIlayer.EUIlayer_LoginTopUI);
		this.mLoginTitle = PResMgr.GetObj("uiwidget__title_zhanghao");
		this.mLoginTitle.transform.SetParent (this.transform, false);


        mLoginTips = PResMgr.GetObj("uiwidget__title_tishi");
        mLoginTips.transform.SetParent(this.transform, false);
        // Zero scale keeps the tips panel invisible while it stays active in the hierarchy.
        mLoginTips.transform.localScale = Vector3.zero;

        // FindObj has to run after both panels are instantiated, because it searches their
        // children.
        FindObj();
        
    }
    private void FindObj()
    {
		this.mMobileNumberIpf = this.PGetChild(this.mLoginTitle, "InputField", true).GetComponent<InputField>();
		// The length limit and integer validation mean the handlers' length checks signal complete
		// input: 11 digits for the number and 4 for the captcha.
		this.mMobileNumberIpf.characterLimit = 11;
		this.mMobileNumberIpf.characterValidation = InputField.CharacterValidation.Integer;
		this.mMobileNumberIpf.onValueChange.AddListener(OnPhoneNumnerChg);
		this.mCaptchaIpf = this.PGetChild(this.mLoginTitle, "InputField01", true).GetComponent<InputField>();
		this.mCaptchaIpf.characterLimit = 4;
		this.mCaptchaIpf.characterValidation = InputField.CharacterValidation.Integer;
		this.mCaptchaIpf.onValueChange.AddListener(OnCaptchaChg);

        this.mInvitationIpf = this.PGetChild(this.mLoginTitle, "InputField_yq", true).GetComponent<InputField>();
        this.mInvitationIpf.characterLimit = 16;
        this.mInvitationIpf.onValueChange.AddListener(OnInvitionChg);

        this.mGetCaptchaBtn = this.mLoginTitle.GetChild("Send", true).GetComponent<Button> ();
		this.mGetCaptchaBtn = this.PGetChild(this.mLoginTitle, "Send", true).GetComponent<Button>();
		this.mGetCaptchaBtn.onClick.AddListener(OnGetCaptchaBtnClk);
		// Both buttons start disabled, and only the change handlers enable them.
		this.mGetCaptchaBtn.interactable = false;

		this.mCountDownTxt = this.PGetChild (this.mGetCaptchaBtn.gameObject, "Text", true).GetComponent<Text> ();
        // Keeps the button's original label so it can be restored when the countdown ends.
        mtxt = mCountDownTxt.text;
		this.mLoginBtn = this.PGetChild(this.mLoginTitle, "Send01", true).GetComponent<Button>();
		this.mLoginBtn.onClick.AddListener(OnLoginBtnClk);
		this.mLoginBtn.interactable = false;


        this.mExitBtn = this.PGetChild(this.mLoginTips, "tc", true).GetComponent<Button>();
        this.mExitBtn.onClick.AddListener(OnExitBtnClk);
        this.mReLogBtn = this.PGetChild(this.mLoginTips, "denglu", true).GetComponent<Button>();
        this.mReLogBtn.onClick.AddListener(OnReLogBtnClk);
        this.mTipsTxt = this.PGetChild(this.mLoginTips, "Text01", true).GetComponent<Text>();


        this.mMobileNumber = string.Empty;
		this.mCaptcha = string.Empty;
        this.mUnquireid = string.Empty;
    }
    protected override void OnOpenUI()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_wpxh", false, false);
    }
    /// <summary>
    /// 每帧调用
    /// </summary>
    protected override void UpdateCallback()
    {
        if (iscounting)
        {
            curcount = Time.realtimeSinceStartup;
            this.mCountDownTxt.text = mCountDown.ToString() + "秒";
            // count is the real-time stamp taken at the click, so clicking at 100.0 and reaching
            // 112.7 gives 60 - 12 = 48; realtimeSinceStartup is not affected by Time.timeScale.
            mCountDown = 60 - (int)(curcount - count);

            // Once 60 seconds have passed, the label reverts and the captcha button is enabled
            // again.
            if (mCountDown <= 0)
            {
                iscounting = false;
                this.mCountDownTxt.text = mtxt;
                this.mGetCaptchaBtn.interactable = true;
            }
        }
    }
    /// <summary>
    /// 当检测到电话号码改变
    /// </summary>
    void OnPhoneNumnerChg(string str)
    {
		// A shorter number disables only the captcha button, and the login button keeps its
		// previous state.
		if (this.mMobileNumberIpf.text.Length == 11)
		{
			this.mGetCaptchaBtn.interactable = true;
			if (this.mCaptchaIpf.text.Length == 4)
				this.mLoginBtn.interactable = true;
			else
				this.mLoginBtn.interactable = false;
		}
		else
			this.mGetCaptchaBtn.interactable = false;
		this.mMobileNumber = this.mMobileNumberIpf.text;
    }

    /// <summary>
    /// 验证码改变
    /// </summary>
    /// <param name="str"></param>
    void OnCaptchaChg(string str)
    {
		// Login needs both a full captcha and a full number, so either handler can enable it.
		if (this.mCaptchaIpf.text.Length == 4 && this.mMobileNumberIpf.text.Length == 11)
			this.mLoginBtn.interactable = true;
		else
			this.mLoginBtn.interactable = false;
		this.mCaptcha = this.mCaptchaIpf.text; 
    }
    void OnGetCaptchaBtnClk()
    {
        // Disabled here and enabled again by UpdateCallback when the countdown reaches zero.
        this.mGetCaptchaBtn.interactable = false;
        iscounting = true;
        count = Time.realtimeSinceStartup;
        /// 不是直接显示登录界面，还得通过服务器验证
		PCompSingleTon<GameClient>.GetIns.Client.GetCaptcha(this.mMobileNumber); 
    }
    /// <summary>
    /// 改变邀请人ID
    /// </summary>
    /// <param name="str"></param>
    void OnInvitionChg(string str)
    {
        this.mUnquireid = this.mInvitationIpf.text;
    }
    void OnLoginBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false, false);
		// Sends the mirrored strings; the invitation text may be empty because it has no length
		// check.
		PCompSingleTon<GameClient>.GetIns.UserAuthAToken (this.mMobileNumber, this.mCaptcha, this.mUnquireid);
    }

    void OnExitBtnClk()
    {
        Application.Quit();
    }
    void OnReLogBtnClk()
    {
    }

    protected override void OnCloseUI()
    {
        // Only an authed state is reset to login; other states are left unchanged.
        if (Global.GameState == EGameState.GAME_Authed)
        {
            Global.GameState = EGameState.GAME_Login;
        }
    }


    /// <summary>
    /// Countdown state read by UpdateCallback: iscounting gates it, count is the start time,
    /// mCountDown the remaining seconds and mtxt the saved label.
    /// </summary>
    bool iscounting;
    int mCountDown;
    float count;
    float curcount;
    string mtxt;
}
