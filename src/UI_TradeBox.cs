// -*- coding:gb2312 -*-

using Table;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

//-------------------------------------------------------------------------
public class UI_TradeBox : PUIBase
{
    //负责关联自己和某一项UI，自己更新，UI也更新
    public UI_TradeElement mUIData;

    /// <summary>
    /// Both the icon and the count stay hidden until SetData runs.
    /// </summary>
    Image mItemIcon;
    Button mItemBtn;
    GameObject mItemNum;
    Text mItemNumTxt;

    public string mItemName;
    //所在交易界面的索引
    public int mBoxIndex;

    public PackItem mItemData;
    Item mItemTbData;
    Equip mEquipTbData;

    //交易是否解锁
    public bool mIsEnable = true;

    //物品块是否正使用
    public bool mIsUsing;

    protected override void AwakeCallback()
    {
        mItemIcon = PGetChild(gameObject, "icon").GetComponent<Image>();
        mItemBtn = mItemIcon.GetComponent<Button>();
        mItemNum = PGetChild(gameObject, "Text01");
        mItemNumTxt = mItemNum.GetComponent<Text>();

        mItemBtn.onClick.AddListener(OnItemBtnClk);
        mItemIcon.gameObject.GSetActive(false);
        mItemNum.GSetActive(false);
    }

    void OnItemBtnClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_tips", false, false);
        //判断交易界面是否有可用格子
        PUISingleTon<UI_TradeWindow>.GetIns.mTradeNum = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradeWindowItemDataList.Count;
        //如果栏子满了
        if (PUISingleTon<UI_TradeWindow>.GetIns.mTradeNum == 4)
        {
            // The full check uses the trade list count read just above; at 4 entries only the
            // message is shown.
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(Singleton<StrDicManager>.Instance.GetItem(278).Str);
        }
        //如果栏子没满，判断当前交易界面是否锁定，如果锁定则无法移动物品
        else if (!PUISingleTon<UI_TradeWindow>.GetIns.misTradeisLock)
        {
            //打开拆分窗口
            PUISingleTon<UI_DivideItem>.GetIns.mTipStr = Singleton<StrDicManager>.Instance.GetItem(281).Str;
            // The divide window gets OnDivide as its confirm action, plus this item's count and
            // id. For tbId 18 it also gets the fortress name.
            PUISingleTon<UI_DivideItem>.GetIns.OnConfirmClk = OnDivide;
            PUISingleTon<UI_DivideItem>.GetIns.mHaveNum = (int)mItemData.num;
            PUISingleTon<UI_DivideItem>.GetIns.mItemID = (int)mItemData.tbId;
            //服务器为碎片
            if ((int)mItemData.tbId == 18)
            {
                PUISingleTon<UI_DivideItem>.GetIns.mItemName = mItemData.fortressName;
            }
            PUISingleTon<UI_DivideItem>.GetIns.OpenUI();
            PUISingleTon<UI_DivideItem>.GetIns.UpdateUI();
        }
    }


    /// <summary>
    /// A tbId above 1000000 uses equipdata for the icon and name; otherwise itemdata is used. The
    /// caller must pass the row that matches.
    /// </summary>
    public void SetData(PackItem data, Item itemdata, Equip equipdata)
    {
        mItemData = data;
        mItemTbData = itemdata;
        mEquipTbData = equipdata;

        mItemNum.SetActive(true);
        mItemIcon.gameObject.SetActive(true);
        mItemNumTxt.text = mItemData.num.ToString();

        if((int)data.tbId > 1000000)
        {
            mItemIcon.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite(mEquipTbData.Icon);
            mItemName = mEquipTbData.Name;
        }
        else{
            mItemIcon.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite(mItemTbData.Icon);
            //当物品为碎片时，提取名字
            if ((int)data.tbId == 18)
            {
                mItemName = data.fortressName;
            }
            else
            {
                mItemName = mItemTbData.Name;
            }                
        }
    }

    //交易界面删除物品时
    public void OnDelete()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_wpxh", false, false);
        // An index above 0 hides only the icon. A num of 0 or less hides both icon and count.
        // Otherwise the count text is refreshed.
        if ((int)mItemData.index >0)
        {
            mItemIcon.gameObject.GSetActive(false);
        }
        else if ((int)mItemData.num <=0)
        {
            mItemIcon.gameObject.GSetActive(false);
            mItemNum.GSetActive(false);
        }
        else
            mItemNumTxt.text = mItemData.num.ToString();
    }

    public int dividenum = 1;
    /// <summary>
    /// The amount is read from the divide window's input when that window exists, and is 1
    /// otherwise.
    /// </summary>
    public void OnDivide()
    {
        bool isDicompose = false;
        bool isFind = false;
        dividenum = 1;
        if (PUISingleTon<UI_DivideItem>.IsBuild)
        {
            dividenum = PUISingleTon<UI_DivideItem>.GetIns.mDivideNumInput.text.ToInt();
        }      
        // For tbId 18, an entry merges only when its fortressId also matches. Once any tbId-18
        // match is seen, isDicompose stays true, which skips the plain tbId match for that entry
        // and every later one.
        for (int i = 0; i < PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradeWindowItemDataList.Count; i++)
        {
            //找到一样的
            if((int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradeWindowItemDataList[i].tbId == 18&&(int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradeWindowItemDataList[i].tbId== (int)mItemData.tbId)
            {
                //比完名字比地图
                if ((int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradeWindowItemDataList[i].fortressId == (int)mItemData.fortressId)
                {
                    PackItem data = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradeWindowItemDataList[i];
                    data.num = data.num + dividenum;
                    isDicompose = true;
                    isFind = true;
                    PCompSingleTon<DATA_PlayerInfo>.GetIns.DeletePackageItemByIDAndNum((int)mItemData.tbId, dividenum, (int)mItemData.fortressId);
                }
                else
                {
                    isDicompose = true;
                }
            }
            if(!isDicompose)
            {
                // Example: a trade entry with tbId 5 and num 2, divided by 3, gets num 5, and 3 of
                // tbId 5 are deducted from the package under fortress 0.
                if ((int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradeWindowItemDataList[i].tbId == (int)mItemData.tbId)
                {
                    PackItem data = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradeWindowItemDataList[i];
                    data.num = data.num + dividenum;
                    isFind = true;
                    PCompSingleTon<DATA_PlayerInfo>.GetIns.DeletePackageItemByIDAndNum((int)mItemData.tbId, dividenum, 0);
                }
            }
        }
        //如果未找到，新建
        if (!isFind)
        {
            // With no match, a new entry copies the tbId and fortress fields, and its num is the
            // divided amount.
            PackItem newdata = new PackItem();
            newdata.tbId = mItemData.tbId;
            newdata.num = dividenum;
            newdata.fortressId = mItemData.fortressId;
            newdata.fortressName = mItemData.fortressName;
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradeWindowItemDataList.Add(newdata);
            // Both branches pass the item's fortressId, since the first one runs only when it is
            // 0.
            if ((int)mItemData.fortressId == 0)
            {
                PCompSingleTon<DATA_PlayerInfo>.GetIns.DeletePackageItemByIDAndNum((int)mItemData.tbId, dividenum, 0);
            }
            else
                PCompSingleTon<DATA_PlayerInfo>.GetIns.DeletePackageItemByIDAndNum((int)mItemData.tbId, dividenum, (int)mItemData.fortressId);
        }
        // The box display and both windows are refreshed after the package and trade list change.
        OnDelete();
        PUISingleTon<UI_TradeWindow>.GetIns.UpdateBagUI();
        PUISingleTon<UI_TradeWindow>.GetIns.UpadteTradeWindowUI();
    }

}
