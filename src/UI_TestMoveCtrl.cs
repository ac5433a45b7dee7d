/*
 * Debug movement pad. Holding one of four long-press buttons sets mIsMoving and a step vector
 * mPos, and releasing clears both. Two more buttons raise or lower mSpeed. This class never
 * applies mPos; it only exposes it together with mIsMoving. The Swtich button shows or hides
 * CtrlRoot.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_TestMoveCtrl : PMonoBase
{
    public static UI_TestMoveCtrl TestCtrl;

    public bool mIsMoving;
    public Vector3 mPos;
    public int mSpeed = 8;
    private GameObject mCtrlRoot;
    private Button mSwitchBtn;
    private Text mSwtichTxt;
    private Text mSpeedTxt;

    private Button mUpBtn;
    private Button mDownBtn;
    private Button mLeftBtn;
    private Button mRightBtn;
    private Button mAddBtn;
    private Button mSubBtn;

    private LongPressBtn mUpPress;
    private LongPressBtn mDownPress;
    private LongPressBtn mLeftPress;
    private LongPressBtn mRightPress;

    protected override void AwakeCallback()
    {
        mCtrlRoot = PGetChild(gameObject, "CtrlRoot");
        mSwitchBtn = PGetChild(gameObject, "Swtich").GetComponent<Button>();
        mSwitchBtn.onClick.AddListener(OnSwitchClk);

        mSwtichTxt = PGetChild(mSwitchBtn.gameObject, "Text").GetComponent<Text>();
        mUpBtn = PGetChild(mCtrlRoot, "UP").GetComponent<Button>();
        mDownBtn = PGetChild(mCtrlRoot, "DOWN").GetComponent<Button>();
        mRightBtn = PGetChild(mCtrlRoot, "RIGHT").GetComponent<Button>();
        mLeftBtn = PGetChild(mCtrlRoot, "LEFT").GetComponent<Button>();
        mAddBtn = PGetChild(mCtrlRoot, "ADD").GetComponent<Button>();
        mSubBtn = PGetChild(mCtrlRoot, "SUB").GetComponent<Button>();
        mSpeedTxt = PGetChild(mCtrlRoot, "SpeedTxt").GetComponent<Text>();

        mSpeedTxt.text = mSpeed.ToString();
        // LongPressBtn is added at runtime to the four direction buttons. They all share one
        // release handler, and each has its own press handler.
        mUpPress = mUpBtn.gameObject.AddComponent<LongPressBtn>();
        mDownPress = mDownBtn.gameObject.AddComponent<LongPressBtn>();
        mLeftPress = mLeftBtn.gameObject.AddComponent<LongPressBtn>();
        mRightPress = mRightBtn.gameObject.AddComponent<LongPressBtn>();

        mAddBtn.onClick.AddListener(OnAddClk);
        mSubBtn.onClick.AddListener(OnSubClk);
        mUpPress.OnPressUp = OnBtnsPressUp;
        mDownPress.OnPressUp = OnBtnsPressUp;
        mLeftPress.OnPressUp = OnBtnsPressUp;
        mRightPress.OnPressUp = OnBtnsPressUp;
        mUpPress.OnPressDown = OnPressDownUp;
        mDownPress.OnPressDown = OnPressDownDown;
        mLeftPress.OnPressDown = OnPressDownLeft;
        mRightPress.OnPressDown = OnPressDownRight;
        // Only the label is set here; the panel keeps whatever active state it had in the scene.
        mSwtichTxt.text = "ON";
        
    }

    void OnSwitchClk()
    {
        if (mCtrlRoot.activeSelf)
        {
            mCtrlRoot.SetActive(false);
            mSwtichTxt.text = "OFF";

        }
        else
        {
            mCtrlRoot.SetActive(true);
            mSwtichTxt.text = "ON";
        }
    }
    void OnAddClk()
    {
        // Speed goes up by 5 per click but down by only 1, never below 1. For example, 8 goes to
        // 13, then back to 12.
        mSpeed += 5;
        mSpeedTxt.text = mSpeed.ToString();
    }

    void OnSubClk()
    {
        if (mSpeed > 1)
        {
            mSpeed--;
        }
        mSpeedTxt.text = mSpeed.ToString();
    }

    /// <summary>
    /// Up maps to +X, down to -X, left to +Z and right to -Z, each scaled by the speed at the
    /// moment of the press. Changing the speed while a button is held leaves mPos unchanged until
    /// the next press.
    /// </summary>
    void OnPressDownUp()
    {
        mIsMoving = true;
        mPos = Vector3.right * mSpeed;
    }
    void OnPressDownDown()
    {
        mIsMoving = true;
        mPos = -Vector3.right * mSpeed;
    }

    void OnPressDownLeft()
    {
        mIsMoving = true;
        mPos = Vector3.forward * mSpeed;
    }

    void OnPressDownRight()
    {
        mIsMoving = true;
        mPos = -Vector3.forward * mSpeed;
    }

    void OnBtnsPressUp()
    {
        Debuger.Log("Up!");
        mIsMoving = false;
        mPos = Vector3.zero;
    }
}
