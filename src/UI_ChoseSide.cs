/*
 * A camp-selection dialog that loads its widget under its own transform, wires four buttons and
 * keeps Confirm disabled until blue or green is picked. Each pick plays a click sound and stores
 * the camp in mChoseCampType. Confirm sends it and closes.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
public class UI_ChoseSide : PUISingleTon<UI_ChoseSide> {

    Button mCloseBtn;
    Button mChoseBlueBtn;
    Button mChoseGreenBtn;
    Button mConfirmBtn;

    /// <summary>
    /// Holds the latest pick; a second pick simply overwrites the first.
    /// </summary>
    ECampType mChoseCampType;
    protected override void AwakeCallback()
    {
        SetUILayer(EUIlayer.LAYER_LITTLE_LEVEL);
        mUIRoot = PResMgr.GetObj("uiwidget__zy_xuanzhe");
        mUIRoot.transform.SetParent(this.transform, false);
        // The child lookups start from this object, so the widget must be parented first.
        FindObj();

    }


    protected override void OnOpenUI()
    {
        // Reset on every open, so a camp left from an earlier session cannot be sent without a
        // fresh pick.
        mConfirmBtn.interactable = false;
    }
    void FindObj() {
        mCloseBtn = PGetChild(gameObject, "close_Button").GetComponent<Button>();
        mCloseBtn.onClick.AddListener(CloseUI);


        mChoseBlueBtn = PGetChild(gameObject, "zy_lan").GetComponent<Button>();
        mChoseBlueBtn.onClick.AddListener(ChoseBlueClk);

        mChoseGreenBtn = PGetChild(gameObject, "zy_lv").GetComponent<Button>();
        mChoseGreenBtn.onClick.AddListener(ChoseGreenClk);

        mConfirmBtn = PGetChild(gameObject, "queren_botton").GetComponent<Button>();
        mConfirmBtn.onClick.AddListener(ConfirmClk);
        mConfirmBtn.interactable = false;
    }

    /// <summary>
    /// Picking a side only records the choice; nothing is sent until it is confirmed.
    /// </summary>
    void ChoseBlueClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false);

        mChoseCampType = ECampType.CampBlue;
        mConfirmBtn.interactable = true;
    }
    void ChoseGreenClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false);
        mChoseCampType = ECampType.CampGreen;
        mConfirmBtn.interactable = true;
    }
    void ConfirmClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button", false);
        ConfirmChose();

    }

    /// <summary>
    /// Sends the chosen camp as its enum integer with request 34, then closes the dialog.
    /// </summary>
    void ConfirmChose()
    {
        JsonData msg = new JsonData();
        msg["camp"] = (int)mChoseCampType;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(34, msg);

        // Closes right after sending, without waiting for a reply.
        CloseUI();
    }

}
