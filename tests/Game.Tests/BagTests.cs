/*
 * Drives the game client through its UI as a finger would: Play clicks named objects and
 * Play.Until pumps frames until a condition holds. Assertions check both the client's own data and
 * the server state read through GameServerHost.State. Each test starts with Play.EnterGame, then
 * uses the helpers to open the terminal's bag, switch to a bag kind, open an item's detail window
 * and look for a tip. Every change a test makes to server data is made inside
 * GameServerHost.State.Lock.
 */
using System.Linq;

using GameServer;
using Table;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Bag, items and synthesis: the terminal window's bag and synthesis panels and the item detail window.
/// </summary>
public class BagTests
{
    /// <summary>The main screen's terminal button, then the terminal's bag button.</summary>
    static GameObject OpenBag()
    {
        Play.Click(UI_MainUI.GetIns.gameObject, "zhongduan_Button");
        Play.Until(() => UI_TerminalWindow.IsBuild && UI_TerminalWindow.GetIns.IsShow);
        Play.Click(UI_TerminalWindow.GetIns.gameObject, "fl_beibao");
        GameObject bag = Play.Find(UI_TerminalWindow.GetIns.gameObject, "beibao");
        // Waiting for the Rifle row shows the bag has been filled; the first test confirms the
        // starting bag holds one Rifle.
        Play.Until(() => Row(bag, "Rifle") != null);
        return bag;
    }

    /// <summary>The shown bag row whose name is the given one.</summary>
    static UI_PackBagItem Row(GameObject bag, string name)
    {
        // Rows are matched by their shown nametext, so of two rows with one name the first wins;
        // null when no row shows the name, which OpenBag's wait relies on.
        return bag.GetComponentsInChildren<UI_PackBagItem>().FirstOrDefault(r => Play.Text(r.gameObject, "nametext") == name);
    }

    /// <summary>The title button, then the title of a bag kind.</summary>
    static UI_PackBagTitle ShowKind(GameObject bag, EItemBagKind kind)
    {
        Play.Click(bag, "fl_xiaohao");
        // First throws if no title of that kind is shown after fl_xiaohao is clicked.
        UI_PackBagTitle title = bag.GetComponentsInChildren<UI_PackBagTitle>().First(t => t.mCurGroupKind == kind);
        // The button's listeners are invoked directly rather than through Play.Click.
        title.GetComponent<Button>().onClick.Invoke();
        // A tbId above 1000000 counts as equipment here: for Equip every row must exceed it (the
        // Blade is 1000001), for any other kind none may. Any keeps an empty list from passing,
        // since All is true on no rows.
        Play.Until(() => bag.GetComponentsInChildren<UI_PackBagItem>().All(r => r.mUIData.mPackData.tbId > 1000000 == (kind == EItemBagKind.Equip))
            && bag.GetComponentsInChildren<UI_PackBagItem>().Any());
        return title;
    }

    static GameObject OpenDetail(GameObject bag, string name)
    {
        // Row gives null for a name not shown, so this throws at once instead of waiting.
        Row(bag, name).GetComponent<Button>().onClick.Invoke();
        Play.Until(() => UI_ItemDetail.IsBuild && UI_ItemDetail.GetIns.IsShow);
        return UI_ItemDetail.GetIns.gameObject;
    }

    /// <summary>Whether UI_SysMsgTip shows the tip now.</summary>
    static bool Tipped(string tip)
    {
        // Inactive tip items are searched too (true), but only those still in use match, so a
        // recycled tip does not count.
        return UI_SysMsgTip.GetIns.GetComponentsInChildren<UI_SysMsgTipItem>(true).Any(t => t.mIsInUse && t.mTipStr == tip);
    }

    [Fact]
    public void BrowseTheBagByKindAndOpenAnItem()
    {
        Play.EnterGame();
        GameObject bag = OpenBag();
        // String 317 is the bag's title text; the bag starts with one Rifle.
        Assert.Equal(StrDicManager.Instance.GetItem(317).Str, Play.Text(bag, "NameText"));
        Assert.Equal("x1", Play.Text(Row(bag, "Rifle").gameObject, "shuliangtext"));

        UI_PackBagTitle consume = ShowKind(bag, EItemBagKind.Consume);
        // The Consume title counts 2, the two Energy cells that are its only row.
        Assert.Equal("x2", Play.Text(consume.gameObject, "shuliang"));
        Assert.Equal(new[] { "Energy cell" }, bag.GetComponentsInChildren<UI_PackBagItem>().Select(r => Play.Text(r.gameObject, "nametext")));
        Assert.Equal(StrDicManager.Instance.GetItem(318).Str, Play.Text(Play.Find(bag, "fl_xiaohao"), "NameText"));

        GameObject detail = OpenDetail(bag, "Energy cell");
        Assert.Equal("Energy cell", Play.Text(detail, "Text_name"));
        Assert.Equal("x2", Play.Text(detail, "Text_shuliang"));
    }

    [Fact]
    public void UseAnEnergyCell()
    {
        Player player = Play.EnterGame();
        lock (GameServerHost.State.Lock)
        {
            player.Energy = 100;
        }
        // The main screen syncs the terminal's energy with the server every 30 s (monsters' hits only lower it).
        Play.Until(() => DATA_PlayerInfo.GetIns.mTData.electricEnergy <= 100);
        GameObject bag = OpenBag();
        ShowKind(bag, EItemBagKind.Consume);
        GameObject detail = OpenDetail(bag, "Energy cell");
        // Read after the sync wait, so the gain is measured from the server's value of at most
        // 100.
        int before = (int)DATA_PlayerInfo.GetIns.mTData.electricEnergy;

        Play.Click(detail, "sy_botton");
        Play.Until(() => Play.Text(detail, "Text_shuliang") == "x1");

        // The assertion accepts any gain from 50 to 100: with before at 100 the energy must land
        // between 150 and 200; one of the two cells is left on the server.
        Assert.InRange((int)DATA_PlayerInfo.GetIns.mTData.electricEnergy, before + 50, before + 100);
        Assert.Equal(1, GameServerHost.State.Count(player, 101));
    }

    [Fact]
    public void LearnARecipe()
    {
        Player player = Play.EnterGame();
        GameObject bag = OpenBag();
        ShowKind(bag, EItemBagKind.Other);
        GameObject detail = OpenDetail(bag, "Recipe: energy pack");

        Play.Click(detail, "sy_botton");
        // String 119 is a format taking the recipe's name; seeing the tip means the use has
        // completed.
        Play.Until(() => Tipped(string.Format(StrDicManager.Instance.GetItem(119).Str, "Recipe: energy pack")));

        Assert.False(UI_ItemDetail.GetIns.IsShow);
        // The client no longer holds item 401, and the server's player now lists recipe 1.
        Assert.Equal(0, DATA_PlayerInfo.GetIns.GetPackItemNumByTid(401, 0));
        Assert.Contains(1, player.Recipes);
    }

    [Fact]
    public void ExtractAWeaponAndWithdrawPartOfAStack()
    {
        Player player = Play.EnterGame();
        GameObject bag = OpenBag();
        ShowKind(bag, EItemBagKind.Equip);
        Play.Click(OpenDetail(bag, "Blade"), "dq_botton");
        // Tip 342 is formatted with the count 1 and the name Alloy, the material the Blade gives.
        Play.Until(() => Tipped(string.Format(StrDicManager.Instance.GetItem(342).Str, 1, "Alloy")));
        Assert.Equal(0, GameServerHost.State.Count(player, 1000001));
        // The last test shows the server starting with 2 Alloy, so one extraction brings the
        // client's count to 3.
        Play.Until(() => DATA_PlayerInfo.GetIns.GetPackItemNumByTid(ServerState.AlloyItem, 0) == 3);

        ShowKind(bag, EItemBagKind.Other);
        Play.Click(OpenDetail(bag, "Crystal"), "dq_botton");
        GameObject divide = UI_DivideItem.GetIns.gameObject;
        Assert.True(UI_DivideItem.GetIns.IsShow);
        Assert.Equal("x3", Play.Text(divide, "NumText"));
        Play.Type(divide, "DivideNumInput", "7");
        // Typing 7 is cut down to the 3 Crystal held.
        Assert.Equal("3", Play.Find(divide, "DivideNumInput").GetComponent<InputField>().text);
        Play.Click(divide, "MinusBtn");
        Play.Click(divide, "MinusBtn");
        Play.Click(divide, "AddBtn");
        // From 3, two minus clicks and one plus leave 2 to withdraw, so 3 - 2 = 1 Crystal stays on
        // the server and in the client.
        Play.Click(divide, "DivideBtn");
        Play.Until(() => Tipped(StrDicManager.Instance.GetItem(345).Str));
        Assert.Equal(1, GameServerHost.State.Count(player, ServerState.CrystalItem));
        Play.Until(() => DATA_PlayerInfo.GetIns.GetPackItemNumByTid(ServerState.CrystalItem, 0) == 1);
    }

    [Fact]
    public void SynthesizeAnEnergyPack()
    {
        Player player = Play.EnterGame();
        lock (GameServerHost.State.Lock)
        {
            // The recipe is given on the server before the terminal opens, so the synthesis list
            // includes Energy pack.
            player.Recipes.Add(1);
        }
        Play.Click(UI_MainUI.GetIns.gameObject, "zhongduan_Button");
        Play.Until(() => UI_TerminalWindow.IsBuild && UI_TerminalWindow.GetIns.IsShow);
        Play.Click(UI_TerminalWindow.GetIns.gameObject, "fl_hecheng");
        GameObject list = Play.Find(UI_TerminalWindow.GetIns.gameObject, "hecheng_liebiao");
        Play.Until(() => list.GetComponentsInChildren<UI_SynthesizeItem>().Any(r => Play.Text(r.gameObject, "nametext") == "Energy pack"));
        Assert.Equal("1", Play.Text(list, "shuliang"));

        list.GetComponentInChildren<UI_SynthesizeItem>().GetComponent<Button>().onClick.Invoke();
        GameObject panel = Play.Find(UI_TerminalWindow.GetIns.gameObject, "hecheng");
        Assert.Equal("Crystal", Play.Text(Play.Find(panel, "gezi02"), "Text"));
        // Held over needed: 3 Crystal held, 2 used per pack.
        Assert.Equal("3/2", Play.Text(Play.Find(panel, "gezi02"), "Text01"));
        Play.Click(Play.Find(panel, "gezi02"), "icon");
        Assert.Equal("Crystal", Play.Text(UI_ItemDetail.GetIns.gameObject, "Text_name"));
        Play.Click(UI_ItemDetail.GetIns.gameObject, "ButtonBack");

        Play.Click(panel, "hc_botton");
        // The tip joins string 325, the product name followed by its count 1, and string 249.
        Play.Until(() => Tipped(StrDicManager.Instance.GetItem(325).Str + "Energy pack1" + StrDicManager.Instance.GetItem(249).Str));
        Assert.Equal("1/2", Play.Text(Play.Find(panel, "gezi02"), "Text01"));
        // After one pack, 3 - 2 leaves 1 of the 2 Crystal needed, so a second synthesis is refused
        // by the button itself.
        Assert.False(Play.Clickable(panel, "hc_botton"));
        Assert.Equal(1, GameServerHost.State.Count(player, 102));
        Assert.Equal(0, GameServerHost.State.Count(player, 303));
        Assert.Equal(900, player.Money);
    }

    [Fact]
    public void ExtractingAWeaponTheServerNoLongerHoldsShowsTheMissingItemTip()
    {
        Player player = Play.EnterGame();
        GameObject bag = OpenBag();
        ShowKind(bag, EItemBagKind.Equip);
        GameObject detail = OpenDetail(bag, "Blade");
        lock (GameServerHost.State.Lock)
        {
            // The Blade is taken from the server only after its detail window is open, so the
            // client still offers it while the server no longer holds it.
            GameServerHost.State.TakeItem(player, 1000001, 1);
        }

        Play.Click(detail, "dq_botton");

        // Tip 343 answers the failed extraction; the detail window stays open and the server's
        // Alloy stays at 2, so nothing was added.
        Play.Until(() => Tipped(StrDicManager.Instance.GetItem(343).Str));
        Assert.True(UI_ItemDetail.GetIns.IsShow);
        Assert.Equal(2, GameServerHost.State.Count(player, ServerState.AlloyItem));
    }
}
