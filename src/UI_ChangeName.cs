/*
 * Runs a rename dialog on the third UI layer. On load it parents its widget prefab and wires the
 * buttons and the input field. Each edit is filtered through Global.ImproperChar and a length
 * budget. Confirm sends a CHANGE_PLAYER_NAME request whose JSON has only a "name" key. The result
 * is reported back through OnChangedName as a code, which shows a tip and, on success, a message
 * box that closes this dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using Table;
using DG.Tweening;

public class UI_ChangeName : PUISingleTon<UI_ChangeName>
{
    private Button mConfirmBtn;
    private InputField mInputField;
    private Button mCloseBtn;
    private GameObject mErrorTip;
    private Text mErrorTipTxt;

    private string mInputName;
    /// <summary>
    /// Total length budget for the name. OnValueChange subtracts the count from
    /// GetChineseCharCount, so a name with 4 such counted characters may hold 8 characters in all.
    /// </summary>
    private int mNameLengthMax = 12;

    protected override void AwakeCallback()
    {
        SetUILayer(EUIlayer.Third);

        GameObject UIRoot = PResMgr.GetObj("uiwidget__xinxi_gai_name");
        UIRoot.transform.SetParent(transform, false);

        FindObj();
    }

	/// <summary>
	/// Lookups search under this object by child name, so the prefab must already be parented in
	/// AwakeCallback before this runs.
	/// </summary>
	private void FindObj()
    {
        mConfirmBtn = PGetChild(gameObject, "Button_queren", true).GetComponent<Button>();
        mInputField = PGetChild(gameObject, "InputField", true).GetComponent<InputField>();
        mCloseBtn = PGetChild(gameObject, "Button_tuichu", true).GetComponent<Button>();
        mErrorTip = PGetChild(gameObject, "cuowutishi", true);
        mErrorTipTxt = mErrorTip.GetComponent<Text>();
        mErrorTip.GSetActive(false);

        mCloseBtn.onClick.AddListener(OnBackBtnClk);
        mConfirmBtn.onClick.AddListener(OnConfirmBtnCLK);
        mInputField.onValueChange.AddListener(OnValueChange);
    }

    protected override void OnOpenUI()
    {
        // Reset on every open so a tip or text left from an earlier attempt is not shown again.
        mErrorTip.GSetActive(false);
        mInputField.GetComponent<InputField>().text = string.Empty;
    }

    void OnConfirmBtnCLK()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false);

        mInputName = mInputField.GetComponent<InputField>().text;

        // An empty name sends nothing and shows no tip; the button only plays its sound.
        if (!string.IsNullOrEmpty(mInputName))
        {
            JsonData sendData = new JsonData();

            sendData["name"] = mInputName;
            PCompSingleTon<GameClient>.GetIns.SendHttpReq((int)EM_REQ.CHANGE_PLAYER_NAME, sendData);
        }
    }

    /// <summary>
    /// Code 0 means success and uses a green tip; 1 and every other code use red tips with
    /// different dictionary strings.
    /// </summary>
    public void OnChangedName(int code)
    {
        if(code==0)
        {
            mErrorTip.GSetActive(true);
            mErrorTipTxt.text = StrDictionary.GetClientDictionaryString("#{286}");
            mErrorTipTxt.color = Color.green;
            PUISingleTon<UI_MessageBox>.GetIns.mTipContent = EMSGBOX_CONTENT.SingleBtn;
            PUISingleTon<UI_MessageBox>.GetIns.SetContentStr(StrDictionary.GetClientDictionaryString("#{285}"));
            PUISingleTon<UI_MessageBox>.GetIns.OpenUI();
            // The confirm handler is assigned after OpenUI, and it closes this rename dialog once
            // the player acknowledges the message box.
            PUISingleTon<UI_MessageBox>.GetIns.OnConfirmClk = CloseUI;
        }
        else if(code==1)
        {
            mErrorTip.GSetActive(true);
            mErrorTipTxt.text = StrDictionary.GetClientDictionaryString("#{287}");
            mErrorTipTxt.color = Color.red;
        }
        else
        {
            mErrorTip.GSetActive(true);
            mErrorTipTxt.text = StrDictionary.GetClientDictionaryString("#{288}");
            mErrorTipTxt.color = Color.red;
        }
    }
    void OnValueChange(string str)
    {
        //特殊字符
        if (Global.ImproperChar(str, out mInputName))
        {
            mInputField.text = mInputName;
        }
        //限制字符长度
        mInputField.characterLimit = mNameLengthMax - mInputField.text.GetChineseCharCount();
        if (mInputField.text.Length > mInputField.characterLimit)
        {
            mInputName = mInputField.text;
            // Cuts the excess from the end. With a limit of 9 and a 10-character text, the first 9
            // characters are kept.
            mInputField.text = mInputName.Substring(0, mInputField.characterLimit);
        }
    }
    void OnBackBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false);

        CloseUI();
    }
}
