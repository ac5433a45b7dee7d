/*
 * Builds a debug panel from the buttons under CtrlRoot and wires each one to a test action. The
 * actions are: opening a cheat window, deleting saved login keys, toggling logging, and sending a
 * scan request with the current GPS position. Others rebuild the AR copy or remove its enemies,
 * deactivate particle systems, close the street map, and check the distance to a fortress. The
 * Swtich button shows or hides the panel, and AwakeCallback calls that toggle once at the end.
 */
using Games.UI;
using System.Collections;
using System.IO;
using Table;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class UI_TestGUICtrl : PMonoBase
{
    public static UI_TestGUICtrl TestGUICtrl;
    private GameObject mCtrlRoot;
    private Button mSwitchBtn;
    private Text mSwtichTxt;

    private Button mGlodFinger;
    private Button mLogout;
    private Button mLogSwitchBtn;
    private Button mTestDefendBtn;
    private Button mScanBtn;
    private Button mARCOPYBtn;
    private Button mARPASSBtn;
    private Button mEnableAllPar;
    private Button mSwitchMap;
    private Button mCloseArea;
    private Button mInputBtn;
    private InputField mInputField;
    private Button mCheckStation;
    public string mInputValue;
    private int testjs = 1;
    protected override void AwakeCallback()
    {
        mCtrlRoot = PGetChild(gameObject, "CtrlRoot");
        mSwitchBtn = PGetChild(gameObject, "Swtich").GetComponent<Button>();
        mSwitchBtn.onClick.AddListener(OnSwitchClk);
        mSwtichTxt = PGetChild(mSwitchBtn.gameObject, "Text").GetComponent<Text>();
        mGlodFinger = PGetChild(mCtrlRoot, "GlodFinger").GetComponent<Button>();
        mLogout = PGetChild(mCtrlRoot, "Logout").GetComponent<Button>();
        mLogSwitchBtn = PGetChild(mCtrlRoot, "LogSwitch").GetComponent<Button>();
        mTestDefendBtn = PGetChild(mCtrlRoot, "testDefend").GetComponent<Button>();
        mScanBtn = PGetChild(mCtrlRoot, "Scan").GetComponent<Button>();
        mARCOPYBtn = PGetChild(mCtrlRoot, "ARCOPY").GetComponent<Button>();
        mARPASSBtn = PGetChild(mCtrlRoot, "ARPass").GetComponent<Button>();
        mEnableAllPar = PGetChild(mCtrlRoot, "EnableAllPar").GetComponent<Button>();
        mSwitchMap = PGetChild(mCtrlRoot, "CloseMap").GetComponent<Button>();
        mCloseArea = PGetChild(mCtrlRoot, "CloseArea").GetComponent<Button>();
        mInputBtn = PGetChild(mCtrlRoot, "InputBtn").GetComponent<Button>();
        mCheckStation = PGetChild(mCtrlRoot, "CheckStation").GetComponent<Button>();
        mGlodFinger.onClick.AddListener(OnGlodFingerClk);
        mLogout.onClick.AddListener(OnLogoutClk);
        mLogSwitchBtn.onClick.AddListener(OnLogSwitchClk);
        mTestDefendBtn.onClick.AddListener(OnTestDefendClk);
        mScanBtn.onClick.AddListener(OnScanClk);
        mARCOPYBtn.onClick.AddListener(OnARCOPYClk);
        mARPASSBtn.onClick.AddListener(OnARPASSClk);
        mEnableAllPar.onClick.AddListener(OnEnableAllPar);
        mSwitchMap.onClick.AddListener(OnSwitchMap);
        mCloseArea.onClick.AddListener(OnCloseArea);
        mInputBtn.onClick.AddListener(OnGetInputClk);
        mCheckStation.onClick.AddListener(OnCheckStationClk);
        mInputField = PGetChild(mCtrlRoot, "InputField").GetComponent<InputField>();
        // The label is set to ON and then OnSwitchClk flips the panel. So a panel that is active
        // in the scene starts hidden with OFF, and an inactive one starts shown with ON.
        mSwtichTxt.text = "ON";
        OnSwitchClk();

    }

    void OnSwitchClk()
    {
        if (mCtrlRoot.activeSelf)
        {
            mCtrlRoot.SetActive(false);
            mSwtichTxt.text = "OFF";

        }
        else
        {
            mCtrlRoot.SetActive(true);
            mSwtichTxt.text = "ON";
        }
    }

    void OnGlodFingerClk()
    {
        PUISingleTon<UI_CheatWindow>.GetIns.OpenUI();
    }

    void OnLogoutClk()
    {
        // The cancel button gets the confirm label and the confirm button gets the cancel label.
        // OnCancelClk is bound to Logout, so pressing the button labelled confirm runs Logout.
        PUISingleTon<UI_MessageBox>.GetIns.mTipContent = EMSGBOX_CONTENT.DoubleBtn;
        PUISingleTon<UI_MessageBox>.GetIns.SetContentStr("确认注销");
        PUISingleTon<UI_MessageBox>.GetIns.SetCancelStr("确认");
        PUISingleTon<UI_MessageBox>.GetIns.SetConfirmStr("取消");
        PUISingleTon<UI_MessageBox>.GetIns.OpenUI();
        PUISingleTon<UI_MessageBox>.GetIns.OnCancelClk = Logout;
    }

    /// <summary>
    /// Deletes each of the three saved PlayerPrefs keys if it exists; this method sends no request.
    /// </summary>
    void Logout()
    {
        if (PlayerPrefs.HasKey("LoginUniqueToken"))
        {
            PlayerPrefs.DeleteKey("LoginUniqueToken");
        }
        if (PlayerPrefs.HasKey("LoginInOnce"))
        {
            PlayerPrefs.DeleteKey("LoginInOnce");
        }
        if (PlayerPrefs.HasKey("ShowEpicOnce"))
        {
            PlayerPrefs.DeleteKey("ShowEpicOnce");
        }

    }

    void OnLogSwitchClk()
    {
        // The two flags are flipped separately, so they match only if they started equal. The new
        // log state is saved under LOG as 1 or 0.
        Debuger.EnableLog = !Debuger.EnableLog;
        GGUIBugLog.isSHow = !GGUIBugLog.isSHow;
        if (Debuger.EnableLog)
        {
            PlayerPrefs.SetInt("LOG", 1);
        }
        else
        {
            PlayerPrefs.SetInt("LOG", 0);
        }
    }

    void OnTestDefendClk()
    {
    }

    void OnScanClk()
    {
        var json = new JsonData();
        
        // mCurGPSPos.x is sent as latitude and .y as longitude, both widened to double, in request
        // 28.
        json["latitude"] = (double)PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSPos.x;
        json["longitude"] = (double)PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSPos.y;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(28, json);

        Debuger.Log("ScScanound" + json.ToJson());
    }

    void OnARCOPYClk()
    {
        PCompSingleTon<MapCopyCtrl>.GetIns.OnTestUIReCreateARCopy();
    }

    void OnARPASSClk()
    {
        // RemoveMonster runs on every enemy before the list is cleared.
        for (int i = 0; i < PCompSingleTon<DATA_ARCopyinfo>.GetIns.mEnemyRoleClientList.Count; i++)
        {
            PCompSingleTon<DATA_ARCopyinfo>.GetIns.mEnemyRoleClientList[i].RemoveMonster();
        }
        PCompSingleTon<DATA_ARCopyinfo>.GetIns.mEnemyRoleClientList.Clear();
    }

    void OnEnableAllPar()
    {
        // FindObjectsOfTypeAll also returns inactive objects and loaded assets. The GameObject of
        // every match is deactivated.
        ParticleSystem[] array = (ParticleSystem[])Resources.FindObjectsOfTypeAll(typeof(ParticleSystem));
        foreach (ParticleSystem item in array)
        {
            item.gameObject.SetActive(false);
        }
    }

    void OnSwitchMap()
    {
        PCompSingleTon<StreeMapManager>.GetIns.CloseMap();
    }

    void OnCloseArea()
    {
    }

    IEnumerator GetCapture()
    {
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0, true);
        byte[] imagebytes = tex.EncodeToPNG();
        tex.Compress(false);

        File.WriteAllBytes(Application.persistentDataPath + "/screencapture.png", imagebytes);
        Destroy(tex);
    }

    void OnGetInputClk()
    {
        // Only clears the ShowEpicOnce key; the InputField is never read.
        if (PlayerPrefs.HasKey("ShowEpicOnce"))
        {
            PlayerPrefs.DeleteKey("ShowEpicOnce");
        }
    }

    void OnCheckStationClk()
    {
        // Opens the station check window only when CheckFortressDis accepts the main role's
        // position. Otherwise it shows string 101 formatted with mFortressMinDis.
        if (PCompSingleTon<SceneCtrl>.GetIns.CheckFortressDis(PCompSingleTon<MainRole>.GetIns.transform.position))
        {
            PUISingleTon<UI_CheckStation>.GetIns.OpenUI();
        }
        else
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(string.Format(Singleton<StrDicManager>.Instance.GetItem(101).Str, PGlobalSetting.GetIns.mFortressMinDis));
        }
    }
}
