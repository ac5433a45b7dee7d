/*
 * Settings panel with three on/off switches, a confirm button and a sign-out button. Opening loads
 * the saved choices from the PlayerPrefs key "LocalSaveSettings" into the fields and toggles.
 * Toggle changes only update the fields. Confirm writes the toggle states back to PlayerPrefs,
 * applies the music and sound effect choices to the SoundCtrl singleton and closes the panel.
 * Sign-out deletes the stored login-related PlayerPrefs keys without closing the panel.
 */
using UnityEngine;
using UnityEngine.UI;


public class UI_SystemSetting : PUISingleTon<UI_SystemSetting>
{
    Button mCloseBtn;
    Button mSignOutBtn;
    Button mConfirmBtn;

    Toggle mChoose1Tog;
    Toggle mChoose2Tog;
    Toggle mChoose3Tog;


    /// <summary>
    /// These defaults apply when nothing has been saved yet; between openings the fields also keep
    /// whatever values they last held.
    /// </summary>
    public bool mIsMusicSoundOn = true;
    public bool mIsMusicEffectOn = true;
    public bool mIsVoiceOn = true;


    protected override void AwakeCallback()
    {
        SetUILayer(EUIlayer.Middle);

        mUIRoot = PResMgr.GetObj("uiwidget__xt_shezhi");
        mUIRoot.transform.SetParent(this.transform, false);
        FindObj();
    }

    void FindObj()
    {
        mCloseBtn = PGetChild(this.gameObject, "close_Button", true).GetComponent<Button>();
        mCloseBtn.onClick.AddListener(CloseUI);

        mSignOutBtn = PGetChild(this.gameObject, "jb_Button", true).GetComponent<Button>();
        mSignOutBtn.onClick.AddListener(OnSignOut);

        mConfirmBtn = PGetChild(this.gameObject, "queren_botton", true).GetComponent<Button>();
        mConfirmBtn.onClick.AddListener(OnConfirmBtnClk);

        mChoose1Tog = PGetChild(this.gameObject, "kaiguan01", true).GetComponent<Toggle>();
        mChoose1Tog.onValueChanged.AddListener(OnChoose1TogChg);
        mChoose2Tog = PGetChild(this.gameObject, "kaiguan02", true).GetComponent<Toggle>();
        mChoose2Tog.onValueChanged.AddListener(OnChoose2TogChg);
        mChoose3Tog = PGetChild(this.gameObject, "kaiguan03", true).GetComponent<Toggle>();
        mChoose3Tog.onValueChanged.AddListener(OnChoose3TogChg);
    }

    protected override void OnOpenUI()
    {
        InitMyChoose();
    }

    void InitMyChoose()
    {
        if (PlayerPrefs.HasKey("LocalSaveSettings"))
        {
            string str = PlayerPrefs.GetString("LocalSaveSettings");
            // The saved format is three booleans joined by '|' in music, effect, voice order, for
            // example "True|False|True"; reading expects at least three parts.
            string[] stra = str.Split('|');

            mIsMusicSoundOn = stra[0].ToBool(); ;
            mIsMusicEffectOn = stra[1].ToBool(); ;
            mIsVoiceOn = stra[2].ToBool();
        }

    
        
        // Setting isOn fires onValueChanged when the value differs, and that handler writes the
        // same value back into the field.
        mChoose1Tog.isOn = mIsMusicSoundOn;
        mChoose2Tog.isOn = mIsMusicEffectOn;
        mChoose3Tog.isOn = mIsVoiceOn;


    }

    void OnChoose1TogChg(bool isOn)
    {
        // Reads the toggle instead of the parameter; both hold the new state.
        mIsMusicSoundOn = mChoose1Tog.isOn;
    }

    void OnChoose2TogChg(bool isOn)
    {
        mIsMusicEffectOn = mChoose2Tog.isOn;
    }

    void OnChoose3TogChg(bool isOn)
    {
        mIsVoiceOn = mChoose3Tog.isOn;
    }

    void OnConfirmBtnClk()
    {
        // Saved from the toggles, so the stored string matches what is on screen.
        string str = mChoose1Tog.isOn.ToString() + "|" + mChoose2Tog.isOn.ToString() + "|" + mChoose3Tog.isOn.ToString();
        PlayerPrefs.SetString("LocalSaveSettings", str);

        // SoundCtrl is called only when its state differs from the choice, so confirming with no
        // change makes no calls. mIsVoiceOn is saved but is not passed to SoundCtrl here.
        if (mIsMusicSoundOn != PCompSingleTon<SoundCtrl>.GetIns.IsMusicOn)
        {
            if (mIsMusicSoundOn)
                PCompSingleTon<SoundCtrl>.GetIns.TurnOnMusic();
            else
                PCompSingleTon<SoundCtrl>.GetIns.TurnOffMusic();
        }

        if (mIsMusicEffectOn != PCompSingleTon<SoundCtrl>.GetIns.IsAudioOn)
        {
            if (mIsMusicEffectOn)
                PCompSingleTon<SoundCtrl>.GetIns.TurnOnAudio();
            else
                PCompSingleTon<SoundCtrl>.GetIns.TurnOffAudio();
        }


        CloseUI();
    }

    void OnSignOut()
    {
        // Each key is checked first, so missing keys are skipped.
        if (PlayerPrefs.HasKey("LoginUniqueToken"))
            PlayerPrefs.DeleteKey("LoginUniqueToken");

        if (PlayerPrefs.HasKey("LoginInOnce"))
            PlayerPrefs.DeleteKey("LoginInOnce");

        if(PlayerPrefs.HasKey("ShowEpicOnce"))
            PlayerPrefs.DeleteKey("ShowEpicOnce");
    }
}
