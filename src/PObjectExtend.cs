/*
 * Converts any object to int by parsing its ToString() text with PStringExtend.ToInt.
 */
using UnityEngine;

public static class PObjectExtend{
    public static int ToInt(this object obj)
    {
        try
        {
            return PStringExtend.ToInt(obj.ToString());
        }
        catch
        {
            Debug.LogError("ToInt error" + obj.ToString());
            return 0;
        }
    }
}
