// -*- coding:gb2312 -*-

using UnityEngine;
using UnityEngine.UI;
using Table;

//**************************************************************************
//-------------------------------------------------------------------------
public class UI_RewardItemBtn : PMonoBase
{

    Button mSelfBtn;

    /// <summary>
    /// The item id passed to the detail window when the button is clicked.
    /// </summary>
    public int mRewardId;

    /// <summary>
    /// The listener is attached in StartCallback rather than AwakeCallback.
    /// </summary>
    protected override void StartCallback()
    {
        mSelfBtn = gameObject.GetComponent<Button>();
        mSelfBtn.onClick.AddListener(OnSelfBtnClk);
    }

    void OnSelfBtnClk()
    {
        // The id must be set before OpenUI so the window opens on this reward's item.
        PUISingleTon<UI_ItemDetail>.GetIns.SetCheckInfo(mRewardId);
        PUISingleTon<UI_ItemDetail>.GetIns.OpenUI();
    }

}
