// -*- coding:gb2312 -*-

using UnityEngine;
using UnityEngine.UI;
using Table;

//-------------------------------------------------------------------------
public class UI_SynthesizeItem : PUIBase
{
    /// <summary>
    /// Set by UI_SynthesizeElement.SetUI and cleared by HideUI, so it is null while the item is
    /// unbound.
    /// </summary>
    public UI_SynthesizeElement mUIData;

    public int mRecipesID;

    Button mSelfBtn;

    Text mNameText;
    Text mNumText;
    Image mItemImage;
    Image mChosedImage;
    Text mAttributeUp;
    GameObject mDifImage;

    Table.Item mItemTbData;

    public PAction OnItemPreClk;
    public PAction OnItemClk;

    // UI数据层独立控制检测
    public bool mIsUsing;

    /// <summary>
    /// The selection frame is hidden through its color rather than by deactivating it; the Show and
    /// Reset methods toggle that color.
    /// </summary>
    protected override void AwakeCallback()
    {
        mSelfBtn = gameObject.GetComponent<Button>();
        mNameText = PGetChild(gameObject, "nametext").GetComponent<Text>();
        mNumText = PGetChild(gameObject, "shuliangtext").GetComponent<Text>();
        mItemImage = PGetChild(gameObject, "HeadPic").GetComponent<Image>();
        mChosedImage = PGetChild(gameObject, "xz_kuang").GetComponent<Image>();

        mSelfBtn.onClick.AddListener(OnSelfBtnClk);

        mAttributeUp = PGetChild(gameObject, "zhandoutext").GetComponent<Text>();
        mDifImage = PGetChild(gameObject, "fh_jiantou");

        mChosedImage.color = Global.HideColor;
    }

    public void ResetChoseShow()
    {
        mChosedImage.color = Global.HideColor;
    }

    public void SetChoseShow()
    {
        mChosedImage.color = Global.ShowColor;
    }

    /// <summary>
    /// id is a recipe id. The recipe's ItemID selects the item table row that supplies the name and
    /// icon.
    /// </summary>
    public void SetData(int id)
    {

        mRecipesID = id;
        int tbID = Singleton<ItemRecipesManager>.Instance.GetItem(id).ItemID;
        mItemTbData =Singleton<ItemManager>.Instance.GetItem(tbID);

        mNameText.text = mItemTbData.Name;
        mItemImage.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite(mItemTbData.Icon);
        // Count, attribute and arrow widgets are always hidden for recipe items.
        mAttributeUp.gameObject.GSetActive(false);
        mDifImage.SetActive(false);
        mNumText.gameObject.SetActive(false);
    }

    void OnSelfBtnClk()
    {
        // Runs before this item's frame is set, so a handler that resets frames cannot undo the
        // highlight that follows.
        if (OnItemPreClk != null)
        {
            OnItemPreClk();
        }
        mChosedImage.color = Global.ShowColor;
        if (mUIData!=null)
        {
            mUIData.SetChosed(true);
        }
        PUISingleTon<UI_TerminalWindow>.GetIns.mSynthesizePanel.OpenSelf();
        // The list is hidden by scaling it to zero while the synthesize panel opens on this
        // recipe.
        PUISingleTon<UI_TerminalWindow>.GetIns.mSynthesizeList.transform.localScale = Vector3.zero;
        PUISingleTon<UI_TerminalWindow>.GetIns.mSynthesizePanel.SetData(mRecipesID);
    }
}
