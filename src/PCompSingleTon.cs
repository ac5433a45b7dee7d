using UnityEngine;

/// <summary>
/// A component that exists once: GetIns builds it on first use on an object of its own name.
/// </summary>
public class PCompSingleTon<T> : PCompBase where T : PCompSingleTon<T>
{
    static T mIns;

    public static T GetIns
    {
        get
        {
            if (mIns == null)
            {
                // Built inactive so that mIns is set before AwakeCallback, which may reach GetIns.
                GameObject obj = new GameObject(typeof(T).Name);
                obj.SetActive(false);
                mIns = obj.AddComponent<T>();
                obj.SetActive(true);
            }

            return mIns;
        }
    }

    /// <summary>
    /// True once the instance exists (and is not destroyed).
    /// </summary>
    public static bool IsBuild
    {
        get { return mIns != null; }
    }
}
