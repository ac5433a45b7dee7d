using System;
using System.IO;

using UnityEngine;

/// <summary>
/// The start: does the engine's part of loading the game's scene, and no more. It points the
/// engine stand-in at Resources/ and StreamingAssets/, creates the scene's objects (the Main object
/// and what the code finds by name), and runs frames until Application.Quit.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string root = FindRoot(AppContext.BaseDirectory) ?? FindRoot(Directory.GetCurrentDirectory());
        string persistent = args.Length > 0 ? args[0] : Path.Combine(root, ".persistent");
        LoadScene(root, persistent);
        EngineHost.RunUntilQuit();
        return 0;
    }

    /// <summary>
    /// The scene: Canvas with the debug panel (UI_TestGUICtrl on its view, collapsed by its own Awake), Camera2D, the main camera under
    /// the root the camera control moves, and the Main object (Main and the share SDK component SDK_Share looks for on it); Main's Awake
    /// starts the game.
    /// </summary>
    public static Main LoadScene(string root, string persistent)
    {
        Directory.CreateDirectory(persistent);
        EngineHost.Init(Path.Combine(root, "Resources"), Path.Combine(root, "StreamingAssets"), persistent);

        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<RectTransform>();
        GameObject panel = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("TestUI/TestGUI"));
        panel.name = "TestGUI";
        panel.transform.SetParent(canvas.transform, false);
        new GameObject("Camera2D").AddComponent<Camera>().orthographic = true;
        GameObject mainCamera = new GameObject("Main Camera");
        mainCamera.transform.SetParent(new GameObject("Camera3DRoot").transform, false);
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<AudioListener>();
        GameObject main = new GameObject("Main");
        main.SetActive(false);
        Main game = main.AddComponent<Main>();
        main.AddComponent<cn.sharesdk.unity3d.ShareSDK>();
        main.SetActive(true);
        return game;
    }

    /// <summary>
    /// The folder that holds Assembly-CSharp.csproj, searched upwards from dir.
    /// </summary>
    public static string FindRoot(string dir)
    {
        while (dir != null && !File.Exists(Path.Combine(dir, "Assembly-CSharp.csproj")))
        {
            dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
        }

        return dir;
    }
}
