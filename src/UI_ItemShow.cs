/*
 * Displays a 3D model of an item or piece of equipment in the UI. A scene camera renders into a
 * render texture, and a raw image shows that texture. The scene group tagged ItemShow is activated
 * on open, and on close it is hidden with its model removed. ShowItemAndRotate swaps the model
 * under the holder, and FixedUpdate spins that holder.
 */
using System;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
using Table;
using Holoville.HOTween;

public class UI_ItemShow : PUISingleTon<UI_ItemShow>
{
    RenderTexture mItemShowRT;
    RawImage mItemShowImg;
    GameObject mItemShowAll;
    Camera mItemShowCamera;

    public GameObject mItemShowItem;

    protected override void AwakeCallback()
    {
        SetUILayer(default(EUIlayer));

        UnityEngine.Object _TestUI = Resources.Load("TestUI/ItemShowImg");
        mUIRoot = UnityEngine.Object.Instantiate(_TestUI) as GameObject;
        mUIRoot.name = "ItemShowImg";
        mUIRoot.transform.SetParent(transform, false);
        mItemShowRT = Resources.Load("TestUI/RTItemShow") as RenderTexture;
        FindObj();

    }

    void FindObj()
    {
        mItemShowImg = PGetChild(gameObject, "ItemShowImg", true).GetComponent<RawImage>();
        mItemShowImg.texture = mItemShowRT;
        mItemShowAll = GameObject.FindGameObjectWithTag("ItemShow");
        mItemShowCamera = PGetChild(mItemShowAll, "Camera_ItemShow", true).GetComponent<Camera>();
        mItemShowCamera.targetTexture = mItemShowRT;
        mItemShowItem = PGetChild(mItemShowAll, "ItemShow_Item", true);
    }

    protected override void OnOpenUI()
    {
        mItemShowAll.GSetActive(true);
    }

    public void ShowItemAndRotate(int ItemID)
    {
        // Old models are removed first, so ID 0 or a failed load leaves the holder empty.
        mItemShowItem.DestroyChild();
        GameObject ItemObj = null;
        if (ItemID != 0)
        {
            // IDs up to 1000000 come from the item table and larger ones from the equipment table.
            if(ItemID <= 1000000)
            {
                ItemObj = PResMgr.GetObj(Singleton<ItemManager>.Instance.GetItem(ItemID).Model);
            }
            else if(ItemID > 1000000)
            {
                ItemObj = PResMgr.GetObj(Singleton<EquipManager>.Instance.GetItem(ItemID).Model);
            }
                
        }
        if (ItemObj != null)
        {
            // The whole model hierarchy is moved to layer 10 before it is parented under the
            // holder.
            ItemObj.SetLayerChildAll(10);
            ItemObj.transform.SetParent(mItemShowItem.transform, false);
        }
    }

    protected override void OnCloseUI()
    {
        mItemShowItem.DestroyChild();
        mItemShowAll.GSetActive(false);
    }

    void FixedUpdate()
    {
        // Turns the holder 45 degrees per second around Y, and the model turns with it as a child.
        mItemShowItem.transform.Rotate(new Vector3(0, 45, 0) * Time.deltaTime);
    }
}
