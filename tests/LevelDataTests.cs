using UnityEngine;
using Xunit;

public class LevelDataTests
{
    // Issue 11: the shipped logic and level files load through LevelXmlParser.
    [Fact]
    public void LevelAndLogicLoadThroughTheParser()
    {
        Play.Start();
        var parser = GameObject.Find("obj_global").GetComponent<LevelXmlParser>();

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
    }
}
