/*
 * Owns the 3D and 2D cameras and, each LateUpdate, places the 3D camera root around a single
 * followed object. The mode is chosen by Main.Ins flags: gyro-driven AR height, or a fixed-pitch
 * orbit at distance mCameraLenght facing north, along the target's heading, or freely rotated.
 * While input is disabled, LateUpdate instead plays mCameraAnimList as a queue of timed moves and
 * rotations with start and end callbacks. Connect-view helpers save and restore the root's pose
 * around a top-down view at height 400. Camera3DInit must run before anything is drawn, because
 * AwakeCallback leaves the 3D camera disabled and LateUpdate does nothing until it is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DG.Tweening;

public class CameraCtrl : PCompSingleTon<CameraCtrl> {

    /// <summary>
    /// Parent of Camera.main. All placement and rotation is applied to this root, not to the camera
    /// itself.
    /// </summary>
    public GameObject mCamera3DRoot { get; private set; }

    public Camera mCamera3D { get; private set; }

    public Camera mCamera2D { get; private set; }

    //--相机震动辅助
    public CameraShake mCameraShake;

    private GameObject mFollowObj;
    private Vector3 mToPos;

    //------AR子弹对准点
    public float mCameraARHeight = 5f;   //相机高度

    //-------相机高度
    public float mCameraLenght;

    //-----相机经度
    public float mCameraRotAngle;

    private Vector3 mTempAngle1;

    private Vector3 mTempAngle2;

    private float mTestRate = 0;           //真实模拟角度


    private float mTestRateY = 90;        //真实模拟角度

    public MoveCtrl mCamMoveCtrl;          //相机移动控制器


    //------下列是视角转移辅助参数

    private Vector3 mSaveAngle;            //保存之前相机方向

    private Vector3 mSavePos;              //保存之前相机位置

    public float mDefaultViewRadius;       //60FO默认半径

    public float mMaxViewRadius;           //85FO默认半径

    public List<stCameraAnim> mCameraAnimList;  //摄像机动画数组

    public float mCurAnimTime = 0;                //当前移动动画时间


    private Vector3 mStartPos;

    private float mTargetAngle;

    private Vector3 mPosForward;    //目标位置方向

    public float mDefaultViewWidth; //默认视野宽度

    protected override void AwakeCallback()
    {
        mCameraAnimList = new List<stCameraAnim>();
        mCamera3D = Camera.main;
        // Camera.main must have a parent, and an object named Camera2D must exist, or these
        // lookups fail.
        mCamera3DRoot = mCamera3D.transform.parent.gameObject;

        mCamera2D = GameObject.Find("Camera2D").GetComponent<Camera>();

        mCameraShake = mCamera3D.gameObject.AddComponent<CameraShake>();
        // Kept off until Camera3DInit. Until then LateUpdate returns at once.
        mCamera3D.enabled = false;

        //-------------对移动控制器赋值---------------
        mCamMoveCtrl = gameObject.GetComponent<MoveCtrl>();

        // Ground radius is height·sin(90−θ)/tan(60−θ) − height·cos(90−θ), where θ is
        // mCameraEulerangle. For example, θ 30 and height 10 give 8.66/0.577 − 5 ≈ 10. θ must not
        // be 60, or the tangent is zero.
        mDefaultViewRadius = PGlobalSetting.GetIns.mCameraHeight * Mathf.Sin((90 - PGlobalSetting.GetIns.mCameraEulerangle) * Mathf.Deg2Rad)
                      / Mathf.Tan((60f - PGlobalSetting.GetIns.mCameraEulerangle) * Mathf.Deg2Rad) - PGlobalSetting.GetIns.mCameraHeight * Mathf.Cos((90f - PGlobalSetting.GetIns.mCameraEulerangle) * Mathf.Deg2Rad);


        // Same formula with mCameraMaxHeight, giving the radius at the largest camera height.
        mMaxViewRadius = PGlobalSetting.GetIns.mCameraMaxHeight * Mathf.Sin((90 - PGlobalSetting.GetIns.mCameraEulerangle) * Mathf.Deg2Rad)
                      / Mathf.Tan((60f - PGlobalSetting.GetIns.mCameraEulerangle) * Mathf.Deg2Rad) - PGlobalSetting.GetIns.mCameraMaxHeight * Mathf.Cos((90f - PGlobalSetting.GetIns.mCameraEulerangle) * Mathf.Deg2Rad);
    }

    protected override void StartCallback()
    {
        this.gameObject.AddComponent<CameraTouchCtrl>();
    }

    //--相机高度发生变化
    public void Camera3DInit()
    {
        mCamera3D.enabled = true;
        mCameraLenght = PGlobalSetting.GetIns.mCameraHeight;
        // Width of the view at distance mCameraLenght: 2·distance·tan(fov/2)·aspect. For example,
        // 10, 60° and aspect 1.5 give about 17.3.
        mDefaultViewWidth = mCameraLenght * Mathf.Tan(Mathf.Deg2Rad * mCamera3D.fieldOfView * 0.5f) * mCamera3D.aspect * 2;
    }

    public void SetCamera2DPerspective()
    {
        mCamera2D.orthographic = false;
    }

    public void SetCamera2DOrthographic()
    {
        mCamera2D.orthographic = true;
    }

    public void SetFollowObj(GameObject obj)
    {
        // The first non-null object wins. Later calls are ignored, and nothing here clears it.
        if (mFollowObj != null)
        {
            return;
        }
        mFollowObj = obj;
    }

    void LateUpdate()
    {
        if (!mCamera3D.enabled)
        {
            return;
        }

        if (mFollowObj == null)
        {
            return;
        }

        if (Main.Ins.mIsConnectLine)
        {
            return;
        }

        // While input is off, the root follows the animation queue instead of the target.
        if (!Main.Ins.mInputEnable)
        {
            PlayCameraAnim();
            return;
        }

        if (Main.Ins.mIsReal)
        {
            //-----------方向传感器模拟反向
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
            {
                // In the editor, keys simulate the gyro. On a device, the root copies the gyro
                // object's angles.
                if (Input.GetKey(KeyCode.X))
                {
                    mTestRate += 0.9f;
                }
                else if (Input.GetKey(KeyCode.Z))
                {
                    mTestRate -= 0.9f;
                }

                if (Input.GetKey(KeyCode.E))
                {
                    mTestRateY += 0.9f;
                }
                else if (Input.GetKey(KeyCode.Q))
                {
                    mTestRateY -= 0.9f;
                }

                mCamera3DRoot.transform.eulerAngles = new Vector3(mTestRate, mTestRateY, 0);
            }
            else
            {
                mCamera3DRoot.transform.eulerAngles = PRealGyro.Ins.mGyoObj.transform.eulerAngles;
            }

            // In AR, the camera sits mCameraARHeight straight above the target, with no pull-back.
            mToPos = mFollowObj.transform.position + Vector3.up * mCameraARHeight;
            mCamera3DRoot.transform.position = mToPos;
        }
        else if (Main.Ins.mForwardState == EForwardState.North)
        {
            // Pitch is fixed, and the north-axis offset adds heading. Rotating (0,0,−L) by the
            // root's rotation places the camera L behind its own forward. At pitch 90 and L 10
            // that is 10 directly above the target.
            mCamera3DRoot.transform.eulerAngles = new Vector3(PGlobalSetting.GetIns.mCameraEulerangle, 0, 0) + PNorthAxisMgr.GetIns.VCamera3D;
            mToPos = new Vector3(0, 0, -mCameraLenght);
            mToPos = mCamera3DRoot.transform.rotation * mToPos + mFollowObj.transform.position;
            mCamera3DRoot.transform.position = mToPos;
        }
        else if (Main.Ins.mForwardState == EForwardState.Up)
        {
            // Same pull-back as North, but the yaw follows the target's local heading.
            mCamera3DRoot.transform.eulerAngles = new Vector3(PGlobalSetting.GetIns.mCameraEulerangle, mFollowObj.transform.localEulerAngles.y, 0);
            mToPos = new Vector3(0, 0, -mCameraLenght);
            mToPos = mCamera3DRoot.transform.rotation * mToPos + mFollowObj.transform.position;
            mCamera3DRoot.transform.position = mToPos;
        }
        else if (Main.Ins.mForwardState == EForwardState.Free)
        {
            //---绕Y轴旋转
            mCamera3DRoot.transform.RotateAround(mFollowObj.transform.position, Vector3.up, mCameraRotAngle);
            // RotateAround turns the root by mCameraRotAngle degrees every frame, and may tilt it.
            // The pitch is then reset and the position recomputed, so only the new yaw is kept.
            if (mCamera3DRoot.transform.eulerAngles.x != PGlobalSetting.GetIns.mCameraEulerangle)
            {
                mCamera3DRoot.transform.eulerAngles = new Vector3(PGlobalSetting.GetIns.mCameraEulerangle, mCamera3DRoot.transform.eulerAngles.y, mCamera3DRoot.transform.eulerAngles.z);
            }
            mToPos = new Vector3(0, 0, -mCameraLenght);
            mToPos = mCamera3DRoot.transform.rotation * mToPos + mFollowObj.transform.position;
            mCamera3DRoot.transform.position = mToPos;
        }
    }

    /// <summary>
    /// 切换到地图视角
    /// </summary>
    public void OnSwitchToMap()
    {
        // Only Free mode snaps to the North orientation. The other modes are left as they are.
        if (Main.Ins.mForwardState == EForwardState.Free)
        {
            mCamera3DRoot.transform.eulerAngles = new Vector3(PGlobalSetting.GetIns.mCameraEulerangle, 0, 0) + PNorthAxisMgr.GetIns.VCamera3D;
            mToPos = new Vector3(0, 0, -mCameraLenght);
            mToPos = mCamera3DRoot.transform.rotation * mToPos + mFollowObj.transform.position;
            mCamera3DRoot.transform.position = mToPos;
        }
    }

    /// <summary>
    /// 进入基地连接上层地图时切换相机
    /// </summary>
    public void OnSwitchToConnect()
    {
        // The pose is saved for OnSwitchBackConnect. Calling this twice overwrites it with the
        // connect view itself. LateUpdate skips its work while mIsConnectLine is set, so this view
        // stays in place.
        mSavePos = mCamera3DRoot.transform.position;
        mSaveAngle = mCamera3DRoot.transform.eulerAngles;
        mCamera3DRoot.transform.eulerAngles = new Vector3(90, 0, 0) + PNorthAxisMgr.GetIns.VCamera3D; 
        mCamera3DRoot.transform.position = new Vector3(DATA_FortressInfo.GetIns.mCurClickFortressRole.transform.position.x, 400, DATA_FortressInfo.GetIns.mCurClickFortressRole.transform.position.z);
    }

    /// <summary>
    /// 退出基地连接上层地图切回相机
    /// </summary>
    public void OnSwitchBackConnect()
    {
        mCamera3DRoot.transform.eulerAngles = mSaveAngle;
        mCamera3DRoot.transform.position = mSavePos;
    }

    /// <summary>
    /// 利用相机镜头动画转移至新点
    /// </summary>
    /// <param name="pos"></param>
    public void OnSwitchToNewStation(Vector3 pos)
    {
        // Moves only the position, to height 400 above the point, and keeps the current rotation.
        mCamera3DRoot.transform.position = new Vector3(pos.x, 400, pos.z);
    }

    /// <summary>
    /// 动画队列
    /// </summary>
    void PlayCameraAnim()
    {
        if (mCameraAnimList.Count <= 0)
        {
            return;
        }

        // mCurAnimTime 0 means the head entry has not started yet. A TargetPos of zero means the
        // entry does not move, so the world origin cannot be a target.
        if (mCurAnimTime == 0)
        {
            mCurAnimTime = Time.time;  //记录动画开始时刻
            if (mCameraAnimList[0].TargetPos != Vector3.zero)
            {
                mStartPos = mCamera3DRoot.transform.position;
                mPosForward = mCameraAnimList[0].TargetPos - mStartPos;
            }
            else
            {
                mPosForward = Vector3.zero;
            }

            mTargetAngle = mCameraAnimList[0].RotateAngle;

            if (mCameraAnimList[0].OnStartAction != null)
            {
                mCameraAnimList[0].OnStartAction();
            }
        }
        else
        {
            // When the head's AnimTime has passed, OnEndAction runs, the entry is dequeued and the
            // next one starts in the same frame. An empty queue resets the timer to 0.
            if ((Time.time - mCurAnimTime) > mCameraAnimList[0].AnimTime)
            {
                if (mCameraAnimList[0].OnEndAction != null)
                {
                    mCameraAnimList[0].OnEndAction();
                }
                mCurAnimTime = Time.time;  //记录动画开始时刻
                mCameraAnimList.RemoveAt(0); 

                if (mCameraAnimList.Count <= 0)
                {
                    mCurAnimTime = 0;
                    return;
                }
                if (mCameraAnimList[0].TargetPos != Vector3.zero)
                {
                    mStartPos = mCamera3DRoot.transform.position;
                    mPosForward = mCameraAnimList[0].TargetPos - mStartPos;
                }
                else
                {
                    mPosForward = Vector3.zero;
                }

                mTargetAngle = mCameraAnimList[0].RotateAngle;

                if (mCameraAnimList[0].OnStartAction != null)
                {
                    mCameraAnimList[0].OnStartAction();
                }
            }
        }


        if (mPosForward != Vector3.zero)
        {
            // Each frame covers deltaTime/AnimTime of the full offset, so the move takes about
            // AnimTime. For example, an offset of 30 over 2 s moves 15 units per second, with no
            // clamp on overshoot.
            mCamera3DRoot.transform.position += mPosForward *  Time.deltaTime / mCameraAnimList[0].AnimTime;
        }

        if (mTargetAngle != 0)
        {
            // Turns around TargetPoint at RotateAngle/AnimTime degrees per second.
            mCamera3DRoot.transform.RotateAround(mCameraAnimList[0].TargetPoint, Vector3.up, mTargetAngle * Time.deltaTime / mCameraAnimList[0].AnimTime);
        }
    }

}
