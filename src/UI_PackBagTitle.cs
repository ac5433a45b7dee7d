/*
 * Header row for one bag kind: UpDateUI shows the kind's name and count taken from
 * DATA_TerminalInfo. A click stores the kind as the chosen one and then calls OnChoseClk.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PackBagTitle : PMonoBase {

    private Text mNameText;
    private Text mNumText;
    private Button mSelfBtn;
    private RectTransform mGroupRootRect;
    private RectTransform mGroupBackRect;

    /// <summary>
    /// Must be set before UpDateUI or a click, since both read it.
    /// </summary>
    public Table.EItemBagKind mCurGroupKind;
    public PAction OnChoseClk;
    private string mNameStr;
    protected override void AwakeCallback()
    {
        mSelfBtn = gameObject.GetComponent<Button>();
        mNameText = PGetChild(gameObject, "NameText").GetComponent<Text>();
        mNumText = PGetChild(gameObject, "shuliang").GetComponent<Text>();
        mSelfBtn.onClick.AddListener(OnSelfClk);

    }

    public void UpDateUI()
    {
        // TryGetValue sets mNameStr to null when the kind has no entry.
        PCompSingleTon<DATA_TerminalInfo>.GetIns.mBagKindDic.TryGetValue(mCurGroupKind, out mNameStr);
        mNameText.text = mNameStr;
        mNumText.text = "x"+PCompSingleTon<DATA_TerminalInfo>.GetIns.GetNumByType(mCurGroupKind).ToString();
    }

    public void OnSelfClk()
    {
        SoundCtrl.GetIns.PlayAudio("sound__yx_button", false, false);
        // The choice is stored before the callback so its handler reads the new kind.
        PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedBagKind = mCurGroupKind;
        if (OnChoseClk != null)
            OnChoseClk();
        
    }
}
