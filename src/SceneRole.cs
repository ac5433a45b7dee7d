/*
 * Puts a clickable map marker over a scene entity, either an AR copy, an item or a fortress key.
 * LoadMobObj builds a UI image on the 3D canvas above the entity, with a trigger box whose click
 * calls OnChose. Once loaded, FixedUpdate hides the marker during battle or a station copy, greys
 * it when the entity is beyond the player's view radius, turns it toward the camera once a second,
 * and removes timed entities shortly before expiry. OnChose opens a detail UI, or for money and
 * power debris picks the item up at once through UseEnergyAdd, which reports to the server and
 * destroys the role.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SceneRole : PCompBase
{
    private GameObject mMobObj;
    private Image mMobObjImage;
    private GameObject mColliderObj;

    /// <summary>
    /// Time of the last turn toward the camera; it starts at 0, so the first loaded step turns the
    /// marker.
    /// </summary>
    private float mFrontSyncTime;

    public stEntitiesBase mEntityInfo;

    public Vector3 mPosOffset;

    /// <summary>
    /// Set to 1 by LoadMobObj one frame after the marker is built; FixedUpdate does nothing while
    /// it is 0.
    /// </summary>
    public int mIsLoadObj = 0;

    public Vector3 mTargetPosGame;

    private int mModelID;

    private Table.Item mTbData;

    /// <summary>
    /// True when the entity has a positive timeStamp and so is removed near that time by
    /// FixedUpdate.
    /// </summary>
    private bool mIsInvokeDelete;

    public bool mIsVisible = true;

    private ColliderTrigger mTempCTrigger;
    private BoxCollider mTempBoxCollider;
    private GameObject mTempCenter;


    protected override void StartCallback()
    {
        mMobObj = null;
        mColliderObj = null;
        StartCoroutine(LoadMobObj());
    }

    private void FixedUpdate()
    {
        if (null == mMobObj)
        {
            return;
        }

        if (mIsLoadObj == 0)
        {
            return;
        }

        // Offset from the main role, compared against the view radius below.
        mPosOffset = transform.position - PCompSingleTon<MainRole>.GetIns.transform.position;
        
        // In battle or in a station copy the marker is hidden and none of the later steps run, so
        // grey state, facing and timed removal all pause too.
        if (Main.Ins.mIsInBattle)
        {
            if (mMobObj.activeSelf)
            {
                mMobObj.SetActive(false);
            }
            return;
        }
        else if (Main.Ins.mIsInStationCopy)
        {
            if (mMobObj.activeSelf)
            {
                mMobObj.SetActive(false);
            }
            return;
        }

        if (!mMobObj.activeSelf)
        {
            mMobObj.SetActive(true);
        }

        // The view radius is scaled by mGPStoGameRate to compare with the game-space offset.
        // Outside it the marker gets the shared grey material and mIsVisible goes false, which
        // makes OnChose only show an item tip.
        if (mPosOffset.magnitude < PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.ViewRadius * Common.mGPStoGameRate)
        {
            if (!mIsVisible)
            {
                mMobObjImage.material = null;
                mIsVisible = true;
            }
        }
        else
        {
            if (mIsVisible)
            {
                mMobObjImage.material = PCompSingleTon<DATA_PlayerInfo>.GetIns.mUIGreyMat;
                mIsVisible = false;
            }
        }

        // Re-faces the marker to the camera at most once per second rather than every step.
        if (Time.time - mFrontSyncTime >= 1)
        {
            mMobObj.transform.forward = PCompSingleTon<CameraCtrl>.GetIns.mCamera3D.transform.forward;
            mFrontSyncTime = Time.time;
        }

        // Removal starts 30 seconds before the entity's timeStamp on the server clock: with
        // timeStamp 1000 it happens once ServerSecond() reaches 970.
        if (mIsInvokeDelete && PCompSingleTon<PSTime>.GetIns.ServerSecond() + 30 >= mEntityInfo.timeStamp)
        {
            PCompSingleTon<DATA_SceneData>.GetIns.mSceneObjList.Remove(this);
            RemoveRole();
        }
    }

    public void SetPostion(Vector3 pos)
    {
        transform.position = pos;
    }

    private IEnumerator LoadMobObj()
    {
        if (mEntityInfo.type == EEntitiesType.Copy)
        {
            // Copy markers use a fixed copy icon and skip the table lookup, so mTbData is not set
            // for them.
            mMobObj = PResMgr.GetObj("uiwidget__ty_weizhi");
            PCanvas3DMgr.GetIns.AddUIObj(mMobObj, 0.1f);
            mMobObj.name = "Copy";
            gameObject.name = "Copy";
            mMobObjImage = mMobObj.GetComponent<Image>();
            mMobObjImage.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite("sprite__icon_fuben");

            mTempCenter = new GameObject();
            mTempCenter.name = "center";
            mTempCenter.transform.SetParent(mMobObj.transform , false);
            mTempBoxCollider = mTempCenter.AddComponent<BoxCollider>();
            mTempBoxCollider.isTrigger = true;
            // The trigger is a child of the marker, so its 150 by 150 by 20 size is in the
            // marker's local units.
            mTempBoxCollider.size = new Vector3(150f, 150f, 20f);

            // The marker floats 3 units above the entity and faces the same way as the 3D camera.
            mMobObj.transform.position = transform.position + Vector3.up * 3f;
            mMobObj.transform.forward = PCompSingleTon<CameraCtrl>.GetIns.mCamera3D.transform.forward;
        }
        else
        {
            mTbData = Table.ItemManager.Instance.GetItem(mEntityInfo.id);
            mMobObj = PResMgr.GetObj("uiwidget__ty_weizhi");
            PCanvas3DMgr.GetIns.AddUIObj(mMobObj, 0.1f);
            if (mEntityInfo.type == EEntitiesType.FortressKey)
            {
                mMobObj.name = "Key";
                gameObject.name = "Key";
            }
            else
            {
                mMobObj.name = "Item";
                gameObject.name = "Item";
            }
            mMobObjImage = mMobObj.GetComponent<Image>();
            // Only money and power debris show their own table icon; every other item kind uses
            // the generic goods icon.
            if (mTbData.Kind != Table.ETableItemKind.Money && mTbData.Kind != Table.ETableItemKind.PowerDebris)
            {
                mMobObjImage.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite("sprite__icon_goods");
            }
            else
            {
                mMobObjImage.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite(mTbData.Icon);
            }

            mTempCenter = new GameObject();
            mTempCenter.name = "center";
            mTempCenter.transform.SetParent(mMobObj.transform, false);
            mTempBoxCollider = mTempCenter.AddComponent<BoxCollider>();
            mTempBoxCollider.isTrigger = true;
            mTempBoxCollider.size = new Vector3(150f, 150f, 20f);

            mMobObj.transform.position = transform.position + Vector3.up * 3f;
            mMobObj.transform.forward = PCompSingleTon<CameraCtrl>.GetIns.mCamera3D.transform.forward;
        }
        mColliderObj = mTempCenter;
        mTempCTrigger = mColliderObj.AddComponent<ColliderTrigger>();
        mTempCTrigger.OnClickChoseCallBack = OnChose;
        // A timeStamp of zero or less means the entity is never removed by the expiry check in
        // FixedUpdate.
        if (mEntityInfo.timeStamp > 0)
        {
            mIsInvokeDelete = true;
        }
        else
        {
            mIsInvokeDelete = false;
        }
        // The loaded flag is raised one frame later, after the marker and collider are in place.
        yield return new WaitForEndOfFrame();
        
        mIsLoadObj = 1;
    }

    public void RemoveRole()
    {
        // The marker is a separate object taken from PResMgr, so it is destroyed on its own;
        // clearing the field makes FixedUpdate stop at its null check.
        if (null != mMobObj)
        {
            Destroy(mMobObj);
            mMobObj = null;
        }

        if (null != gameObject)
        {
            Destroy(gameObject);
        }
    }

    public void OnChose()
    {
        // A greyed marker, beyond the view radius, only opens the item tip with mIsVisible false
        // and skips every pickup path below.
        if (!mIsVisible)
        {
            PUISingleTon<UI_ItemTip>.GetIns.mChoseNpc = mEntityInfo;
            PUISingleTon<UI_ItemTip>.GetIns.mChoseNpcRole = this;
            PUISingleTon<UI_ItemTip>.GetIns.mIsVisible = false;
            PUISingleTon<UI_ItemTip>.GetIns.OpenUI();
            return;
        }
        if (mEntityInfo.type == EEntitiesType.Copy)
        {
            // mIsInArea is always true here, since the out-of-range case returned above.
            PUISingleTon<UI_ARCopyInfo>.GetIns.mIsInArea = mIsVisible;
            PUISingleTon<UI_ARCopyInfo>.GetIns.mChoseNpc = mEntityInfo;
            PUISingleTon<UI_ARCopyInfo>.GetIns.OnSetData(mEntityInfo.id , transform.position);
            PUISingleTon<UI_ARCopyInfo>.GetIns.OpenUI();
            PCompSingleTon<DATA_ARCopyinfo>.GetIns.mIsLocalARCopy = false;
        }
        else if (mEntityInfo.type == EEntitiesType.Item)
        {
            // Money is picked up on click: UseEnergyAdd reports the pickup and destroys the role,
            // then the gold award is shown at the role's position, which is still readable because
            // Unity's Destroy takes effect only after the current frame.
            if (mTbData.Kind == Table.ETableItemKind.Money)
            {
                UseEnergyAdd();
                PCompSingleTon<DATA_SceneData>.GetIns.mSceneObjList.Remove(this);

                PUISingleTon<UI_MainUI>.GetIns.AwardGold(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData.PerPickGoldGet , transform.position);

                RemoveRole();
                
            }
            else if (mTbData.Kind == Table.ETableItemKind.PowerDebris)
            {
                // Power debris is refused with message 109 when electric energy is already at
                // MaxEnergy; the marker stays so it can be picked up later.
                if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.electricEnergy >= PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.MaxEnergy)
                {
                    PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(109);
                    return;
                }

                UseEnergyAdd();
                PUISingleTon<UI_MainUI>.GetIns.AwardEnergy(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData.PerPickEnergyGet, transform.position);
            }
            else
            {
                // Other item kinds open the detail UI with this entity and role attached and start
                // its pickup.
                PUISingleTon<UI_ItemDetail>.GetIns.SetCheckInfo(mEntityInfo.id);
                PUISingleTon<UI_ItemDetail>.GetIns.mChoseNpc = mEntityInfo;
                PUISingleTon<UI_ItemDetail>.GetIns.mChoseNpcRole = this;
                PUISingleTon<UI_ItemDetail>.GetIns.OpenUI();
                PUISingleTon<UI_ItemDetail>.GetIns.Topickup();
            }
        }
        else if (mEntityInfo.type == EEntitiesType.FortressKey)
        {
            PUISingleTon<UI_FortressKeyDetail>.GetIns.mChoseNpc = mEntityInfo;
            PUISingleTon<UI_FortressKeyDetail>.GetIns.mChoseNpcRole = this;
            PUISingleTon<UI_FortressKeyDetail>.GetIns.mPackData = new PackItem();
            PUISingleTon<UI_FortressKeyDetail>.GetIns.mPackData.fortressId = mEntityInfo.fortressId;
            PUISingleTon<UI_FortressKeyDetail>.GetIns.mPackData.tbId = mEntityInfo.id;
            // The current pack count is looked up by 18 and the fortress id before the key detail
            // UI opens.
            PUISingleTon<UI_FortressKeyDetail>.GetIns.mPackData.num = PCompSingleTon<DATA_PlayerInfo>.GetIns.GetPackItemNumByTid(18, mEntityInfo.fortressId);
            PUISingleTon<UI_FortressKeyDetail>.GetIns.OpenUI();
            PUISingleTon<UI_FortressKeyDetail>.GetIns.ToPickUp();
        }
    }
    
    /// <summary>
    /// Shared pickup path for money and power debris: plays the pickup sound, sends request 51 with
    /// the item id and its detection and position indexes, then drops the role from the scene list
    /// and destroys it.
    /// </summary>
    private void UseEnergyAdd()
    {
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_wpxh");
        LitJson.JsonData tdata = new LitJson.JsonData();
        tdata["itemId"] = mEntityInfo.id;
        tdata["detectionIndex"] = mEntityInfo.detectionIndex;
        tdata["posIndex"] = mEntityInfo.posIndex;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(51, tdata);
        PCompSingleTon<DATA_SceneData>.GetIns.mSceneObjList.Remove(this);
        RemoveRole();
    }
}
