using UnityEngine;

/// <summary>
/// A component that can be switched on and off: a disabled component gets no UpdateCallback.
/// </summary>
public class PCompBase : PMonoBase
{
    protected bool mAutoDestroy = true;

    public void ActiveComp()
    {
        enabled = true;
        OnActiveComp();
    }

    public void DisableComp()
    {
        enabled = false;
        OnDisableComp();
    }

    protected virtual void OnActiveComp() { }

    protected virtual void OnDisableComp() { }

    /// <summary>
    /// false keeps the object across scene loads.
    /// </summary>
    public void SetAutoDestry(bool autoDestroy)
    {
        mAutoDestroy = autoDestroy;
        if (!autoDestroy)
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
