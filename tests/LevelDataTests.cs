/*
 * Loads the level and logic data through the LevelXmlParser on obj_global after a fresh
 * Play.Start, and checks the facts other scripts depend on. These cover the grid size and cell ids
 * of level 2, the hint count, values from the logic file, a collection part in each of levels 1 to
 * 75, and a category the game progresses for each quest. They also cover a pair of like
 * destructible blocks side by side, and hint positions that stay the same under a comma-decimal
 * culture.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelDataTests
{
    // The shipped logic and level files load through LevelXmlParser.
    [Fact]
    public void LevelAndLogicLoadThroughTheParser()
    {
        Play.Start();
        var parser = GameObject.Find("obj_global").GetComponent<LevelXmlParser>();

        parser.LoadLevelFromXml("level2");

        Assert.Equal(1, parser.playerMaxLevel);
        // Level 2 is 27 cells wide and 5 high. Cells are addressed as (x, y) with row 0 at the
        // top, so the hero start P001 is at column 0, row 3, and a respawn ground is on the bottom
        // row 4.
        Assert.Equal(27, parser.GetWidth());
        Assert.Equal(5, parser.GetHeight());
        Assert.Equal("P001", parser.GetElementId(0, 3));
        Assert.Equal("GROUND007_RESPAWN", parser.GetElementId(8, 4));
        Assert.Equal("SECOND_1", parser.GetSecondPlanId(0, 0));
        Assert.Equal(24, parser.GetHintList().Count);
        // Logic values come back as strings. The 75 collection_params entries match the 75 levels
        // checked in the test below.
        Assert.Equal("3", parser.GetValueFromLogic("common", "hint_price"));
        Assert.Equal("1", parser.GetCoupleFromLogic("goldkey_inside")["level2"]);
        Assert.Equal(75, parser.GetCoupleFromLogic("collection_params").Count);
    }

    /// <summary>
    /// Every test gets a fresh start before it takes the parser, so no test sees a level loaded by
    /// another.
    /// </summary>
    static LevelXmlParser Parser()
    {
        Play.Start();
        return GameObject.Find("obj_global").GetComponent<LevelXmlParser>();
    }

    /// <summary>
    /// True when any cell of the loaded grid satisfies found. x runs from 0 to width - 1 and y from
    /// 0 to height - 1, so only cells inside the grid are asked, and an empty grid gives false.
    /// </summary>
    static bool Holds(LevelXmlParser parser, System.Func<int, int, bool> found) =>
        Enumerable.Range(0, parser.GetWidth()).Any(x => Enumerable.Range(0, parser.GetHeight()).Any(y => found(x, y)));

    // ModelCollection binds a part of a collection item to each of levels 1 to 75.
    [Fact]
    public void EveryLevelOfACollectionItemHoldsItsPart()
    {
        var parser = Parser();

        for (int level = 1; level <= 75; level++)
        {
            // The message names the level whose grid has no COLLECTION001 cell.
            parser.LoadLevelFromXml("level" + level);
            Assert.True(Holds(parser, (x, y) => parser.GetElementId(x, y) == "COLLECTION001"), "level" + level);
        }
    }

    // ModelQuest reads quest_1 to quest_N, and a slot's quest completes only by a category the scripts progress.
    [Fact]
    public void EveryQuestHasACategoryTheGameProgresses()
    {
        string[] progressed = {
            ModelQuest.categoryWinOneLevel, ModelQuest.categoryCollectHands, ModelQuest.categoryCollectFoots,
            ModelQuest.categoryCollectBody, ModelQuest.categoryCollectShovel, ModelQuest.categoryCollectPick,
            ModelQuest.categorySkullStuckSwamp, ModelQuest.categoryContactMummy, ModelQuest.categoryPartBodyStuckSwamp,
            ModelQuest.categoryDropPartsBodyLava, ModelQuest.categoryCrashGround, ModelQuest.categoryCrashIce,
            ModelQuest.categoryCrashSand, ModelQuest.categoryBringDownSandPlatform, ModelQuest.categoryFallBreakDown,
            ModelQuest.categoryFallThorns, ModelQuest.categoryDieLava, ModelQuest.categoryWinLevels3Star,
            ModelQuest.categoryCatchSwampDrop };
        // The keys are read as quest_1 up to quest_Count, and a gap in that numbering throws. Each
        // value is split on commas, and Single requires exactly one "category=" field.
        // Substring(9) drops those nine characters, so "category=x" yields "x".
        var quests = Parser().GetCoupleFromLogic("quest_params");

        for (int i = 1; i <= quests.Count; i++)
            Assert.Contains(quests["quest_" + i].Split(',').Single(p => p.StartsWith("category=")).Substring(9), progressed);
    }

    // UpdateBorderGround shows a neighbour's edge again only beside a block of the same kind.
    [Fact]
    public void LevelTwoHoldsTwoDestructibleBlocksOfOneKindSideBySide()
    {
        var parser = Parser();
        parser.LoadLevelFromXml("level2");
        string[] destructible = { "GROUND002", "GROUND006", "GROUND011" };

        // CompareElements is only asked about the right-hand neighbour, so one side-by-side pair
        // anywhere in a row is enough.
        Assert.True(Holds(parser, (x, y) => destructible.Contains(parser.GetElementId(x, y)) && parser.CompareElements(x, y, x + 1, y)));
    }

    // The level files write decimals with a dot, so a device with a comma culture reads the same places.
    [Fact]
    public void HintPlacesReadTheSameUnderACommaDecimalCulture()
    {
        var parser = Parser();
        parser.LoadLevelFromXml("level1");
        // The position is first read under the current culture. It is read again under de-DE,
        // where the comma is the decimal separator, so a culture-dependent parse of "1.5" would
        // not give the same number.
        float jump = parser.GetHintList().Single(hint => hint.Id == "HINT_JUMP").PosX;
        var culture = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            parser.LoadLevelFromXml("level1");
            Assert.Equal(jump, parser.GetHintList().Single(hint => hint.Id == "HINT_JUMP").PosX);
        }
        finally
        {
            // The culture is restored in finally, so tests that run later parse under the culture
            // they started with.
            CultureInfo.CurrentCulture = culture;
        }
    }
}
