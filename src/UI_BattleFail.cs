/*
 * Shows the battle-failure panel, plays its sound and keeps the close button locked for one
 * second; closing hides the panel and then asks ARCopyCtrl to show its enter cover.
 */
using UnityEngine;

using UnityEngine.UI;

public class UI_BattleFail : PUISingleTon<UI_BattleFail> 
{
    private Button mCloseBtn;
    private GameObject mResultInfoTxt;
    private GameObject mExplainTxt;

    protected override void AwakeCallback()
    {
        SetUILayer(EUIlayer.t100);

        mUIRoot = PResMgr.GetObj("uipanel__js_sp");
        // Passing false keeps the panel's local layout instead of its world position.
        mUIRoot.transform.SetParent(transform, false);

        FindObj();
    }

    private void FindObj()
    {
        mCloseBtn = PGetChild(gameObject, "close_Button").GetComponent<Button>();
        mCloseBtn.onClick.AddListener(CloseSelf);
    }
    
    protected override void OnOpenUI()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_jssb");

        mCloseBtn.interactable = false;
        // Taps during the first second after opening are ignored.
        Invoke(EnableClose, 1f);

        UpdateUI();
    }

    private void UpdateUI()
    {

    }

    void EnableClose()
    {
        mCloseBtn.interactable = true;
    }

    private void CloseSelf()
    {
        CloseUI();
        PCompSingleTon<ARCopyCtrl>.GetIns.ShowEnterARCover();
    }
}
