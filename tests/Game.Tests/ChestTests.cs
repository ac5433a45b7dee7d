using System.Linq;

using GameServer;
using Table;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Chests on the map: a map monster the player shoots drops one where it dies; tapping it opens the
/// chest window with its password pad, brute-force and cloud cracks and the loot.
/// </summary>
public class ChestTests
{
    /// <summary>
    /// A returning player on a spot with nothing else around (no fortress turret takes the kills),
    /// past the epic story that opens after the first login. A hunter of level 10 with a full
    /// battery, so the monsters that come at him don't drain him before his gun brings one down.
    /// </summary>
    static Player EnterMap()
    {
        Player player = Play.EnterGame("13900000031", setup: p =>
        {
            GameServerHost.State.WorldSeeded = true;
            p.Level = 10;
            p.Energy = 1500;
        });
        Play.Until(() => UI_EpicWindow.IsBuild && UI_EpicWindow.GetIns.IsShow);
        Play.Click(UI_EpicWindow.GetIns.gameObject, "CloseBtn");
        return player;
    }

    /// <summary>
    /// Where a finger can tap the chest: a point of it on the screen whose ray meets the chest first
    /// (not an AR copy in front of it).
    /// </summary>
    static bool Tappable(ChestRole chest, out Vector3 spot)
    {
        Camera camera = CameraCtrl.GetIns.mCamera3D;
        foreach (Vector3 offset in new[] { Vector3.zero, Vector3.up * 4, Vector3.left * 4, Vector3.right * 4, Vector3.back * 4 })
        {
            spot = camera.WorldToScreenPoint(chest.transform.position + offset);
            RaycastHit hit;
            if (spot.z > 0 && spot.x > 0 && spot.x < Screen.width && spot.y > 0 && spot.y < Screen.height
                && Physics.Raycast(camera.ScreenPointToRay(spot), out hit) && hit.transform.IsChildOf(chest.transform))
            {
                return true;
            }
        }
        spot = Vector3.zero;
        return false;
    }

    /// <summary>
    /// A monster the player shoots down leaves its chest; a finger taps it, once one lies in view
    /// with nothing in front of it and no tip on the screen takes the touch.
    /// </summary>
    static GameObject OpenChest()
    {
        ChestRole chest = null;
        Vector3 spot = Vector3.zero;
        Play.Until(() =>
        {
            chest = MapCopyCtrl.GetIns.mMapChestList.FirstOrDefault(c => c.mIsLoadObj == 2 && Tappable(c, out spot));
            if (chest == null)
            {
                Play.FaceMonster();
            }
            return chest != null && !PCanvasMgr.GetIns.CheckGuiRaycastObjects();
        }, 1800);
        Input.SetMouse(spot, true);
        Play.Frames(0.1f);
        Input.SetMouse(spot, false);
        Play.Until(() => UI_Chest.IsBuild && UI_Chest.GetIns.IsShow, 2);
        Assert.Same(chest, DATA_PlayerInfo.GetIns.mCurChoseChest);
        return UI_Chest.GetIns.gameObject;
    }

    /// <summary>
    /// The player turns where no monster stands within reach of his gun (its shots fly ahead and hit
    /// within 6 units), so that it brings none down and pays no gold for a while; false while every
    /// way has one.
    /// </summary>
    static bool FaceAway()
    {
        Transform player = MainRole.GetIns.transform;
        float reach = DATA_PlayerInfo.GetIns.mTBattleInfo.ViewRadius + 6;
        Vector3[] monsters = MapCopyCtrl.GetIns.mMapNPCList.Where(m => m != null && !m.mIsDeath)
            .Select(m => m.transform.position - player.position).Where(v => v.magnitude < reach).ToArray();
        for (int angle = 0; angle < 360; angle += 15)
        {
            Vector3 ahead = Quaternion.Euler(0, angle, 0) * Vector3.forward;
            if (monsters.All(v => Vector3.Angle(v, ahead) > 45))
            {
                player.forward = ahead;
                return true;
            }
        }
        return false;
    }

    static bool Tipped(string text)
    {
        return UI_SysMsgTip.GetIns.GetComponentsInChildren<UI_SysMsgTipItem>(true).Any(t => t.mIsInUse && t.mTipStr == text);
    }

    static string Str(int id)
    {
        return StrDicManager.Instance.GetItem(id).Str;
    }

    /// <summary>
    /// The client judges a guess itself with the engine's dice (right in 1 of PWodds); the test loads
    /// them for the guess about to be made.
    /// </summary>
    static void LoadDice(bool right)
    {
        int odds = DATA_PlayerInfo.GetIns.mCurChoseChest.ChestInfo.PWodds;
        int seed = 0;
        do
        {
            UnityEngine.Random.InitState(++seed);
        }
        while ((UnityEngine.Random.Range(0, odds) == 1) != right);
        UnityEngine.Random.InitState(seed);
    }

    /// <summary>Taps a code on the number pad; the last digit has the guess judged.</summary>
    static void Guess(GameObject pad, string code, bool right)
    {
        for (int i = 0; i < code.Length; i++)
        {
            if (i == code.Length - 1)
            {
                LoadDice(right);
            }
            Play.Click(pad, code[i] + "xiaoshi");
        }
    }

    static int Count(int item)
    {
        return DATA_PlayerInfo.GetIns.mPackItemDataList.Where(i => i.tbId == item).Sum(i => i.num);
    }

    [Fact]
    public void GuessThePasswordOnTheNumberPad()
    {
        EnterMap();
        GameObject window = OpenChest();
        Assert.Equal("Supply chest", Play.Text(window, "name"));
        Assert.Equal("1级", Play.Text(window, "lv"));

        Play.Click(window, "mm_botton");
        GameObject pad = Play.Find(window, "mima");
        Assert.True(pad.activeSelf);
        Assert.Equal(Str(196), Play.Text(pad, "Text_tishi"));
        Guess(pad, "1234", false);
        Assert.Equal("1234", string.Concat(Enumerable.Range(1, 4).Select(i => Play.Text(Play.Find(pad, "mima0" + i), "Text"))));
        Assert.Equal(string.Format(Str(195), 2), Play.Text(pad, "Text_tishi"));
        Assert.True(Tipped(string.Format(Str(195), 2)));
        Guess(pad, "5678", true);

        Assert.True(Tipped(Str(314)));
        Assert.True(DATA_PlayerInfo.GetIns.mCurChoseChest.isChestOpen);
        Assert.True(Play.Find(window, "di_huoqushuju").activeSelf);
        Assert.False(Play.Clickable(window, "mm_botton"));
        Assert.True(Play.Clickable(window, "huoqu_Button"));
    }

    [Fact]
    public void ThreeWrongGuessesScrapTheChest()
    {
        EnterMap();
        GameObject window = OpenChest();
        ChestRole chest = DATA_PlayerInfo.GetIns.mCurChoseChest;
        Play.Click(window, "mm_botton");
        GameObject pad = Play.Find(window, "mima");

        Guess(pad, "1111", false);
        // A code tried before is wrong whatever the dice say.
        Guess(pad, "1111", true);
        Guess(pad, "1111", true);

        Assert.True(Tipped(Str(213)));
        Assert.DoesNotContain(chest, MapCopyCtrl.GetIns.mMapChestList);
        Play.Until(() => !UI_Chest.GetIns.IsShow && chest == null, 3);
    }

    [Fact]
    public void BruteForceCrackRunsOutItsTimer()
    {
        EnterMap();
        GameObject window = OpenChest();
        ChestRole chest = DATA_PlayerInfo.GetIns.mCurChoseChest;
        Play.Click(window, "pj_botton");
        GameObject page = Play.Find(window, "pojie");
        Assert.Equal(Global.DivideDescription(Str(197)) + Global.SecondToHMS(chest.ChestInfo.BFTime), Play.Text(Play.Find(page, "di_mima"), "Text01"));

        Play.Click(Play.Find(page, "di_mima"), "mm_botton");
        Assert.True(chest.isCrack);
        GameObject running = Play.Find(page, "di_mima01");
        Assert.True(running.activeSelf);
        Assert.Equal(Str(198), Play.Text(running, "Text02"));
        Play.Frames(chest.ChestInfo.BFTime / 2f);
        float bar = Play.Find(running, "nl_tiao").GetComponent<RectTransform>().sizeDelta.x;
        Assert.InRange(bar, 150f, 300f);
        Assert.False(chest.isChestOpen);

        Play.Until(() => chest.isChestOpen, chest.ChestInfo.BFTime);
        Assert.True(Play.Find(window, "di_huoqushuju").activeSelf);
        Assert.True(Play.Clickable(window, "huoqu_Button"));
    }

    [Fact]
    public void CloudCrackPaysGoldAndRunsItsTimer()
    {
        Player player = EnterMap();
        GameObject window = OpenChest();
        ChestRole chest = DATA_PlayerInfo.GetIns.mCurChoseChest;
        Play.Click(window, "yunpj_Button");
        GameObject page = Play.Find(window, "yunpojie");
        Assert.EndsWith(Global.DivideDescription(string.Format(Str(205), chest.ChestInfo.CloudGold)), Play.Text(Play.Find(page, "di_mima"), "Text01"));
        // No monster shot down meanwhile pays gold; the shots already on their way land first.
        Play.Until(FaceAway, 30);
        Play.Frames(1);
        int money;
        lock (GameServerHost.State.Lock)
        {
            money = player.Money;
        }

        Play.Click(Play.Find(page, "di_mima"), "mm_botton");
        Play.Until(() => chest.isCloudCrack == 1, 5);

        Assert.Equal(money - chest.ChestInfo.CloudGold, player.Money);
        Assert.Equal(player.Money, (int)DATA_PlayerInfo.GetIns.mData.attrib.money);
        Assert.True(Play.Find(page, "di_mima01").activeSelf);
        Assert.Equal(Str(203), Play.Text(Play.Find(page, "di_mima01"), "Text02"));
        Play.Until(() => chest.isChestOpen, chest.ChestInfo.CloudTime + 1);
        Assert.True(Play.Find(window, "di_huoqushuju").activeSelf);
    }

    [Fact]
    public void OpenTheChestAndTakeTheLoot()
    {
        Player player = EnterMap();
        GameObject window = OpenChest();
        ChestRole chest = DATA_PlayerInfo.GetIns.mCurChoseChest;
        Play.Click(window, "mm_botton");
        Guess(Play.Find(window, "mima"), "2580", true);
        // The loot is one of each item the chest's row names.
        int[] loot = { chest.ChestInfo.Trophy1, chest.ChestInfo.Trophy2, chest.ChestInfo.Trophy3, chest.ChestInfo.Trophy4 };
        int[] held = loot.Select(Count).ToArray();

        Play.Click(window, "huoqu_Button");
        Play.Until(() => UI_ItemDetail.IsBuild && UI_ItemDetail.GetIns.IsShow, 5);

        Assert.False(UI_Chest.GetIns.IsShow);
        Assert.Equal(held.Select(n => n + 1), loot.Select(Count));
        lock (GameServerHost.State.Lock)
        {
            Assert.Equal(held.Select(n => n + 1), loot.Select(id => GameServerHost.State.Count(player, id)));
        }
        // Each item shows in turn; the close button waits for the chest's open animation.
        foreach (int item in loot)
        {
            Play.Until(() => Play.Clickable(UI_ItemDetail.GetIns.gameObject, "ButtonBack"), 2);
            Assert.Equal(ItemManager.Instance.GetItem(item).Name, Play.Text(UI_ItemDetail.GetIns.gameObject, "Text_name"));
            Play.Click(UI_ItemDetail.GetIns.gameObject, "ButtonBack");
        }
        Assert.DoesNotContain(chest, MapCopyCtrl.GetIns.mMapChestList);
    }
}
