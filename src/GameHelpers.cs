/// <summary>
/// Marker of the message classes sent to and received from the servers.
/// </summary>
public interface ICommand
{
}

/// <summary>
/// Client strings by dictionary key: "#{n}" is row n of the Strdictionary table.
/// </summary>
public static class StrDictionary
{
    public static string GetClientDictionaryString(string key)
    {
        int id = int.Parse(key.Substring(2, key.Length - 3));
        return Singleton<Table.StrDicManager>.Instance.GetItem(id).Str;
    }
}

public static class GameIntExtend
{
    /// <summary>
    /// Seconds as hours, minutes and seconds in words (see Global.SecondToHMSChinese).
    /// </summary>
    public static string SecondToHMSChinese(this int timecount)
    {
        return Global.SecondToHMSChinese(timecount);
    }
}

/// <summary>
/// Names the code looks up by constant: child nodes of views, and sounds.
/// </summary>
public static class StaticStrings
{
    public static class Common
    {
    }

    /// <summary>
    /// Children of uiwidget__bb_caifenlan (UI_DivideItem).
    /// </summary>
    public static class DivideItemStrs
    {
        public const string BBPanel_BACK = "BackBtn";
        public const string BBPanel_DIVIDE = "DivideBtn";
        public const string BBPanel_CANCEL = "CancelBtn";
        public const string BBPanel_NUMTEXT = "NumText";
        public const string BBPanel_ADD = "AddBtn";
        public const string BBPanel_MINUS = "MinusBtn";
        public const string BBPanel_DIVIDENUMINPUT = "DivideNumInput";
        public const string BBPanel_TIPTEXT = "TipText";
        public const string BBPanel_WARNING = "WarningText";
        public const string BBPanel_REMINDER = "ReminderText";
        public const string BBPanel_ICON = "Icon";
    }

    /// <summary>
    /// Children of uipanel__js_ss (UI_EpicWindow), and the typing sound it plays while open.
    /// </summary>
    public static class EpicWindow
    {
        public const string EPICWINDOW_ON_NAME = "sound__js_ss_nr02";
        public const string SCROLLRECT_NAME = "ScrollView";
        public const string GRID_NAME = "Grid";
        public const string CLOSEBTN_NAME = "CloseBtn";
        public const string PRINTUPTEXT_NAME = "PrintUpText";
        public const string PRINTDOWNTEXT_NAME = "PrintDownText";
    }
}
