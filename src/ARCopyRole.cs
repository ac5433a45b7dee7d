/*
 * Places a map marker for an AR copy. On start it picks a random lifetime, starts a removal timer
 * and spawns a particle object that has a clickable trigger box as its child. FixedUpdate hides
 * the marker during battle or station copies and removes it once it is beyond the camera's maximum
 * view radius while the timer is pending. It also tracks whether the marker lies within the
 * player's view radius. Entering the copy pauses the timer and disables the trigger, leaving
 * restarts both, and a click hands the ID, position and in-view flag to the info UI.
 */
using BestHTTP.WebSocket;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ARCopyRole : PCompBase
{
    //mob
    private GameObject mMobObj;
    private Image mMobObjImage;
    private GameObject mColliderObj;
    public Vector3 mPosOffset;
    public int mIsLoadObj;
    private bool mIsInvokeDelete = false;
    private ColliderTrigger mTempCTrigger;
    private BoxCollider mTempBoxCollider;
    private GameObject mTempCenter;
    public int mID;

    private int mLiveTime;

    public bool mIsInvokingRemove;

    private ParticleSystem[] mLoopParSys;

    public stEntitiesBase mEntityInfo;

    public bool mIsVisible = true;



    protected override void StartCallback()
    {
        this.mMobObj = null;
        this.mColliderObj = null;
        // Random.Range with ints excludes the maximum, hence the +1: with a min of 30 and a max of
        // 60 the lifetime is any whole value from 30 to 60.
        mLiveTime = UnityEngine.Random.Range(PGlobalSetting.GetIns.mARCopyLiveMinTime, PGlobalSetting.GetIns.mARCopyLiveMaxTime + 1);
        // The removal timer starts before the object is loaded, so the lifetime counts from spawn.
        this.SetInvokeRemove();
        // The coroutine runs synchronously up to its first yield, so mMobObj and mColliderObj are
        // already set when StartCallback returns and OnEnterARCopy can use them.
        StartCoroutine(LoadMobObj());
    }

    void FixedUpdate()
    {
        if (this.mMobObj == null)
            {
                return;
            }
            if (this.mIsLoadObj == 0)
            {
                return;
            }

            // mPosOffset here still holds the value stored by the previous FixedUpdate.
            // Out-of-range removal only happens while the removal timer is pending, so a marker
            // whose copy has been entered is kept.
            if (CheckOutRange() && mIsInvokingRemove)
            {
                RemoveRole();
                return;
            }
            mPosOffset = this.transform.position - PCompSingleTon<MainRole>.GetIns.transform.position;

            if (Main.Ins.mIsInBattle)
            {
                if (this.mMobObj.activeSelf)
                {
                    mMobObj.SetActive(false);
                }
                return;
            }
            if (Main.Ins.mIsInStationCopy)
            {
                if (this.mMobObj.activeSelf)
                {
                    mMobObj.SetActive(false);
                }
                return;
            }
            this.PSetActive(mMobObj, true);
            // The marker counts as visible within the player's view radius scaled into game units:
            // a ViewRadius of 100 at a rate of 0.5 gives 50 units. OnChose passes this flag to the
            // UI.
            if (mPosOffset.magnitude < PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.ViewRadius * Common.mGPStoGameRate)
            {
                if (!mIsVisible)
                {
                    mIsVisible = true;
                    
                }
            }
            else
            { 
                if(mIsVisible)
                {
                    mIsVisible = false;
                }
            }
     
    }


    private IEnumerator LoadMobObj()
    {
        mMobObj = PResMgr.GetObj("particle__tx_liexi");
        mMobObj.transform.SetParent(this.transform, false);
        mLoopParSys = mMobObj.GetComponentsInChildren<ParticleSystem>();
        this.mMobObj.name = "ARCopyObj";
        this.gameObject.name = "ARCopyRole";

        mTempCenter = new GameObject();
        mTempCenter.name = "center";
        mTempCenter.transform.SetParent(mMobObj.transform, false);
        // A 15-unit trigger cube on a child object is what ColliderTrigger responds to, and its
        // click callback routes to OnChose.
        mTempBoxCollider = mTempCenter.AddComponent<BoxCollider>() as BoxCollider;
        mTempBoxCollider.isTrigger = true;
        mTempBoxCollider.size = new Vector3(15, 15, 15);
        mColliderObj = mTempCenter;
        mTempCTrigger = mColliderObj.AddComponent<ColliderTrigger>() as ColliderTrigger;
        mTempCTrigger.OnClickChoseCallBack = OnChose;


        if (mLiveTime > 0)
        {
            mIsInvokeDelete = true;

        }
        else
        {
            mIsInvokeDelete = false;
        }

        // mIsLoadObj is set only after the end of the frame, so FixedUpdate skips the marker until
        // then.
        yield return new WaitForEndOfFrame();

        this.mIsLoadObj = 1;
    }





    private void SetInvokeRemove()
    {
        // This guard stops a second call from queueing a duplicate removal.
        if (mIsInvokingRemove)
        {
            return;
        }
        Invoke(RemoveRole, this.mLiveTime);
        mIsInvokingRemove = true;
    }

    public void OnEnterARCopy()
    {
        mColliderObj.SetActive(false);
        // Clearing the flag lets OnLeaveARCopy schedule a fresh full lifetime.
        CancelInvoke(RemoveRole);
        mIsInvokingRemove = false;
    }

    public void OnLeaveARCopy()
    {
        mColliderObj.SetActive(true);
        SetInvokeRemove();
    }
    //播放丧失能量特效
    public void DestoryRemove()
    {
        // The marker leaves the controller list at once. Turning off looping lets the particles
        // finish their current cycle before RemoveRole runs after a delay of 1. The death effect
        // is a separate object, so it outlives the marker and is cleaned up by its own
        // PActionDestroy.
        PCompSingleTon<MapCopyCtrl>.GetIns.mMapARCopyList.Remove(this);
        for (int i = 0; i < this.mLoopParSys.Length; i++)
        {
            mLoopParSys[i].loop = false;
        }
        Invoke(RemoveRole, 1);

        GameObject obj = PResMgr.GetObj("particle__tx_map_lx_death01");
        obj.AddComponent<PActionDestroy>().SetDelay(5);
        obj.transform.position = this.transform.position;

    }

    public void SelfRemove()
    {

        PCompSingleTon<MapCopyCtrl>.GetIns.mMapARCopyList.Remove(this);
        for (int i = 0; i < this.mLoopParSys.Length; i++)
        {
            mLoopParSys[i].loop = false;
        }
        Invoke(RemoveRole, 1);
    }
    private void RemoveRole()
    {
        // RemoveRole can be reached from both the lifetime timer and a delayed removal. Nulling
        // mMobObj keeps a second call from destroying it again.
        if (this.mMobObj != null)
        {
            GameObject.Destroy(this.mMobObj);
            this.mMobObj = null;
        }
        if (this.gameObject != null)
        {
            GameObject.Destroy(gameObject);
        }
    }

    //点复点击接口
    public void OnChose()
    {
        PUISingleTon<UI_ARCopyInfo>.GetIns.mIsInArea = mIsVisible;
        PUISingleTon<UI_ARCopyInfo>.GetIns.OnSetData(this.mID, this.transform.position);
        PUISingleTon<UI_ARCopyInfo>.GetIns.OpenUI();

        PCompSingleTon<DATA_ARCopyinfo>.GetIns.mIsLocalARCopy = true;
        PCompSingleTon<MapCopyCtrl>.GetIns.mCurChoseARCopy = this;

    }

    private bool CheckOutRange()
    {
        // This compares against the camera's maximum view radius, not the player's view radius
        // used for mIsVisible.
        if (mPosOffset.magnitude > PCompSingleTon<CameraCtrl>.GetIns.mMaxViewRadius)
        {
            return true;
        }
        return false;
    }

}
