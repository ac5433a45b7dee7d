// -*- coding:gb2312 -*-

using UnityEngine;
using UnityEngine.UI;
using Table;

//-------------------------------------------------------------------------
public class UI_SynthesizeElement
{
    //负责关联自己和某一项UI，自己更新，UI也更新
    public UI_SynthesizeItem mUI;

    private bool mIsChosed;

    // UI用于刷星，自己是否关联到UI
    public bool mIsShow;
    //但是特别注意这个DATA的位置要变的话，对应UI会有修改

    public PackItem mPackData;

    public void Init()
    {
        mUI = null;
        mIsShow = false;
    }

    public void SetData(PackItem data)
    {
        mPackData = data;
    }

    /// <summary>
    /// Binds both ways: the UI item gets this element in mUIData and a recipe id of tbId - 8000,
    /// and mUI points back to the item.
    /// </summary>
    public void SetUI(UI_SynthesizeItem ui)
    {
        ui.gameObject.SetActive(true);
        ui.mIsUsing = true;
        ui.mUIData = this;
        ui.SetData((int)mPackData.tbId - 8000);

        mUI = ui;
        mIsShow = true;
    }

    /// <summary>
    /// Clears both sides of the link before deactivating. With no bound UI, only mIsShow is reset.
    /// </summary>
    public void HideUI()
    {
        if (mUI != null)
        {
            mUI.mIsUsing = false;
            mUI.mUIData = null;
            mUI.gameObject.SetActive(false);
            mUI = null;
        }
        mIsShow = false;
    }

    public void SetChosed(bool val)
    {
        mIsChosed = val;
    }
}
