using System;
using System.IO;
using System.Linq;
using Analytics;
using UnityEngine;
using Xunit;

// The engine stand-in is static state: one test at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

// One test a job of the game, each started where a button, a trigger or a frame starts it, then the
// rules that the jobs rest on.
public class JobTests : IDisposable {
    GameController game;
    /// <summary>
    /// xUnit makes one instance per test, so each test has its own folder.
    /// </summary>
    string saveFolder = Path.Combine (Path.GetTempPath (), "game-test-" + Guid.NewGuid ());

    /// <summary>
    /// The variable is set before Start because PlayerPrefs reloads whenever persistentDataPath
    /// changes, so each test begins with an empty save. timeScale is static and is reset because
    /// several tests leave it at 0.
    /// </summary>
    public JobTests () {
        Environment.SetEnvironmentVariable ("PERSISTENT_DATA_PATH", saveFolder);
        Time.timeScale = 1;
        game = Start ();
    }

    /// <summary>
    /// Removes this test's save folder with all of its contents.
    /// </summary>
    public void Dispose () {
        Directory.Delete (saveFolder, true);
    }

    /// <summary>
    /// Build adds the components, and only a frame (PlayerLoop.Frame) gives them Awake and Start,
    /// so one frame time is waited before the game is used.
    /// </summary>
    static GameController Start () {
        GameController game = GameScene.Build ();
        GameScene.Wait (GameScene.FrameTime);
        return game;
    }

    static int Held (ItemType type) {
        return InventoryBackpack.Instance.Count (type);
    }

    /// <summary>
    /// GameObject.Find sees only active objects, so a source that was used up throws a
    /// NullReferenceException here.
    /// </summary>
    static Collider Source (string name) {
        return GameObject.Find (name).GetComponent<Collider> ();
    }

    /// <summary>
    /// Hands the collider to each behaviour on the player object, as a physics trigger would. A
    /// message with no receiver is only logged.
    /// </summary>
    static void Enter (string source) {
        GameObject.Find ("FPSController").SendMessage ("OnTriggerEnter", Source (source));
    }

    [Fact]
    public void FirstStartGivesFistsSavesAndShowsTheIntro () {
        Assert.Equal (1, Held (ItemType.Fists));
        Assert.True (game.weaponController.weapons[0].model.activeSelf);
        Assert.True (game.intro.activeSelf);
        Assert.Equal (1, PlayerPrefs.GetInt ("item0"));
        game.RestartWithAds ();
        game = Start ();
        Assert.False (game.intro.activeSelf);
        Assert.Equal (1, Held (ItemType.Fists));
        Assert.Equal ("ad missiontrigger1", GBNHZshow.Instance.events.Last ());
    }

    [Fact]
    public void SaveAndLoadKeepTheGame () {
        game.LootTheItem (ItemType.Wood, 3);
        game.LootTheItem (ItemType.SmallBag);
        game.Wear (ItemType.SmallBag);
        game.PlayerXPAdd (20);
        game.GimmeMoney (42);
        game.Day = 3;
        game.daynight.stime = 200;
        game.playerData.maxEnergyCurrent = 70;
        game.playerData.energyCurrent = 80;
        game.playerData.fulnessCurrent = 60;
        game.weaponController.weapons[1].Durability = 40;
        game.weaponController.weapons[1].isEnchanted = true;
        game.clothController.clothes[ItemType.Hat].Durability = 7;
        game.SaveAllItems ();
        game = Start ();
        Assert.Equal (3, Held (ItemType.Wood));
        // InventorySize counts kinds, not pieces: Fists and Wood make 2, because the SmallBag is
        // being worn.
        Assert.Equal (2, game.playerData.InventorySize);
        Assert.Equal (25, game.playerData.InventoryMaxSize);
        Assert.Equal (ItemType.SmallBag, game.clothController.weared[Slot.bag].Stats.type);
        Assert.Equal (new[] { 2, 20, 30, 15, 42, 3 }, new[] { game.playerLVL, game.playerXP, game.playerXPtogetLVL, game.playerXPtogetLVLprev, game.scores, game.Day });
        Assert.Equal (200, game.daynight.stime, 0);
        Assert.Equal (70, game.playerData.maxEnergyCurrent, 0);
        Assert.Equal (60, game.playerData.fulnessCurrent, 0);
        Assert.Equal (80, game.playerData.energyCurrent);
        Assert.Equal (40, game.weaponController.weapons[1].Durability);
        Assert.True (game.weaponController.weapons[1].isEnchanted);
        Assert.Equal (7, game.clothController.clothes[ItemType.Hat].Durability);
        Assert.True (File.Exists (Path.Combine (Application.persistentDataPath, "fogOfWar")));
        Assert.Equal (game.fog.size, game.fog.mask.width);
    }

    [Fact]
    public void SavedHealthIsAPercentAndThePlayerComesBackLifted () {
        game.LootTheItem (ItemType.Jacket);
        game.Wear (ItemType.Jacket);
        // With the jacket's maximum of 120, health 60 is saved as 50 percent and comes back as 60.
        game.playerData.healthCurrent = 60;
        game.pltr.position = new Vector3 (5.7f, 1, -3.2f);
        game.pltr.rotation = Quaternion.Euler (0, 90.7f, 0);
        game.SaveAllItems ();
        Assert.Equal (50, PlayerPrefs.GetInt ("Health"));
        game = Start ();
        Assert.Equal (120, game.playerData.healthMax);
        Assert.Equal (60, game.playerData.healthCurrent, 0);
        Vector3 position = GameObject.Find ("FPSController").transform.position;
        // x 5.7 and z -3.2 come back as 5 and -3, cut toward zero, and y 1 comes back as 3. The
        // yaw of 90.7 comes back as 90.
        Assert.Equal (new[] { 5f, 3, -3 }, new[] { position.x, position.y, position.z });
        Assert.Equal (90, game.pltr.rotation.eulerAngles.y);
    }

    [Fact]
    public void OneAwardRaisesSeveralLevelsWithOneNotice () {
        // The ad log is static and keeps entries from earlier tests, so only its growth is
        // checked.
        int notices = GBNHZshow.Instance.events.Count;
        // From level 1, 50 XP must reach level 3 with thresholds of 75 and 30, while adding a
        // single ad notice.
        game.PlayerXPAdd (50);
        Assert.Equal (3, game.playerLVL);
        Assert.Equal (75, game.playerXPtogetLVL);
        Assert.Equal (30, game.playerXPtogetLVLprev);
        Assert.Equal (notices + 1, GBNHZshow.Instance.events.Count);
        Assert.Equal ("Begin Timed-Event Level 3", Flurry.Instance.events.Last ());
        game.Debug_LevelUp ();
        Assert.Equal (4, game.playerLVL);
        Assert.Equal (120, game.playerXPtogetLVL);
    }

    [Fact]
    public void LootInReachFollowsTheTriggers () {
        Enter ("Tree");
        Assert.True (game.btnLoot.activeSelf);
        Assert.Equal (new[] { Source ("Tree") }, game.lootsInRange);
        GameObject.Find ("FPSController").SendMessage ("OnTriggerExit", Source ("Tree"));
        Assert.False (game.btnLoot.activeSelf);
        Assert.Empty (game.lootsInRange);
    }

    [Fact]
    public void HarvestWorksThenGivesBetweenStartAndMostAndUsesUpTheSource () {
        Enter ("Tree");
        game.WantToLootTheItem ();
        Assert.Equal (0.01f, Time.timeScale);
        GameScene.Wait (4);
        Assert.Equal (1, Time.timeScale);
        Assert.InRange (Held (ItemType.Wood), 1, 4);
        Assert.Null (GameObject.Find ("Tree"));
        Assert.Empty (game.lootsInRange);
        Assert.False (game.btnLoot.activeSelf);
    }

    [Fact]
    public void FishWaterAndTreasureGiveTheirOwn () {
        Enter ("Lake");
        game.LootTheItem ();
        Assert.Equal (1, Held (ItemType.Bottle));
        // Cleared so that only the source entered next is in reach.
        game.lootsInRange.Clear ();
        Enter ("Treasure");
        game.LootTheItem ();
        Assert.Equal (100, game.scores);
        game.lootsInRange.Clear ();
        Enter ("FishSpot");
        // Fish come by chance, and the wide range of 10 to 80 over 200 tries keeps the test from
        // failing at random.
        for (int i = 0; i < 200; i++) {
            game.LootTheItem ();
        }
        Assert.InRange (Held (ItemType.Fish), 10, 80);
    }

    [Fact]
    public void AFullBackpackRefusesNewTypesButGrowsHeldOnes () {
        // With a limit of one kind, the Fists fill the backpack: Wood, a new kind, is refused,
        // while two more Fists join the kind already held.
        game.playerData.InventoryMaxSize = 1;
        Enter ("Tree");
        game.LootTheItem ();
        Assert.Equal (0, Held (ItemType.Wood));
        Assert.Equal ("Inventory is full", game.lootJournal.lines.Last ().text);
        game.LootTheItem (ItemType.Fists, 2);
        Assert.Equal (3, Held (ItemType.Fists));
    }

    [Fact]
    public void ALootBoxOpensAndAnEmptiedBoxIsGone () {
        Enter ("Box");
        game.LootTheItem ();
        // Time stops while the box is open, and the inventory box shows the backpack's Fists.
        Assert.True (game.weaponController.BoxPanel.activeSelf);
        Assert.Equal (0, Time.timeScale);
        Assert.Equal (2, BoxPack.Instance.Count (ItemType.Meat));
        Assert.Equal (1, InventoryBackpackBox.Instance.Count (ItemType.Fists));
        // Closing after one Meat is taken writes the counts 1 and 1 back into whatToLoot and
        // empties BoxPack. Emptying the box entirely removes it from the scene.
        BoxPack.Instance.RemoveItem (ItemType.Meat);
        game.poot2backpack ();
        LootItem box = Source ("Box").GetComponent<LootItem> ();
        Assert.Equal (new[] { 1, 1 }, box.whatToLoot.Select (ci => ci.count));
        Assert.Empty (BoxPack.Instance.itemsDictionary);
        game.LootTheItem ();
        BoxPack.Instance.RemoveItem (ItemType.Meat);
        BoxPack.Instance.RemoveItem (ItemType.AntiRad, true);
        game.poot2backpack ();
        Assert.Null (GameObject.Find ("Box"));
    }

    [Fact]
    public void WaterIsCollectedInWaterAndTheButtonComesBack () {
        game.LootTheWater ();
        Assert.Equal (0, Held (ItemType.Bottle));
        // The frame after the move lets Update, as in SwimmingController, see the new height
        // before the next try.
        game.pltr.position = new Vector3 (0, -1, 0);
        GameScene.Wait (GameScene.FrameTime);
        game.LootTheWater ();
        Assert.Equal (1, Held (ItemType.Bottle));
        // The water button stays hidden after a collection and is back after 2.1 seconds.
        Assert.False (game.btnCollectWater.activeSelf);
        GameScene.Wait (2.1f);
        Assert.True (game.btnCollectWater.activeSelf);
    }

    [Fact]
    public void CraftingTurnsTheIngredientsIntoTheResult () {
        game.LootTheItem (ItemType.Wood, 2);
        game.LootTheItem (ItemType.Stone, 1);
        // Two Wood and one Stone make the recipe button active, so Find sees it. After crafting,
        // the button is inactive and no longer found.
        Assert.NotNull (GameObject.Find ("AxeRecipeButton"));
        game.CraftItem (GameScene.recipes["AxeRecipe"]);
        Assert.Equal (new[] { 1, 0, 0 }, new[] { Held (ItemType.Axe), Held (ItemType.Wood), Held (ItemType.Stone) });
        Assert.Null (GameObject.Find ("AxeRecipeButton"));
        Assert.Equal (2, game.playerData.InventorySize);
    }

    [Fact]
    public void ACraftThatDoesNotFitKeepsItsIngredients () {
        game.LootTheItem (ItemType.Wood, 2);
        game.LootTheItem (ItemType.Stone, 1);
        // Fists, Wood and Stone already fill the limit of 3, so the Axe has no room. Nothing is
        // taken, even though the craft would use up the Wood and Stone.
        game.playerData.InventoryMaxSize = 3;
        game.CraftItem (GameScene.recipes["AxeRecipe"]);
        Assert.Equal (new[] { 0, 2, 1 }, new[] { Held (ItemType.Axe), Held (ItemType.Wood), Held (ItemType.Stone) });
    }

    [Fact]
    public void CookingTurnsOneMeatIntoFriedMeat () {
        game.LootTheItem (ItemType.Meat, 2);
        // Fists and Meat fill the limit of 2, so the first Cook has no room for FriedMeat and
        // changes nothing.
        game.playerData.InventoryMaxSize = 2;
        game.Cook ();
        Assert.Equal (2, Held (ItemType.Meat));
        game.playerData.InventoryMaxSize = 20;
        game.Cook ();
        Assert.Equal (1, Held (ItemType.Meat));
        Assert.Equal (1, Held (ItemType.FriedMeat));
    }

    [Fact]
    public void EatingAddsTheFoodAndNothingHeldDoesNothing () {
        game.playerData.fulnessCurrent = 50;
        game.playerData.warmcurrent = 90;
        game.LootTheItem (ItemType.FriedMeat);
        game.LootTheItem (ItemType.AntiRad);
        // Together the two items take fulness from 50 to 85 and warmth from 90 to 100. Eating
        // FriedMeat again with none left changes nothing.
        game.Eat (ItemType.FriedMeat);
        game.Eat (ItemType.AntiRad);
        Assert.Equal (85, game.playerData.fulnessCurrent);
        Assert.Equal (100, game.playerData.warmcurrent);
        game.Eat (ItemType.FriedMeat);
        Assert.Equal (85, game.playerData.fulnessCurrent);
    }

    [Fact]
    public void WearingAddsBonusesAndABiggerBagReplacesASmallerOne () {
        game.LootTheItem (ItemType.Jacket);
        game.Wear (ItemType.Jacket);
        Assert.Equal (120, game.playerData.healthMax);
        Assert.True (game.Body.SlotImage.enabled);
        Assert.Equal (ItemType.Jacket, game.Body.Type);
        game.LootTheItem (ItemType.SmallBag);
        game.LootTheItem (ItemType.BigBag);
        game.Wear (ItemType.SmallBag);
        game.Wear (ItemType.BigBag);
        Assert.Equal (30, game.playerData.InventoryMaxSize);
        Assert.Equal (ItemType.BigBag, game.clothController.weared[Slot.bag].Stats.type);
    }

    [Fact]
    public void AWornSlotAndABiggerBagTakeNoSecondItem () {
        game.LootTheItem (ItemType.Jacket, 2);
        game.LootTheItem (ItemType.BigBag);
        game.LootTheItem (ItemType.SmallBag);
        // A second Jacket on the filled body slot and a SmallBag after the BigBag are both
        // refused, so each bonus counts once.
        game.Wear (ItemType.Jacket);
        game.Wear (ItemType.Jacket);
        game.Wear (ItemType.BigBag);
        game.Wear (ItemType.SmallBag);
        Assert.Equal (new[] { 1, 1 }, new[] { Held (ItemType.Jacket), Held (ItemType.SmallBag) });
        Assert.Equal (120, game.playerData.healthMax);
        Assert.Equal (30, game.playerData.InventoryMaxSize);
    }

    [Fact]
    public void EquippingChangesTheToolTheSlotAndTheWeapon () {
        game.LootTheItem (ItemType.Axe);
        game.Equip (ItemType.Axe);
        Assert.Equal ("Axe", WeaponsStrenght.Instance.screenItem.ToolImage.sprite.name);
        Assert.Equal (ItemType.Axe, InventoryEquipped.Instance.itemsDictionary.Keys.Single ());
        Assert.True (game.weaponController.weapons[1].model.activeSelf);
        Assert.False (game.weaponController.weapons[0].model.activeSelf);
    }

    [Fact]
    public void BuildingPlacesOnTheGroundOrIsCancelled () {
        game.LootTheItem (ItemType.Campfire, 2);
        // Create puts the Campfire on the ground plane at z 2, uses up one Campfire and shrinks
        // the button to 0.
        game.UseItem ((int)ItemType.Campfire);
        Creator creator = GameObject.Find ("Creator").GetComponent<Creator> ();
        Assert.Equal (-1000, creator.obj.transform.position.y);
        Assert.Equal (1, game.btnCreator.transform.localScale.x);
        creator.Create ();
        Assert.Equal (new[] { 0f, 2 }, new[] { creator.obj.transform.position.y, creator.obj.transform.position.z });
        Assert.Equal (1, Held (ItemType.Campfire));
        Assert.Equal (0, game.btnCreator.transform.localScale.x);
        game.UseItem ((int)ItemType.Campfire);
        // Kept before Cancel so the cancelled object can be checked. The check uses == because a
        // destroyed Object equals null while the reference is not null, which Assert.Null would
        // reject.
        GameObject cancelled = creator.obj;
        creator.Cancel ();
        Assert.True (cancelled == null);
        Assert.Equal (1, Held (ItemType.Campfire));
    }

    [Fact]
    public void RoughSleepShowsWhenTiredAndRestores () {
        // Energy at 10 of a maximum of 20 must bring up the rough sleep offer within 16 seconds.
        // Sleeping then moves stime on by about 110 and fills energy.
        game.playerData.maxEnergyCurrent = 20;
        game.playerData.energyCurrent = 10;
        GameScene.Wait (16);
        Assert.True (game.roughSleep.activeSelf);
        float stime = game.daynight.stime;
        game.BtnRoughSleep ();
        GameScene.Wait (5);
        Assert.InRange (game.daynight.stime - stime, 107, 112);
        Assert.InRange (game.playerData.maxEnergyCurrent, 65, 70);
        Assert.Equal (100, game.playerData.energyCurrent);
        Assert.False (game.roughSleep.activeSelf);
    }

    [Fact]
    public void DeathShowsTheLoseScreenAndResurrectionRestores () {
        // With no fulness and 0.5 health, the player dies within a second. Resurrection undoes the
        // lose screen, the stopped time and the inactive controller.
        game.playerData.fulnessCurrent = 0;
        game.playerData.healthCurrent = 0.5f;
        GameScene.Wait (1);
        Assert.True (game.ScreenLose.activeSelf);
        Assert.Equal (0, Time.timeScale);
        Assert.False (game.playerController.isActive);
        game.RecurrectPlayer ();
        Assert.Equal (100, game.playerData.healthCurrent);
        Assert.Equal (1, Time.timeScale);
        Assert.False (game.ScreenLose.activeSelf);
        Assert.True (game.playerController.isActive);
    }

    [Fact]
    public void PauseIntroAndTutorial () {
        // OpenTutor toggles the tutorial, stopping time when it opens and restarting it when it
        // closes.
        game.SetPause (true);
        Assert.Equal (GameState.Pause, game.playerData.gameState);
        Assert.Equal (0, Time.timeScale);
        game.SwitchIntro (true);
        Assert.False (game.intro.activeSelf);
        game.LoadMission ();
        Assert.True (game.intro.activeSelf);
        Assert.Equal (1, Time.timeScale);
        game.OpenTutor ();
        Assert.True (game.tutor.activeSelf);
        Assert.Equal (0, Time.timeScale);
        game.OpenTutor ();
        Assert.Equal (1, Time.timeScale);
    }

    [Fact]
    public void ANewGameWipesTheSaveAndReloads () {
        game.GimmeMoney (10);
        game.SaveAllItems ();
        // Replay deletes the scores key but keeps tutor. A second later, a new GameController with
        // 0 scores has taken over.
        game.Replay ();
        Assert.False (PlayerPrefs.HasKey ("scores"));
        Assert.True (PlayerPrefs.HasKey ("tutor"));
        GameScene.Wait (1);
        Assert.NotSame (game, GameController.Instance);
        Assert.Equal (0, GameController.Instance.scores);
    }

    [Fact]
    public void ExitToMenuSavesMoneyAndCountsTheAd () {
        game.playerController.money = 7;
        // After LoadMenu has asked for a scene load, Wait is expected to return false.
        game.LoadMenu ();
        Assert.Equal (7, PlayerPrefs.GetInt ("money"));
        Assert.Equal (1, PlayerPrefs.GetInt ("ADS_EXITTOMENU"));
        Assert.False (GameScene.Wait (GameScene.FrameTime));
    }

    [Fact]
    public void BuiltBridgesComeBackOnStart () {
        BridgeController.Instance.BuildBridge (1);
        Assert.NotNull (GameObject.Find ("Bridge1"));
        Assert.Null (GameObject.Find ("BridgeTrigger1"));
        game.SaveAllItems ();
        // The flags must read false for bridge 0 and true for the built bridge 1, and its block
        // must be gone.
        Start ();
        Assert.Equal (new[] { false, true }, BridgeController.Instance.bridgeBuilded);
        Assert.Null (GameObject.Find ("BridgeBlock1"));
    }

    [Fact]
    public void FramesTurnTheDayAndTheScores () {
        // stime passes 360 within a second, which makes day 2. The indicator's z angle follows 180
        // minus stime.
        game.daynight.stime = 359.9f;
        GameScene.Wait (1);
        Assert.Equal (2, game.Day);
        Assert.Equal (180 - game.daynight.stime, game.dayNightIndicator.rotation.eulerAngles.z, 0.1);
        // keysDown is cleared at the end of each frame, so P counts as pressed for exactly one
        // frame.
        Input.keysDown.Add (KeyCode.P);
        GameScene.Wait (GameScene.FrameTime);
        game.GimmeMoney (5);
        Assert.Equal ("1000005", game.scoreText.text);
        game.AddEnergy (-10);
        Assert.Equal (90, game.playerData.energyCurrent);
    }
}
