/*
 * Runs one treasure chest on the map. Start takes a death effect, a reward effect and a floating
 * progress widget from PResMgr, then loads the chest model in a coroutine; clicking the model
 * marks this chest as the player's chosen chest and opens the chest UI. Each FixedUpdate hides the
 * chest while in station copy or real mode, and removes it once it is beyond the camera's view
 * radius from the main role. It also flies the reward effect, expires idle chests that are not
 * chosen, and advances a cloud crack or a brute-force crack until the chest opens. mIsDelete makes
 * deletion run only once, and once it is set a click no longer opens the UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using DG.Tweening.Core;
using Table;

public class ChestRole : PMonoBase {
    public double latitude;
    public double longitude;
    public Chest ChestInfo;
    public List<int> mChestReward;
    public int mChestRewardNum;

    public bool isCrack, isChestOpen;

    /// <summary>
    /// Crack flag kept as an int: FixedUpdate treats 1 as a cloud crack in progress. That branch is
    /// checked before isCrack, so if both are set, CloudTime is the one that applies.
    /// </summary>
    public int isCloudCrack = 0;
    /// <summary>
    /// This is compared with Time.realtimeSinceStartup, so callers must stamp it from that clock
    /// and not from Time.time.
    /// </summary>
    public float mCrackStartTime;
    public int mTryTimes;
    public List<string> mCodeTriedList;
    private GameObject mNormalPar;//特效的根部
    private GameObject mChestObj;
    private Animator mAnimator;

    /// <summary>
    /// 0 means nothing is loaded, 1 means the model is loading, and 2 is set one frame end after
    /// the model was attached.
    /// </summary>
    public int mIsLoadObj = 0; //宝箱加载状态
    private ColliderTrigger mTempCTrigger;
    private BoxCollider mTempBoxCollider;

    private GameObject mChestDieEff;
    private GameObject mRewardPopEff;

    private FCtrl_Line mCtrlLine;

    private GameObject mUIObj;
    private Text mProgressTxt;
    private float mRate;
    private float mFrontSyncTime;

    private bool mIsPopFly = false;
    
    /// <summary>
    /// Stamped with Time.time in AwakeCallback; the idle expiry in FixedUpdate counts from here.
    /// </summary>
    public float mDestroyTimeStart;

    public bool mIsOperate = false;

    private bool mIsDelete=false;

    #region 宝箱类

    protected override void AwakeCallback()
    {
        mIsDelete = false;
        mCodeTriedList = new List<string>();
        mTryTimes = 0;
        isCrack = false;
        isChestOpen = false;
        mIsPopFly = false;
        isCloudCrack = 0;
        mIsLoadObj = 0;
        mChestReward = new List<int>();
        mDestroyTimeStart = Time.time;
    }
    /// <summary>
    /// The progress widget belongs to the 3D canvas and not to this chest, so RemoveChest has to
    /// destroy it separately.
    /// </summary>
    protected override void StartCallback()
    {
        mChestDieEff = PResMgr.GetObj("particle__tx_map_baoxiang01_die");
        mChestDieEff.transform.SetParent(this.transform, false);
        mChestDieEff.SetActive(false);

        mRewardPopEff = PResMgr.GetObj("particle__tx_map_wphdtx");
        mRewardPopEff.transform.SetParent(this.transform, false);
        mRewardPopEff.SetActive(false);

        mUIObj = PResMgr.GetObj("uiwidget__map_jindutiao");
        PCanvas3DMgr.GetIns.AddUI(mUIObj, 0.1f);
        mUIObj.AddComponent<JinduTiaoOnMap>();
        mUIObj.transform.position = this.transform.position + Vector3.up * 5;
        mProgressTxt = mUIObj.GetComponentInChildren<Text>();
        mUIObj.SetActive(false);

        LoadMobModel();
    }
    

    void FixedUpdate()
    {
        // Crack progress is measured in real time, so a crack keeps running while the chest is
        // hidden and finishes on the first step after it is shown again.
        if (Main.Ins.mIsInStationCopy||Main.Ins.mIsReal)
        {
            PSetActive(mChestObj, false);
            PSetActive(mUIObj, false);
            return;
        }
        else
            PSetActive(mChestObj, true);


        // This is checked before any crack logic, so a chest left behind mid-crack is removed and
        // never opens.
        if (CheckOutRange())
        {
            TooFarDisappearAndInformPlayer();
            return;
        }
        if (mIsPopFly)
        {
            // Moves the effect 100 units per second toward the 3D canvas and stops it once it is
            // within 0.2 units.
            mRewardPopEff.transform.LookAt(PCanvas3DMgr.GetIns.transform.position);
            mRewardPopEff.transform.Translate(Vector3.forward * 100 * Time.deltaTime);
            if (Vector3.Distance(mRewardPopEff.transform.position, PCanvas3DMgr.GetIns.transform.position) < 0.2f)
            {
                mIsPopFly = false;
                mRewardPopEff.SetActive(false);
            }
        }
        if (!isChestOpen)
        {
            // The chest expires only when no crack has started, it is not being operated and it is
            // not the chosen chest. For example, with mChestActiveTime 60 and a spawn at Time.time
            // 10, it blows up on the first step after 70.
            if (isCloudCrack == 0 && !isCrack&&!mIsOperate)
            {
                if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurChoseChest == null || PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurChoseChest != this)
                {
                    if (Time.time - mDestroyTimeStart > PGlobalSetting.GetIns.mChestActiveTime)
                        BoomShakalaka();
                }
            }
        }
        if (isCloudCrack == 1)
        {        
            if (!isChestOpen)
            {
                mUIObj.SetActive(true);
                // Example: CloudTime 30 and 15 s elapsed gives mRate 0.5, shown as "50%".
                mRate = (Time.realtimeSinceStartup - mCrackStartTime) / ChestInfo.CloudTime;
                mProgressTxt.text = (mRate * 100).ToString("f0") + "%";
                if (Time.realtimeSinceStartup - mCrackStartTime >= ChestInfo.CloudTime)
                {
                    mUIObj.SetActive(false);
                    // Setting isChestOpen makes this completion block run once. The crack page is
                    // refreshed only if the UI exists and this chest is the chosen one.
                    isChestOpen = true;
                    if (PUISingleTon<UI_Chest>.IsBuild && PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurChoseChest == this)
                        PUISingleTon<UI_Chest>.GetIns.CodeCrackPageOpen();

                    if (mCtrlLine != null)
                        mCtrlLine.ChangeMat(PCompSingleTon<SceneCtrl>.GetIns.mCtrlLineMat2);

                    OpenEffect();
                }
            }
        }
        else if (isCrack)
        {
            
            if (!isChestOpen)
            {
                mUIObj.SetActive(true);
                mRate = (Time.realtimeSinceStartup - mCrackStartTime) / ChestInfo.BFTime;
                mProgressTxt.text = (mRate * 100).ToString("f0") + "%";
                if (Time.realtimeSinceStartup - mCrackStartTime >= ChestInfo.BFTime)
                {
                    mUIObj.SetActive(false);
                    isChestOpen = true;
                    if (PUISingleTon<UI_Chest>.IsBuild && PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurChoseChest == this)
                        PUISingleTon<UI_Chest>.GetIns.CodeCrackPageOpen();

                    if (mCtrlLine != null)
                        mCtrlLine.ChangeMat(PCompSingleTon<SceneCtrl>.GetIns.mCtrlLineMat2);
                    OpenEffect();
                }
            }
        }

        // Turns the widget to face the camera direction only every 0.5 s, not on every step.
        if (Time.time - mFrontSyncTime >= 0.5) {
            mUIObj.transform.forward = PCompSingleTon<CameraCtrl>.GetIns.mCamera3D.transform.forward;
            mFrontSyncTime = Time.time;
        }


    }

    void LoadMobModel()
    {
        mIsLoadObj = 1;
        StartCoroutine(LoadMobObj());
    }

 

    /// <summary>
    /// The box trigger is 10 units on each side in the model's local space. Its click callback is
    /// OnChoseChest.
    /// </summary>
    IEnumerator LoadMobObj()
    {
        mChestObj = PResMgr.GetObj("model__map_baoxiang01");
        mChestObj.transform.SetParent(this.transform, false);
        mAnimator = mChestObj.GetComponent<Animator>();
        mNormalPar = PCompSingleTon<MapCopyCtrl>.GetIns.GetChestClosePar();
        mNormalPar.transform.SetParent(mChestObj.transform, false);
        mNormalPar.SetActive(true);
        mTempBoxCollider = mChestObj.AddComponent<BoxCollider>();
        mTempBoxCollider.isTrigger = true;
        mTempBoxCollider.size = Vector3.one * 10;
        mTempCTrigger = mChestObj.AddComponent<ColliderTrigger>();
        mTempCTrigger.OnClickChoseCallBack = OnChoseChest;
        yield return new WaitForEndOfFrame();

        // Set only after the frame ends, so code waiting for value 2 sees a fully set-up model.
        mIsLoadObj = 2;
    }

    void OnChoseChest()
    {
        // The chest is recorded as chosen even after deletion has begun; only the UI opening is
        // skipped.
        PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurChoseChest = this;
        if(!mIsDelete)
            PUISingleTon<UI_Chest>.GetIns.OpenUI();
    }

    public void OpenEffect()
    {
        // Swaps the closed-state particle for the open-state particle and plays the open
        // animation. It needs LoadMobObj to have finished, because it uses mChestObj and
        // mAnimator.
        GameObject.Destroy(mNormalPar);
        mNormalPar = PCompSingleTon<MapCopyCtrl>.GetIns.GetChestOpenPar();
        mNormalPar.transform.SetParent(mChestObj.transform, false);
        mNormalPar.SetActive(true);
        mAnimator.Play("map_baoxiang01_open");
    }

    public void BoomShakalaka()
    {
        // A second call returns at once, so the sound, the effect and the scheduled removal happen
        // only once.
        if (!mIsDelete)
        {
            mIsDelete = true;
        }
        else return ;
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__map_baoxiang_gb", false, false);//咚
        mChestDieEff.SetActive(true);
        // Leaves the map list at once, but the object is destroyed 1.5 s later so the death effect
        // can play.
        PCompSingleTon<MapCopyCtrl>.GetIns.mMapChestList.Remove(this);
        this.Invoke(() => RemoveChest(), 1.5f);
    }

    public void TooFarDisappearAndInformPlayer()
    {
        PCompSingleTon<MapCopyCtrl>.GetIns.mMapChestList.Remove(this);
        RemoveChest();
        // The player is told only when a crack had started and had not finished. The message is
        // string-table entry 216, formatted with the chest name.
        if (isCloudCrack == 1 || isCrack)
            if (!isChestOpen)
                PCompSingleTon<TPushHandler>.GetIns.MsgFromGuider(string.Format(Singleton<StrDicManager>.Instance.GetItem(216).Str, ChestInfo.Name), string.Empty, true);
    }

    /// <summary>
    /// 解密后真正获取解密奖励
    /// </summary>
    public void RewardPop()
    {
        // Places the effect at the chest; the FixedUpdate branch that checks mIsPopFly then flies
        // it to the canvas.
        mRewardPopEff.transform.position = this.gameObject.transform.position;
        mIsPopFly = true;
        mRewardPopEff.SetActive(true);
        PGameObjectExtend.PlayParticle(mRewardPopEff);
    }

    public void RemoveChest()
    {
        // The line object is separate from this chest, so it is torn down first.
        DestroyLine();
        GameObject.Destroy(this.gameObject);
        GameObject.Destroy(mUIObj);
    }

    public void CreateLine()
    {
        GameObject t_line = new GameObject("Line");
        mCtrlLine = t_line.AddComponent<FCtrl_Line>();
        mCtrlLine.mStarTrans = this.transform;
        // The line runs from this chest to the main role; DestroyLine and the material change on
        // completion both go through mCtrlLine.
        mCtrlLine.mEndTrans = PCompSingleTon<MainRole>.GetIns.transform;
    }

    public void DestroyLine()
    {
        if (mCtrlLine != null)
            mCtrlLine.DestoryLine();
    }

    bool CheckOutRange()
    {
        // This is the full 3D distance, compared with the camera's maximum view radius.
        if ((this.transform.position - PCompSingleTon<MainRole>.GetIns.transform.position).magnitude > PCompSingleTon<CameraCtrl>.GetIns.mMaxViewRadius)
            return true;
        return false;
    }
    #endregion
}
