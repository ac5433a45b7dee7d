using System;

using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Acts as a player: starts the server stand-in and the program as host/ does, runs frames, finds
/// controls by the names the code looks up, clicks and types.
/// </summary>
static class Play
{
    static bool sServerUp;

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
        Program.LoadScene(Engine.Root, persistent);
        return persistent;
    }

    public static void Until(Func<bool> condition, float seconds = 60)
    {
        Assert.True(EngineHost.RunUntil(condition, seconds), "not reached within " + seconds + " s of game time");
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

    public static void Click(GameObject root, string name)
    {
        Button button = Find(root, name).GetComponent<Button>();
        Assert.True(button.interactable && button.gameObject.activeInHierarchy, name + " can't be clicked");
        button.onClick.Invoke();
    }

    public static void Type(GameObject root, string name, string text)
    {
        Find(root, name).GetComponent<InputField>().text = text;
    }

    public static string Text(GameObject root, string name)
    {
        return Find(root, name).GetComponent<Text>().text;
    }
}
