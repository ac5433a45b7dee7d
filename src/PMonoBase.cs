using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Base of the project's MonoBehaviours. Wraps the engine messages in callbacks that subclasses
/// override, and adds the child lookups and the delegate forms of Invoke.
/// </summary>
public class PMonoBase : MonoBehaviour
{
    class InvokeEntry
    {
        public UnityAction action;
        public bool cancelled;
        public float due;
        public float repeatRate;
    }

    List<InvokeEntry> mInvokes = new List<InvokeEntry>();

    void Awake()
    {
        AwakeCallback();
    }

    void Start()
    {
        StartCallback();
    }

    void Update()
    {
        UpdateCallback();
    }

    void OnDestroy()
    {
        OnDestroyCallback();
        OnDestroyCallbackLate();
    }

    protected virtual void AwakeCallback() { }

    protected virtual void StartCallback() { }

    protected virtual void UpdateCallback() { }

    protected virtual void OnDestroyCallback() { }

    protected virtual void OnDestroyCallbackLate() { }

    /// <summary>
    /// First object named name under root, depth first, root itself included; null if none.
    /// </summary>
    public GameObject PGetChild(GameObject root, string name, bool includeInactive = true)
    {
        if (root == null)
        {
            return null;
        }

        return root.GetChild(name, includeInactive);
    }

    /// <summary>
    /// Shows or hides obj when it changes; an object that was never made (null) is left alone.
    /// </summary>
    public void PSetActive(GameObject obj, bool isActive)
    {
        if (obj != null)
        {
            obj.GSetActive(isActive);
        }
    }

    public T PAddComponentOnce<T>(GameObject obj) where T : Component
    {
        return obj.DOAddComponentOnce<T>();
    }

    public void PSetLayerChildAll(GameObject obj, int layer)
    {
        Transform[] all = obj.GetComponentsInChildren<Transform>(true);
        for (int i = 0; i < all.Length; ++i)
        {
            all[i].gameObject.layer = layer;
        }
    }

    public void Invoke(UnityAction action, float time)
    {
        StartInvoke(action, time, -1);
    }

    public void InvokeRepeating(UnityAction action, float time, float repeatRate)
    {
        StartInvoke(action, time, repeatRate);
    }

    /// <summary>
    /// Stops every pending call of this delegate (same method on the same object).
    /// </summary>
    public void CancelInvoke(UnityAction action)
    {
        for (int i = mInvokes.Count - 1; i >= 0; --i)
        {
            if (mInvokes[i].action.Equals(action))
            {
                mInvokes[i].cancelled = true;
                mInvokes.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Runs through the engine's own Invoke, so like it the call still comes while the object is
    /// inactive (a row hidden until its delayed entry, for one).
    /// </summary>
    void StartInvoke(UnityAction action, float time, float repeatRate)
    {
        InvokeEntry entry = new InvokeEntry();
        entry.action = action;
        entry.due = Time.time + time;
        entry.repeatRate = repeatRate;
        mInvokes.Add(entry);
        Invoke("RunDueInvokes", time);
    }

    void RunDueInvokes()
    {
        foreach (InvokeEntry entry in mInvokes.ToArray())
        {
            if (entry.cancelled || Time.time < entry.due)
            {
                continue;
            }

            if (entry.repeatRate < 0)
            {
                mInvokes.Remove(entry);
            }
            else
            {
                entry.due += entry.repeatRate;
                Invoke("RunDueInvokes", entry.repeatRate);
            }
            entry.action();
        }
    }
}
