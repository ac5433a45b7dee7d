// -*- coding:gb2312 -*-

using UnityEngine;
using UnityEngine.UI;

//**************************************************************************
//-------------------------------------------------------------------------
public class UI_SysMsgTipItem : PMonoBase
{
    Text mTipTxt;
    Image mTipImage;
    Color mTipTxtColor;
    Color mTipTxtChangeColor;
    Color mImageColor;
    Color mImageChangeColor;
    public bool mIsInUse;
    public int mIndex;

    float mShowTime;

    public string mTipStr = string.Empty;

    /// <summary>
    /// Keeps the prefab colors as the start state. The change colors copy their RGB with alpha
    /// forced to 1, which FixedUpdate lowers.
    /// </summary>
    protected override void AwakeCallback()
    {
        mTipTxt = gameObject.GetComponentInChildren<Text>();
        mTipImage = gameObject.GetComponentInChildren<Image>();

        mTipTxtColor = mTipTxt.color;
        mTipTxtChangeColor = new Color(mTipTxtColor.r, mTipTxtColor.g, mTipTxtColor.b, 1);

        mImageColor = mTipImage.color;
        mImageChangeColor = new Color(mImageColor.r, mImageColor.g, mImageColor.b, 1);
    }

    /// <summary>
    /// Claims the tip, resets both colors and starts the display timer from now.
    /// </summary>
    public void Show(string str)
    {
        mIsInUse = true;
        mIndex = 0;
        mTipTxt.text = str;
        mTipStr = str;
        gameObject.SetActive(true);
        mTipTxt.color = mTipTxtColor;
        mTipImage.color= mImageColor;
        mTipTxtChangeColor = new Color(mTipTxtColor.r, mTipTxtColor.g, mTipTxtColor.b,1);
        mImageChangeColor = new Color(mImageColor.r, mImageColor.g, mImageColor.b, 1);
        mShowTime = Time.time;
    }

    /// <summary>
    /// Restarts the timer and restores full colors without changing the text.
    /// </summary>
    public void ReShow()
    {
        mShowTime = Time.time;
        mTipTxt.color = mTipTxtColor;
        mTipImage.color = mImageColor;
        mTipTxtChangeColor = new Color(mTipTxtColor.r, mTipTxtColor.g, mTipTxtColor.b, 1);
        mImageChangeColor = new Color(mImageColor.r, mImageColor.g, mImageColor.b, 1);
    }

    /// <summary>
    /// For the first mMaxShowTime seconds the tip is shown unchanged. After that, alpha drops by
    /// the step time on each fixed step, about 1 per second. One second later the tip is freed and
    /// deactivated. Example: with mMaxShowTime 3, it fades between 3 and 4 seconds and hides after
    /// 4.
    /// </summary>
    private void FixedUpdate()
    {
        if (mIsInUse)
        {
            if (Time.time - mShowTime > PUISingleTon<UI_SysMsgTip>.GetIns.mMaxShowTime)
            {
                mTipTxtChangeColor.a -= Time.deltaTime ;
                mTipTxt.color = mTipTxtChangeColor;
                mImageChangeColor.a -= Time.deltaTime;
                mTipImage.color = mImageChangeColor;
            }

            if (Time.time - mShowTime > PUISingleTon<UI_SysMsgTip>.GetIns.mMaxShowTime + 1)
            {
                mIsInUse = false;
                mIndex = 0;
                gameObject.SetActive(false);
            }
        }

    }
}
