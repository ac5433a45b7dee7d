using System.Collections.Generic;

/// <summary>
/// The on-screen debug log: keeps the last lines while isSHow is on (OnGUI is not drawn here).
/// </summary>
public static class GGUIBugLog
{
    public static bool isSHow;
    public static List<string> mLines = new List<string>();

    public static void Log(object message)
    {
        if (!isSHow)
        {
            return;
        }

        mLines.Add(message == null ? "null" : message.ToString());
        if (mLines.Count > 50)
        {
            mLines.RemoveAt(0);
        }
    }
}
