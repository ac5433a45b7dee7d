/*
 * Runs a five-second upgrade action at this object's position. Start spawns a progress widget, a
 * progress particle, and a colour particle tinted blue or green by camp, plays a sound, and draws
 * a line to the main role. Progress is a percentage rising 20 per second and capped at 100. At 99
 * it sends the upgrade request once, and at 100 it destroys itself. Moving out of mRange always
 * shows a tip and ends it, as does low power.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class FCtrl_LevelUp : PMonoBase
{
    public GameObject mUIObj;//隐藏 

    public GameObject mColorPar;

    public GameObject mProgressPar;
    Text mProgressTxt;

    public float mRange;
    public float mHeight;

    /// <summary>
    /// A percentage from 0 to 100, unlike the fraction used by FCtrl_Collect.
    /// </summary>
    float mRate;

    public ECampType mCampType;

    bool mIsStart;//用一个bool值隔开开始和结束

    //设定成功的时间为5秒  超过距离范围则设定失败 UI消失
    float mCtrlTime = 5;
    //显示的时间频率  排除掉消耗
    float mSyncRate = 0.5f;

    string mTempStr = "加装中";

    bool mIsHaveSend;//添加一个bool值 方式一直接完成不断刷新时间
    float mSyncTime;

    LightningLine mCtrlLine;
    protected override void StartCallback()
    {
        mRate = 0;
        mUIObj = PResMgr.GetObj("uiwidget__map_jindutiao");
        PCanvas3DMgr.GetIns.AddUI(mUIObj, 0.1f);
        mUIObj.AddComponent<JinduTiaoOnMap>();
        mUIObj.transform.position = transform.position + (Vector3.up * mHeight);
        mProgressTxt = mUIObj.GetComponentInChildren<Text>();
        mProgressPar = PResMgr.GetObj("particle__tx_jzhxsj02");
        mProgressPar.transform.position = transform.position;
        mColorPar = PResMgr.GetObj("particle__tx_jzhxsj01");
        mColorPar.transform.position = transform.position;

        // White camp and any other camp keep the particle's default colour.
        if (mCampType == ECampType.CampBlue)
        {
            Global.ChangeParColor(mColorPar, Global.ViewCircleBlue);
        }
        else if (mCampType == ECampType.CampGreen)
        {
            Global.ChangeParColor(mColorPar, Global.ViewCircleGreen);
        }
        mIsStart = true;
        mIsHaveSend = false;

        //播放声音
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_jzhxsj01",false,false);

        //创建线 
        GameObject lightObj = new GameObject("Line");
        mCtrlLine = lightObj.AddComponent<LightningLine>();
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
            if ((transform.position - PCompSingleTon<MainRole>.GetIns.transform.position).magnitude > mRange)
            {
                PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(190);
                DestorySelf();
            }
            // 100 divided by mCtrlTime gives 20 per second, so 99 is reached at 4.95 seconds.
            mRate += (100f * Time.deltaTime / mCtrlTime);//设置完成率

            mRate = Mathf.Min(mRate, 100);

            mProgressTxt.text = mTempStr + mRate.ToString("f0") +"%";

            // The send check comes before the destroy check. If one frame jumps from below 99
            // straight to 100, the request is sent in the same frame the object is destroyed.
            if (mRate >= 99 && mIsHaveSend == false)
            {
                SendLevelUpMsg();
                mIsHaveSend = true;
            }

            if (mRate >= 100f)
            {
                //有可能发送失败
                DestorySelf();
            }

            // This uses realtimeSinceStartup, so the camera-facing refresh ignores time scale,
            // while the progress still advances with scaled deltaTime.
            if (Time.realtimeSinceStartup - mSyncTime > mSyncRate)
            {
                mUIObj.transform.forward = PCompSingleTon<CameraCtrl>.GetIns.mCamera3D.transform.forward;
                mSyncTime = Time.realtimeSinceStartup;
            }
        }

        //如果改变了状态
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsLowPower)
        {
            mIsStart = false;
            DestorySelf();
        }
    }

    private void DestorySelf()
    {
        //加装停止声音
        PCompSingleTon<SoundCtrl>.GetIns.StopSoundByName("sound__yx_jzhxsj01");
        if (mUIObj != null)
        {
            GameObject.Destroy(mUIObj);
        }
        if (mColorPar != null)
        {
            GameObject.Destroy(mColorPar);
        }
        if (mProgressPar != null)
        {
            GameObject.Destroy(mProgressPar);
        }
        GameObject.Destroy(gameObject);
    }

    private void SendLevelUpMsg()
    {
        JsonData sendInfo = new JsonData();
        sendInfo["fortressId"] = PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressID;
        // The building id is fixed here and is not taken from this object.
        sendInfo["buildId"] = 7131;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(100, sendInfo, null);
    }
}
