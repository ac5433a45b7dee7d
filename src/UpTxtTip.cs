/*
 * Shows a floating text label that moves for one second, fades between 1 and 1.5 seconds, and
 * destroys its own GameObject once 2.5 seconds have passed. SetTip shows a "Lv." label that faces
 * the 3D camera and rises. SetTextToShow shows plain text that moves down, scaled by mUpOrDown.
 * Both setters share one start time and one fade colour. The Text and RectTransform are looked up
 * in AwakeCallback, so a setter must not be called before Awake has run.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UpTxtTip : PMonoBase
{
    Text mTipTxt;
    RectTransform mTipTxtRect;
    /// <summary>
    /// Public, but FindObj replaces it with the Text component's own colour at Awake, so an
    /// Inspector value is lost.
    /// </summary>
    public Color mTipTxtColor;
    Color mTipTxtChangeColor;
    public float mUpOrDown = 1;
    private Vector2 mDefaultSize;
    private bool mIsStartShow = false;
    private bool mIsCoinChange = false;
    private float mStartTime;
    string mStr;
    protected override void AwakeCallback()
    {
        FindObj();
    }
    void FindObj()
    {
        mTipTxt = this.gameObject.GetComponent<Text>();
        mTipTxtRect = this.gameObject.GetComponent<RectTransform>();
        mTipTxtColor = mTipTxt.color;
        mDefaultSize = mTipTxtRect.sizeDelta;
    }

    public void SetTip(string str)
    {
        mStr = "Lv." + str;
        mTipTxt.color = mTipTxtColor;
        mTipTxt.text = mStr;
        // The width stays at its Awake size and the height is 1.5 times the text's preferred
        // height, so a preferred height of 40 gives a 60-unit-tall rect.
        mTipTxtRect.sizeDelta = new Vector2(mDefaultSize.x, mTipTxt.preferredHeight * 1.5f);
        mIsStartShow = true;
        mStartTime = Time.time;
        // The fade always starts from full alpha, whatever alpha the base colour had.
        mTipTxtChangeColor = new Color(mTipTxtColor.r, mTipTxtColor.g, mTipTxtColor.b, 1);
    }

    public void SetTextToShow(string str)
    {
        mStr = str;
        mTipTxt.color = mTipTxtColor;
        mTipTxt.text = mStr;
        mTipTxtRect.sizeDelta = new Vector2(mDefaultSize.x, mTipTxt.preferredHeight * 1.5f);
        mIsCoinChange = true;
        mStartTime = Time.time;
        mTipTxtChangeColor = new Color(mTipTxtColor.r, mTipTxtColor.g, mTipTxtColor.b, 1);
    }

    protected override void UpdateCallback()
    {
        if (mIsStartShow)
        {
            // Copies the camera's forward each frame so the label stays turned toward the camera
            // while it moves.
            this.transform.forward = PCompSingleTon<CameraCtrl>.GetIns.mCamera3D.transform.forward;
            if (Time.time - mStartTime < 1)
            {
                // Rises about 5 local units in total over the first second.
                gameObject.transform.localPosition += Vector3.up * Time.deltaTime*5;
            }
            if (Time.time - mStartTime > 1 && Time.time - mStartTime < 1.5F)
            {
                // Alpha drops by elapsed frame time only inside a half-second window, so it ends
                // near 0.5 and the text stays half visible until the object is destroyed at 2.5
                // seconds.
                mTipTxtChangeColor.a -= Time.deltaTime;
                mTipTxt.color = mTipTxtChangeColor;
            }
            if (Time.time - mStartTime > 2.5F)
            {
                mIsStartShow = false;
                Destroy(this.gameObject);
            }
        }

        if (mIsCoinChange)
        {
            if (Time.time - mStartTime < 1)
            {
                // Moves about 50 local units per second times mUpOrDown, so the default of 1 moves
                // it down and -1 moves it up.
                gameObject.transform.localPosition += Vector3.down * Time.deltaTime*50*mUpOrDown;
            }
            if (Time.time - mStartTime > 1 && Time.time - mStartTime < 1.5F)
            {
                mTipTxtChangeColor.a -= Time.deltaTime;
                mTipTxt.color = mTipTxtChangeColor;
            }
            if (Time.time - mStartTime > 2.5F)
            {
                mIsCoinChange = false;
                Destroy(this.gameObject);
            }
        }
    }
}
