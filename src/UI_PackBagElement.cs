/// <summary>
/// Holds one bag entry's data and links it to a pooled UI_PackBagItem while the entry is visible.
/// SetData stores the item and looks up its table row, SetUI binds a free widget and copies the
/// data into it, and HideUI gives the widget back. mIsChosed is kept here, so the selection
/// survives while the widget is reused for other entries.
/// </summary>
public class UI_PackBagElement
{
    /// <summary>
    /// 对照的UI对象
    /// </summary>
    public UI_PackBagItem mUI;
    /// <summary>
    /// 是否被选中
    /// </summary>
    bool mIsChosed;
    /// <summary>
    /// 是否正在显示中
    /// </summary>
    public bool mIsShow;
    /// <summary>
    /// 每个UI元素的数据
    /// </summary>
    public PackItem mPackData;
    /// <summary>
    /// 物品参考表数据
    /// </summary>
    public Table.Item mItemTbData;
    /// <summary>
    /// 装备参考表数据
    /// </summary>
    public Table.Equip mEquipTbData;

    /// <summary>
    /// Local position that SetUI gives the widget.
    /// </summary>
    public UnityEngine.Vector3 mPos;
    /// <summary>
    /// 钥匙的位置用于查找显示
    /// </summary>
    public UnityEngine.Vector3 mKeyPos;
    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        mUI = null;
        mIsShow = false;
    }

    /// <summary>
    /// 设置数据
    /// </summary>
    /// <param name="data"></param>
    public void SetData(PackItem data)
    {
        mPackData = data;
        mIsChosed = false;

        if (data.type == ITEMTYPE.KEY)
        {
            // Only keys get a world position, converted from their GPS latitude and longitude at
            // height 0.
            mKeyPos = Common.GamePosOfGps(data.latitude, data.longitude, 0f);
        }

        // A table id above 1000000 is looked up as equipment and anything else as an item; the
        // other table field keeps whatever value it held before.
        if (mPackData.tbId > 1000000)
        {
            mEquipTbData = Singleton<Table.EquipManager>.Instance.GetItem((int)mPackData.tbId);
        }
        else
        {
            mItemTbData = Singleton<Table.ItemManager>.Instance.GetItem((int)mPackData.tbId);
        }
    }

    /// <summary>
    /// 设置UI
    /// </summary>
    /// <param name="ui"></param>
    public void SetUI(UI_PackBagItem ui)
    {
        // Marks the widget as in use and links it back to this entry, then shows or clears the
        // selection from the stored flag.
        ui.gameObject.transform.localPosition = mPos;
        ui.gameObject.SetActive(true);
        ui.mIsUsing = true;
        ui.mUIData = this;

        ui.SetData(mPackData, mItemTbData, mEquipTbData);

        if (mIsChosed)
        {
            ui.SetChoseShow();
        }
        else
        {
            ui.ResetChoseShow();
        }
        mUI = ui;
        mIsShow = true;
    }

    /// <summary>
    /// 清除显示
    /// </summary>
    public void HideUI()
    {
        // Releases the widget back to the pool by clearing its in-use flag and link and hiding it.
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
