/*
 * Shows another player on the map. StartCallback spawns a head particle object tinted by camp,
 * places it at the player's GPS position converted to game space, and adds a MoveCtrl; LoadMobObj
 * then adds a clickable trigger and the camp's footstep particle. Server updates arrive through
 * UpPlayer, which moves the role toward a new position over 5 seconds and refreshes the camp.
 * FixedUpdate keeps the head on the role, hides it while Main.Ins.mIsInStationCopy or mIsReal is
 * set, and asks SceneCtrl to drop the player after 15 seconds without an update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;

public class PlayerRole : PCompBase
{
    public stOtherPlayerInfo mPlayerInfo;

    public GameObject mPlayerHead;

    private Vector3 mTargetGamePos;
    private Vector2 mTargetPos;
    private Vector2 mPushTargetPos;

    private MoveCtrl mMoveCtrl;

    private GameObject mColiderObj;
    private BoxCollider mBoxCollider;

    public bool mIsNeedRefreshHead = false;
    public Sprite mPhotoSprite;
    public bool mIsVisible = true;

    private GameObject mFootPar;
    private ParticleSystem mFootParSys;
    private ParticleSystem mMapGlowPar;
    private ParticleSystem mMapTrPar;

    private float mRemovePlayerTime;
    protected override void StartCallback()
    {
        // Starting the timeout clock here gives a new player a full 15 seconds before FixedUpdate
        // asks for its removal if no UpPlayer arrives.
        mRemovePlayerTime = Time.time;
        mPlayerHead = PResMgr.GetObj("particle__map_dt_tr");
        mMapGlowPar = PGetChild(mPlayerHead, "map_glow", true).GetComponent<ParticleSystem>();
        mMapTrPar = PGetChild(mPlayerHead, "map_tr", true).GetComponent<ParticleSystem>();

        // Only blue and green recolor both particles; every other camp keeps the prefab's colors.
        switch (mPlayerInfo.camp)
        {
            case ECampType.CampBlue:
                mMapGlowPar.startColor = Global.CampChannelBlueColor;
                mMapTrPar.startColor = Global.CampChannelBlueColor;
                break;
            case ECampType.CampGreen:
                mMapGlowPar.startColor = Global.CampChannelGreenColor;
                mMapTrPar.startColor = Global.CampChannelGreenColor;
                break;
        }

        mPlayerHead.name = "PlayerHead";
        mPlayerHead.transform.SetParent(transform, false);
        // mTargetPos holds latitude in x and longitude in y, the same layout UpPlayer builds for
        // its comparison.
        mTargetPos = new Vector2(mPlayerInfo.latitude, mPlayerInfo.longitude);
        mTargetGamePos = Common.GamePosOfGps(mPlayerInfo.latitude, mPlayerInfo.longitude, 0);
        transform.position = mTargetGamePos;
        mPlayerHead.transform.position = transform.position;
        // UpPlayer returns early until this MoveCtrl exists.
        mMoveCtrl = gameObject.AddComponent<MoveCtrl>();
        mIsNeedRefreshHead = true;

        StartCoroutine(LoadMobObj());
    }

    private IEnumerator LoadMobObj()
    {
        GameObject center = new GameObject();
        center.name = "center";
        center.transform.SetParent(mPlayerHead.transform, false);
        BoxCollider temcl = center.AddComponent<BoxCollider>();
        temcl.isTrigger = true;
        temcl.size = new Vector3(15, 15, 15);
        // GetComponentInChildren returns the first BoxCollider under the head, so the
        // ColliderTrigger lands on that object and a click on it calls OnChose.
        mColiderObj = mPlayerHead.GetComponentInChildren<BoxCollider>().gameObject;
        ColliderTrigger temptrigger = mColiderObj.AddComponent<ColliderTrigger>();
        temptrigger.OnClickChoseCallBack = OnChose;
        // Footstep particles are set up one frame later by UpDateCamp.
        yield return new WaitForEndOfFrame();

        mIsVisible = true;
        UpDateCamp();
    }

    private void FixedUpdate()
    {
        // Each UpPlayer resets mRemovePlayerTime; once it is more than 15 seconds old the removal
        // is requested and the clock reset, so requests repeat at most every 15 seconds.
        if (Time.time - mRemovePlayerTime > 15)
        {
            PCompSingleTon<SceneCtrl>.GetIns.RemovePlayer(mPlayerInfo.playerId);
            mRemovePlayerTime = Time.time;
        }

        if (mPlayerHead.transform.position != transform.position)
        {
            mPlayerHead.transform.position = transform.position;
        }

        // Hides the head if either flag says it is shown while a station copy or mIsReal is
        // active; the else branch shows it again once both flags are clear and neither mode is
        // active.
        if (mIsVisible || mPlayerHead.activeSelf)
        {
            if (Main.Ins.mIsInStationCopy || Main.Ins.mIsReal)
            {
                mPlayerHead.SetActive(false);
                mIsVisible = false;
            }
            
        }
        else if (!mIsVisible || !mPlayerHead.activeSelf)
        {
            if (!Main.Ins.mIsInStationCopy && !Main.Ins.mIsReal)
            {
                mPlayerHead.SetActive(true);
                mIsVisible = true;
            }
           
        }
    }

    public void UpPlayer(stOtherPlayerInfo info)
    {
        // Updates that arrive before StartCallback has created mMoveCtrl are dropped.
        if (null == mMoveCtrl)
        {
            return;
        }

        mRemovePlayerTime = Time.time;

        mPushTargetPos = new Vector2(info.latitude, info.longitude);
        // A move starts only when the pushed latitude and longitude differ from mTargetPos; the
        // role turns to face the target and MoveCtrl is given 5 seconds, with StopMove as the end
        // callback.
        if (mPushTargetPos != mTargetPos)
        {
            mTargetGamePos = Common.GamePosOfGps(info.latitude, info.longitude, 0);


            transform.LookAt(mTargetGamePos);
            mMoveCtrl.DOMOVE(mTargetGamePos, 5f, StopMove);
            // mFootPar is null until UpDateCamp has run, so earlier moves show no footsteps.
            if (null != mFootPar)
            {
                PSetActive(mFootPar, true);
                mFootParSys.loop = true;
                mFootParSys.Play();
            }
        }
       
        if (info.camp != mPlayerInfo.camp)
        {
            mPlayerInfo.camp = info.camp;
            UpDateCamp();
        }
    }

    private void StopMove()
    {
        // Turning off looping lets the current particle cycle finish instead of cutting it off.
        if (null != mFootParSys)
        {
            mFootParSys.loop = false;
        }
    }

    public void DestorySelf()
    {
        Destroy(mPlayerHead);
        Destroy(gameObject);
    }

    public void OnChose()
    {
        PUISingleTon<UI_OtherPlayerInfo>.GetIns.mOtherPlayerID = mPlayerInfo.playerId;
        JsonData tData = new JsonData();
        tData["otherPlayerId"] = mPlayerInfo.playerId;
        // Request 84 carries the chosen player's id; the info UI is opened right after, with the
        // id and head image already set on it.
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(84, tData);
        PUISingleTon<UI_OtherPlayerInfo>.GetIns.mOtherPlayerHeadPic = mPlayerInfo.playerHeadImage;
        PUISingleTon<UI_OtherPlayerInfo>.GetIns.OpenUI();
    }

    private void SetRefreshHead()
    {
        mIsNeedRefreshHead = true;
    }

    public void UpDateCamp()
    {
        // Grey and blue share one footstep prefab and green uses another; for any other camp
        // mFootPar keeps its previous value, and PSetActive then hides whatever is there until
        // UpPlayer starts a move.
        if (mPlayerInfo.camp == ECampType.CampGrey)
        {
            mFootPar = PResMgr.GetObj("particle__tx_jiaobu01");
            mFootPar.transform.SetParent(transform , false);
            mFootParSys = mFootPar.GetComponent<ParticleSystem>();
        }
        else if (mPlayerInfo.camp == ECampType.CampBlue)
        {
            mFootPar = PResMgr.GetObj("particle__tx_jiaobu01");
            mFootPar.transform.SetParent(transform, false);
            mFootParSys = mFootPar.GetComponent<ParticleSystem>();
        }
        else if (mPlayerInfo.camp == ECampType.CampGreen)
        {
            mFootPar = PResMgr.GetObj("particle__tx_jiaobu02");
            mFootPar.transform.SetParent(transform, false);
            mFootParSys = mFootPar.GetComponent<ParticleSystem>();
        }
        

        PSetActive(mFootPar, false);
    }
}
