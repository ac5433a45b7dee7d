/*
 * Turns touch gestures on Android and iOS, and the mouse elsewhere, into zoom and rotation values
 * on the CameraCtrl singleton once per LateUpdate. It does nothing in real mode, outside the
 * in-game UI layer or while input is disabled. On touch devices, two fingers that are both moving
 * pinch-zoom mCameraLenght and set a per-frame mCameraRotAngle. On desktop, the scroll wheel zooms
 * and dragging with the right button rotates. Each gesture end writes zero rotation back, and taps
 * or left clicks flip IsDoubleCheck and stamp FirstClickTime.
 */
using UnityEngine;

public class CameraTouchCtrl : MonoBehaviour
{
    #region record input
    private int mDoubleTouchIdA;
    private int mDoubleTouchIdB;
    private Touch mTouchInfoA;
    private Touch mTouchInfoB;
    private Vector2 mTouchScroll1;
    private Vector2 mTouchScroll2;
    private Vector2 mRotationStart;
    private Vector2 mRotationEnd;
    private float mRotationAngle;
    #endregion

    /// <summary>
    /// ScrollRate scales the change in pinch distance into camera length; RoleRate multiplies the
    /// angle between the finger vectors.
    /// </summary>
    public float ScrollRate = 0.1f;
    public float RoleRate = 15f;

    private float scrollDis = 0;
    private float scrollDisLast = 0;

    private bool IsDoubleCheck;
    private float FirstClickTime;
    private void LateUpdate()
    {
        if (Main.Ins.mIsReal) return;
        if (PCanvasMgr.GetIns.mCurEnableLayer != EUIlayer.LAYER_INGAME)
            return;

        if (Main.Ins.mInputEnable == false) return;

        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount == 2)
            {
                // A two-finger gesture clears any pending first tap, so that tap cannot pair with
                // a later one.
                IsDoubleCheck = false;

                if (PCanvasMgr.GetIns.CheckGuiRaycastObjects())
                {
                    return;
                }

                // Starting a manual gesture switches the forward state to Free.
                if (Main.Ins.mForwardState != EForwardState.Free)
                {
                    Main.Ins.mForwardState = EForwardState.Free;
                }

                mDoubleTouchIdA = Input.GetTouch(0).fingerId;
                mDoubleTouchIdB = Input.GetTouch(1).fingerId;

                // Both fingers must still be found by id in the current touch list; otherwise
                // nothing is written this frame.
                if (GetTouchInfo(mDoubleTouchIdA, ref mTouchInfoA) && GetTouchInfo(mDoubleTouchIdB, ref mTouchInfoB))
                {
                    if (mTouchInfoA.phase == TouchPhase.Moved && mTouchInfoB.phase == TouchPhase.Moved)
                    {
                        // mRotationStart is the current vector from finger B to finger A.
                        // mRotationEnd is the same vector one frame earlier, rebuilt by
                        // subtracting each finger's deltaPosition.
                        mRotationStart = mTouchInfoA.position - mTouchInfoB.position;
                        mTouchScroll1 = mTouchInfoA.position - mTouchInfoA.deltaPosition;
                        mTouchScroll2 = mTouchInfoB.position - mTouchInfoB.deltaPosition;
                        mRotationEnd = mTouchScroll1 - mTouchScroll2;
                        //这里调整旋转方向
                        mRotationAngle = Vector3.Angle(mRotationStart, mRotationEnd) * RoleRate;
                        // Vector3.Angle is unsigned, so the sign comes from which finger was
                        // higher last frame and how the normalised x component changed between the
                        // two vectors. For example, 2° between frames gives 30 before the sign is
                        // applied.
                        if (mTouchScroll1.y - mTouchScroll2.y < 0)
                        {
                            if (mRotationEnd.normalized.x - mRotationStart.normalized.x > 0)
                            {
                                mRotationAngle = -mRotationAngle;
                            }
                        }
                        if (mTouchScroll1.y - mTouchScroll2.y > 0)
                        {
                            if (mRotationEnd.normalized.x - mRotationStart.normalized.x < 0)
                            {
                                mRotationAngle = -mRotationAngle;
                            }
                        }
                        // The pinch distance is taken from the previous-frame positions. A stored
                        // 0 marks a fresh gesture, so the first frame zooms by nothing. Spreading
                        // the fingers from 200 to 220 px with ScrollRate 0.1 gives ss = -2,
                        // shortening the camera length before it is clamped to the global minimum
                        // and maximum heights.
                        scrollDis = Vector2.Distance(mTouchScroll1, mTouchScroll2);
                        if (scrollDisLast == 0)
                        {
                            scrollDisLast = scrollDis;
                        }
                        float ss = -(scrollDis - scrollDisLast) * ScrollRate;
                        PCompSingleTon<CameraCtrl>.GetIns.mCameraLenght += ss;
                        PCompSingleTon<CameraCtrl>.GetIns.mCameraLenght = Mathf.Clamp(PCompSingleTon<CameraCtrl>.GetIns.mCameraLenght, PGlobalSetting.GetIns.mCameraMinHeight, PGlobalSetting.GetIns.mCameraMaxHeight);
                        scrollDisLast = scrollDis;
                        PCompSingleTon<CameraCtrl>.GetIns.mCameraRotAngle = mRotationAngle;

                        mRotationStart = mRotationEnd;
                    }
                    else
                    {
                        // Any frame in which the two fingers are not both moving stops the
                        // rotation, so the angle never carries over a still frame.
                        PCompSingleTon<CameraCtrl>.GetIns.mCameraRotAngle = 0;
                    }

                    // Lifting either finger clears the stored distance, so the next pinch starts
                    // without a jump.
                    if (mTouchInfoA.phase == TouchPhase.Ended || mTouchInfoB.phase == TouchPhase.Ended)
                    {
                        scrollDisLast = 0;
                        mRotationStart = Vector2.zero;
                        mRotationEnd = Vector2.zero;
                        PCompSingleTon<CameraCtrl>.GetIns.mCameraRotAngle = 0;
                    }
                }
            }
            else
            {
                // Leaving two-finger mode also zeroes the rotation and pinch state, but only while
                // a rotation is still set.
                if (PCompSingleTon<CameraCtrl>.GetIns.mCameraRotAngle != 0)
                {
                    scrollDisLast = 0;
                    mRotationStart = Vector2.zero;
                    mRotationEnd = Vector2.zero;
                    PCompSingleTon<CameraCtrl>.GetIns.mCameraRotAngle = 0;
                }
            }

            if (Input.touchCount == 1)
            {
                // A tap released over UI is ignored. Otherwise the first tap arms IsDoubleCheck
                // with its time and the second disarms it.
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    if (PCanvasMgr.GetIns.CheckGuiRaycastObjects()) return;

                    if (IsDoubleCheck)
                    {
                        IsDoubleCheck = false;
                    }
                    else
                    {
                        IsDoubleCheck = true;
                        FirstClickTime = Time.time;
                    }
                }
            }
        }
        else//电脑
        {  //鼠标滚轴
            // Desktop input is read only while the main UI is the controlled window.
            if (WindowManager.GetIns.mCtrlUI != EUIType.MainUI)
                return;

            // The wheel axis is multiplied by 10 and added to the length; for example, an axis
            // value of 0.1 gives +1 before clamping.
            scrollDis = Input.GetAxis("Mouse ScrollWheel");
            PCompSingleTon<CameraCtrl>.GetIns.mCameraLenght += scrollDis * 10;
            PCompSingleTon<CameraCtrl>.GetIns.mCameraLenght = Mathf.Clamp(PCompSingleTon<CameraCtrl>.GetIns.mCameraLenght, PGlobalSetting.GetIns.mCameraMinHeight, PGlobalSetting.GetIns.mCameraMaxHeight);

            //鼠标旋转
            if (Input.GetMouseButtonDown(1))
            {
                if (Main.Ins.mForwardState != EForwardState.Free)
                {
                    Main.Ins.mForwardState = EForwardState.Free;
                }

                mRotationStart = Input.mousePosition;
            }

            // mRotationStart moves to the latest position each frame, so the angle reflects
            // per-frame movement: a 30 px drag to the right in one frame gives 3.
            if (Input.GetMouseButton(1))
            {
                mRotationEnd = Input.mousePosition;
                PCompSingleTon<CameraCtrl>.GetIns.mCameraRotAngle = (mRotationEnd.x - mRotationStart.x) * 0.1f;
                mRotationStart = mRotationEnd;
            }

            if (Input.GetMouseButtonUp(1))
            {
                PCompSingleTon<CameraCtrl>.GetIns.mCameraRotAngle = 0f;
            }//鼠标旋转

            if (Input.GetMouseButtonUp(0))
            {
                if (IsDoubleCheck)
                {
                    IsDoubleCheck = false;
                }
                else
                {
                    IsDoubleCheck = true;
                    FirstClickTime = Time.time;
                }
            }
        }
    }
    /// <summary>
    /// Searches linearly by fingerId rather than by index, since touch indices can shift between
    /// frames. It returns false and leaves info untouched when the finger is gone.
    /// </summary>
    private bool GetTouchInfo(int fingerId, ref Touch info)
    {
        int length = Input.touchCount;
        for (int i = 0; i < length; i++)
        {
            if (Input.touches[i].fingerId == fingerId)
            {
                info = Input.touches[i];
                return true;
            }
        }
        return false;
    }
}
