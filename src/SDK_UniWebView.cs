/*
 * Keeps one UniWebView component on a child GameObject and loads a map page into it. The page
 * address carries the auth token, the GPS position from SDK_Location and the player's camp. When a
 * load succeeds there are two paths. In track mode a JavaScript call draws the stored track lines,
 * and the view is shown once that call returns. Otherwise the view is shown at once. Either way it
 * is shown only if the UI_MapWebView screen is built and visible, and mIsShow turns true when the
 * show transition ends.
 */
using UnityEngine;

public class SDK_UniWebView : PCompSingleTon<SDK_UniWebView>
{
    public UniWebView mUniWebView;
    private GameObject mUniWebViewObj;
    public bool mIsShow;

    private bool mIsShowTrack;
    private int mShowHour;

    protected override void AwakeCallback()
    {
        mUniWebView = null;
        mUniWebViewObj = null;
    }
    public void InitWebView()
    {
    }
    public void OpenWebView(bool isshowtrack = false, int tracktime = 0, bool isnewopen = true)
    {
        mIsShowTrack = isshowtrack;  //是否显示轨迹
        mShowHour = tracktime;

        if (null == mUniWebViewObj)
        {
            mUniWebViewObj = new GameObject("UniWebViewObj");
            mUniWebViewObj.transform.SetParent(transform);
        }

        // Event handlers are attached only when the component is created, so repeated opens reuse
        // one subscription each instead of stacking handlers.
        if (null == mUniWebView)
        {
            mIsShow = false;
            mUniWebView = mUniWebViewObj.AddComponent<UniWebView>();
            mUniWebView.OnLoadComplete += OnLoadComplete;
            mUniWebView.InsetsForScreenOreitation += InsetsForScreenOreitation;
            mUniWebView.OnEvalJavaScriptFinished += OnEvalJavaScriptFinished;
            mUniWebView.toolBarShow = true;
            mUniWebView.url = "https://mobilemap.example/mobile1.html?token=" + Global.AuthToken + "&gpslat=" + PCompSingleTon<SDK_Location>.GetIns.mLocationPos.x + "&gpslng=" + PCompSingleTon<SDK_Location>.GetIns.mLocationPos.y + "&camp=" + (int)PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp;
            // The token is replaced with *** before the address is logged; with no token the
            // address is logged as it is.
            GGUIBugLog.Log(string.IsNullOrEmpty(Global.AuthToken) ? mUniWebView.url : mUniWebView.url.Replace(Global.AuthToken, "***"));
            // The cache is cleared before every load, on first creation and on reuse alike.
            mUniWebView.CleanCache();
            mUniWebView.Load();
        }
        else
        {
            mUniWebView.url = "https://mobilemap.example/mobile1.html?token=" + Global.AuthToken + "&gpslat=" + PCompSingleTon<SDK_Location>.GetIns.mLocationPos.x + "&gpslng=" + PCompSingleTon<SDK_Location>.GetIns.mLocationPos.y + "&camp=" + (int)PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp;
            GGUIBugLog.Log(string.IsNullOrEmpty(Global.AuthToken) ? mUniWebView.url : mUniWebView.url.Replace(Global.AuthToken, "***"));
            mUniWebView.CleanCache();
            mUniWebView.Load();
        }
    }
    void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
    {
        // In track mode the view stays hidden here, and OnEvalJavaScriptFinished shows it once the
        // track script returns. A failed load shows nothing in either mode.
        if (mIsShowTrack)
        {
            if (success)
            {
                RunScript();
            }
        }
        else
        {
            if (success)
            {
                // If the map screen was closed or never built before the load finished, the view
                // is not shown.
                if (PUISingleTon<UI_MapWebView>.IsBuild && PUISingleTon<UI_MapWebView>.GetIns.IsShow)
                {
                    webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, WebWiewShowDone);
                    webView.HideToolBar(false);
                }
            }
        }
    }
    private void OnEvalJavaScriptFinished(UniWebView webView, string r)
    {
        if (PUISingleTon<UI_MapWebView>.IsBuild && PUISingleTon<UI_MapWebView>.GetIns.IsShow)
        {
            mUniWebView.Show(false, UniWebViewTransitionEdge.None, 0.4f, WebWiewShowDone);
            mUniWebView.HideToolBar(false);
        }
    }
    void RunScript()
    {
        GGUIBugLog.Log("RunScript!!!");
        if (null == mUniWebView) return;
        // The time window runs from mShowHour hours before now up to now, as Unix timestamps.
        // These are compared with track record ids; for example, mShowHour 2 selects the last two
        // hours of points.
        string args = PCompSingleTon<SQL_TrackManager>.GetIns.GetStringForWeb(
            PCompSingleTon<PSTime>.GetIns.HourBeforeToUnixTimestamp(mShowHour, System.DateTime.Now),
            PCompSingleTon<PSTime>.GetIns.DateTimeToUnixTimestamp(System.DateTime.Now)
            );
        // args is a nested array string from GetStringForWeb, such as
        // [[[lng,lat],[lng,lat]],[[lng,lat]]], one inner array per track segment.
        string script = "uj_setTrackLine(" + args + ")";
        mUniWebView.EvaluatingJavaScript(script);

        GGUIBugLog.Log(args);
    }

    /// <summary>
    /// Insets are screen-scaled pixel values. Portrait leaves the larger margins on the vertically
    /// scaled sides (155 and 175), landscape on the horizontally scaled sides (160 and 178).
    /// </summary>
    UniWebViewEdgeInsets InsetsForScreenOreitation(UniWebView webView, UniWebViewOrientation orientation)
    {
        if (orientation == UniWebViewOrientation.Portrait)
        {
            return new UniWebViewEdgeInsets(Global.ScreenPixelY(155), Global.ScreenPixelX(4), Global.ScreenPixelY(175), Global.ScreenPixelX(5));
        }
        else
        {
            return new UniWebViewEdgeInsets(Global.ScreenPixelY(5), Global.ScreenPixelX(160), Global.ScreenPixelY(5), Global.ScreenPixelX(178));
        }
    }
    public void StopLoad()
    {
        if (null != mUniWebView)
        {
            mUniWebView.Stop();
        }
    }
    void WebWiewShowDone()
    {
        mIsShow = true;
    }
    /// <summary>
    /// Only the component is destroyed; mUniWebViewObj is kept, so the next OpenWebView adds a
    /// fresh component to it and subscribes the handlers again.
    /// </summary>
    public void DestoryWebView()
    {
        Object.Destroy(mUniWebView);
        mUniWebView = null;
    }
}
