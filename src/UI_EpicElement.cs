/*
 * Plain data holder for one epic entry and the pooled UI_EpicItem row that shows it. SetData
 * writes the list index into the entry. SetUI places the row at mPos and fills it. HideUI stops
 * the row's animation and frees it. misFirstAnim stays on the element across rebinds, so the
 * delayed intro plays once per element.
 */
using UnityEngine;
using Table;

public class UI_EpicElement
{
    public UI_EpicItem mUI;
    public EpicItem mEpicData;
    public bool mIsShow;
    public Vector3 mPos;
    public bool misFirstAnim = false;
    public UI_EpicElement()
    {

    }
    public void Init()
    {
        mUI = null;
        mIsShow = false;
    }

    public void SetData(EpicItem data, int index)
    {
        // The index is written into the passed EpicItem itself; UI_EpicItem uses it for the intro
        // delay and the alternating background.
        data.index = index;
        mEpicData = data;
    }


    public void SetUI(UI_EpicItem ui)
    {
        ui.gameObject.transform.localPosition = mPos;
        ui.gameObject.SetActive(true);
        ui.mIsUsing = true;
        ui.mUIData = this;
        ui.SetEpicInfo(mEpicData);
        mUI = ui;
        mIsShow = true;
    }

    public void HideUI()
    {
        if (mUI != null)
        {
            mUI.mIsUsing = false;
            mUI.mUIData = null;
            mUI.gameObject.SetActive(false);
            mUI.StopAnim();
            mUI = null;
        }
        mIsShow = false;
    }
}
