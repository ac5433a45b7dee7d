/*
 * Holds one trade entry's pack data and its table row, and binds that entry to a UI_TradeBox or
 * releases it again. SetData must run before SetUI, because SetUI passes the stored table data on
 * to the box, and mPos must be set beforehand so the box is placed correctly.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_TradeElement {
 

    /// <summary>
    /// UI预设
    /// </summary>
    public UI_TradeBox mUI;

    /// <summary>
    /// 是否被选择
    /// </summary>
    private bool mIsChosed;
    /// <summary>
    /// 是否已经显示
    /// </summary>
    public bool mIsShow;
    /// <summary>
    /// 背包的数据
    /// </summary>
    public PackItem mPackData;
    /// <summary>
    /// 获取Item表数据
    /// </summary>
    public Table.Item mItemTbData;
    /// <summary>
    /// 获取Equip表数据
    /// </summary>
    public Table.Equip mEquipTbData;
    /// <summary>
    /// 显示位置
    /// </summary>
    public Vector3 mPos;

    public void Init()
    {
        mUI = null;
        mIsShow = false;
    }


    /// <summary>
    /// 设置数据
    /// </summary>
    /// <param name="data">数据</param>
    public void SetData(PackItem data)
    {
        mPackData = data;
        // IDs above 1000000 are looked up in the Equip table and all others in the Item table; for
        // example, tbId 1000005 fills mEquipTbData and tbId 42 fills mItemTbData.
        if (mPackData.tbId > 1000000)
        {
            mEquipTbData = Table.EquipManager.Instance.GetItem(mPackData.tbId);
        }
        else
        {
            mItemTbData = Table.ItemManager.Instance.GetItem(mPackData.tbId);
        }
    }
    /// <summary>
    /// 设置UI
    /// </summary>
    /// <param name="ui">UI预设</param>
    public void SetUI(UI_TradeBox ui)
    {
        ui.gameObject.transform.localPosition = mPos;
        ui.gameObject.SetActive(true);
        ui.mIsUsing = true;
        // The link runs both ways, box to element through mUIData and element to box through mUI,
        // so that HideUI can clear both sides and mark the box free.
        ui.mUIData = this;

        ui.SetData(mPackData, mItemTbData, mEquipTbData);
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
            mUI = null;
        }
        mIsShow = false;
    }
}
