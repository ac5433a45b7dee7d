/*
 * Drives the hunter info window, and the dialogs it opens, through the UI, after Play.EnterGame or
 * Play.AtTheIdCard has brought a prepared character in. Each test changes state either on the
 * server, inside the lock that guards GameServerHost.State, or by clicking and typing. It then
 * waits with Play.Until for the client to catch up and checks both the UI texts and the server's
 * Player record. The Open helpers chain: OpenSettings and OpenChangeName open the info window
 * first, so each of them assumes the main screen is showing.
 */
using GameServer;
using Table;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The hunter's info window: the player's data, message board, nickname, head photo, camp, sound
/// settings and signing out.
/// </summary>
public class ProfileTests
{
    /// <summary>The main screen's player tab.</summary>
    static GameObject OpenInfo()
    {
        // IsBuild is checked before IsShow, so GetIns isn't touched before the window exists.
        Play.Click(UI_MainUI.GetIns.gameObject, "geren_Button");
        Play.Until(() => UI_HunterInfo.IsBuild && UI_HunterInfo.GetIns.IsShow);
        return UI_HunterInfo.GetIns.gameObject;
    }

    static GameObject OpenSettings()
    {
        Play.Click(OpenInfo(), "set_button");
        Play.Until(() => UI_SystemSetting.IsBuild && UI_SystemSetting.GetIns.IsShow);
        return UI_SystemSetting.GetIns.gameObject;
    }

    static GameObject OpenChangeName()
    {
        Play.Click(OpenInfo(), "rename_Button");
        Play.Until(() => UI_ChangeName.IsBuild && UI_ChangeName.GetIns.IsShow);
        return UI_ChangeName.GetIns.gameObject;
    }

    static string NameShown(GameObject info)
    {
        // The name is the Text child of wanjia_name, not a text on the window itself.
        return Play.Text(Play.Find(info, "wanjia_name"), "Text");
    }

    [Fact]
    public void OpenTheInfoWindowWithTheHeadUploadCredentials()
    {
        Player player = Play.EnterGame();

        GameObject info = OpenInfo();
        // The upload token comes in after the window opens; the server is expected to hand back
        // "put-" plus the player's token.
        Play.Until(() => DATA_PlayerInfo.GetIns.mUpLoadHeadToken == "put-" + player.Token);

        Assert.Equal(player.HeadKey, DATA_PlayerInfo.GetIns.mUpLoadHeadKey);
        Assert.Equal("Hunter", NameShown(info));
        // Camp 2, the EnterGame default, shows as the blue name.
        Assert.Equal(Global.mBlueName, Play.Text(info, "Text01"));
        // The id shown is ConfusionId of the server id, not the raw id.
        Assert.Equal(DATA_PlayerInfo.GetIns.ConfusionId(player.Id).ToString(), Play.Text(Play.Find(info, "Text_id"), "Text_idl01"));
    }

    [Fact]
    public void TheMessageBoardIsSentOnCloseAndShownAgain()
    {
        Player player = Play.EnterGame();
        GameObject info = OpenInfo();

        Play.Type(info, "liuyanban", "Hunting by the river every evening, join me");
        // The field keeps only the first 30 of the 43 typed characters, so the expected board is
        // that prefix.
        string board = "Hunting by the river every eve";
        Assert.Equal(board, Play.Find(info, "liuyanban").GetComponent<InputField>().text);
        // Going to the map tab closes the info window, and that is when the board is sent.
        Play.Click(UI_MainUI.GetIns.gameObject, "map_Button");
        // Reads the server's player under its lock until the board arrives there.
        Play.Until(() => { lock (GameServerHost.State.Lock) return player.MessageBoard == board; });

        // Reopening the window shows the stored board in the field again.
        Assert.Equal(board, Play.Find(OpenInfo(), "liuyanban").GetComponent<InputField>().text);
    }

    [Fact]
    public void ChangeTheNickname()
    {
        Player player = Play.EnterGame();
        GameObject rename = OpenChangeName();

        // Confirming with the field still empty must not bring up a message box; two frames give
        // any reply time to show.
        Play.Click(rename, "Button_queren");
        Play.Frames(2);
        Assert.False(UI_MessageBox.IsBuild && UI_MessageBox.GetIns.IsShow);
        Play.Type(rename, "InputField", "Ranger");
        Play.Click(rename, "Button_queren");
        Play.Until(() => UI_MessageBox.IsBuild && UI_MessageBox.GetIns.IsShow);

        // Success shows dictionary string #{285}, and the new name reaches both the info window
        // and the server's player.
        Assert.Equal(StrDictionary.GetClientDictionaryString("#{285}"), Play.Text(UI_MessageBox.GetIns.gameObject, "wenzi"));
        Assert.Equal("Ranger", NameShown(UI_HunterInfo.GetIns.gameObject));
        Assert.Equal("Ranger", player.Name);
        Play.Click(UI_MessageBox.GetIns.gameObject, "queren_botton");
        // Confirming the message box also closes the rename window.
        Assert.False(UI_ChangeName.GetIns.IsShow);
    }

    [Fact]
    public void ATakenNicknameShowsTheRedTip()
    {
        Player player = Play.EnterGame();
        lock (GameServerHost.State.Lock)
        {
            // Another server player already holds the name Taken.
            GameServerHost.State.CreatePlayer("13900000002").Name = "Taken";
        }
        GameObject rename = OpenChangeName();

        Play.Type(rename, "InputField", "Taken");
        Play.Click(rename, "Button_queren");
        // The error tip starts inactive and turns on when the server refuses the name.
        Play.Until(() => Play.Find(rename, "cuowutishi").activeSelf);

        Assert.Equal(StrDictionary.GetClientDictionaryString("#{287}"), Play.Text(rename, "cuowutishi"));
        // The tip is red, and neither the server nor the window takes the refused name.
        Assert.Equal(Color.red, Play.Find(rename, "cuowutishi").GetComponent<Text>().color);
        Assert.Equal("Hunter", player.Name);
        Assert.Equal("Hunter", NameShown(UI_HunterInfo.GetIns.gameObject));
    }

    [Fact]
    public void ChangeTheHeadPhoto()
    {
        Player player = Play.EnterGame();
        GameObject info = OpenInfo();
        // Waits for the upload token, so the upload that follows has it.
        Play.Until(() => DATA_PlayerInfo.GetIns.mUpLoadHeadToken != null);
        Sprite before = Play.Find(info, "touxiang").GetComponent<Image>().sprite;

        Play.Click(info, "custom_Button");
        Play.Until(() => UI_UpHead.IsBuild && UI_UpHead.GetIns.IsShow);
        Play.Click(UI_UpHead.GetIns.gameObject, "Button_paizhao");
        // The camera window is taken right after the click with no Until, so it has to exist as
        // soon as the click returns.
        GameObject camera = UI_AndroidTakePhoto.GetIns.gameObject;
        Play.Click(camera, "Button_pz");
        Play.Click(camera, "Button_queren");
        Play.Until(() => UI_UpPicProcess.IsBuild && UI_UpPicProcess.GetIns.IsShow);
        // The progress window appears, then it and the upload window both close once the upload
        // ends.
        Play.Until(() => !UI_UpPicProcess.GetIns.IsShow && !UI_UpHead.GetIns.IsShow);

        Sprite after = Play.Find(info, "touxiang").GetComponent<Image>().sprite;
        // The head image gets a new sprite, the one DATA_PlayerInfo holds, and the server has the
        // picture under the upload key.
        Assert.NotSame(before, after);
        Assert.Same(DATA_PlayerInfo.GetIns.mHeadSprite, after);
        Assert.True(GameServerHost.HasPicture(DATA_PlayerInfo.GetIns.mUpLoadHeadKey));
        // The new version travels with the next position report.
        Play.Until(() => { lock (GameServerHost.State.Lock) return player.HeadVersion == DATA_PlayerInfo.GetIns.mCreateHeadVersion; });
        // Once the version matches, the server's head image is the upload key.
        Assert.Equal(DATA_PlayerInfo.GetIns.mUpLoadHeadKey, player.HeadImage);
    }

    [Fact]
    public void ChooseACampLater()
    {
        Player player = Play.AtTheIdCard();
        // Meanwhile the server has taken the player out of the camp.
        lock (GameServerHost.State.Lock)
        {
            // Camp 3 leaves the player without a camp, so the info window shows the white name and
            // offers zy_button.
            player.Camp = 3;
        }
        // The rest of EnterGame done by hand, so the camp change is in place before the client
        // reads it.
        Play.DragDown(Play.Find(UI_IDCard.GetIns.gameObject, "idka_hd"));
        Play.Until(() => Global.GameState == EGameState.GAME_Gaming && UI_MainUI.IsBuild && UI_MainUI.GetIns.IsShow, 120);
        GameObject info = OpenInfo();
        Assert.Equal(Global.mWhiteName, Play.Text(info, "Text01"));

        Play.Click(info, "zy_button");
        Play.Until(() => UI_ChoseSide.IsBuild && UI_ChoseSide.GetIns.IsShow);
        GameObject side = UI_ChoseSide.GetIns.gameObject;
        // Confirm stays disabled until a side is picked.
        Assert.False(Play.Clickable(side, "queren_botton"));
        Play.Click(side, "zy_lv");
        Play.Click(side, "queren_botton");
        Play.Until(() => Play.Text(info, "Text01") == Global.mGreenName);

        // Picking zy_lv sets camp 1, shown as the green name, on both the server and the client,
        // and the choice can't be made again.
        Assert.Equal(1, player.Camp);
        Assert.Equal(1, (int)DATA_PlayerInfo.GetIns.Attrib.camp);
        Assert.False(UI_ChoseSide.GetIns.IsShow);
        Assert.False(Play.Clickable(info, "zy_button"));
    }

    [Fact]
    public void TurnTheMusicOff()
    {
        Play.EnterGame();
        GameObject settings = OpenSettings();
        // Music starts on.
        Assert.True(Play.Find(settings, "kaiguan01").GetComponent<Toggle>().isOn);

        Play.Find(settings, "kaiguan01").GetComponent<Toggle>().isOn = false;
        Play.Click(settings, "queren_botton");

        // Settings are saved as a |-separated triple with music first; only music is off.
        Assert.Equal("False|True|True", PlayerPrefs.GetString("LocalSaveSettings"));
        Assert.False(SoundCtrl.GetIns.IsMusicOn);
        Assert.True(SoundCtrl.GetIns.IsAudioOn);
        // A separate int key also records music off, as 0.
        Assert.Equal(0, PlayerPrefs.GetInt("MusciOn"));
        Assert.DoesNotContain(SoundCtrl.GetIns.mMusicSourceList, s => s.isPlaying);
        Assert.False(UI_SystemSetting.GetIns.IsShow);
        // Reopening the window reads the saved setting back into the toggle.
        Assert.False(OpenSettings().GetChild("kaiguan01", true).GetComponent<Toggle>().isOn);
    }

    [Fact]
    public void SignOutAndTheNextStartAsksForTheLogin()
    {
        Play.EnterGame();
        GameObject settings = OpenSettings();

        Play.Click(settings, "jb_Button");

        // Signing out removes both the saved token and the epic-once flag.
        Assert.False(PlayerPrefs.HasKey("LoginUniqueToken"));
        Assert.False(PlayerPrefs.HasKey("ShowEpicOnce"));
        // Restarts on the same persistent folder without a fresh server; with no token, the login
        // window opens.
        Play.Start(Application.persistentDataPath, false);
        Play.Until(() => UI_LoginWindow.IsBuild && UI_LoginWindow.GetIns.IsShow);
    }
}
