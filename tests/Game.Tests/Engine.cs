using System;
using System.IO;
using System.Runtime.CompilerServices;

using UnityEngine;

/// <summary>
/// Starts the engine stand-in on the shipped Resources/ and StreamingAssets/ with a fresh
/// persistent folder, as host/ does.
/// </summary>
static class Engine
{
    public static readonly string Root = Program.FindRoot(SourceDir());

    static Engine()
    {
        // The tests run the game up to ten times faster than the clock.
        EngineHost.MaxSpeedUp = 10f;
    }

    static string SourceDir([CallerFilePath] string path = null)
    {
        return Path.GetDirectoryName(path);
    }

    public static string NewPersistent()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static string Init()
    {
        string persistent = NewPersistent();
        EngineHost.Init(Path.Combine(Root, "Resources"), Path.Combine(Root, "StreamingAssets"), persistent);
        return persistent;
    }
}
