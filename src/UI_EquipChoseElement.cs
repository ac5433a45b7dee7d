/*
 * Data holder for one equipment entry in the equipment chooser and the pooled UI_EquipChoseItem
 * row bound to it. SetUI places the row at mPos, marks it as in use and fills it. When
 * DATA_PlayerInfo.mTEquipedDic has an entry for the item's table id, the number shown has that
 * amount taken off the pack count. HideUI clears the row's link and deactivates it.
 */
using UnityEngine;
using Table;

/// <summary>
/// 装备选择器 子对象
/// </summary>
public class UI_EquipChoseElement 
{
    public UI_EquipChoseItem mUI;
    public PackItem mPackItemData;
    public bool mIsShow;
    public Vector3 mPos;

    public UI_EquipChoseElement ()
    {

    }
    
    public void Init ()
    {
        mUI = null;
        mIsShow = false;
    }

    public void SetData(PackItem data)
    {
        mPackItemData = data;
        
    }

    public void SetUI(UI_EquipChoseItem ui)
    {
        ui.gameObject.transform.localPosition = mPos;
        ui.gameObject.SetActive(true);
        ui.mIsUsing = true;
        ui.mUIData = this;
        if(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTEquipedDic.ContainsKey((int)mPackItemData.tbId))
        {
            // Shows the pack count minus the equipped count, for example 5 in the pack and 2
            // equipped shows 3.
            int _v = (int)mPackItemData.num - PCompSingleTon<DATA_PlayerInfo>.GetIns.mTEquipedDic[(int)mPackItemData.tbId];
            ui.SetData(mPackItemData, _v);
        }
        else
            ui.SetData(mPackItemData);
        mUI = ui;
        mIsShow = true;
    }

    public void HideUI()
    {
        if(mUI != null)
        {
            mUI.mIsUsing = false;
            mUI.mUIData = null;
            mUI.gameObject.SetActive(false);
            mUI = null;
        }
        mIsShow = false;
    }
}
