/*
 * Shows a one-line message as a non-interactive top-layer text that survives scene loads, then
 * fades it out and closes it. The caller sets the text with SetTip before opening. OnOpenUI copies
 * the text in, sizes the box to fit it and records the start time. FixedUpdate keeps the text
 * fully visible for the first second, lowers its alpha over the next half second and closes the UI
 * once 1.5 seconds have passed.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class UI_MessageTip : PUISingleTon<UI_MessageTip>
{
    Text mTipTxt;
    RectTransform mTipTxtRect;
    /// <summary>
    /// Text colour is captured once from the prefab and restored on each open, so an earlier fade
    /// does not carry over to the next message.
    /// </summary>
    Color mTipTxtColor;
    Color mTipTxtChangeColor;
    Vector2 mDefaultSize;

    bool mIsStartShow;
    float mStartTime;
    string mStr;


    protected override void AwakeCallback()
    {
        SetUILayer(EUIlayer.Top);
        SetUseInput(false);
        SetNotDestroy();
        mUIRoot = PResMgr.GetObj("uiwidget__zy_xinxitishi");
        mUIRoot.transform.SetParent(this.transform, false);
        FindObj();
    }

    void FindObj()
    {
        mTipTxt = mUIRoot.GetComponent<Text>();
        mTipTxtRect = mUIRoot.GetComponent<RectTransform>();
        mTipTxtColor = mTipTxt.color;

        mDefaultSize = mTipTxtRect.sizeDelta;
    }

    public void SetTip(string str)
    {
        mStr = str;
    }

    protected override void OnOpenUI()
    {
        mTipTxt.color = mTipTxtColor;
        mTipTxt.text = mStr;
        // Height is 1.5 times the text's preferred height while the width stays at the prefab
        // default; for example, a preferred height of 40 gives a 60-unit box.
        mTipTxtRect.sizeDelta = new Vector2(mDefaultSize.x, mTipTxt.preferredHeight * 1.5f);

        mIsStartShow = true;
        mStartTime = Time.time;
        // The fade colour always starts at alpha 1, whatever the prefab's alpha is.
        mTipTxtChangeColor = new Color(mTipTxtColor.r, mTipTxtColor.g, mTipTxtColor.b, 1);
    }



    void FixedUpdate()
    {
        if (mIsStartShow)
        {
            if (Time.time - mStartTime > 1)
            {
                // Inside FixedUpdate, Time.deltaTime returns the fixed step, so alpha drops about
                // one unit per second; it falls from 1 to roughly 0.5 before the close below.
                mTipTxtChangeColor.a -= Time.deltaTime;
                mTipTxt.color = mTipTxtChangeColor;
            }

            if (Time.time - mStartTime > 1.5f)
            {
                // The flag is cleared before closing so no further fade steps run.
                mIsStartShow = false;
                CloseUI();
            }
        }
    }

}
