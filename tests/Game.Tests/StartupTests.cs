using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartupTests
{
    const string Phone = "13800001234";

    static GameObject OpenLogin()
    {
        Play.Until(() => UI_LoginWindow.IsBuild && UI_LoginWindow.GetIns.IsShow);
        return UI_LoginWindow.GetIns.gameObject;
    }

    static string BoxText()
    {
        Play.Until(() => UI_MessageBox.IsBuild && UI_MessageBox.GetIns.IsShow);
        return Play.Text(UI_MessageBox.GetIns.gameObject, "wenzi");
    }

    static void LogIn(string code)
    {
        GameObject login = OpenLogin();
        Play.Type(login, "InputField", Phone);
        Play.Type(login, "InputField01", code);
        Play.Click(login, "Send01");
    }

    [Fact]
    public void RequestTheSmsCode()
    {
        Play.Start();
        GameObject login = OpenLogin();

        Play.Type(login, "InputField", Phone);
        Play.Click(login, "Send");

        Assert.Equal(Table.StrDicManager.Instance.GetItem(272).Str, BoxText());
    }

    [Fact]
    public void LogInWithPhoneAndCodeSavesTheToken()
    {
        Play.Start();

        LogIn("1234");
        Play.Until(() => PlayerPrefs.HasKey("LoginUniqueToken") && !UI_LoginWindow.IsBuild);

        Assert.Equal(GameServerHost.State.FindByPhone(Phone).Token, PlayerPrefs.GetString("LoginUniqueToken"));
    }

    [Fact]
    public void AWrongCodeShowsTheFailureBox()
    {
        Play.Start();

        LogIn("9999");

        Assert.Equal(Table.StrDicManager.Instance.GetItem(270).Str, BoxText());
        Assert.False(PlayerPrefs.HasKey("LoginUniqueToken"));
    }

    [Fact]
    public void CreateACharacterAndEnterTheGame()
    {
        Play.Start();
        LogIn("1234");
        GameObject creat = null;
        Play.Until(() => UI_TitleCreat.IsBuild && (creat = UI_TitleCreat.GetIns.gameObject).GetChild("InputField_name", true).activeInHierarchy, 120);

        Play.Type(creat, "InputField_name", "Hunter");
        Play.Click(Play.Find(creat, "cj_name"), "Button_queren");
        Play.Until(() => Play.Clickable(creat, "custom_Button"), 120);
        Assert.Equal("Hunter", GameServerHost.State.FindByPhone(Phone).Name);

        Play.Click(creat, "custom_Button");
        Play.Until(() => UI_UpHeadFirst.IsBuild && UI_UpHeadFirst.GetIns.IsShow);
        Play.Click(UI_UpHeadFirst.GetIns.gameObject, "Button_paizhao");
        GameObject camera = UI_AndroidTakePhoto.GetIns.gameObject;
        Play.Click(camera, "Button_pz");
        Play.Click(camera, "Button_queren");
        Play.Until(() => Play.Clickable(creat, "zy_lan"), 120);

        Play.Click(creat, "zy_lan");
        Play.Until(() => Play.Clickable(Play.Find(creat, "cj_zhenying01"), "Button_queren"), 60);
        Play.Click(Play.Find(creat, "cj_zhenying01"), "Button_queren");
        GameObject card = Play.Find(creat, "cj_jinru");
        Play.Until(() => Play.Text(card, "Text_renshu").Contains("Hunter") && Play.Find(card, "idka_hd").GetComponent<ScrollRect>().enabled, 120);
        Assert.Equal(2, GameServerHost.State.FindByPhone(Phone).Camp);

        Play.DragDown(Play.Find(card, "idka_hd"));
        Play.Until(() => UI_MainUI.IsBuild && UI_MainUI.GetIns.IsShow, 120);
    }

    [Fact]
    public void StartAgainWithTheSavedTokenShowsTheServersPlayerOnTheMainScreen()
    {
        GameServer.Player player = Play.EnterGame();
        GameObject bar = Play.Find(UI_MainUI.GetIns.gameObject, "up_xinxilan");
        Play.Frames(8);

        Assert.Equal(player.Money.ToString(), Play.Find(bar, "god").GetComponentInChildren<UnityEngine.UI.Text>().text);
        Assert.Equal(player.Level.ToString(), Play.Text(Play.Find(bar, "ar_lv01"), "Text"));
        Assert.Equal(player.Energy.ToString(), Play.Text(Play.Find(bar, "ar_nl"), "Text01"));
        Assert.Equal(player.Name, DATA_PlayerInfo.GetIns.mData.attrib.name);
    }
}
