using System;
using System.IO;
using UnityEngine;
using Xunit;

public class LevelDataTests
{
    // The shipped data folder, copied so the save the parser writes stays out of the repository.
    static string CopyAssets()
    {
        string dir = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "Assets", "StreamingAssets")))
            dir = Path.GetDirectoryName(dir);
        string copy = Path.Combine(Path.GetTempPath(), "assets_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(copy, "StreamingAssets"));
        foreach (string file in Directory.GetFiles(Path.Combine(dir, "Assets", "StreamingAssets")))
            File.Copy(file, Path.Combine(copy, "StreamingAssets", Path.GetFileName(file)));
        return copy;
    }

    [Fact]
    public void LevelAndLogicLoadThroughTheParser()
    {
        EngineHost.Reset();
        EngineHost.DataPath = CopyAssets();
        // Its Awake loads the save (first run: written fresh) and the logic.
        var parser = new GameObject("obj_global").AddComponent<LevelXmlParser>();

        parser.LoadLevelFromXml("level2");

        Assert.Equal(1, parser.playerMaxLevel);
        Assert.Equal(27, parser.GetWidth());
        Assert.Equal(5, parser.GetHeight());
        Assert.Equal("P001", parser.GetElementId(0, 3));
        Assert.Equal("GROUND007_RESPAWN", parser.GetElementId(8, 4));
        Assert.Equal("SECOND_1", parser.GetSecondPlanId(0, 0));
        Assert.Equal(24, parser.GetHintList().Count);
        Assert.Equal("3", parser.GetValueFromLogic("common", "hint_price"));
        Assert.Equal("1", parser.GetCoupleFromLogic("goldkey_inside")["level2"]);
        Assert.Equal(75, parser.GetCoupleFromLogic("collection_params").Count);
        Directory.Delete(EngineHost.DataPath, true);
    }
}
