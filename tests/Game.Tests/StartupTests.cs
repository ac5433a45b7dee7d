/*
 * Plays the start of the program: the login window, the SMS code request, login with a right or
 * wrong code, character creation up to the main screen, a start with a saved token, and the
 * resource checks. Most tests use Play.Start with local resources. The last two instead start the
 * server host serving a chosen reslist.txt and bundle, and run the program on a copied Resources
 * folder with UseLocalRes switched to 0, so the resource server is asked. The helpers wait for
 * each window with Play.Until before reading or clicking it.
 */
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
        // Waiting for the box first keeps a box that is still being built from being read.
        Play.Until(() => UI_MessageBox.IsBuild && UI_MessageBox.GetIns.IsShow);
        return Play.Text(UI_MessageBox.GetIns.gameObject, "wenzi");
    }

    static void LogIn(string code)
    {
        GameObject login = OpenLogin();
        // InputField takes the phone and InputField01 the code; Send01 logs in.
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

        // Asking for a code shows dictionary item 272.
        Assert.Equal(Table.StrDicManager.Instance.GetItem(272).Str, BoxText());
    }

    [Fact]
    public void LogInWithPhoneAndCodeSavesTheToken()
    {
        Play.Start();

        // The server host accepts 1234 as the code; the 9999 of the next test is refused.
        LogIn("1234");
        // A login succeeds once the token is saved and the login window is gone.
        Play.Until(() => PlayerPrefs.HasKey("LoginUniqueToken") && !UI_LoginWindow.IsBuild);

        Assert.Equal(GameServerHost.State.FindByPhone(Phone).Token, PlayerPrefs.GetString("LoginUniqueToken"));
    }

    [Fact]
    public void AWrongCodeShowsTheFailureBox()
    {
        Play.Start();

        LogIn("9999");

        // A refused code shows item 270 and saves no token.
        Assert.Equal(Table.StrDicManager.Instance.GetItem(270).Str, BoxText());
        Assert.False(PlayerPrefs.HasKey("LoginUniqueToken"));
    }

    [Fact]
    public void CreateACharacterAndEnterTheGame()
    {
        Play.Start();
        LogIn("1234");
        GameObject creat = null;
        // The condition assigns creat as soon as the creation window is built, and returns true
        // once its name field is active.
        Play.Until(() => UI_TitleCreat.IsBuild && (creat = UI_TitleCreat.GetIns.gameObject).GetChild("InputField_name", true).activeInHierarchy, 120);

        Play.Type(creat, "InputField_name", "Hunter");
        Play.Click(Play.Find(creat, "cj_name"), "Button_queren");
        // custom_Button becomes clickable once the name step is done, and by then the server has
        // stored the name.
        Play.Until(() => Play.Clickable(creat, "custom_Button"), 120);
        Assert.Equal("Hunter", GameServerHost.State.FindByPhone(Phone).Name);

        Play.Click(creat, "custom_Button");
        Play.Until(() => UI_UpHeadFirst.IsBuild && UI_UpHeadFirst.GetIns.IsShow);
        Play.Click(UI_UpHeadFirst.GetIns.gameObject, "Button_paizhao");
        GameObject camera = UI_AndroidTakePhoto.GetIns.gameObject;
        Play.Click(camera, "Button_pz");
        Play.Click(camera, "Button_queren");
        // After the photo the camp buttons become clickable; zy_lan leads to camp 2, as checked
        // below.
        Play.Until(() => Play.Clickable(creat, "zy_lan"), 120);

        Play.Click(creat, "zy_lan");
        Play.Until(() => Play.Clickable(Play.Find(creat, "cj_zhenying01"), "Button_queren"), 60);
        Play.Click(Play.Find(creat, "cj_zhenying01"), "Button_queren");
        GameObject card = Play.Find(creat, "cj_jinru");
        // The card shows the name, and its scroll rect is enabled once the card can be dragged.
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
        // Eight frames give the bar time to fill from the server's data.
        Play.Frames(8);

        // Money, level and energy on the bar match the server's player, and the name reaches the
        // client's data.
        Assert.Equal(player.Money.ToString(), Play.Find(bar, "god").GetComponentInChildren<UnityEngine.UI.Text>().text);
        Assert.Equal(player.Level.ToString(), Play.Text(Play.Find(bar, "ar_lv01"), "Text"));
        Assert.Equal(player.Energy.ToString(), Play.Text(Play.Find(bar, "ar_nl"), "Text01"));
        Assert.Equal(player.Name, DATA_PlayerInfo.GetIns.mData.attrib.name);
    }

    [Fact]
    public void LocalResourcesStartWithoutAnUpdate()
    {
        string persistent = Play.Start();
        OpenLogin();

        // With local resources, neither update window is built and nothing is downloaded into res.
        Assert.False(UI_GameVersonUp.IsBuild || UI_GameDataUp.IsBuild);
        Assert.Empty(System.IO.Directory.GetFiles(System.IO.Path.Combine(persistent, "res")));
    }

    [Fact]
    public void AChangedBundleOnTheResourceServerIsDownloadedAndStartupGoesOn()
    {
        const string key = "uiwidget__title_zhanghao";
        // The shipped bundle with a line added for a Text element named Updated, which the login
        // window shows after the update.
        byte[] changed = System.Text.Encoding.UTF8.GetBytes(System.IO.File.ReadAllText(ShippedRes(key + ".ab")) + "  Updated: Text\n");
        // The size in KB as the list records it; for example, 2048 bytes gives 2.00.
        float sizeKB = changed.Length / 1024f;
        // The bundle's line holds its name, its size with two decimals in the invariant culture,
        // and the text changed, in place of the shipped line.
        string list = ServerResList(null, key + "\t" + sizeKB.ToString("f2", System.Globalization.CultureInfo.InvariantCulture) + "\tchanged");
        string persistent = StartInServerMode(list, key + ".ab", changed);
        GameObject ask = Play.Find(UI_EmptyForLoadingWnd.GetIns.gameObject, "ty_xinxitishi");
        Play.Until(() => ask.activeInHierarchy);
        // The question gives the size in MB, KB divided by 1024, with two decimals in parentheses.
        Assert.Contains("(" + (sizeKB / 1024f).ToString("f2") + "M)", Play.Text(ask, "wenzi"));

        // Confirming starts the download; the data update window shows, then the login window.
        Play.Click(ask, "queren_botton");
        Play.Until(() => UI_GameDataUp.IsBuild && UI_GameDataUp.GetIns.IsShow);
        GameObject login = OpenLogin();

        Assert.NotNull(login.GetChild("Updated", true));
        // After the update, the server's list is saved as the local reslist.txt.
        Assert.Equal(list, System.IO.File.ReadAllText(System.IO.Path.Combine(persistent, "res", "reslist.txt")));
    }

    [Fact]
    public void ANewMajorVersionOnTheResourceServerAsksForTheNewApp()
    {
        // Only the version line changes, to 2.0.0.
        StartInServerMode(ServerResList("2.0.0", null), null, null);
        Play.Until(() => UI_GameVersonUp.IsBuild && UI_GameVersonUp.GetIns.IsShow);

        Play.Click(UI_GameVersonUp.GetIns.gameObject, "denglu");

        // The version window's button asks the engine to quit.
        Assert.True(EngineHost.QuitRequested);
    }

    static string ShippedRes(string name)
    {
        return System.IO.Path.Combine(Engine.Root, "StreamingAssets", "res", name);
    }

    /// <summary>
    /// The shipped resource list with another version and/or one bundle line put in place of its old one.
    /// </summary>
    static string ServerResList(string version, string bundleLine)
    {
        System.Collections.Generic.List<string> lines = new System.Collections.Generic.List<string>(System.IO.File.ReadAllLines(ShippedRes("reslist.txt")));
        if (version != null)
        {
            // The first line of reslist.txt holds the version.
            lines[0] = "version\t" + version;
        }
        if (bundleLine != null)
        {
            // The old line with the same name is matched on the text up to and including its first
            // tab, so a name that is a prefix of another name doesn't match.
            lines.RemoveAll(l => l.StartsWith(bundleLine.Substring(0, bundleLine.IndexOf('\t') + 1)));
            lines.Add(bundleLine);
        }
        // Lines are joined with \n and end with a newline, whatever line ends the shipped file
        // had.
        return string.Join("\n", lines) + "\n";
    }

    /// <summary>
    /// The stand-in serves the given resource list (and bundle); the program starts as host/ does, on a
    /// copy of Resources/ whose SysConfig turns the resource server on (UseLocalRes 0).
    /// </summary>
    static string StartInServerMode(string list, string bundleName, byte[] bundle)
    {
        // A fresh server state, as Play.Start does.
        GameServerHost.Start(GameServerHost.DefaultPort, Engine.Root);
        GameServerHost.Conditions.ServeRes("reslist.txt", System.Text.Encoding.UTF8.GetBytes(list));
        if (bundleName != null)
        {
            GameServerHost.Conditions.ServeRes(bundleName, bundle);
        }

        string root = Engine.NewPersistent();
        // Both folders are copied into a new root, so the config edit leaves the shipped files
        // alone.
        foreach (string dir in new[] { "Resources", "StreamingAssets" })
        {
            foreach (string file in System.IO.Directory.GetFiles(System.IO.Path.Combine(Engine.Root, dir), "*", System.IO.SearchOption.AllDirectories))
            {
                string copy = System.IO.Path.Combine(root, System.IO.Path.GetRelativePath(Engine.Root, file));
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(copy));
                System.IO.File.Copy(file, copy);
            }
        }
        string config = System.IO.Path.Combine(root, "Resources", "Table", "SysConfig.txt");
        // Only an exact UseLocalRes\t1 is replaced.
        System.IO.File.WriteAllText(config, System.IO.File.ReadAllText(config).Replace("UseLocalRes\t1", "UseLocalRes\t0"));

        // A new program holds no bundles yet; the loader's cache would otherwise outlive the earlier runs in this process.
        PResMgr.Release();
        // A second, separate persistent folder receives the downloads; it is returned so that
        // tests can read res from it.
        string persistent = Engine.NewPersistent();
        Program.LoadScene(root, persistent);
        return persistent;
    }
}
