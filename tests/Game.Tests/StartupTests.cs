using UnityEngine;
using Xunit;

public class StartupTests
{
    [Fact]
    public void RequestTheSmsCode()
    {
        Play.Start();
        Play.Until(() => UI_LoginWindow.IsBuild && UI_LoginWindow.GetIns.IsShow);
        GameObject login = UI_LoginWindow.GetIns.gameObject;

        Play.Type(login, "InputField", "13800001234");
        Play.Click(login, "Send");
        Play.Until(() => UI_MessageBox.IsBuild && UI_MessageBox.GetIns.IsShow);

        Assert.Equal(Table.StrDicManager.Instance.GetItem(272).Str, Play.Text(UI_MessageBox.GetIns.gameObject, "wenzi"));
    }
}
