using System;
using System.Linq;

using GameServer;
using Player = GameServer.Player;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Acts as a player: starts the server stand-in and the program as host/ does, runs frames, finds
/// controls by the names the code looks up, clicks and types.
/// </summary>
static class Play
{
    static bool sServerUp;
    static readonly System.Collections.Generic.List<string> sErrors = new System.Collections.Generic.List<string>();

    static Play()
    {
        Application.logMessageReceived += (message, stack, type) =>
        {
            if (type == LogType.Error || type == LogType.Exception)
            {
                sErrors.Add(message);
            }
        };
    }

    /// <summary>
    /// A fresh server state and a fresh program with its own persistent folder (or the given one).
    /// </summary>
    public static string Start(string persistent = null, bool freshServer = true)
    {
        if (!sServerUp || freshServer)
        {
            GameServerHost.Start(GameServerHost.DefaultPort, Engine.Root);
            sServerUp = true;
        }

        persistent = persistent ?? Engine.NewPersistent();
        // The window manager is a plain object, not a component the engine resets: a new start in the
        // same test process gets a new one, as a new process would.
        typeof(WindowManager).GetField("Instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        // The local database and photo folders are worked out once from the persistent folder; a new
        // start uses its own, as a new process would (else a start without a token deletes the
        // database files an earlier start still holds open).
        Global.DBPath = persistent + "/DB";
        Global.PhotoPath = persistent + "/ImageCache";
        Program.LoadScene(Engine.Root, persistent);
        return persistent;
    }

    /// <summary>
    /// A returning player: the server holds a ready character and the program has its token saved,
    /// as after an earlier login, set up further by <paramref name="setup"/>. The player drags the ID
    /// card down and the main screen opens.
    /// </summary>
    public static Player EnterGame(string phone = "13900000001", string name = "Hunter", int camp = 2, Action<Player> setup = null)
    {
        Player player = AtTheIdCard(phone, name, camp, setup);
        DragDown(Find(UI_IDCard.GetIns.gameObject, "idka_hd"));
        Until(() => Global.GameState == EGameState.GAME_Gaming && UI_MainUI.IsBuild && UI_MainUI.GetIns.IsShow, 120);
        return player;
    }

    /// <summary>
    /// The returning player of EnterGame at the ID card, which can be dragged once its entry
    /// animation is over and the animators let go of it.
    /// </summary>
    public static Player AtTheIdCard(string phone = "13900000001", string name = "Hunter", int camp = 2, Action<Player> setup = null)
    {
        Start();
        Player player;
        lock (GameServerHost.State.Lock)
        {
            player = GameServerHost.State.CreatePlayer(phone);
            player.Name = name;
            player.Camp = camp;
            player.HasHead = true;
            player.HeadImage = "default";
            setup?.Invoke(player);
        }

        PlayerPrefs.SetString("LoginUniqueToken", player.Token);
        Until(() => UI_IDCard.IsBuild && UI_IDCard.GetIns.IsShow && !Find(UI_IDCard.GetIns.gameObject, "idka").GetComponent<Animator>().enabled);
        return player;
    }

    public static void Until(Func<bool> condition, float seconds = 60)
    {
        sErrors.Clear();
        Assert.True(EngineHost.RunUntil(condition, seconds), "not reached within " + seconds + " s of game time (state " + Global.GameState + "); errors logged:\n"
            + string.Join("\n", sErrors.GetRange(0, Math.Min(5, sErrors.Count))));
    }

    /// <summary>
    /// The player turns to a monster that comes at him, as he would with the phone, so that his
    /// gun, which fires ahead, meets it (the desktop has no gyroscope to turn him).
    /// </summary>
    public static void FaceMonster()
    {
        GameObject player = MainRole.GetIns.gameObject;
        MonsterBase monster = MapCopyCtrl.GetIns.mMapNPCList.FirstOrDefault(m => m != null && !m.mIsDeath && m.mAI.mTarget == player);
        if (monster != null)
        {
            Vector3 ahead = monster.transform.position - player.transform.position;
            ahead.y = 0;
            if (ahead != Vector3.zero)
            {
                player.transform.forward = ahead;
            }
        }
    }

    /// <summary>
    /// A spot of the screen within 30 pixels of where world shows, nearest first, where a finger
    /// meets first what meets accepts; false when there is none.
    /// </summary>
    public static bool SpotOf(Vector3 world, Func<RaycastHit, bool> meets, out Vector3 spot)
    {
        Camera camera = CameraCtrl.GetIns.mCamera3D;
        Vector3 centre = camera.WorldToScreenPoint(world);
        RaycastHit hit;
        spot = Enumerable.Range(0, 49).Select(i => centre + new Vector3(i % 7 - 3, i / 7 - 3, 0) * 10f)
            .OrderBy(v => (v - centre).sqrMagnitude)
            .FirstOrDefault(v => v.z > 0 && v.x > 0 && v.x < Screen.width && v.y > 0 && v.y < Screen.height
                && Physics.Raycast(camera.ScreenPointToRay(v), out hit) && meets(hit));
        return spot != Vector3.zero;
    }

    public static void Frames(float seconds)
    {
        EngineHost.RunUntil(() => false, seconds);
    }

    public static GameObject Find(GameObject root, string name)
    {
        GameObject found = root.GetChild(name, true);
        Assert.True(found != null, "no " + name + " under " + root.name);
        return found;
    }

    public static bool Clickable(GameObject root, string name)
    {
        GameObject found = root.GetChild(name, true);
        return found != null && found.activeInHierarchy && found.GetComponent<Button>().interactable;
    }

    public static void Click(GameObject root, string name)
    {
        Assert.True(Clickable(root, name), name + " can't be clicked");
        Find(root, name).GetComponent<Button>().onClick.Invoke();
    }

    public static void Type(GameObject root, string name, string text)
    {
        Find(root, name).GetComponent<InputField>().text = text;
    }

    /// <summary>
    /// A finger pulling a scroll view down.
    /// </summary>
    public static void DragDown(GameObject scroll)
    {
        PointerEventData finger = new PointerEventData(null);
        foreach (IBeginDragHandler h in scroll.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(finger);
        finger.delta = new Vector2(0, -400);
        foreach (IDragHandler h in scroll.GetComponents<IDragHandler>()) h.OnDrag(finger);
        foreach (IEndDragHandler h in scroll.GetComponents<IEndDragHandler>()) h.OnEndDrag(finger);
    }

    public static string Text(GameObject root, string name)
    {
        return Find(root, name).GetComponent<Text>().text;
    }
}
