/*
 * Shows a tip for a chosen map entity that is an item and lets the player pick it up. mChoseNpc,
 * mChoseNpcRole and mIsVisible are public and are read when the panel opens and when pickup
 * succeeds. UpdateUI loads the item table entry for mChoseNpc.id into mItemData. Picking up sends
 * HTTP request 51 and locks the close button for 5 seconds. OnPickUpSuc removes the scene object,
 * grants the item and closes the panel.
 */
using System.Collections.Generic;
using Table;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
using Holoville.HOTween;
using LitJson;

public class UI_ItemTip : PUISingleTon<UI_ItemTip>
{
    Button mCloseBtn;
    Button mPickUpBtn;
    public stEntitiesBase mChoseNpc;
    public SceneRole mChoseNpcRole;
    public ARCopyRole mARCopyChoseNpcRole;

    GameObject mBagFullTip;

    GameObject mIconImage;
    Image mIconUIImage;
    Text mNameTxt;
    Text mExplainTxt;

    Item mItemData;

    public bool mIsVisible = true;

    protected override void AwakeCallback()
    {
        SetDestroyImmediate(true);
        SetUILayer(EUIlayer.BaseLayer);
        mUIRoot = (GameObject)PResMgr.GetObj("uiwidget__tip_wupin");
        mUIRoot.transform.SetParent(transform, false);
        FindObj();

        // Starts with a default entity whose id is looked up on opening unless it is replaced
        // first.
        mChoseNpc = new stEntitiesBase();
    }

    void FindObj()
    {
        mCloseBtn = PGetChild(gameObject, "close_Button", true).GetComponent<Button>();
        mCloseBtn.onClick.AddListener(CloseUI);

        mPickUpBtn = PGetChild(gameObject, "siliao_botton", true).GetComponent<Button>();
        mPickUpBtn.onClick.AddListener(OnPickUpClk);

        mBagFullTip = PGetChild(gameObject, "yiman", true);
        mBagFullTip.GSetActive(false);

        mIconImage = PGetChild(gameObject, "icon", true);
        mNameTxt = PGetChild(gameObject, "name", true).GetComponent<Text>();
        mExplainTxt = PGetChild(gameObject, "neirong", true).GetComponent<Text>();
        mIconUIImage = mIconImage.GetComponent<Image>();
    }

    protected override void OnOpenUI()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_tips");
        UpdateUI();
    }

    void UpdateUI()
    {
        mItemData = Singleton<ItemManager>.Instance.GetItem(mChoseNpc.id);

        mIconUIImage.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite(mItemData.Icon);

        // When hidden, the icon uses the player's shared grey material, the name shows a
        // placeholder and pickup is disabled. The visible branch clears the material again to undo
        // that.
        if (mIsVisible)
        {
            mIconUIImage.material = null;
            mNameTxt.text = mItemData.Name;
            if (mChoseNpc.type == EEntitiesType.FortressKey)
            {
                string str = Global.DivideDescription(mItemData.Description);
                mExplainTxt.text = str;
            }
            else
            {
                string str = Global.DivideDescription(mItemData.Description);
                mExplainTxt.text = str;
            }

            mPickUpBtn.interactable = true;
        }
        else
        {
            mIconUIImage.material = PCompSingleTon<DATA_PlayerInfo>.GetIns.mUIGreyMat;
            mNameTxt.text = "未知物品";
            mExplainTxt.text = string.Empty;
            mPickUpBtn.interactable = false;
        }
    }

    public void OnPickUpClk()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");
        // Power debris is refused with message 109 once current electric energy already reaches
        // the battle maximum; at 100 of 100, for example, nothing is sent.
        if (mItemData.Kind == ETableItemKind.PowerDebris)
        {
            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.electricEnergy >= PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.MaxEnergy)
            {
                PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(109);
            }
            else
            {
                UseEnergyAdd();
            }
        }
        else
        {
            JsonData jd = new JsonData();
            jd["itemId"] = mChoseNpc.id;
            jd["detectionIndex"] = mChoseNpc.detectionIndex;
            jd["posIndex"] = mChoseNpc.posIndex;
            PCompSingleTon<GameClient>.GetIns.SendHttpReq(51, jd);
            // Closing stays locked after request 51 is sent until ResetCloseBtn unlocks it 5
            // seconds later, whether or not a reply has arrived.
            mCloseBtn.interactable = false;
            Invoke(ResetCloseBtn, 5f);
        }        
    }

    void UseEnergyAdd()
    {
        JsonData jd = new JsonData();
        jd["itemId"] = mChoseNpc.id;
        jd["detectionIndex"] = mChoseNpc.detectionIndex;
        jd["posIndex"] = mChoseNpc.posIndex;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(51, jd);
        mCloseBtn.interactable = false;
        Invoke(ResetCloseBtn, 5f);
    }


    void ResetCloseBtn()
    {
        mCloseBtn.interactable = true;
    }

    public void OnPickUpSuc()
    {
        // Only Item and FortressKey entities are taken out of the scene list and removed; other
        // types stay in the scene.
        if (mChoseNpcRole != null)
        {
            if (mChoseNpc.type == EEntitiesType.Item)
            {
                PCompSingleTon<DATA_SceneData>.GetIns.mSceneObjList.Remove(mChoseNpcRole);
                mChoseNpcRole.RemoveRole();
            }
            if (mChoseNpc.type == EEntitiesType.FortressKey)
            {
                PCompSingleTon<DATA_SceneData>.GetIns.mSceneObjList.Remove(mChoseNpcRole);
                mChoseNpcRole.RemoveRole();
            }
        }
        // 碧鳞梭处理

        if (mItemData.ID == 18)
        {
            JsonData jd = new JsonData();
            PCompSingleTon<GameClient>.GetIns.SendHttpReq(17, jd);
        }
        else
        {
            // Adds one unit of the item, passing 0 and the tag Key as the remaining arguments.
            PCompSingleTon<DATA_PlayerInfo>.GetIns.AddPackageItemByIDAndNum(mItemData.ID, 1, 0, "Key");
        }

        CloseUI();
    }
}
