using UnityEngine;

/// <summary>
/// A window that exists once: GetIns builds it on first use (AwakeCallback loads its view); it
/// stays hidden to the player until OpenUI.
/// </summary>
public class PUISingleTon<T> : PUIBase where T : PUISingleTon<T>
{
    static T mIns;

    public static T GetIns
    {
        get
        {
            if (mIns == null)
            {
                GameObject obj = new GameObject(typeof(T).Name);
                obj.SetActive(false);
                mIns = obj.AddComponent<T>();
                obj.SetActive(true);
            }

            return mIns;
        }
    }

    public static bool IsBuild
    {
        get { return mIns != null; }
    }
}
