/*
 * Renders one item model into a render texture for display in a UI RawImage. AwakeCallback loads
 * the texture and the ItemShow prefab and points the prefab's camera at the texture.
 * SetTargetRawImage hooks a RawImage to that texture, ShowItemAndRotate swaps a model in under the
 * holder object, and FixedUpdate spins the holder. SetWeaponOffset then adjusts the model placed
 * by the last ShowItemAndRotate.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Table;
using UnityEngine.UI;

public class ModelShowCtrl : PCompSingleTon<ModelShowCtrl> {
    RenderTexture mItemShowRT;

    RawImage mItemShowImg;
    GameObject mItemShowAll;
    Camera mItemShowCamera;
    public GameObject mItemShowItem;
    public GameObject mShowItemModle;

    protected override void AwakeCallback()
    {
        SetAutoDestry(false);

        mItemShowRT = Resources.Load("TestUI/RTItemShow") as RenderTexture;

        UnityEngine.Object tempO = Resources.Load("Prefab/ItemShow");
        mItemShowAll = (GameObject)Instantiate(tempO);

        FindObj();
    }


    void FindObj()
    {
        mItemShowCamera = PGetChild(mItemShowAll, "Camera_ItemShow").GetComponent<Camera>();
        mItemShowCamera.targetTexture = mItemShowRT;
        mItemShowItem = PGetChild(mItemShowAll, "ItemShow_Item");
    }

    public void SetTargetRawImage(RawImage targetraw)
    {
        mItemShowImg = targetraw;
        mItemShowImg.texture = mItemShowRT;
    }

    /// <summary>
    /// DetailTipsPos holds x,y,z groups split by '|', read in order as local position, Euler angles
    /// and scale, for example "0,0.1,0|0,90,0|1,1,1". A value with no '|' returns early and leaves
    /// the transform as it was.
    /// </summary>
    public void SetWeaponOffset(int weaponid) {
        List<Vector3> tempv3 = new List<Vector3>();
        if (!Singleton<EquipManager>.Instance.GetItem(weaponid).DetailTipsPos.Contains("|"))
        {
            return;
        }
        string[] tempstr = Singleton<EquipManager>.Instance.GetItem(weaponid).DetailTipsPos.Split('|');
        for (int i=0;i < tempstr.Length; i++) 
        {
            string[] tempv3str = tempstr[i].Split(',');
            Vector3 tempv3mod = new Vector3(tempv3str[0].ToFloat(), tempv3str[1].ToFloat(), tempv3str[2].ToFloat());
            tempv3.Add(tempv3mod);
        }

        if (tempv3.Count > 0)
        {
            mShowItemModle.transform.localPosition = tempv3[0];
            mShowItemModle.transform.localEulerAngles = tempv3[1];
            mShowItemModle.transform.localScale = tempv3[2];
        }
    }

    public void ShowItemAndRotate(string modelstr, Material mat = null)
    {
        mItemShowCamera.enabled = true;

        // Clearing the holder first keeps a single model on show.
        mItemShowItem.DestroyChild();
        mShowItemModle = null;

        mShowItemModle = PResMgr.GetObj(modelstr);
        if (mShowItemModle != null)
        {
            if (mat != null)
            {
                SceneCtrl.GetIns.ChangeMeshMat(mShowItemModle, mat);
            }

            mShowItemModle.transform.SetParent(mItemShowItem.transform, false);
            // Every child of the holder is moved to layer 10, then the first particle object found
            // is set to layer 10 again.
            mItemShowItem.SetLayerChildAll(10);
            if (mShowItemModle.GetComponentInChildren<ParticleSystem>() != null)
            {
                GameObject tempobj1 = mShowItemModle.GetComponentInChildren<ParticleSystem>().gameObject;
                tempobj1.layer = 10; ;
            }
        }



    }

    protected override void OnDisableComp()
    {
        mItemShowCamera.enabled = false;
        mItemShowItem.DestroyChild();
    }

    void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the holder turns 45
        // degrees per second about Y.
        mItemShowItem.transform.Rotate(new Vector3(0, 45, 0) * Time.deltaTime);
    }
}
