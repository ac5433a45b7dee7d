/*
 * Shows resource download progress while an update runs. Every frame it copies the downloaded size
 * from UpdateResManager into PResUpdateMgr, then draws the downloaded and needed sizes, a
 * percentage and a bar from those two shared values. Once the ratio reaches 1 it calls
 * OnResLoadDone on UpdateResManager after half a second.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
/// <summary>
/// Download progress screen; polls the update manager every frame.
/// </summary>
public class UI_GameDataUp : PUISingleTon<UI_GameDataUp>
{
    string mTempStr = "MB";
    string mTempStr01 = "/";
    string mTempStr02 = "%";

    /// <summary>
    /// Bar width at 100%, so a ratio of 0.5 gives a width of 189.25.
    /// </summary>
    float mMaxWidth = 378.5f;

    Text mLoadSizeTxt;
    Text mLoadRateTxt;
    RectTransform mLoadProcessRect;


    float mTempRate;

    bool mDone;

    protected override void AwakeCallback()
    {
        base.SetUILayer(EUIlayer.BottomMost);
        base.SetDestroyImmediate(true);
        Object UIPrefab = Resources.Load("TestUI/title_xiao_gengxin");
        mUIRoot = Object.Instantiate(UIPrefab) as GameObject;
        mUIRoot.transform.SetParent(transform, false);
        mLoadSizeTxt = PGetChild(mUIRoot, "Text03").GetComponent<Text>();
        mLoadRateTxt = PGetChild(mUIRoot, "Text04").GetComponent<Text>();
        mLoadProcessRect = PGetChild(mUIRoot, "jd_01").GetComponent<RectTransform>();
        mDone = false;
    }

    protected override void UpdateCallback()
    {
        PCompSingleTon<PResUpdateMgr>.GetIns.mHasDownLoadSize = PCompSingleTon<UpdateResManager>.GetIns.GetDownProgress();
        // Both sizes are divided by 1024 before the "MB" label, e.g. 2048 and 5120 show as
        // "2.00MB/5.00MB".
        mLoadSizeTxt.text = (PCompSingleTon<PResUpdateMgr>.GetIns.mHasDownLoadSize / 1024f).ToString("f2") + mTempStr + mTempStr01 + (PCompSingleTon<PResUpdateMgr>.GetIns.mNeedDownLoadSize / 1024f).ToString("f2") + mTempStr;

        // Float division; a zero needed size gives NaN or infinity here.
        mTempRate = PCompSingleTon<PResUpdateMgr>.GetIns.mHasDownLoadSize / PCompSingleTon<PResUpdateMgr>.GetIns.mNeedDownLoadSize;
        // "f0" rounds, so a ratio of 0.996 already shows "100%" while completion still waits for a
        // ratio of at least 1.
        mLoadRateTxt.text = (mTempRate * 100f).ToString("f0") + mTempStr02;
        mLoadProcessRect.sizeDelta = new Vector2(mTempRate * mMaxWidth, mLoadProcessRect.sizeDelta.y);
        // mDone makes sure completion is scheduled only once, with a 0.5 second delay.
        if (mTempRate >= 1 && !mDone)
        {
            mDone = true;
            Invoke(InvokeLoadDone, 0.5f);
        }
    }

    void InvokeLoadDone()
    {
        PCompSingleTon<UpdateResManager>.GetIns.OnResLoadDone();
    }
}
