using System;
using System.IO;
using Host;
using UnityEngine;

/// <summary>
/// Starts the game through the host on a fresh copy of the repository's data, then plays typed commands.
/// </summary>
public static class Play
{
    /// <summary>The data folder of the current game (a temp copy of Assets).</summary>
    public static string DataPath { get; private set; }

    public static void Start()
    {
        if (DataPath != null && Directory.Exists(DataPath))
            Directory.Delete(DataPath, true);
        string root = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(root, "Assets", "StreamingAssets")))
            root = Path.GetDirectoryName(root);
        DataPath = Path.Combine(Path.GetTempPath(), "game_" + Guid.NewGuid().ToString("N"));
        string source = Path.Combine(root, "Assets", "StreamingAssets");
        Directory.CreateDirectory(Path.Combine(DataPath, "StreamingAssets"));
        foreach (string file in Directory.GetFiles(source))
            File.Copy(file, Path.Combine(DataPath, "StreamingAssets", Path.GetFileName(file)));
        Launcher.Start(DataPath);
    }

    public static string Run(string command) => Commands.Run(command);

    public static GameObject Find(string name) => Commands.Find(name);

    public static void Frames(int n) => EngineHost.Frames(n);
}
