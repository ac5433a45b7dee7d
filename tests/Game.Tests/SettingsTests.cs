/*
 * Checks that PCommon.LoadTable parses tab-separated text, and that PSystemSetting, set up after
 * Engine.Init and PSysConfig, points every server at 127.0.0.1.
 */
using Xunit;

public class SettingsTests
{
    [Fact]
    public void LoadTableSkipsTheTwoHeaderRowsAndBlankLines()
    {
        // Two identical header rows, then two data rows with an empty line between them; only the
        // data rows come back, split on tabs.
        string[][] rows = PCommon.LoadTable("name\tvalue\r\nname\tvalue\r\nHttpServerIP\t127.0.0.1\r\n\r\nHttpServerPort\t17480\r\n");

        Assert.Equal(2, rows.Length);
        Assert.Equal(new[] { "HttpServerIP", "127.0.0.1" }, rows[0]);
        Assert.Equal("17480", rows[1][1]);
    }

    [Fact]
    public void SystemSettingPointsEveryServerAtTheStandIn()
    {
        Engine.Init();
        PSysConfig.GetIns.Init();

        PSystemSetting.GetIns.Init();

        PSystemSetting setting = PSystemSetting.GetIns;
        Assert.Equal("127.0.0.1", setting.mHttpServerIP);
        Assert.Equal(17480, setting.mHttpServerPort);
        Assert.Equal("127.0.0.1", setting.mAuthServerIP);
        Assert.Equal("127.0.0.1", setting.mNoticeServerIP);
        Assert.Equal(17480, setting.mNoticeServerPort);
    }
}
