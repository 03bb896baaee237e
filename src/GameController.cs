/*
 * Builds a playable level from grid data held by LevelXmlParser and runs the level's session
 * services. Start gathers shared components by object name and loads the level's XML. InitLevel
 * then turns each main-grid cell, each second-plan cell and each hint into a prefab clone under
 * obj_field_game, named "element" plus its coordinates. GenerateGroundColliders covers every
 * horizontal and vertical run of GROUND cells with one polygon collider named after the run's
 * first cell. When a ground tile is removed at runtime, UpdateBorderGround clears its cell,
 * re-shows neighbouring edges and rebuilds the affected colliders, so the grid in levelData and
 * the scene objects must stay in step. The remaining methods drop carried items, save collected
 * pickups, run a five-minute free-reward countdown kept across scene loads through saved
 * timestamps, and forward quest, gold-key and scene-change requests.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// InitLevel only moves dieDown, borderLeft and borderRight; it places dieDown one row below
    /// the grid's bottom, centred horizontally, and the two borders at the grid's sides.
    /// </summary>
    public GameObject dieDown;
    public GameObject borderLeft;
    public GameObject borderRight;
    public GameObject objPlayer;
    public GameObject objCamera;
    public GameObject prfGroundPolygon;
    /// <summary>
    /// SetObjTutorial hands these sprites out in list order, one per level-1 SECOND_BANNER_1;
    /// banners beyond the list's count keep their own icon.
    /// </summary>
    public List<Sprite> sprTutorialList = new List<Sprite>();
    // 1 groundloh
    public GameObject prfGround1;
    public GameObject prfGround2;
    public GameObject prfGround4;
    public GameObject prfGround5;
    public GameObject prfGround6;
    public GameObject prfGround7;
    public GameObject prfGround8;
    public GameObject prfGround10;
    public GameObject prfGround11;
    public GameObject prfGround12;
    public GameObject prfGround15;
    public GameObject prfGroundLeaf;
    public GameObject prfGroundBrick;

    public GameObject prfTorch;

    public GameObject prfGroundRespawn;

    public GameObject prfToxicDrop;

    public GameObject prfGround1CoverExtra;

    public GameObject prfGround4Fossil;
    public GameObject prfGround4CoverExtra;

    public GameObject prfGround7CoverExtra;

    public GameObject prfGround8Stuck;

    public GameObject prfGround10Extra;

    // 2 doors
    public GameObject prfDoor1;
    public GameObject prfDoor2;
    public GameObject prfDoor3;
    public GameObject prfDoor4;
    public GameObject prfDoor5;

    // 3 box
    public GameObject prfBox1;

    // 4 hazards
    public GameObject prfHazard1;

    // 5 items
    public GameObject prfItem1;
    public GameObject prfItem2;
    public GameObject prfItem3;
    public GameObject prfItem4;
    public GameObject prfItem5;
    public GameObject prfItem6;

    // 6 key
    public GameObject prfKey1;

    public GameObject prfCollection1;
    public GameObject prfAlmanac;

    public GameObject objInterfaceAnim;

    // 7 walls
    public GameObject prfWall1;
    public GameObject prfWall2;
    public GameObject prfWall3;
    public GameObject prfWall4;
    public GameObject prfWall5;

    // 8 viking
    public GameObject prfViking;

    // 9 dog
    public GameObject prfDog;

    // 10 fly
    public GameObject prfFly1;

    // Second plan
    public GameObject prfSecond_1;
    public GameObject prfSecond_4;
    public GameObject prfSecond_5;
    public GameObject prfSecond_7;
    public GameObject prfSecond_10;
    public GameObject prfSecond_10_2;
    public GameObject prfSecond_10_3;
    public GameObject prfSecondBanner1;
    public GameObject prfSecondBanner2;
    public GameObject prfSecondBanner3;
    public GameObject prfSecondBanner4;
    public GameObject prfSecondTree;
    public GameObject prfSecondTree2;
    public GameObject prfSecondRockpaint;
    public GameObject prfSecondCrystal;
    public GameObject prfSecondSwampTree;
    public GameObject prfSecondSwampTree2;
    public GameObject prfSecondHouseWall;
    public GameObject prfSecondHouseWall_2;
    public GameObject prfSecondHouseWallPick;
    public GameObject prfSecondHouseWallCross;
    public GameObject prfSecondHouseWindow;
    public GameObject prfSecondForestRoot;
    public GameObject prfSecondForestTrunk;
    public GameObject prfSecondForestFoliage;
    public GameObject prfSecondForestBranch_1;
    public GameObject prfSecondForestBranch_2;
    public GameObject prfSecondForestBranch_3;
    public GameObject prfSecondForestBranch_1_left;
    public GameObject prfSecondForestBranch_2_left;
    public GameObject prfSecondForestBranch_3_left;
    public GameObject prfSecondDogFence;

    // second planum 4
    public GameObject prfSecondBrick;

    // tutorial
    public GameObject prfHintGetItem1;
    public GameObject prfHintGetItem2;
    public GameObject prfHintGetItem3;
    public GameObject prfHintGetItem4;
    public GameObject prfHintGetItem5;
    public GameObject prfHintGetItem6;
    public GameObject prfHintUseItem4;
    public GameObject prfHintUseItem5;
    public GameObject prfHintJump;
    public GameObject prfHintThrowItems;
    public GameObject prfHintThrowItems2;
    public GameObject prfHintDropItem1;
    public GameObject prfHintDropItem2;
    public GameObject prfHintDropItem3;
    public GameObject prfHintDropItem4;
    public GameObject prfHintDropItem5;
    public GameObject prfHintMoveBox1;

    // hint PLUS
    public GameObject prfHintStuckSwamp1;
    public GameObject prfHintStuckSwamp2;
    public GameObject prfHintMummy1;
    public GameObject prfHintMummy2;
    public GameObject prfHintMummy3;
    public GameObject prfHintMummy4;
    public GameObject prfHintMummy5;

    /// <summary>
    /// Every object built by CloneElement gets this prefix, so grid tiles can later be found as
    /// "element_x_y". CloneRemovedElement compares saved names against this prefix plus the id.
    /// </summary>
    const string elemenName = "element";
    /// <summary>
    /// This text is inserted into second-plan ids. IsGroundElement detects it and then reads
    /// neighbours from the second-plan grid instead of the main grid.
    /// </summary>
    const string postfixSecondPlanName = "second_plan";
    /// <summary>
    /// Running suffix that keeps the names of items dropped at runtime distinct. It starts at 1 and
    /// grows by one per ThrowItems drop and per CloneInventary call.
    /// </summary>
    int numberElementsExtra = 1;

    public int currentLevel;

    public LevelXmlParser levelData;

    public BlackoutManager objBlackout;

    private GlobalManager objGlobal;
    /// <summary>
    /// Moved to the player's start cell in InitLevel and returned by GetStartPlace.
    /// </summary>
    public GameObject objStartPlace;

    /// <summary>
    /// Each collider object is named with this prefix plus the first cell of its run, for example
    /// "ground_line_3_5". DeleteOneLine and the Fix methods find colliders by that name.
    /// </summary>
    const string groundColliderName = "ground_line";
    /// <summary>
    /// Appended to vertical collider names, so a vertical run and a horizontal run that start at
    /// the same cell get different names.
    /// </summary>
    const string verticalPostfix = "_vertical";

    /// <summary>
    /// Found in Start. InitLevel switches it on only when the grid contains a P001 cell.
    /// </summary>
    private GameObject fxPlayerTrain;


    [SerializeField]
    private Locking objLock;

    ModelGoldkey modelGoldkey;
    ModelQuest modelQuest;
    ModelCollection modelCollection;
    ChangeSkin modelChangeSkin;
    ModelAnalytics modelAnalytics;

    PanelHint pnlHint;
    PanelGoldkey pnlGoldKey;

    RewardsAds modelAds;

    /// <summary>
    /// Free-reward countdown state. While the timer flag is set, Update subtracts frame time from
    /// freeRewardTime. The allowed flag turns true when the count reaches zero, or at load when the
    /// saved time has already run out.
    /// </summary>
    bool freeRewardTimerWork;
    bool freeRewardAllowedTake;
    float freeRewardTime;

    /// <summary>
    /// Index into sprTutorialList of the next sprite SetObjTutorial will hand out.
    /// </summary>
    int tutCount = 0;

    // Use this for initialization
    void Start()
    {
        // The order of steps matters. References are fetched by name first, and a missing name
        // makes the GetComponent call on Find's null result throw. The player train is switched
        // off so that InitLevel can switch it on only when a start cell exists. The XML is loaded
        // before InitLevel reads it, colliders are generated from the finished grid, and the hint
        // panel is checked only after InitLevel has registered the level's hints with it.
        DebugLog("//////////////////////////////////////////////////////////////////////");
        levelData = GameObject.Find("obj_global").GetComponent<LevelXmlParser>();
        objGlobal = GameObject.Find("obj_global").GetComponent<GlobalManager>();

        modelGoldkey = GameObject.Find("model_goldkey").GetComponent<ModelGoldkey>();
        modelAds = GameObject.Find("model_ads").GetComponent<RewardsAds>();
        modelQuest = GameObject.Find("model_quest").GetComponent<ModelQuest>();
        modelCollection = GameObject.Find("model_collection").GetComponent<ModelCollection>();
        modelChangeSkin = GameObject.Find("obj_global").GetComponent<ChangeSkin>();
        modelAnalytics = GameObject.Find("model_analytics").GetComponent<ModelAnalytics>();

        pnlGoldKey = GameObject.Find("int_panel_goldkey").GetComponent<PanelGoldkey>();

        fxPlayerTrain = GameObject.Find("fx_player_train");

        pnlHint = GameObject.Find("int_panel_hint").GetComponent<PanelHint>();

        DebugLog("1 Получены ссылки ");

        objLock.ResetCounter();

        SetActivePlayerTrain(false);

        DebugLog("2 Lock counter Reset & Player Train");

        // The selected level number picks the XML resource; level 7, for example, loads "level7".
        // The same number also names the save section that CloneRemovedElement and
        // SaveRemovedElement use.
        currentLevel = objGlobal.selectLevel;

        levelData.LoadLevelFromXml("level" + currentLevel);

        DebugLog("3 Загружен уровень");

        InitLevel();

        DebugLog("4 Генерация уровня");

        GenerateGroundColliders();

        DebugLog("5 Генерация Коллаэдров платформ");

        pnlHint.CheckActiveButton();

        DebugLog("6 Проверен хинт");

        FreeRewardInit();

        DebugLog("7 Инит бесплатной награды");

        objBlackout.Show();

        DebugLog("8 Запущена анимация затемнения");

        // Once the highest reached level is 6 or more, the tutorial levels are marked completed.
        // Nothing in this class clears the flag again.
        if (!objGlobal.isTutorialLevelsCompleted)
        {
            if (levelData.playerMaxLevel >= 6)
            {
                objGlobal.isTutorialLevelsCompleted = true;
            }
        }

        modelAds.SetGamePlay(true);
        modelAds.HideBanner();

        modelAnalytics.SendEvent("Start Level", currentLevel.ToString(), "-");

        string tutorialName;

        // On level 1 the start-of-tutorial entry is stored in objGlobal and in the "tutorials"
        // save section, and reported to analytics. TutorialIsDone guards all three, so this
        // happens only on the first play.
        switch (currentLevel)
        {
            case 1:
                tutorialName = "dev_start_tutorial_level";
                if (currentLevel == 1 && !objGlobal.TutorialIsDone(tutorialName))
                {
                    objGlobal.TutorialAdd(tutorialName);
                    AddTutorialToSave(tutorialName);
                    modelAnalytics.SendTutorial(0, "Start Tutorial Level");
                }
                break;
        }
    }

    private void DebugLog(string message)
    {
    }

    // Update is called once per frame
    void Update()
    {
        // The free-reward countdown is the only per-frame work.
        FreeRewardTimer();
    }

    // !!!!!!!!!!!!! обязательно на сцены долны быть в конце пустые объекты ПЛЭЙЕРа, камеры, ЗЕМЛИ, ДВЕРИ, СВЕТЯЩЕЕСЯ !!!!!!!!!!!!
    void InitLevel()
    {
        // InitLevel makes two passes over columns i (outer) and rows j (inner): first the main
        // layer, then the second plan. It then processes the hint list, and finally places the
        // kill zone and side borders. A cell at column i, row j goes to local (i * 1.28, -j *
        // 1.28), so rows grow downward; for example, cell (3, 2) lands at (3.84, -2.56).
        int width = levelData.GetWidth();
        int height = levelData.GetHeight();

        // Each array lists the neighbour ids that count as joined to one ground type.
        // CloneSpecialGround hides the tile's edge toward any neighbour whose id appears in its
        // list. GROUND003 and GROUND004 join only each other, while GROUND001 joins all the earth
        // types listed first.
        string[] groundBesideForAll = {	"GROUND001", "GROUND003", "GROUND004", "GROUND005", "GROUND006", "GROUND007", "GROUND007_RESPAWN", "GROUND008", "GROUND009"};
        string[] groundBesideForGround1 = { "GROUND003", "GROUND004" };
        string[] groundBesideForGround5 = { "GROUND003", "GROUND004", "GROUND005", "GROUND006", "GROUND008", "GROUND009" };
        string[] groundBesideForGround6 = { "GROUND003", "GROUND004", "GROUND006", "GROUND008", "GROUND009" };
        string[] groundBesideForGround7 = { "GROUND003", "GROUND004", "GROUND005", "GROUND006", "GROUND007", "GROUND007_RESPAWN", "GROUND009" };
        string[] groundBesideForGround8 = { "GROUND003", "GROUND004", "GROUND007", "GROUND007_RESPAWN", "GROUND008", "GROUND009" };

        // The GROUND010 to GROUND_BRICK family never joins the earth types above. The lists are
        // one-way: GROUND012 hides its edge toward GROUND010, but a GROUND010 tile keeps its edge
        // toward GROUND012.
        string[] groundBesideForGround10 = { "GROUND010" };
        string[] groundBesideForGround11 = { "GROUND010", "GROUND011"};
        string[] groundBesideForGround12 = { "GROUND010", "GROUND011" , "GROUND012"};
        string[] groundBesideForGround15 = { "GROUND015"};
        string[] groundBesideForLeaf = { "GROUND_LEAF", "GROUND015"};
        string[] groundBesideForBrick = { "GROUND_BRICK", "GROUND_LEAF", "GROUND015"};

        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {

                string el_name = levelData.GetElementId(i, j);
                // Empty cells create nothing.
                if (el_name == string.Empty)
                {
                    continue;
                }

                float pos_x = i;
                float pos_y = j;

                float tmp_x = pos_x * 1.28f;
                float tmp_y = -pos_y * 1.28f;

                // The id becomes the object name "element_i_j". Hint targets, EnableBorderGround
                // and UpdateBorderGround find and parse tiles by that name.
                string id_name = "_" + i + "_" + j;

                switch (el_name)
                {
                    // The trailing numbers are percentages checked against a roll from 1 to 100:
                    // 100 always adds the extra and 0 never does. GROUND003 therefore always gets
                    // a torch plus a 30% chance of a cover extra, while GROUND004 gets a fossil on
                    // 20% of tiles.
                    case "GROUND001":
                        CloneSpecialGround(id_name, prfGround1, pos_x, pos_y, 0, 0, groundBesideForAll, null, prfGround1CoverExtra, 0, 50);
                        break;
                    case "GROUND002":
                        CloneElement(id_name, prfGround2, tmp_x, tmp_y);
                        break;
                    case "GROUND003":
                        CloneSpecialGround(id_name, prfGround4, pos_x, pos_y, 0, 0, groundBesideForGround1, prfTorch, prfGround4CoverExtra, 100, 30);
                        break;
                    case "GROUND004":
                        CloneSpecialGround(id_name, prfGround4, pos_x, pos_y, 0, 0, groundBesideForGround1, prfGround4Fossil, prfGround4CoverExtra, 20, 30);
                        break;
                    case "GROUND005":
                        CloneSpecialGround(id_name, prfGround5, pos_x, pos_y, 0, 0, groundBesideForGround5);
                        break;
                    case "GROUND006":
                        CloneSpecialGround(id_name, prfGround6, pos_x, pos_y, 0, 0, groundBesideForGround6);
                        break;
                    case "GROUND007":
                        CloneSpecialGround(id_name, prfGround7, pos_x, pos_y, 0, 0, groundBesideForGround7, null, prfGround7CoverExtra, 0, 90);
                        break;
                    case "GROUND007_RESPAWN":
                        CloneSpecialGround(id_name, prfGround7, pos_x, pos_y, 0, 0, groundBesideForGround7, prfGroundRespawn, prfGround7CoverExtra, 100, 90);
                        break;
                    case "GROUND008":
                        CloneSpecialGround(id_name, prfGround8, pos_x, pos_y, 0, 0, groundBesideForGround8);
                        break;
                    // GROUND009 reuses the GROUND008 prefab and joining rules, and adds a toxic
                    // drop at the default 100%, so every such tile gets one.
                    case "GROUND009":
                        CloneSpecialGround(id_name, prfGround8, pos_x, pos_y, 0, 0, groundBesideForGround8, prfToxicDrop);
                        break;
                    case "GROUND010":
                        CloneSpecialGround(id_name, prfGround10, pos_x, pos_y, 0, 0, groundBesideForGround10);
                        break;
                    case "GROUND011":
                        CloneSpecialGround(id_name, prfGround11, pos_x, pos_y, 0, 0, groundBesideForGround11);
                        break;
                    case "GROUND012":
                        CloneSpecialGround(id_name, prfGround12, pos_x, pos_y, 0, 0, groundBesideForGround12);
                        break;
                    case "GROUND015":
                        CloneSpecialGround(id_name, prfGround15, pos_x, pos_y, 0, 0, groundBesideForGround15);
                        break;
                    case "GROUND_LEAF":
                        CloneSpecialGround(id_name, prfGroundLeaf, pos_x, pos_y, 0, 0, groundBesideForLeaf);
                        break;
                    case "GROUND_BRICK":
                        CloneSpecialGround(id_name, prfGroundBrick, pos_x, pos_y, 0, 0, groundBesideForBrick);
                        break;
                    case "D001":
                        CloneElement(id_name, prfDoor1, tmp_x, tmp_y);
                        break;
                    case "D002":
                        CloneElement(id_name, prfDoor2, tmp_x, tmp_y);
                        break;
                    case "D003":
                        CloneElement(id_name, prfDoor3, tmp_x, tmp_y);
                        break;
                    case "D004":
                        CloneElement(id_name, prfDoor4, tmp_x, tmp_y);
                        break;
                    case "D005":
                        CloneElement(id_name, prfDoor5, tmp_x, tmp_y);
                        break;
                    case "B001":
                        CloneElement(id_name, prfBox1, tmp_x, tmp_y);
                        break;
                    case "H001":
                        // The hazard and several items get small vertical offsets from the cell
                        // position. Items I001 to I003 then take the current skin's sprites for
                        // body, hands and feet.
                        CloneElement(id_name, prfHazard1, tmp_x, tmp_y, -0.025f);
                        break;
                    case "I001":
                        GameObject tmp_item_1 = CloneElement(id_name, prfItem1, tmp_x, tmp_y);
                        modelChangeSkin.SetSprBody(tmp_item_1);
                        break;
                    case "I002":
                        GameObject tmp_item_2 = CloneElement(id_name, prfItem2, tmp_x, tmp_y, 0f, -0.29f);
                        modelChangeSkin.SetSprHands(tmp_item_2);
                        break;
                    case "I003":
                        GameObject tmp_item_3 = CloneElement(id_name, prfItem3, tmp_x, tmp_y, 0f, -0.05f);
                        modelChangeSkin.SetSprFoots(tmp_item_3);
                        break;
                    case "I004":
                        CloneElement(id_name, prfItem4, tmp_x, tmp_y, 0f, -0.05f);
                        break;
                    case "I005":
                        CloneElement(id_name, prfItem5, tmp_x, tmp_y);
                        break;
                    case "I006":
                        CloneElement(id_name, prfItem6, tmp_x, tmp_y);
                        break;
                    // Collectable pickups go through CloneRemovedElement, which returns null for a
                    // pickup already saved as removed. The collection case checks for null before
                    // reaching into the clone's children.
                    case "K001":
                        CloneRemovedElement(id_name, prfKey1, tmp_x, tmp_y);
                        break;
                    case "COLLECTION001":
                        GameObject tmp_collection = CloneRemovedElement(id_name, prfCollection1, tmp_x, tmp_y);
                        if(tmp_collection != null)
                        {
                            modelCollection.SubscribeSetSptiteElement(tmp_collection.transform.Find("collection_center").gameObject.GetComponent<SpriteRenderer>(), currentLevel);
                        }
                        break;
                    case "ALMANAC":
                        CloneRemovedElement(id_name, prfAlmanac, tmp_x, tmp_y);
                        break;
                    case "WALL001":
                        CloneElement(id_name, prfWall1, tmp_x, tmp_y);
                        break;
                    case "WALL002":
                        CloneElement(id_name, prfWall2, tmp_x, tmp_y);
                        break;
                    case "WALL003":
                        CloneElement(id_name, prfWall3, tmp_x, tmp_y);
                        break;
                    case "WALL004":
                        CloneElement(id_name, prfWall4, tmp_x, tmp_y);
                        break;
                    case "WALL005":
                        CloneElement(id_name, prfWall5, tmp_x, tmp_y);
                        break;
                    case "VIKING001":
                        CloneElement(id_name, prfViking, tmp_x, tmp_y);
                        break;
                    case "DOG001":
                        CloneElement(id_name, prfDog, tmp_x, tmp_y);
                        break;
                    case "FLY_PLATFORM_001":
                        CloneElement(id_name, prfFly1, tmp_x, tmp_y);
                        break;

                    // The player, camera and start place are moved, not cloned. If the grid has
                    // several P001 cells, the last one scanned wins.
                    case "P001":
                        SetPosElement(objPlayer, tmp_x, tmp_y);
                        SetActivePlayerTrain(true);

                        SetTargetCamera(objCamera, objPlayer);

                        SetPosElement(objStartPlace, tmp_x, tmp_y);

                        modelChangeSkin.SetSprPlayer(objPlayer);
                        break;
                }
            }
        }

        // Neighbour lists for the second-plan layer. They are checked against the second-plan grid
        // because these ids contain postfixSecondPlanName.
        string[] groundBesideForSecondPlan_2 = { "SECOND_1", "SECOND_4" };
        string[] groundBesideForSecondPlan_5 = { "SECOND_4" };
        string[] groundBesideForSecondPlan_6 = { "SECOND_1", "SECOND_4", "SECOND_5", "SECOND_7" };
        string[] groundBesideForSecondPlan_8 = { "SECOND_1", "SECOND_4", "SECOND_7" };
        string[] groundBesideForSecondPlan_9 = { "SECOND_1", "SECOND_4", "SECOND_7", "SECOND_10" };
        string[] groundBesideForSecondPlan_11 = { "SECOND_BRICK" };

        for (int i = 0; i < width; i++)
        {
            for (int j = 0; j < height; j++)
            {
                string el_name = levelData.GetSecondPlanId(i, j);
                if (el_name == string.Empty)
                {
                    continue;
                }

                float pos_x = i;
                float pos_y = j;

                float tmp_x = pos_x * 1.28f;
                float tmp_y = -pos_y * 1.28f;

                // Second-plan names look like "element_second_plan_3_2", so they never clash with
                // a main tile at the same cell.
                string id_name = "_" + postfixSecondPlanName + "_" + i + "_" + j;

                switch (el_name)
                {
                    case "SECOND_1":
                        CloneSpecialGround(id_name, prfSecond_1, pos_x, pos_y, 0, 0, groundBesideForSecondPlan_2);
                        break;
                    case "SECOND_4":
                        // SECOND_4 gets a rock painting on 10% of tiles and SECOND_10 an extra on
                        // 40%. No second-plan type passes a cover extra.
                        CloneSpecialGround(id_name, prfSecond_4, pos_x, pos_y, 0, 0, groundBesideForSecondPlan_5, prfSecondRockpaint, null, 10, 100);
                        break;
                    case "SECOND_5":
                        CloneSpecialGround(id_name, prfSecond_5, pos_x, pos_y, 0, 0, groundBesideForSecondPlan_6);
                        break;
                    case "SECOND_7":
                        CloneSpecialGround(id_name, prfSecond_7, pos_x, pos_y, 0, 0, groundBesideForSecondPlan_8);
                        break;
                    case "SECOND_10":
                        CloneSpecialGround(id_name, prfSecond_10, pos_x, pos_y, 0, 0, groundBesideForSecondPlan_9, prfGround10Extra, null, 40);
                        break;
                    case "SECOND_10_2":
                        CloneElement(id_name, prfSecond_10_2, tmp_x, tmp_y);
                        break;
                    case "SECOND_10_3":
                        CloneElement(id_name, prfSecond_10_3, tmp_x, tmp_y);
                        break;
                    case "SECOND_CRYSTAL_1":
                        CloneElement(id_name, prfSecondCrystal, tmp_x, tmp_y);
                        break;
                    case "SECOND_TREE_1":
                        CloneElement(id_name, prfSecondTree, tmp_x, tmp_y);
                        break;
                    case "SECOND_BANNER_1":
                        GameObject tmp_banner1 = CloneElement(id_name, prfSecondBanner1, tmp_x, tmp_y);
                        // Only on level 1 is the banner's icon swapped for the next tutorial
                        // sprite. Because the scan goes column by column, sprites are assigned
                        // left to right, and top to bottom within a column.
                        if(currentLevel == 1)
                        {
                            SetObjTutorial(tmp_banner1);
                        }
                        break;
                    case "SECOND_BANNER_2":
                        CloneElement(id_name, prfSecondBanner2, tmp_x, tmp_y);
                        break;
                    case "SECOND_BANNER_3":
                        CloneElement(id_name, prfSecondBanner3, tmp_x, tmp_y);
                        break;
                    case "SECOND_BANNER_4":
                        CloneElement(id_name, prfSecondBanner4, tmp_x, tmp_y);
                        break;
                    case "SECOND_TREE_2":
                        CloneElement(id_name, prfSecondTree2, tmp_x, tmp_y);
                        break;
                    case "SECOND_SWAMP_TREE_1":
                        CloneElement(id_name, prfSecondSwampTree, tmp_x, tmp_y);
                        break;
                    case "SECOND_SWAMP_TREE_2":
                        CloneElement(id_name, prfSecondSwampTree2, tmp_x, tmp_y);
                        break;
                    case "SECOND_HOUSE_WALL":
                        CloneElement(id_name, prfSecondHouseWall, tmp_x, tmp_y);
                        break;
                    case "SECOND_HOUSE_WALL_2":
                        CloneElement(id_name, prfSecondHouseWall_2, tmp_x, tmp_y);
                        break;
                    case "SECOND_HOUSE_WALL_PICK":
                        CloneElement(id_name, prfSecondHouseWallPick, tmp_x, tmp_y);
                        break;
                    case "SECOND_HOUSE_WALL_CROSS":
                        CloneElement(id_name, prfSecondHouseWallCross, tmp_x, tmp_y);
                        break;
                    case "SECOND_HOUSE_WINDOW":
                        CloneElement(id_name, prfSecondHouseWindow, tmp_x, tmp_y);
                        break;
                    case "SECOND_FOREST_ROOT":
                        CloneElement(id_name, prfSecondForestRoot, tmp_x, tmp_y);
                        break;
                    case "SECOND_FOREST_TRUNK":
                        CloneElement(id_name, prfSecondForestTrunk, tmp_x, tmp_y);
                        break;
                    case "SECOND_FOREST_FOLIAGE":
                        CloneElement(id_name, prfSecondForestFoliage, tmp_x, tmp_y);
                        break;
                    case "SECOND_FOREST_BRANCH_1":
                        CloneElement(id_name, prfSecondForestBranch_1, tmp_x, tmp_y);
                        break;
                    case "SECOND_FOREST_BRANCH_2":
                        CloneElement(id_name, prfSecondForestBranch_2, tmp_x, tmp_y);
                        break;
                    case "SECOND_FOREST_BRANCH_3":
                        CloneElement(id_name, prfSecondForestBranch_3, tmp_x, tmp_y);
                        break;
                    case "SECOND_FOREST_BRANCH_1_LEFT":
                        CloneElement(id_name, prfSecondForestBranch_1_left, tmp_x, tmp_y);
                        break;
                    case "SECOND_FOREST_BRANCH_2_LEFT":
                        CloneElement(id_name, prfSecondForestBranch_2_left, tmp_x, tmp_y);
                        break;
                    case "SECOND_FOREST_BRANCH_3_LEFT":
                        CloneElement(id_name, prfSecondForestBranch_3_left, tmp_x, tmp_y);
                        break;
                    case "SECOND_DOG_FANCE":
                        CloneElement(id_name, prfSecondDogFence, tmp_x, tmp_y);
                        break;
                    case "SECOND_BRICK":
                        CloneSpecialGround(id_name, prfSecondBrick, pos_x, pos_y, 0, 0, groundBesideForSecondPlan_11);
                        break;
                }
            }
        }

        // hints !!!
        List<levelData> hintList = levelData.GetHintList();
        // Hints are not on the grid. Each entry carries its own position and a target cell, and
        // its object is named "element_hint_" plus the list index.
        for (int i = 0; i < hintList.Count; i++)
        {
            string el_name = hintList[i].Id;
            string id_name = "_hint_" + i;
            switch (el_name)
            {
                case "HINT_GET_ITEM_1":
                    CloneHintElement(id_name, prfHintGetItem1, hintList[i]);
                    break;
                case "HINT_GET_ITEM_2":
                    CloneHintElement(id_name, prfHintGetItem2, hintList[i]);
                    break;
                case "HINT_GET_ITEM_3":
                    CloneHintElement(id_name, prfHintGetItem3, hintList[i]);
                    break;
                case "HINT_GET_ITEM_4":
                    CloneHintElement(id_name, prfHintGetItem4, hintList[i]);
                    break;
                case "HINT_GET_ITEM_5":
                    CloneHintElement(id_name, prfHintGetItem5, hintList[i]);
                    break;
                case "HINT_GET_ITEM_6":
                    CloneHintElement(id_name, prfHintGetItem6, hintList[i]);
                    break;
                case "HINT_USE_ITEM_4":
                    CloneHintElement(id_name, prfHintUseItem4, hintList[i]);
                    break;
                case "HINT_USE_ITEM_5":
                    CloneHintElement(id_name, prfHintUseItem5, hintList[i]);
                    break;
                case "HINT_JUMP":
                    CloneHintElement(id_name, prfHintJump, hintList[i]);
                    break;
                case "HINT_THROW_ITEMS":
                    CloneHintElement(id_name, prfHintThrowItems, hintList[i]);
                    break;
                case "HINT_THROW_ITEMS_2":
                    CloneHintElement(id_name, prfHintThrowItems2, hintList[i]);
                    break;
                case "HINT_DROP_ITEM_1":
                    CloneHintElement(id_name, prfHintDropItem1, hintList[i]);
                    break;
                case "HINT_DROP_ITEM_2":
                    CloneHintElement(id_name, prfHintDropItem2, hintList[i]);
                    break;
                case "HINT_DROP_ITEM_3":
                    CloneHintElement(id_name, prfHintDropItem3, hintList[i]);
                    break;
                case "HINT_DROP_ITEM_4":
                    CloneHintElement(id_name, prfHintDropItem4, hintList[i]);
                    break;
                case "HINT_DROP_ITEM_5":
                    CloneHintElement(id_name, prfHintDropItem5, hintList[i]);
                    break;
                case "HINT_MOVE_BOX_1":
                    CloneHintElement(id_name, prfHintMoveBox1, hintList[i]);
                    break;

                case "HINT_STUCK_SWAMP_1":
                    CloneHintElement(id_name, prfHintStuckSwamp1, hintList[i]);
                    break;
                case "HINT_STUCK_SWAMP_2":
                    CloneHintElement(id_name, prfHintStuckSwamp2, hintList[i]);
                    break;
                case "HINT_MUMMY_ITEM_1":
                    CloneHintElement(id_name, prfHintMummy1, hintList[i]);
                    break;
                case "HINT_MUMMY_ITEM_2":
                    CloneHintElement(id_name, prfHintMummy2, hintList[i]);
                    break;
                case "HINT_MUMMY_ITEM_3":
                    CloneHintElement(id_name, prfHintMummy3, hintList[i]);
                    break;
                case "HINT_MUMMY_ITEM_4":
                    CloneHintElement(id_name, prfHintMummy4, hintList[i]);
                    break;
                case "HINT_MUMMY_ITEM_5":
                    CloneHintElement(id_name, prfHintMummy5, hintList[i]);
                    break;
            }
        }

        //------------------------------------------

        // dieDown
        dieDown.transform.position = new Vector3(width * 1.28f / 2, -(height + 1) * 1.28f);
        // The side borders sit half a cell outside the outer column centres, at the grid's
        // vertical middle. For width 20 and height 10 they are at x -0.64 and 24.96, y -6.4, while
        // dieDown sits at (12.8, -14.08), one row below the last row.
        borderLeft.transform.position = new Vector3(-0.64f, -height * 1.28f / 2);
        borderRight.transform.position = new Vector3(width * 1.28f - 0.64f, -height * 1.28f / 2);
    }

    /// <summary>
    /// Every spawned object goes through here. The clone is parented to obj_field_game without
    /// keeping its world position, then placed at the given local position plus the offset. It
    /// keeps the prefab's own z, so depth layering comes from the prefab.
    /// </summary>
    GameObject CloneElement(string id, GameObject sample, float pos_x, float pos_y, float offset_x = 0, float offset_y = 0)
    {
        Vector3 tmpPos = new Vector3(pos_x + offset_x, pos_y + offset_y, sample.transform.position.z);
        Transform currentParentPos = GameObject.Find("obj_field_game").transform;
        GameObject tmpObj = Instantiate(sample);
        tmpObj.name = elemenName + id;
        tmpObj.transform.SetParent(currentParentPos, false);
        tmpObj.transform.localPosition = tmpPos;
        return tmpObj;
    }

    /// <summary>
    /// Places a ground tile from grid coordinates and trims its outline to its neighbours. The
    /// prefab carries edge children named after the prefab plus _left, _right, _up, _down and
    /// optionally _cover. Each edge is hidden where the in-bounds neighbour in that direction has
    /// an id from element_beside. sample_plus and sample_cover_extra are decorations parented to
    /// the tile, added when the roll is at most their probability.
    /// </summary>
    GameObject CloneSpecialGround(string id, GameObject sample, float pos_x, float pos_y, float offset_x, float offset_y, string[] element_beside, GameObject sample_plus = null, GameObject sample_cover_extra = null, int extra_probability = 100, int cover_extra_probability = 100)
    {
        float tmp_x = pos_x * 1.28f;
        float tmp_y = -pos_y * 1.28f;

        GameObject objGroundNew = CloneElement(id, sample, tmp_x, tmp_y, offset_x, offset_y);

        if (sample_plus != null)
        {
            // Random.Range with int bounds excludes the maximum, so the roll runs from 1 to 100; a
            // probability of 20 succeeds for rolls 1 to 20.
            int random_probability = UnityEngine.Random.Range(0, 100) + 1;
            if(random_probability <= extra_probability)
            {
                CloneGroundExtra(sample_plus, objGroundNew, "_plus");
            }
        }

        // The new clone's edges still carry the prefab's names, while every earlier tile's edges
        // were renamed below, so these lookups reach the newest clone's children. GameObject.Find
        // sees only active objects, so renaming happens before any edge is switched off. The four
        // directional edges must exist, since they are renamed without a null check; a missing
        // _cover child simply gives null.
        GameObject edgeLeft = GameObject.Find(sample.name + "_left");
        GameObject edgeRight = GameObject.Find(sample.name + "_right");
        GameObject edgeUp = GameObject.Find(sample.name + "_up");
        GameObject edgeDown = GameObject.Find(sample.name + "_down");
        GameObject edgeCover = GameObject.Find(sample.name + "_cover");

        edgeLeft.name = objGroundNew.name + "_left";
        edgeRight.name = objGroundNew.name + "_right";
        edgeUp.name = objGroundNew.name + "_up";
        edgeDown.name = objGroundNew.name + "_down";

        // The grid coordinates arrive as floats and are truncated back to ints for the neighbour
        // lookups.
        int posX = (int)pos_x;
        int posY = (int)pos_y;

        // !!!!!!!!!! left
        if (posX > 0 && IsGroundElement(id, posX - 1, posY, element_beside))
        {
            edgeLeft.SetActive(false);
        }
        // !!!!!! right
        if (posX < levelData.GetWidth() - 1 && IsGroundElement(id, posX + 1, posY, element_beside))
        {
            edgeRight.SetActive(false);
        }

        // cover
        if (edgeCover != null)
        {
            // A tile with a cover never shows its up edge. The cover takes the up edge's place and
            // is what gets hidden when a joined tile sits above.
            edgeCover.name = objGroundNew.name + "_cover";
            edgeUp.SetActive(false);
        }

        // !!!!!!!!! up !!!
        if (posY > 0 && IsGroundElement(id, posX, posY - 1, element_beside))
        {
            if (edgeCover != null)
            {
                edgeCover.SetActive(false);
            }
            else
            {
                edgeUp.SetActive(false);
            }
        }
        else if (sample_cover_extra != null && posY > 0 && levelData.GetElementId(posX, posY - 1) == string.Empty)
        {
            // The cover decoration is rolled only when the tile is not joined above and the
            // main-grid cell above is empty. A tile in row 0 or under a non-empty cell never gets
            // it.
            int random_probability = UnityEngine.Random.Range(0, 100) + 1;
            if (random_probability <= cover_extra_probability)
            {
                CloneGroundExtra(sample_cover_extra, objGroundNew, "_cover_plus");
            }
        }

        // down !!!!!!!!!!!! 
        if (posY < levelData.GetHeight() - 1 && IsGroundElement(id, posX, posY + 1, element_beside))
        {
            edgeDown.SetActive(false);
        }

        return objGroundNew;
    }

    /// <summary>
    /// Spawns the pickup unless its full name appears in the level's "removed_element" save list,
    /// which SaveRemovedElement fills. Collected keys, collections and almanacs therefore stay gone
    /// on replays. A saved entry matches only while the pickup keeps the same cell in the level
    /// data. Returns null when the pickup is skipped.
    /// </summary>
    GameObject CloneRemovedElement(string id, GameObject sample, float pos_x, float pos_y, float offset_x = 0, float offset_y = 0)
    {
        string section = "level" + currentLevel;
        List<string> removed_elements_list = levelData.GetListFromSave(section, "removed_element");
        bool is_removed = false;
        
        for (int i = 0; i < removed_elements_list.Count; i++)
        {
            if (removed_elements_list[i] == elemenName + id)
            {
                is_removed = true;
                break;
            }
        }

        if (!is_removed)
        {
            return CloneElement(id, sample, pos_x, pos_y, offset_x, offset_y);
        }

        return null;
    }

    /// <summary>
    /// A gold key also counts one up in "collected_keys". A missing value starts at 0. A value that
    /// cannot be parsed throws.
    /// </summary>
    public void SaveRemovedElement(string element_name, bool is_goldkey = false)
    {
        // Entries go to the section "level" plus the current number, the same section
        // CloneRemovedElement reads back.
        string section = "level" + currentLevel;
        levelData.AddData(section, "removed_element", element_name);
        if (!is_goldkey)
        {
            return;
        }

        string collected_keys_text = levelData.GetValueFromSave(section, "collected_keys");
        int collected_keys_count = 0;
        if (collected_keys_text != string.Empty)
        {
            collected_keys_count = Int32.Parse(collected_keys_text);
        }
        
        // The count is read, incremented and written back as text; a saved "2" becomes "3".
        collected_keys_count++;
        levelData.UpdateValueSave(section, "collected_keys", collected_keys_count.ToString());
    }

    /// <summary>
    /// The hint's position from the level data is used as the local position unchanged, not scaled
    /// by 1.28 like grid cells. The target is looked up by its main-grid tile name. When no active
    /// object has that name, the hint panel receives null as the target.
    /// </summary>
    GameObject CloneHintElement(string id, GameObject sample, levelData element_data)
    {
        GameObject item = CloneElement(id, sample, element_data.PosX, element_data.PosY);

        GameObject target_element = GameObject.Find("element_" + element_data.TargetX + "_" + element_data.TargetY);

        pnlHint.Add(element_data.Id, item, target_element);
        return item;

    }

    /// <summary>
    /// Decorations keep their prefab's local transform under the tile because world position is not
    /// kept when parenting. The name is the tile's name plus the postfix, such as
    /// "element_4_2_plus".
    /// </summary>
    void CloneGroundExtra(GameObject sample, GameObject curent_element, string posfix)
    {
        Transform currentParentPos = curent_element.transform;
        GameObject tmpObj = Instantiate(sample);
        tmpObj.name = curent_element.name + posfix;
        tmpObj.transform.SetParent(currentParentPos, false);
    }

    /// <summary>
    /// Sets the world position and keeps the object's own z.
    /// </summary>
    void SetPosElement(GameObject element, float pos_x, float pos_y)
    {
        Vector3 tmpPos = new Vector3(pos_x, pos_y, element.GetComponent<Transform>().position.z);
        element.GetComponent<Transform>().position = tmpPos;
    }

    /// <summary>
    /// Snaps the camera onto the target in x and y and keeps the camera's z. InitLevel calls this
    /// right after placing the player, so the level opens centred on the player.
    /// </summary>
    void SetTargetCamera(GameObject camera, GameObject target)
    {
        camera.transform.position = new Vector3(target.transform.position.x, target.transform.position.y, camera.transform.position.z);
    }

    public float GetLevelHeight()
    {
        return levelData.GetHeight();
    }

    public float GetLevelWidth()
    {
        return levelData.GetWidth();
    }

    /// <summary>
    /// Appends a name to the "tutorials" section. Start calls this only after TutorialIsDone
    /// returned false, which keeps the level-1 entry from being added twice.
    /// </summary>
    public void AddTutorialToSave(string name)
    {
        levelData.AddData("tutorials", "tutorial", name);
    }

    public GameObject GetStartPlace()
    {
        return objStartPlace;
    }

    /// <summary>
    /// Picks the grid by whether the id contains "second_plan", then does an exact match against
    /// the list. A neighbour counts as joined only if its id is listed.
    /// </summary>
    bool IsGroundElement(string id, int target_pos_x, int target_pos_y, string[] element_beside)
    {
        string target_id;

        if (id.Contains(postfixSecondPlanName))
        {
            target_id = levelData.GetSecondPlanId(target_pos_x, target_pos_y);
        }
        else
        {
            target_id = levelData.GetElementId(target_pos_x, target_pos_y);
        }

        for (int  i= 0; i < element_beside.Length; i++)
        {
            if (target_id == element_beside[i])
            {
                return true;
            }
        }

        return false;

    }
    //---------------------------------------------------------------------------------------------------------------------------------------
    // работа с collider2D земли и создание
    void EnableBorderGround(int pos_x, int pos_y, string postfix)
    {
        // Re-shows one edge of the tile at (pos_x, pos_y). The search includes inactive children,
        // which is needed because hidden edges are inactive. It matches the tile name plus postfix
        // given in CloneSpecialGround, and does nothing when no active tile has the name.
        GameObject enCurrent = GameObject.Find("element_" + pos_x + "_" + pos_y);
        if (enCurrent)
        {
            Transform[] trList = enCurrent.GetComponentsInChildren<Transform>(true);
            foreach (Transform t in trList)
            {
                if (t.name == enCurrent.name + postfix)
                {
                    t.gameObject.SetActive(true);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Takes a removed ground tile's name in the form "element_x_y"; the second and third
    /// underscore-separated parts are parsed as column and row, and non-integer parts make
    /// Int32.Parse throw. For each neighbour that CompareElements reports, the edge facing the
    /// removed cell is shown again. Row y-1 gets its _down edge, row y+1 its _up edge, column x-1
    /// its _right edge and column x+1 its _left edge.
    /// </summary>
    public void UpdateBorderGround(string ground_name)
    {
        string[] tmpName = ground_name.Split('_');
        int posX = Int32.Parse(tmpName[1]);
        int posY = Int32.Parse(tmpName[2]);

        // Нижние
        if (levelData.CompareElements(posX, posY, posX, posY - 1))
        {
            EnableBorderGround(posX, posY - 1, "_down");
        }

        // Верхние
        if (levelData.CompareElements(posX, posY, posX, posY + 1))
        {
            EnableBorderGround(posX, posY + 1, "_up");
        }

        // Левые
        if (levelData.CompareElements(posX, posY, posX - 1, posY))
        {
            EnableBorderGround(posX - 1, posY, "_right");
        }
        // Право
        if (levelData.CompareElements(posX, posY, posX + 1, posY))
        {
            EnableBorderGround(posX + 1, posY, "_left");
        }
        //-------------------------------------------------------------------------
        RegenerateGroundColliders(posX, posY, true);
        // Each neighbour's line has corner insets that depend on whether the removed cell was
        // ground, so they are reshaped here. Each call finds the run through that neighbour and
        // reshapes the collider named after the run's start.
        FixGroundColliders(posX-1, posY);
        FixGroundColliders(posX+1, posY);
        FixGroundColliders(posX, posY-1);
        FixGroundColliders(posX, posY+1);
    }

    /// <summary>
    /// The runs through the cell are measured while it still holds its ground id, so they span the
    /// whole old line. Only then is the cell cleared, the old colliders destroyed by their start
    /// names, and the same spans scanned again. Example: a row of ground at columns 3 to 7 with
    /// column 5 removed measures start 3, size 5. After clearing, the rescan of columns 3 to 7
    /// creates lines of size 2 at column 3 and column 6.
    /// </summary>
    void RegenerateGroundColliders(int pos_x, int pos_y, bool need_fix_value = false)
    {
        int x_horz, y_horz, size_horz;
        GetPosAndSizeLine(pos_x, pos_y, 1, 0, out x_horz, out y_horz, out size_horz);
        int x_vert, y_vert, size_vert;
        GetPosAndSizeLine(pos_x, pos_y, 0, 1, out x_vert, out y_vert, out size_vert);

        if (need_fix_value)
        {
            levelData.SetElement(pos_x, pos_y, string.Empty);
        }

        DeleteOneLine(x_horz, y_horz);
        DeleteOneLine(x_vert, y_vert, verticalPostfix);

        GenerateHorizontalLine(y_horz, x_horz, x_horz + size_horz);
        GenerateVerticalLine(x_vert, y_vert, y_vert + size_vert);
    }

    /// <summary>
    /// Reshapes the existing horizontal and vertical colliders of the runs through a ground cell
    /// without recreating them; non-ground cells are left alone. If no collider starts at the run's
    /// first cell, the Fix methods return without change. This happens, for example, for a
    /// single-cell horizontal run under ground, which never got one.
    /// </summary>
    void FixGroundColliders(int pos_x, int pos_y) 
    {
        string current_value = levelData.GetElementId(pos_x, pos_y);
        if(!IsConstainsGround(current_value))
        {
            return;
        }

        int x_horz, y_horz, size_horz;
        GetPosAndSizeLine(pos_x, pos_y, 1, 0, out x_horz, out y_horz, out size_horz);
        int x_vert, y_vert, size_vert;
        GetPosAndSizeLine(pos_x, pos_y, 0, 1, out x_vert, out y_vert, out size_vert);

        FixHorizontalLine(x_horz, y_horz, size_horz);
        FixVerticalLine(x_vert, y_vert, size_vert);

    }

    /// <summary>
    /// Builds the whole collider set once: horizontal runs row by row, then vertical runs column by
    /// column. Only the main grid is read, so second-plan cells never get colliders.
    /// </summary>
    void GenerateGroundColliders()
    {
        int height = levelData.GetHeight();
        int width = levelData.GetWidth();

        for (int y = 0; y < height; y++)
        {
            GenerateHorizontalLine(y);
        }

        for (int x = 0; x < width; x++)
        {
            GenerateVerticalLine(x);
        }
    }

    /// <summary>
    /// Scans row y from x_beg up to, but not including, x_end, where -1 means the grid width. A run
    /// of two or more ground cells always gets a collider. A lone cell gets one only when the cell
    /// above is not ground, so a single cell under ground relies on its vertical line alone.
    /// </summary>
    void GenerateHorizontalLine(int y, int x_beg = 0, int x_end = -1)
    {
        if (x_end == -1)
        {
            x_end = levelData.GetWidth();
        }

        Transform parent_tr = GameObject.Find("obj_field_game").transform;

        for (int x = x_beg; x < x_end; x++)
        {
            string current_value = levelData.GetElementId(x, y);
            if(IsConstainsGround(current_value))
            {
                int tmp_size = GetSizeHorizontalLine(x, y);

                if (tmp_size == 1 ) 
                {
                    string upper_value = levelData.GetElementId(x, y - 1);
                    if(!(IsConstainsGround(upper_value)))
                    {
                        CreatePolygonHorizontal(x, y, tmp_size, parent_tr);
                    }
                }
                else if(tmp_size >= 2) 
                {
                    CreatePolygonHorizontal(x, y , tmp_size, parent_tr);
                }

                // Adding the run length lands on the cell right after the run, which is known not
                // to be ground, and the loop's own increment steps past it. A run at columns 2 to
                // 4 sends the scan on to column 6.
                x += tmp_size;   
            }          
        }
    }

    /// <summary>
    /// Scans down column x the same way, except that every run, even a single cell, gets a vertical
    /// collider.
    /// </summary>
    void GenerateVerticalLine(int x, int y_beg = 0, int y_end = -1)
    {
        if (y_end == -1)
        {
            y_end = levelData.GetHeight();
        }

        Transform parent_tr = GameObject.Find("obj_field_game").transform;

        for (int y = y_beg; y < y_end; y++)
        {
            string current_value = levelData.GetElementId(x, y);
            if (IsConstainsGround(current_value))
            {
                int tmp_size = GetSizeVerticalLine(x, y);
                if(tmp_size >= 1)        
                {
                    CreatePolygonVertical(x, y, tmp_size, parent_tr);
                }        
                // Skips the run and the non-ground cell after it, as in the horizontal scan.
                y += tmp_size;
            }
        }
    }

    /// <summary>
    /// Destroys the collider named after a run's start cell, if one exists. Unity removes it at the
    /// end of the frame, not immediately.
    /// </summary>
    void DeleteOneLine(int x, int y, string postfix = "")
    {
        GameObject ground_line = GameObject.Find(groundColliderName + "_" + x + "_" + y + postfix);
        if (ground_line != null)
        {
            Destroy(ground_line);
        }
    }

    /// <summary>
    /// Counts consecutive ground cells rightward from (x, y) by recursion, one call per cell, and
    /// returns 0 when (x, y) itself is not ground. The walk ends only at a non-ground id, so
    /// GetElementId must return a non-null id without "GROUND" past the grid's edge.
    /// </summary>
    int GetSizeHorizontalLine(int x, int y)
    {
        string current_value = levelData.GetElementId(x , y);
        if (IsConstainsGround(current_value))
        {
            return 1 + GetSizeHorizontalLine(x + 1, y);
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Counts consecutive ground cells downward, toward higher row numbers, in the same way.
    /// </summary>
    int GetSizeVerticalLine(int x, int y)
    {
        string current_value = levelData.GetElementId(x, y);
        if (IsConstainsGround(current_value))
        {
            return 1 + GetSizeVerticalLine(x, y + 1);
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Finds the run through (x, y) along (delta_x, delta_y) and returns its first cell and its
    /// length; the starting cell is counted even if it is not ground. Example with ground at
    /// columns 3 to 7 and x = 5: the backward walk visits 4, 3 and 2 and stops with start_count 3
    /// and target_x 3. The forward walk visits 6, 7 and 8 and stops with end_count 2, giving size
    /// 5.
    /// </summary>
    void GetPosAndSizeLine(int x, int y, int delta_x, int delta_y, out int target_x, out int target_y, out int target_size)
    {
        int tmpx = x;
        int tmpy = y;
        int start_count = 0;
        string current_value;
        do
        {
            start_count++;
            tmpx -= delta_x;
            tmpy -= delta_y;
            current_value = levelData.GetElementId(tmpx, tmpy);
        }
        while (IsConstainsGround(current_value));

        target_x = tmpx + delta_x;
        target_y = tmpy + delta_y;

        tmpx = x;
        tmpy = y;
        // end_count starts at -1 because the step that reaches the first non-ground cell also
        // increments it. In the backward walk, that extra step stands for the starting cell
        // itself.
        int end_count = -1;
        do
        {
            end_count++;
            tmpx += delta_x;
            tmpy += delta_y;
            current_value = levelData.GetElementId(tmpx, tmpy);
        }
        while (IsConstainsGround(current_value));

        target_size = start_count + end_count;
    }

    /// <summary>
    /// Ground is any id containing "GROUND", so GROUND002, GROUND007_RESPAWN, leaf and brick all
    /// get colliders and second-plan ids do not. A null id would throw.
    /// </summary>
    bool IsConstainsGround(string id)
    {
        return id.Contains("GROUND");
    }

    /// <summary>
    /// Names the collider after its run's start before shaping it. The shaping then sets its world
    /// position, which this SetParent call keeps.
    /// </summary>
    void CreatePolygonHorizontal(int x, int y, int size_x, Transform parent_tr)
    {   
        GameObject new_polygon = Instantiate(prfGroundPolygon);
        new_polygon.name = groundColliderName + "_" + x + "_" + y;
        new_polygon.transform.SetParent(parent_tr);
        FixHorizontalLine(x, y, size_x, new_polygon);
    }

    /// <summary>
    /// Vertical colliders are set to Untagged, while horizontal ones keep the prefab's tag, so tag
    /// checks can tell the two kinds apart.
    /// </summary>
    void CreatePolygonVertical(int x, int y, int size_y, Transform parent_tr)
    {
        GameObject new_polygon = Instantiate(prfGroundPolygon);
        new_polygon.tag = "Untagged";
        new_polygon.name = groundColliderName + "_" + x + "_" + y + verticalPostfix;
        new_polygon.transform.SetParent(parent_tr);
        FixVerticalLine(x, y, size_y, new_polygon);
    }

    /// <summary>
    /// Centres the collider on its run and builds a four-point outline one cell high. Each end's
    /// top and bottom corners sit half a cell beyond the end cell's centre, or at that centre when
    /// the cell directly above or below that end is ground. Example: a run at columns 3 to 7 in row
    /// 2 has tmp 2 and is centred at (6.4, -2.56). Its corners lie at ±3.2 horizontally and ±0.64
    /// vertically, and ground above column 3 pulls the top-left corner in to -2.56.
    /// </summary>
    void FixHorizontalLine(int x, int y, int size_x, GameObject obj = null)
    {
        GameObject ground_line = obj;

        float tmp;

        if (ground_line == null)
        {
            ground_line = GameObject.Find(groundColliderName + "_" + x + "_" + y);
            if (ground_line == null)
            {
                return;
            }
        }

        tmp = ((float)size_x - 1f) / 2;
        ground_line.transform.position = new Vector3((x + tmp) * 1.28f, -y * 1.28f);

        string id_left_up = levelData.GetElementId(x, y - 1);
        string id_right_up = levelData.GetElementId(x + size_x - 1, y - 1);
        string id_left_down = levelData.GetElementId(x, y + 1);
        string id_right_down = levelData.GetElementId(x + size_x - 1, y + 1);

        float value_left_up = 0.5f;
        float value_right_up = 0.5f;
        float value_left_down = 0.5f;
        float value_right_down = 0.5f;

        if (IsConstainsGround(id_left_up)) 
        {
            value_left_up = 0;
        }
        if(IsConstainsGround(id_right_up))
        {
            value_right_up = 0;
        }
        if(IsConstainsGround(id_left_down))
        {
            value_left_down = 0;
        }
        if (IsConstainsGround(id_right_down))
        {
            value_right_down = 0;
        }

        Vector2[] pts = new Vector2[4];
        pts[0] = new Vector2(-(value_left_up + tmp) * 1.28f , 1.28f * 0.5f);
        pts[1] = new Vector2((value_right_up + tmp) * 1.28f , 1.28f * 0.5f);
        pts[2] = new Vector2((value_right_down + tmp) * 1.28f, -1.28f * 0.5f);
        pts[3] = new Vector2(-(value_left_down + tmp) * 1.28f, -1.28f * 0.5f);

        ground_line.GetComponent<PolygonCollider2D>().points = pts;
    }

    /// <summary>
    /// The vertical counterpart: one cell wide and centred on the run's middle row. The top corners
    /// are pulled in to the top cell's centre when the cell left or right of the top cell is
    /// ground, and the bottom corners likewise from the bottom cell's side neighbours. A run of 3
    /// from row 1 in column 4 has tmp 1, centre (5.12, -2.56) and a full vertical reach of ±1.92.
    /// </summary>
    void FixVerticalLine(int x, int y, int size_y, GameObject obj = null)
    {
        GameObject ground_line = obj;

        float tmp;

        if (ground_line == null)
        {
            ground_line = GameObject.Find(groundColliderName + "_" + x + "_" + y + verticalPostfix);
            if (ground_line == null)
            {
                return;
            }
        }
        tmp = ((float)size_y - 1f) / 2;
        ground_line.transform.position = new Vector3(x * 1.28f, -(y + tmp) * 1.28f);

        string id_left_left = levelData.GetElementId(x - 1 , y);
        string id_right_right = levelData.GetElementId(x + 1 , y);
        string id_left_down = levelData.GetElementId(x - 1, y + size_y - 1);
        string id_right_down = levelData.GetElementId(x + 1, y + size_y - 1);

        float value_left_left = 0.5f;
        float value_right_right = 0.5f;
        float value_left_down = 0.5f;
        float value_right_down = 0.5f;

        if (IsConstainsGround(id_left_left))
        {
            value_left_left = 0;
        }
        if (IsConstainsGround(id_right_right))
        {
            value_right_right = 0;
        }
        if (IsConstainsGround(id_left_down))
        {
            value_left_down = 0;
        }
        if (IsConstainsGround(id_right_down))
        {
            value_right_down = 0;
        }

        Vector2[] pts = new Vector2[4];
        pts[0] = new Vector2(-1.28f * 0.5f, (value_left_left+tmp)*1.28f);
        pts[1] = new Vector2(1.28f * 0.5f, (value_right_right+tmp)*1.28f);
        pts[2] = new Vector2(1.28f * 0.5f, -(value_right_down+tmp)*1.28f);
        pts[3] = new Vector2(-1.28f * 0.5f, -(value_left_down+tmp)*1.28f);

        ground_line.GetComponent<PolygonCollider2D>().points = pts;
    }
    //***************************************************************************************

    /*
     * 1 only_part - за пределами box - все добавлять
     * 2 items_stuck - remave all = false
     */
    public int ThrowItems(bool only_part = false, bool items_stuck = false)
    {
        // Drops what the player carries as loose pickups at the player's position and returns how
        // many were dropped. With only_part set and feet present, only the feet drop; trunk plus
        // feet gives 1. With items_stuck set, each drop is made inert by ItemStuck and the
        // sideways nudges are skipped. One sound plays when at least one item dropped.
        float pos_x = objPlayer.transform.position.x;
        float pos_y = objPlayer.transform.position.y;
        float scale_x = objPlayer.transform.localScale.x;
        PresencePartsBody presence = gameObject.GetComponent<PlayerController>().GetAllowed();
        // Dropped items are named from the grid width, height and a counter, such as
        // "element_20_10_3" on a 20 by 10 grid. The counter suffix keeps them apart from tile
        // names of the form "element_x_y".
        string id = "_" + levelData.GetWidth() + "_" + levelData.GetHeight() + "_";
        int number_items = 0;
        bool can_activate = true;

        if(only_part && presence.Foots)
        {
            can_activate = false;
        }

        // The swamp hints are marked done for feet first, otherwise for the trunk.
        if (presence.Foots)
        {
            pnlHint.Done("HINT_STUCK_SWAMP_1", null, null, true);
        }
        else if (presence.Trunk)
        {
            pnlHint.Done("HINT_STUCK_SWAMP_2", null, null, true);
        }

        // The body drops 0.40 below the player and stays where it lands. The hands, like the wings
        // below, are nudged 0.2 to the right unless stuck.
        if (presence.Trunk && can_activate)
        {
            GameObject body = CloneElement(id + numberElementsExtra, prfItem1, pos_x, pos_y, 0, -0.40f);
            modelChangeSkin.SetSprBody(body);
            if (items_stuck)
            {
                ItemStuck(body);
            }
            numberElementsExtra++;
            number_items++;
        }

        if (presence.Hands && can_activate)
        {
            GameObject hands = CloneElement(id + numberElementsExtra, prfItem2, pos_x, pos_y, 0, 0.05f);
            modelChangeSkin.SetSprHands(hands);
            if (items_stuck)
            {
                ItemStuck(hands);
            }
            else
            {
                hands.transform.position = new Vector3(hands.transform.position.x + 0.2f, hands.transform.position.y, hands.transform.position.z);
            }
            numberElementsExtra++;
            number_items++;
        }

        // Feet drop regardless of only_part, 1 unit below the player and 0.08 times the player's x
        // scale to the side, and are nudged 0.2 to the left unless stuck.
        if (presence.Foots)
        {
            GameObject foots = CloneElement(id + numberElementsExtra, prfItem3, pos_x, pos_y, 0.08f * scale_x, -1f);
            modelChangeSkin.SetSprFoots(foots);
            // The feet's x scale is multiplied by the negated player scale. With player scale 1 a
            // positive scale turns negative; with -1 it stays positive.
            foots.transform.localScale = new Vector3(foots.transform.localScale.x * -scale_x, foots.transform.localScale.y, foots.transform.localScale.z);
            if (items_stuck)
            {
                ItemStuck(foots);
            }
            else
            {
                foots.transform.position = new Vector3(foots.transform.position.x - 0.2f, foots.transform.position.y, foots.transform.position.z);
            }
            numberElementsExtra++;
            number_items++;
        }

        if (presence.Wings && can_activate)
        {
            GameObject wings = CloneElement(id + numberElementsExtra, prfItem6, pos_x, pos_y, 0f, 0.05f);
            if (items_stuck)
            {
                ItemStuck(wings);
            }
            else
            {
                wings.transform.position = new Vector3(wings.transform.position.x + 0.2f, wings.transform.position.y, wings.transform.position.z);
            }
            numberElementsExtra++;
            number_items++;
        }

        // The inventory item is placed at the player through CloneInventary's -5000 sentinel.
        // CloneInventary returns null for an item number with no case, yet the item is still
        // counted here.
        if (presence.Item != (int)global::Item.ITEM_TYPES.EMPTY && can_activate)
        {
            GameObject inv = CloneInventary(presence.Item, -5000, -5000);
            if (items_stuck && inv != null)
            {
                ItemStuck(inv);
            }
            number_items++;
        }

        if (number_items > 0)
        {
            AudioSource aud_fell;

            if (items_stuck)
            {
                aud_fell = GameObject.Find("aud_destroy_2").GetComponent<AudioSource>();
            }
            else
            {
                aud_fell = GameObject.Find("aud_fell_down").GetComponent<AudioSource>();  
            }

            aud_fell.Play();
        }
        return number_items;
    }

    /// <summary>
    /// Spawns the item with the given ITEM_TYPES number beside the player. Passing -5000 for both
    /// coordinates, the default, means the player's position; any other pair is used as given.
    /// Items 4 to 6 are shifted by -0.3 times the player's x scale and pushed upward with a force
    /// of 600. An unmatched number yields null, but the name counter advances either way.
    /// </summary>
    public GameObject CloneInventary(int number_item, float pos_item_x = -5000, float pos_item_y = -5000)
    {
        float pos_x, pos_y;
        if(pos_item_x == -5000 && pos_item_y == -5000)
        {
            pos_x = objPlayer.transform.position.x;
            pos_y = objPlayer.transform.position.y;
        } else
        {
            pos_x = pos_item_x;
            pos_y = pos_item_y;
        }
        float scale_x = objPlayer.transform.localScale.x;

        string id = "_" + levelData.GetWidth() + "_" + levelData.GetHeight() + "_";
        GameObject newElement = null;

        switch (number_item)
        {
            case (int)Item.ITEM_TYPES.ITEM_1:                
                newElement = CloneElement(id + numberElementsExtra, prfItem1, pos_x, pos_y, 0f, -0.40f);
                modelChangeSkin.SetSprBody(newElement);
                break;
            case (int)Item.ITEM_TYPES.ITEM_2:
                newElement = CloneElement(id + numberElementsExtra, prfItem2, pos_x, pos_y, 0f, 0.05f);
                modelChangeSkin.SetSprHands(newElement);
                break;
            case (int) Item.ITEM_TYPES.ITEM_3:
                newElement = CloneElement(id + numberElementsExtra, prfItem3, pos_x, pos_y, 0.08f * scale_x, -1f);
                modelChangeSkin.SetSprFoots(newElement);
                break;
            case (int)global::Item.ITEM_TYPES.ITEM_4:
                newElement = CloneElement(id + numberElementsExtra, prfItem4, pos_x, pos_y, -0.3f * scale_x, 0f);
                ElementForce(newElement, 0f, 600);
                break;
            case (int)global::Item.ITEM_TYPES.ITEM_5:
                newElement = CloneElement(id + numberElementsExtra, prfItem5, pos_x, pos_y, -0.3f * scale_x, 0f);
                ElementForce(newElement, 0, 600);
                break;
            case (int)global::Item.ITEM_TYPES.ITEM_6:
                newElement = CloneElement(id + numberElementsExtra, prfItem6, pos_x, pos_y, -0.3f * scale_x, 0f);
                ElementForce(newElement, 0, 600);
                break;
        }
        numberElementsExtra++;

        return newElement;
    }

    /// <summary>
    /// Turns a dropped item into stuck scenery: objects holding particle systems in its hierarchy
    /// are destroyed, its tag is cleared, its mass is raised to 1000 and both its box and polygon
    /// colliders are disabled. The item must therefore have a Rigidbody2D and both collider types.
    /// A stuck overlay is then parented to it. Because local values are kept when parenting, the
    /// vector set just before becomes its local position, 0.3 above the item's origin.
    /// </summary>
    public void ItemStuck(GameObject item)
    {
        // убрать партикл-систему
        ParticleSystem[] particles = item.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem particle in particles)
        {
            Destroy(particle.gameObject);
        }
        item.tag = "Untagged";

        item.GetComponent<Rigidbody2D>().mass = 1000;
        Transform item_transform = item.transform;
        item.GetComponent<BoxCollider2D>().enabled = false;
        item.GetComponent<PolygonCollider2D>().enabled = false;

        GameObject stuck_item = Instantiate(prfGround8Stuck);
        stuck_item.transform.position = new Vector3(0, 0.3f, item_transform.position.z - 0.5f);
        stuck_item.transform.SetParent(item_transform, false);
    }

    /// <summary>
    /// AddForce uses the default force mode for a single call, so the resulting speed depends on
    /// the body's mass.
    /// </summary>
    void ElementForce(GameObject item, float force_x, float force_y)
    {
        Rigidbody2D rb = item.GetComponent<Rigidbody2D>();
        rb.AddForce(new Vector2(force_x, force_y));
    }

    /// <summary>
    /// Start must have found fx_player_train before this is called.
    /// </summary>
    public void SetActivePlayerTrain(bool active)
    {
        fxPlayerTrain.SetActive(active);
    }

    /// <summary>
    /// All scene changes go through the "loading" scene, with the destination stored in
    /// objGlobal.sceneLoad first. Restarting requests "level" without touching
    /// objGlobal.selectLevel, which Start reads to choose the level.
    /// </summary>
    public void RestartLevel()
    {
        objGlobal.sceneLoad = "level";
        SceneManager.LoadScene("loading");
    }

    /// <summary>
    /// Also zeroes unlockLevel, which LoadNextLevel leaves unchanged; otherwise both methods
    /// request the menu.
    /// </summary>
    public void LoadMenu()
    {
        objGlobal.sceneLoad = "menu";
        objGlobal.unlockLevel = 0;
        SceneManager.LoadScene("loading");
    }

    public void LoadNextLevel()
    {
        objGlobal.sceneLoad = "menu";
        SceneManager.LoadScene("loading");
    }

    /// <summary>
    /// The save holds a timestamp and the seconds that were left at that moment. If any of the
    /// seven values is missing, a fresh five-minute countdown is saved from now; otherwise the
    /// values are parsed, and a malformed one throws. Remaining time is the saved count minus the
    /// time elapsed since the timestamp. A value saved 200 seconds ago with 300 left gives 100,
    /// which is saved again and run by the timer. Zero or less makes the reward available at once.
    /// </summary>
    void FreeRewardInit()
    {
        string year_text = levelData.GetValueFromSave("reward", "year");
        string month_text = levelData.GetValueFromSave("reward", "month");
        string day_text = levelData.GetValueFromSave("reward", "day");
        string hour_text = levelData.GetValueFromSave("reward", "hour");
        string minute_text = levelData.GetValueFromSave("reward", "minute");
        string second_text = levelData.GetValueFromSave("reward", "second");
        string counter_text = levelData.GetValueFromSave("reward", "counter");

        int year_value, month_value, day_value, hour_value, minute_value, second_value;
        DateTime save_time;
        double counter_value;

        if (year_text != string.Empty && month_text != string.Empty && day_text != string.Empty && hour_text != string.Empty && minute_text != string.Empty && second_text != string.Empty && counter_text != string.Empty)
        {
            year_value = Int32.Parse(year_text);
            month_value = Int32.Parse(month_text);
            day_value = Int32.Parse(day_text);
            hour_value = Int32.Parse(hour_text);
            minute_value = Int32.Parse(minute_text);
            second_value = Int32.Parse(second_text);
            counter_value = double.Parse(counter_text);

            save_time = new DateTime(year_value, month_value, day_value, hour_value, minute_value, second_value);
        }
        else
        {
            year_value = DateTime.Now.Year;
            month_value = DateTime.Now.Month;
            day_value = DateTime.Now.Day;
            hour_value = DateTime.Now.Hour;
            minute_value = DateTime.Now.Minute;
            second_value = DateTime.Now.Second;
            counter_value = FreeRewardGetCounterTime();
            save_time = new DateTime(year_value, month_value, day_value, hour_value, minute_value, second_value);
            FreeRewardUpdateSaves(year_value, month_value, day_value, hour_value, minute_value, second_value, counter_value);
        }
        DateTime curent = DateTime.Now;
        TimeSpan span = curent - save_time;
        // If the clock now reads earlier than the saved time, the span is negative and the
        // remaining time comes out above the saved count.
        double time_end = counter_value - span.TotalSeconds;

        if (time_end > 0)
        {
            // Re-saving with the current time keeps the pair consistent, so the next scene start
            // subtracts only the time passed from now on.
            FreeRewardUpdateSaves(curent.Year, curent.Month, curent.Day, curent.Hour, curent.Minute, curent.Second, time_end);
            freeRewardTime = (float) time_end;
            freeRewardTimerWork = true;
        }
        else
        {
            FreeRewarSetAvailable(true);
        }
    }

    /// <summary>
    /// Counts down with Time.deltaTime, which is scaled by Time.timeScale, so the countdown does
    /// not advance while the time scale is 0. Reaching zero clamps the time, stops the timer and
    /// makes the reward available.
    /// </summary>
    void FreeRewardTimer()
    {
        if (freeRewardTimerWork)
        {
            freeRewardTime -= Time.deltaTime;
            if (freeRewardTime <= 0)
            {
                freeRewardTime = 0;
                freeRewardTimerWork = false;
                FreeRewarSetAvailable(true);
            }
        }
    }

    void FreeRewarSetAvailable(bool available)
    {
        freeRewardAllowedTake = available;
    }

    public bool FreeRewardGetAvailable()
    {
        return freeRewardAllowedTake;
    }

    /// <summary>
    /// Every countdown lasts five minutes, that is 300 seconds.
    /// </summary>
    double FreeRewardGetCounterTime()
    {
        return new TimeSpan(0, 5, 0).TotalSeconds;
    }

    /// <summary>
    /// Restarts the countdown at 300 seconds from now, both in the save and in memory, and marks
    /// the reward as taken. For a positive count it adds that many gold keys, with the panel
    /// animation delayed by 0.5 seconds.
    /// </summary>
    public void FreeRewardTake(int count, Text alienCounter = null)
    {
        double next_time = FreeRewardGetCounterTime();
        DateTime now = DateTime.Now;
        FreeRewardUpdateSaves(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, next_time);
        FreeRewarSetAvailable(false);

        freeRewardTime = (float) next_time;
        freeRewardTimerWork = true;

        if(count > 0)
        {
            GoldkeyAdd(count, 0.5f, alienCounter);
        }
    }

    /// <summary>
    /// Each field is written as text under the "reward" section; FreeRewardInit reads them back
    /// with Int32.Parse and double.Parse.
    /// </summary>
    void FreeRewardUpdateSaves(int year, int month, int day, int hour, int minute, int second, double counter)
    {
        levelData.UpdateValueSave("reward", "year", year.ToString());
        levelData.UpdateValueSave("reward", "month", month.ToString());
        levelData.UpdateValueSave("reward", "day", day.ToString());
        levelData.UpdateValueSave("reward", "hour", hour.ToString());
        levelData.UpdateValueSave("reward", "minute", minute.ToString());
        levelData.UpdateValueSave("reward", "second", second.ToString());
        levelData.UpdateValueSave("reward", "counter", counter.ToString());
    }

    /// <summary>
    /// Returns the fractional seconds left, held at 0 once the countdown has ended.
    /// </summary>
    public float FreeRewardGetTime()
    {
        return freeRewardTime;
    }

    /// <summary>
    /// Changes the stored count and returns ModelGoldkey's result. The panel receives the change
    /// itself, not the returned value.
    /// </summary>
    public int GoldkeyAdd(int count, float delay = 0.5f, Text alienCounter = null)
    {
        int count_result = modelGoldkey.ChangeCount(count);
        pnlGoldKey.UpdateCountAnimated(count, alienCounter, 0.3f, delay);
        return count_result;
    }

    /// <summary>
    /// Formats whole seconds as minutes and zero-padded seconds: 125 gives "2:05" and 9 gives
    /// "0:09". Minutes are neither padded nor capped, so 3600 gives "60:00".
    /// </summary>
    public string TimeFormat(int time)
    {
        int minutes = time / 60;
        int seconds = time % 60;
        string seconds_text = seconds.ToString();
        if (seconds < 10)
        {
            seconds_text = "0" + seconds_text;
        }

        return minutes + ":" + seconds_text;
    }

    /// <summary>
    /// Gives the first child whose name contains "_icon" the next sprite from sprTutorialList and
    /// removes its NativeAdsAction component. The search includes inactive children and stops after
    /// one icon, so each banner uses at most one sprite. Once the list is used up banners are left
    /// untouched, and a banner without an icon child uses nothing.
    /// </summary>
    public void SetObjTutorial(GameObject parent)
    {
        if (tutCount < sprTutorialList.Count)
        {
            Transform[] trList = parent.GetComponentsInChildren<Transform>(true);
            foreach (Transform t in trList)
            {
                if (t.name.Contains("_icon"))
                {
                    Destroy(t.gameObject.GetComponent<NativeAdsAction>());
                    t.gameObject.GetComponent<SpriteRenderer>().sprite = sprTutorialList[tutCount];
                    tutCount++;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Passes -1 as the level for progress not tied to a level, with a step of 1; the overload
    /// below lets the caller choose the step.
    /// </summary>
    public void QuestChangeProgress(string category)
    {
        modelQuest.TryChangeProgress(category, -1, 1);
    }

    public void QuestChangeProgress(string category, int count)
    {
        modelQuest.TryChangeProgress(category, -1, count);
    }

    /// <summary>
    /// Steps progress by 1 for the given level.
    /// </summary>
    public void QuestChangeProgressWithLevel(string category, int level)
    {
        modelQuest.TryChangeProgress(category, level, 1);
    }
}
