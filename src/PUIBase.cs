using UnityEngine;

/// <summary>
/// A window or a panel of one. OpenUI shows it and calls OnOpenUI; CloseUI calls OnCloseUI, then
/// hides it, or destroys it when SetDestroyImmediate(true) was set.
/// </summary>
public class PUIBase : PCompBase
{
    public GameObject mUIRoot;
    public EUIType mUIType;
    protected EUIlayer mUILayer;
    protected bool mIsShow;
    protected bool mIsNotDestroy;
    protected bool mIsDestroyImmediate;
    protected bool mIsUseInput = true;

    public bool IsShow
    {
        get { return mIsShow && gameObject.activeSelf; }
    }

    public void OpenUI()
    {
        gameObject.SetActive(true);
        mIsShow = true;
        OnOpenUI();
    }

    public void CloseUI()
    {
        mIsShow = false;
        OnCloseUI();
        if (mIsDestroyImmediate)
        {
            Destroy(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void closeself()
    {
        CloseUI();
    }

    protected virtual void OnOpenUI() { }

    protected virtual void OnCloseUI() { }

    public void SetUILayer(EUIlayer layer)
    {
        mUILayer = layer;
        PCanvasMgr.GetIns.AddUI(gameObject, layer);
    }

    /// <summary>
    /// Keeps the window across scene loads.
    /// </summary>
    public void SetNotDestroy()
    {
        mIsNotDestroy = true;
    }

    public void SetDestroyImmediate(bool isDestroy)
    {
        mIsDestroyImmediate = isDestroy;
    }

    /// <summary>
    /// false: the window takes no touches, so it never counts as UI under the pointer.
    /// </summary>
    public void SetUseInput(bool isUse)
    {
        mIsUseInput = isUse;
    }

    public GameObject GetAsset(string key)
    {
        return PResMgr.GetObj(key);
    }
}
