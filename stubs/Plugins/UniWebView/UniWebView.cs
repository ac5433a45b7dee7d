// Stands in for the UniWebView plug-in (v2 API, the UniWebView component): the members the game calls. A web view
// is a renderer, so this one keeps the url and answers through the same callbacks on a later frame. The helpers and
// enums it uses (UniWebViewEdgeInsets, UniWebViewOrientation, UniWebViewTransitionEdge, ...) are the game's own.
using System;
using System.Collections;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);

    public delegate void EvalJavaScriptFinishedDelegate(UniWebView webView, string result);

    public delegate UniWebViewEdgeInsets InsetsForScreenOreitationDelegate(UniWebView webView, UniWebViewOrientation orientation);

    public event LoadCompleteDelegate OnLoadComplete;
    public event EvalJavaScriptFinishedDelegate OnEvalJavaScriptFinished;
    public event InsetsForScreenOreitationDelegate InsetsForScreenOreitation;

    public string url;
    public bool toolBarShow;

    private UniWebViewEdgeInsets mInsets = new UniWebViewEdgeInsets(0, 0, 0, 0);
    // Raised by Stop and by every new load, so only the latest load completes.
    private int mLoadId;

    /// <summary>
    /// Loads url; OnLoadComplete(this, true, null) follows on a later frame.
    /// </summary>
    public void Load()
    {
        StartCoroutine(LoadPage(++mLoadId));
    }

    public void Reload()
    {
        Load();
    }

    public void Stop()
    {
        mLoadId++;
    }

    private IEnumerator LoadPage(int loadId)
    {
        yield return null;
        if (loadId == mLoadId && OnLoadComplete != null)
        {
            OnLoadComplete(this, true, null);
        }
    }

    /// <summary>
    /// Lays the view out with the insets the game gives for the screen's orientation; finishAction runs on a
    /// later frame, when the (not drawn) transition would be done.
    /// </summary>
    public void Show(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
    {
        if (InsetsForScreenOreitation != null)
        {
            mInsets = InsetsForScreenOreitation(this, Screen.width > Screen.height ? UniWebViewOrientation.LandScape : UniWebViewOrientation.Portrait);
        }
        StartCoroutine(Finish(finishAction));
    }

    public void Hide(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
    {
        StartCoroutine(Finish(finishAction));
    }

    private IEnumerator Finish(Action finishAction)
    {
        yield return null;
        if (finishAction != null)
        {
            finishAction();
        }
    }

    /// <summary>
    /// No script runs here: the result handed to OnEvalJavaScriptFinished on a later frame is empty.
    /// </summary>
    public void EvaluatingJavaScript(string javaScript)
    {
        StartCoroutine(EvalScript());
    }

    private IEnumerator EvalScript()
    {
        yield return null;
        if (OnEvalJavaScriptFinished != null)
        {
            OnEvalJavaScriptFinished(this, string.Empty);
        }
    }

    /// <summary>
    /// Nothing is cached here.
    /// </summary>
    public void CleanCache()
    {
    }

    public void HideToolBar(bool animate)
    {
        toolBarShow = false;
    }
}
