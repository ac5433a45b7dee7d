/*
 * Shows one building of a station copy on the map. On start it reads the building's table row by
 * id and level, moves itself to the centre of the building's area through the parent copy role,
 * and plays a build effect. One second later a coroutine creates the model, tints it by camp, and
 * gives it a small trigger collider whose choose callback opens the building detail UI. It then
 * starts an optional loop animation and a looping particle picked by building id. DestorySelf
 * removes the particle and the model separately, because neither is a child of this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Table;

public class CopyBuildShow : PMonoBase 
{
    /// <summary>
    /// Runtime data for this building. It must be assigned, together with mCopyRole, before
    /// StartCallback runs, because the table lookup and the placement both read it.
    /// </summary>
    public stStationBuildInfo mBuildInfo;
    public StationCopyRole mCopyRole; //父

    public Building mTableBuildInfo;
    string mModelName;

    /// <summary>
    /// Stays false until the end of the frame in which CreateBuild made the model.
    /// </summary>
    bool mBuildDone;

    //建筑模型
    GameObject mBuildModObj;

    GameObject mColliderObj;
    ColliderTrigger mCLTigger;
    BoxCollider mBoxCollider;

    Animator mAnimator;
    /// <summary>
    /// Holds at most one particle. It is set only for building ids 10 to 17 and 50 and stays null
    /// for any other id.
    /// </summary>
    GameObject mLoopPar;//循环特效

    protected override void StartCallback()
    {
        mBuildDone = false;
        //静态建筑数据
        mTableBuildInfo = Singleton<BuildingManager>.Instance.GetItem(mBuildInfo.buildId, mBuildInfo.level);

        // The centre comes from the grid index and the table's build area, so it needs
        // mTableBuildInfo from the line above.
        transform.position = mCopyRole.GetCenterPos(mBuildInfo.indexpos, mTableBuildInfo.BuildArea, 1.5f);

        //建筑特效
        PCompSingleTon<StationCopyCtrl>.GetIns.PlayBuildShowPar(transform.position);

        // The one-second delay lets the build effect play before the model appears.
        Invoke(StartBuild, 1f);
    }

    void StartBuild()
    {
        //播放建筑 出生特效的时候，需要模型
        StartCoroutine(CreateBuild());
    }

    IEnumerator CreateBuild()
    {
        //创建建筑
        mBuildModObj = PResMgr.GetObj(mTableBuildInfo.Model);
        // The model hangs under the copy role's root and not under this object, so destroying this
        // object alone would leave it behind.
        mBuildModObj.transform.SetParent(mCopyRole.mBuildObjRoot.transform);
        //根据阵营设置材质
        if (mCopyRole.mCopyRoleData.camp == ECampType.CampWhite)
        {
            PCompSingleTon<SceneCtrl>.GetIns.ChangeMeshMat(mBuildModObj, PCompSingleTon<DATA_PlayerInfo>.GetIns.mWhiteMat);
        }
        else if (mCopyRole.mCopyRoleData.camp == ECampType.CampBlue)
        {
            PCompSingleTon<SceneCtrl>.GetIns.ChangeMeshMat(mBuildModObj, PCompSingleTon<DATA_PlayerInfo>.GetIns.mBlueMat);
        }
        else if (mCopyRole.mCopyRoleData.camp == ECampType.CampGreen)
        {
            PCompSingleTon<SceneCtrl>.GetIns.ChangeMeshMat(mBuildModObj, PCompSingleTon<DATA_PlayerInfo>.GetIns.mGreenMat);
        }
        // Adds a child named "center" with a 0.1 trigger cube at the model's local origin. With
        // its centre 0.05 up, the cube spans local y 0 to 0.1, so it sits on the model's base.
        mColliderObj = new GameObject();
        mColliderObj.name = "center";
        mColliderObj.transform.SetParent(mBuildModObj.transform,false);
        mBoxCollider = mColliderObj.AddComponent<BoxCollider>();
        mBoxCollider.center = new Vector3(0,0.05f,0);
        mBoxCollider.size = new Vector3(0.1f, 0.1f, 0.1f);
        mBoxCollider.isTrigger = true;
        mCLTigger = mColliderObj.AddComponent<ColliderTrigger>();
        // ColliderTrigger calls OnChosed through this callback.
        mCLTigger.OnClickChoseCallBack = OnChosed;

        // The world position is set after parenting, so the model lands exactly on this object's
        // position whatever the root's transform is.
        mBuildModObj.transform.position = transform.position;

        // When AV0 is 1, the model is expected to carry an Animator with a "loop" state.
        if (mTableBuildInfo.AV0 == 1)
        {
            mAnimator = mBuildModObj.GetComponent<Animator>();
            mAnimator.Play("loop");
        }

        // This has to come after the model is positioned, because every particle copies the
        // model's world position.
        LoadNormalPar();
        
        // mBuildDone only turns true after the end of this frame.
        yield return new WaitForEndOfFrame();
        mBuildDone = true;
    }

    /// <summary>
    /// 销毁自身
    /// </summary>
    public void DestorySelf()
    {
        // Cancelling the pending StartBuild stops a model from being spawned when this is called
        // within the first second.
        CancelInvoke(StartBuild);
        StopCoroutine(CreateBuild());
        // The particle sits under StationCopyCtrl's root and the model under the role's root. Both
        // are destroyed by hand before this object.
        if (mLoopPar != null)
        {
            GameObject.Destroy(mLoopPar);
        }
        if (mBuildModObj != null)
        {
            GameObject.Destroy(mBuildModObj);
        }
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// All four UI fields are filled before OpenUI and UpadeDetailUI, so the refresh reads this
    /// building's data.
    /// </summary>
    void OnChosed()
    {
        //打开建筑详情UI
        PUISingleTon<UI_BuildingDetailOnMap>.GetIns.mBuildInfo = mBuildInfo;
        PUISingleTon<UI_BuildingDetailOnMap>.GetIns.mBuildingInfo = mTableBuildInfo;
        PUISingleTon<UI_BuildingDetailOnMap>.GetIns.mStationData = mCopyRole.mCopyRoleData;
        PUISingleTon<UI_BuildingDetailOnMap>.GetIns.mFortressTbData = mCopyRole.mCopyRoleTbData;
        PUISingleTon<UI_BuildingDetailOnMap>.GetIns.OpenUI();
        PUISingleTon<UI_BuildingDetailOnMap>.GetIns.UpadeDetailUI();
    }

    /// <summary>
    /// Ids 10, 11 and 12 share one effect, ids 13 to 16 each have their own, and id 17 has another.
    /// Id 50 is lifted 2.5 units above the model. Any other id gets no particle.
    /// </summary>
    void LoadNormalPar()
    {
        //电量实时增加特效
        if (mTableBuildInfo.BuildId == 10)
        {
            mLoopPar = PResMgr.GetObj("particle__jz_jj_001");
            // The parent is set with worldPositionStays false, and the world position is set
            // afterwards, so the particle ends up on the model.
            mLoopPar.transform.SetParent(PCompSingleTon<StationCopyCtrl>.GetIns.mBuildObjRoot.transform, false);
            mLoopPar.transform.position = mBuildModObj.transform.position;
        }

        //智能分配器
        if (mTableBuildInfo.BuildId == 11)
        {
            mLoopPar = PResMgr.GetObj("particle__jz_jj_001");
            mLoopPar.transform.SetParent(PCompSingleTon<StationCopyCtrl>.GetIns.mBuildObjRoot.transform, false);
            mLoopPar.transform.position = mBuildModObj.transform.position;
        }

        //节点中心
        if (mTableBuildInfo.BuildId == 12)
        {
            mLoopPar = PResMgr.GetObj("particle__jz_jj_001");
            mLoopPar.transform.SetParent(PCompSingleTon<StationCopyCtrl>.GetIns.mBuildObjRoot.transform, false);
            mLoopPar.transform.position = mBuildModObj.transform.position;
        }

        if (mTableBuildInfo.BuildId == 13)
        {
            mLoopPar = PResMgr.GetObj("particle__jz_zc_001_loop");
            mLoopPar.transform.SetParent(PCompSingleTon<StationCopyCtrl>.GetIns.mBuildObjRoot.transform, false);
            mLoopPar.transform.position = mBuildModObj.transform.position;
        }
        if (mTableBuildInfo.BuildId == 14)
        {
            mLoopPar = PResMgr.GetObj("particle__jz_zc_002_loop");
            mLoopPar.transform.SetParent(PCompSingleTon<StationCopyCtrl>.GetIns.mBuildObjRoot.transform, false);
            mLoopPar.transform.position = mBuildModObj.transform.position;
        }
        if (mTableBuildInfo.BuildId == 15)
        {
            mLoopPar = PResMgr.GetObj("particle__jz_zc_003_loop");
            mLoopPar.transform.SetParent(PCompSingleTon<StationCopyCtrl>.GetIns.mBuildObjRoot.transform, false);
            mLoopPar.transform.position = mBuildModObj.transform.position;
        }
        if (mTableBuildInfo.BuildId == 16)
        {
            mLoopPar = PResMgr.GetObj("particle__jz_zc_004_loop");
            mLoopPar.transform.SetParent(PCompSingleTon<StationCopyCtrl>.GetIns.mBuildObjRoot.transform, false);
            mLoopPar.transform.position = mBuildModObj.transform.position;
        }

        if (mTableBuildInfo.BuildId == 17)
        {
            mLoopPar = PResMgr.GetObj("particle__jz_zc_005_x02");
            mLoopPar.transform.SetParent(PCompSingleTon<StationCopyCtrl>.GetIns.mBuildObjRoot.transform, false);
            mLoopPar.transform.position = mBuildModObj.transform.position;
        }

        if(mTableBuildInfo.BuildId==50)
        {
            mLoopPar =PResMgr.GetObj("particle__jz_zc_006_gh_t");
            mLoopPar.transform.SetParent(PCompSingleTon<StationCopyCtrl>.GetIns.mBuildObjRoot.transform, false);
            mLoopPar.transform.position = mBuildModObj.transform.position+(Vector3.up*2.5f);
        }

    }
}
