/*
 * Runs a timed capture of a fortress. On start it spawns a progress widget, two particle effects,
 * a looping sound and a line linking this object to the main role, then each frame raises a
 * percentage. Moving beyond mRange or entering low power ends the capture and tears everything
 * down; reaching 100 sends the occupy request and then tears down the same way. StartCallback must
 * run before UpdateCallback, because the per-frame work uses the objects it creates and needs
 * mIsStart set.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

/// <summary>
/// 占领要塞协议接受脚本
/// </summary>
public class FCtrl_Occupy : PMonoBase
{
    public GameObject mUIObj;
    private Text mProgressTxt;
    public GameObject mParObj;
    Animator mParAnim;
    public GameObject mParObj2;
    public float mRange;
    public float mHeight;
    /// <summary>
    /// Capture progress in percent, clamped to 0..100.
    /// </summary>
    private float mRate = 0;
    public ECampType mCampType;
    bool mIsStart = false;
    float mSyncTime = 0;
    /// <summary>
    /// Seconds needed to reach 100 percent; with 5 the progress gains 20 per second.
    /// </summary>
    float mCtrlTime = 5;
    /// <summary>
    /// Real-time interval in seconds between turns of the widget toward the camera.
    /// </summary>
    float mSyncRate = 0.5f;

    private string mTempStr = "占领中";
    LightningLine mCtrlLine;
   

    protected override void StartCallback()
    {
        mRate = 0;

        mUIObj = PResMgr.GetObj("uiwidget__map_jindutiao");
        PCanvas3DMgr.GetIns.AddUI(mUIObj,0.1f);
        mUIObj.AddComponent<JinduTiaoOnMap>();
        mUIObj.transform.position = transform.position + Vector3.up * mHeight;
        mProgressTxt = mUIObj.GetComponentInChildren<Text>();

        mParObj = PResMgr.GetObj("particle__tx_jz_zhanling");
        mParObj.transform.position =transform.position;
        mParAnim = mParObj.GetComponent<Animator>();

        mParObj2 = PResMgr.GetObj("particle__tx_jz_zhanling02");
        mParObj2.transform.position = transform.position;
        // The second effect stays hidden until progress reaches 53; only blue and green camps get
        // a tint.
        mParObj2.SetActive(false);

        if (mCampType == ECampType.CampBlue)
        {            
            Global.ChangeParColor(mParObj2, Global.ViewCircleBlue);
        }
        else if (mCampType == ECampType.CampGreen)
        {            
            Global.ChangeParColor(mParObj2, Global.ViewCircleGreen);
        }

        // Gates all capture work in UpdateCallback.
        mIsStart = true;

        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_jz_zhanling", false);

        GameObject LineObj = new GameObject("Line");
        mCtrlLine = LineObj.AddComponent<LightningLine>();
        mCtrlLine.mCreateLineModel = PCompSingleTon<SceneCtrl>.GetIns.mCtrlLineModel;
        mCtrlLine.mLineWidth = 1.5f;
        mCtrlLine.SwitchLine(true);
        mCtrlLine.mStarTrans = transform;
        mCtrlLine.mEndTrans = PCompSingleTon<MainRole>.GetIns.transform;
    }

    protected override void UpdateCallback()
    {
        if (mIsStart)
        {
            // Restarts the capture animation at 2.7 speed whenever the animator has left that
            // state.
            if (!mParAnim.GetCurrentAnimatorStateInfo(0).IsName("tx_jz_zhanling"))
            {
                mParAnim.Play("tx_jz_zhanling");
                mParAnim.speed = 2.7f;
            }
            // The capture fails as soon as the main role is farther than mRange from this object.
            if ((transform.position - PCompSingleTon<MainRole>.GetIns.transform.position).magnitude > mRange)
            {
                PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(189);
                DestorySelf();               
            }
            // At 60 fps deltaTime is about 0.0167, so each frame adds about 100 * 0.0167 / 5 =
            // 0.33, and the bar fills in about 300 frames.
            mRate += 100 * Time.deltaTime / mCtrlTime;
            mRate = Mathf.Min(mRate, 100);
            // "f0" rounds to whole percent, so 52.6 shows as 53.
            mProgressTxt.text = mTempStr + mRate.ToString("f0") + "%";
            

            if(mRate >= 53)
            {
                PSetActive(mParObj2, true);
            }

            if (mRate >= 100)
            {
                SendOccupyMsg();
                DestorySelf();
            }

            // Real time is used, so changes to the time scale do not slow this; the widget takes
            // the camera's forward direction.
            if ((Time.realtimeSinceStartup - mSyncTime) > mSyncRate)
            {
                mUIObj.transform.forward = PCompSingleTon<CameraCtrl>.GetIns.mCamera3D.transform.forward;
                mSyncTime = Time.realtimeSinceStartup;
            }
        }

        //玩家结束控制状态
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsLowPower)
        {
            mIsStart = false;
            DestorySelf();
        }
    }

    /// <summary>
    /// Stops the capture sound and destroys the widget, both effects and this object, skipping any
    /// that are already null.
    /// </summary>
    void DestorySelf()
    {
        PCompSingleTon<SoundCtrl>.GetIns.StopSoundByName("sound__yx_jz_zhanling");
        if (mUIObj != null)
        {
            Destroy(mUIObj);
        }

        if (mParObj != null)
        {
            Destroy(mParObj);
        }

        if (mParObj2 != null)
        {
            Destroy(mParObj2);
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// Sends request 50 with the entered fortress id and the player's GPS position, taking x as
    /// latitude and y as longitude.
    /// </summary>
    void SendOccupyMsg()
    {
        JsonData data = new JsonData();
        data["fortressId"] = PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressID;
        data["latitude"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSPos.x;
        data["longitude"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSPos.y;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(50, data);
    }
}
