/*
 * Shows one slot of the trade window and lets the player take its item back into the pack.
 * AwakeCallback finds the icon, count and name children, hides them and hooks up the icon's
 * button; SetData then fills or empties the slot. A click with neither side locked opens a
 * two-button message box whose confirm runs OnGetBack, which moves the item from DATA_PlayerInfo's
 * trade list back into its pack list and redraws both views through UI_TradeWindow.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class UI_TradeWindowBox : PUIBase
{
    #region 交易面板的组件
    public Image mItemIcon;//图標
    public Text mItemNum;//多少層
    public Text mItemName;//名稱

    public int mBoxIndex;
    public int mUniqueIndex;
    /// <summary>
    /// 在缓存池数据的index
    /// </summary>
    public int mDataIndex;
    public PackItem mItemData;
    public Button mSelfBtn;
    #endregion

    /// <summary>
    /// When this is false, Init hides the whole slot object.
    /// </summary>
    public bool mIsEnable = true;

    protected override void AwakeCallback()
    {
        mItemIcon = PGetChild(gameObject, "icon").GetComponent<Image>();
        mItemNum = PGetChild(gameObject, "Text01").GetComponent<Text>();
        mItemName = PGetChild(gameObject, "Text").GetComponent<Text>();
        // The click handler is attached to the Button on the icon object itself.
        mSelfBtn = mItemIcon.GetComponent<Button>();
        mSelfBtn.onClick.AddListener(OnSelfBtnClk);
        mItemIcon.gameObject.GSetActive(false);
        mItemNum.gameObject.GSetActive(false);
        mItemName.gameObject.GSetActive(false);
    }
    public void Init()
    {
        if (!mIsEnable)
        {
            gameObject.GSetActive(false);
            return;
        }
    }

    public void SetData(bool ishave, PackItem data, int dataindex)
    {
        if (ishave)
        {
            mItemIcon.gameObject.GSetActive(ishave);
            mItemName.gameObject.GSetActive(ishave);

            mItemData = data;
            // The count is shown for type 6 whatever its index; for other types it is shown only
            // when index is 0 or less, so index 3 on a type-2 item hides it.
            if ((int)mItemData.type == 6)
            {
                mItemNum.gameObject.GSetActive(true);
                mItemNum.text = mItemData.num.ToString();
            }
            else
            {
                if (mItemData.index > 0)
                {
                    mItemNum.gameObject.GSetActive(false);
                }
                else
                {
                    mItemNum.gameObject.GSetActive(true);
                    mItemNum.text = mItemData.num.ToString();
                }
            }
            mDataIndex = dataindex;
            // Icon and name come from the Equip table for tbId above 1000000 and from the Item
            // table otherwise; for tbId 18 the name is the item's own fortressName instead of the
            // table name.
            if (data.tbId > 1000000)
            {
                mItemIcon.sprite = SpriteIconManger.GetIns.GetSprite(Table.EquipManager.Instance.GetItem(data.tbId).Icon);
                mItemName.text = Table.EquipManager.Instance.GetItem(data.tbId).Name;
            }
            else
            {
                mItemIcon.sprite = SpriteIconManger.GetIns.GetSprite(Table.ItemManager.Instance.GetItem(data.tbId).Icon);
                if (data.tbId != 18)
                {
                    mItemName.text = Table.ItemManager.Instance.GetItem(data.tbId).Name;
                }
                else
                {
                    mItemName.text = data.fortressName;
                }
            }
        }
        else
        {
            // Both click paths read mItemData, so they rely on SetData having filled the slot
            // first.
            mItemNum.gameObject.GSetActive(ishave);
            mItemIcon.gameObject.GSetActive(ishave);
            mItemName.gameObject.GSetActive(ishave);
            mItemData = null;
        }
    }

    public void OnSelfBtnClk()
    {
        // With neither side locked, the item can be withdrawn after confirming; with the player's
        // own side locked, the click only opens the item detail; with only the other side locked,
        // nothing happens.
        if (!UI_TradeWindow.GetIns.misMyLock && !UI_TradeWindow.GetIns.misOtherLock)
        {
            SoundCtrl.GetIns.PlayAudio("sound__yx_tips", false, false);

            UI_MessageBox.GetIns.mTipContent = EMSGBOX_CONTENT.DoubleBtn;
            UI_MessageBox.GetIns.SetContentStr(142);
            UI_MessageBox.GetIns.OpenUI();
            UI_MessageBox.GetIns.OnConfirmClk = OnGetBack;
        }
        else if (UI_TradeWindow.GetIns.misMyLock)
        {
            UI_ItemDetail.GetIns.SetCheckInfo((int)mItemData.tbId);
            UI_ItemDetail.GetIns.OpenUI();
        }
    }

    private void OnGetBack()
    {
        bool havestack = false;
        // Looks for the first pack entry with the same tbId, which for tbId 18 must also share the
        // fortressId, and adds the count to it; if none matches, a new PackItem copying tbId, num
        // and both fortress fields is appended.
        for (int i = 0; !havestack && i < DATA_PlayerInfo.GetIns.mPackItemDataList.Count; i++)
        {
            if (DATA_PlayerInfo.GetIns.mPackItemDataList[i].tbId == mItemData.tbId)
            {
                if (DATA_PlayerInfo.GetIns.mPackItemDataList[i].tbId == 18)
                {
                    if (DATA_PlayerInfo.GetIns.mPackItemDataList[i].fortressId == mItemData.fortressId)
                    {
                        PackItem tmp = DATA_PlayerInfo.GetIns.mPackItemDataList[i];
                        tmp.num += mItemData.num;
                        havestack = true;
                    }
                }
                else
                {
                    PackItem tmp = DATA_PlayerInfo.GetIns.mPackItemDataList[i];
                    tmp.num += mItemData.num;
                    havestack = true;
                }
            }
        }
        if (!havestack)
        {//没有重叠
            PackItem tmp = new PackItem();
            tmp.tbId = mItemData.tbId;
            tmp.num = mItemData.num;
            tmp.fortressId = mItemData.fortressId;
            tmp.fortressName = mItemData.fortressName;
            DATA_PlayerInfo.GetIns.mPackItemDataList.Add(tmp);
        }
        // The item leaves the trade list before both views are redrawn, so the refresh shows it
        // back in the pack.
        DATA_PlayerInfo.GetIns.mTradeWindowItemDataList.Remove(mItemData);
        OnDelete();
        UI_TradeWindow.GetIns.UpdateBagUI();
        UI_TradeWindow.GetIns.UpadteTradeWindowUI();
    }

    public void OnDelete()
    {
        // Only the icon and count are hidden here; the name text and mItemData keep their values.
        SoundCtrl.GetIns.PlayAudio("sound__yx_wpxh", false, false);

        mItemIcon.gameObject.GSetActive(false);
        mItemNum.gameObject.GSetActive(false);
    }

}
