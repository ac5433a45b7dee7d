/*
 * Runs a five-second collect action at this object's position. Start spawns a progress widget on
 * the 3D canvas, a working particle, and a hidden completion particle, plays a sound, and draws a
 * line from here to the main role. While running, progress rises by deltaTime/5. At 1 it sends the
 * collect request once, hides the widget and shows the completion particle. At 1.2 it destroys
 * itself. Leaving mRange or entering low power ends it early.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class FCtrl_Collect : PMonoBase
{
    public GameObject mUIObj;
    Text mProgressTxt;
    //完成时候的特效obj
    public GameObject mParObj;
    public GameObject mParNormalObj;
    public float mRange;
    public float mHeight;

    public ECampType mCampType;

    //设定成功的时间为5秒  超过距离范围则设定失败 UI消失
    float mCtrlTime = 5;
    //显示的时间频率  排除掉消耗
    float mSyncRate = 0.5f;

    /// <summary>
    /// A fraction, not a percentage. For example, after 2.5 seconds it is 0.5 and the text shows
    /// "50%".
    /// </summary>
    float mRate;

    bool mIsStart;

    string mTempStr = "下载中";

    bool mIsHaveSend;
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
        mParObj = PResMgr.GetObj("particle__tx_sjwp");
        mParObj.transform.position = transform.position;
        mParObj.SetActive(false);
        mParNormalObj = PResMgr.GetObj("particle__tx_shouji");
        mParNormalObj.transform.position = transform.position;
        mParNormalObj.SetActive(true);

        mIsStart = true;
        mIsHaveSend = false;

        //播放声音
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_sj",false,false);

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
            // The out-of-range tip appears only if the request has not been sent yet, so leaving
            // during the finishing second is silent.
            if ((transform.position - PCompSingleTon<MainRole>.GetIns.transform.position).magnitude>mRange)
            {
                if (mIsHaveSend == false)
                {
                    PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(192);
                }
                //有可能发送失败 记录下发送过消息 不需要提示失败
                DestorySelf();
            }
            mRate += Time.deltaTime / mCtrlTime;

            mProgressTxt.text = mTempStr + (mRate*100).ToString("f0") + "%";

            // mIsHaveSend ensures the request goes out once, even though mRate stays at or above 1
            // for another second.
            if (mRate>=1&&mIsHaveSend==false)
            {
                SendCollectMsg();
                mUIObj.SetActive(false);
                mParObj.SetActive(true);
                mIsHaveSend = true;
            }

            // 1.2 leaves about one more second for the completion particle to show before
            // teardown.
            if (mRate >= 1.2f)
            {
                DestorySelf();
            }

            // The widget is turned to face the camera only every 0.5 seconds of Time.time, not
            // every frame.
            if (Time.time - mSyncTime > mSyncRate)
            {
                mUIObj.transform.forward = PCompSingleTon<CameraCtrl>.GetIns.mCamera3D.transform.forward;
                mSyncTime = Time.time;
            }
        }

        //如果改变了状态
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsLowPower)
        {
            mIsStart = false;
            DestorySelf();
        }
    }
    /// <summary>
    /// The line object created in StartCallback is not destroyed here.
    /// </summary>
    private void DestorySelf()
    {
        //停止收集声音
        PCompSingleTon<SoundCtrl>.GetIns.StopSoundByName("sound__yx_sj");
        if (mUIObj != null)
        {
            GameObject.Destroy(mUIObj);
        }
        if (mParObj != null)
        {
            GameObject.Destroy(mParObj);
        }
        if (mParNormalObj != null)
        {
            GameObject.Destroy(mParNormalObj);
        }

        GameObject.Destroy(gameObject);
    }

    //需要向服务器发送消息
    private void SendCollectMsg()
    {
        // GPS x goes out as latitude and y as longitude, each cast to double because LitJson's
        // JsonData takes double values, not float. The callback is null, so no reply is handled
        // here.
        JsonData sendInfo = new JsonData();
        sendInfo["fortressId"] = PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressID;
        sendInfo["latitude"] = (double)PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSPos.x;
        sendInfo["longitude"] = (double)PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSPos.y;
        //发送消息 
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(61, sendInfo,null);
    }
}
