// The "game" scene as Unity's loader makes it: every object and reference the scripts read, named as
// they find them, with the fields the inspector sets. Art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the whole scene in code and drives it: Build makes every object and wires the references,
/// Wait runs frames and rebuilds when the game reloads itself, and Argument and Show turn command
/// words into values and print the state.
/// </summary>
public static class GameScene {
    /// <summary>
    /// Seconds each frame advances; Command returns this for most commands, so one command runs one
    /// frame, and "wait 1" runs about 50.
    /// </summary>
    public const float FrameTime = 0.02f;
    /// <summary>
    /// Keyed by recipe name, such as "AxeRecipe", so that Argument can turn a typed name into its
    /// recipe.
    /// </summary>
    public static Dictionary<string, CraftingRecipe> recipes;
    // The panels, buttons and things in hand that `show` lists while they are shown.
    static List<GameObject> shown;

    /// <summary>
    /// A bare object; Find-style lookups by name, such as the one in Argument, see it only while it
    /// is active.
    /// </summary>
    static GameObject Obj (string name, bool active = true) {
        GameObject go = new GameObject (name);
        go.SetActive (active);
        return go;
    }

    /// <summary>
    /// Like Obj, but the object goes into shown, so Show lists it while Visible holds.
    /// </summary>
    static GameObject Ui (string name, bool active) {
        GameObject go = Obj (name, active);
        shown.Add (go);
        return go;
    }

    /// <summary>
    /// Each component gets its own new active object, named as given.
    /// </summary>
    static T Add<T> (string name) where T : Component, new () {
        return Obj (name).AddComponent<T> ();
    }

    /// <summary>
    /// Names carry their index: Many&lt;Text&gt; ("QuickSlot", 3) makes QuickSlot0, QuickSlot1 and
    /// QuickSlot2.
    /// </summary>
    static T[] Many<T> (string name, int count) where T : Component, new () {
        return Enumerable.Range (0, count).Select (i => Add<T> (name + i)).ToArray ();
    }

    static CraftingIngredient Ingredient (ItemType type, int count) {
        return new CraftingIngredient { type = type, count = count };
    }

    /// <summary>
    /// The key comes from the result, so ItemType.Axe gives "AxeRecipe"; a second recipe for the
    /// same result replaces the first in recipes.
    /// </summary>
    static CraftingRecipe Recipe (ItemType result, params CraftingIngredient[] ingredients) {
        CraftingRecipe recipe = new CraftingRecipe { name = result + "Recipe", result = result, ingredients = ingredients };
        recipes[recipe.name] = recipe;
        return recipe;
    }

    // A loot source: the most of each resource, from 1 up, each unit above 1 on a 50 percent chance.
    static LootItem Loot (string name, ItemType type, bool isFinite, params CraftingIngredient[] whatToLoot) {
        GameObject go = Obj (name);
        // LootItem requires a Collider, and Argument hands that Collider to the commands that name
        // this object.
        go.AddComponent<Collider> ();
        LootItem loot = go.AddComponent<LootItem> ();
        loot.type = type;
        loot.isFinite = isFinite;
        // Every source is harvested in place unless changed afterwards, as the Box is below.
        loot.doDestroyObject = true;
        loot.whatToLoot = whatToLoot.ToList ();
        // One entry per resource; a source with no resources, such as FishSpot, gets empty arrays.
        loot.startCount = whatToLoot.Select (ci => 1).ToArray ();
        loot.P = whatToLoot.Select (ci => 50).ToArray ();
        return loot;
    }

    static ArmoryItemSprite Armory (string name) {
        ArmoryItemSprite slot = Add<ArmoryItemSprite> (name);
        // The Image sits on the slot's own object and starts hidden until UpdateSprites turns it
        // on.
        slot.SlotImage = slot.gameObject.AddComponent<Image> ();
        slot.SlotImage.enabled = false;
        return slot;
    }

    public static GameController Build () {
        // Starts from nothing, so a reload through Wait drops the old frames and any pending scene
        // request.
        PlayerLoop.Clear ();
        SceneManager.loading = null;
        // New lists, so a rebuild does not keep showing or finding the objects of the scene before
        // it.
        shown = new List<GameObject> ();
        recipes = new Dictionary<string, CraftingRecipe> ();

        // Each type once; Campfire alone gets a prefab object, which makes it the one item that is
        // built.
        ItemStats[] items = {
            new ItemStats { type = ItemType.Fists },
            new FoodStats { type = ItemType.Fish, healingAmount = 5, fulnessAmount = 20 },
            new FoodStats { type = ItemType.Bottle, energyAmount = 10, waterAmount = 40 },
            new FoodStats { type = ItemType.Meat, healingAmount = -5, fulnessAmount = 15 },
            new FoodStats { type = ItemType.FriedMeat, healingAmount = 10, energyAmount = 10, fulnessAmount = 35 },
            new FoodStats { type = ItemType.AntiRad, healingAmount = 20 },
            new ItemStats { type = ItemType.Wood },
            new ItemStats { type = ItemType.Stone },
            new ItemStats { type = ItemType.Axe },
            new ClothesStats { type = ItemType.Hat, slot = Slot.head, AddWarm = 10, WarmCoaf = 0.2f, DurabilityMax = 50 },
            new ClothesStats { type = ItemType.Jacket, slot = Slot.body, AddHealth = 20, AddWarm = 30, WarmCoaf = 0.5f, DurabilityMax = 100 },
            new ClothesStats { type = ItemType.SmallBag, slot = Slot.bag, BagSlotAdd = 5, DurabilityMax = 100 },
            new ClothesStats { type = ItemType.BigBag, slot = Slot.bag, BagSlotAdd = 10, DurabilityMax = 150 },
            new ItemStats { type = ItemType.Campfire, prefab = Obj ("Campfire") }
        };
        foreach (ItemStats item in items) {
            // Both names come from the enum, e.g. "FriedMeat"; the sprite below takes the same
            // name.
            item.name = item.itemName = item.type.ToString ();
            item.inventoryItemSprite = new Sprite { name = item.itemName };
        }
        Add<ItemsSetup> ("ItemsSetup").items = items;

        // Two wood and one stone; the recipe is kept so RecipeDetails can show it.
        CraftingRecipe axe = Recipe (ItemType.Axe, Ingredient (ItemType.Wood, 2), Ingredient (ItemType.Stone, 1));
        Recipe (ItemType.Campfire, Ingredient (ItemType.Wood, 3), Ingredient (ItemType.Stone, 2));
        RecipesWindow recipesWindow = Add<RecipesWindow> ("RecipesWindow");
        recipesWindow.recipes = recipes.Values.ToArray ();
        // Dictionary keys and values enumerate in the same order, so button i belongs to recipe i:
        // "AxeRecipeButton", then "CampfireRecipeButton", both hidden.
        recipesWindow.buttons = recipes.Keys.Select (name => Ui (name + "Button", false)).ToArray ();
        RecipeDetails details = Add<RecipeDetails> ("RecipeDetails");
        details.recipe = axe;
        // One count text for each of the axe's two ingredients.
        details.counts = Many<Text> ("AxeIngredient", 2);

        InventoryBackpack backpack = Add<InventoryBackpack> ("InventoryBackpack");
        backpack.gridLayoutGroup = backpack.gameObject.AddComponent<GridLayoutGroup> ();
        // UpdateEmptyButtons shows the first InventoryMaxSize − InventorySize of these, e.g. 20 −
        // 3 = 17.
        backpack.emptyButtons = Enumerable.Range (0, 40).Select (i => Obj ("EmptySlot" + i)).ToArray ();
        Add<InventoryBackpackBox> ("InventoryBackpackBox");
        BoxPack boxPack = Add<BoxPack> ("BoxPack");
        boxPack.gridLayoutGroup = boxPack.gameObject.AddComponent<GridLayoutGroup> ();
        Add<InventoryEquipped> ("InventoryEquipped");
        InventoryHotPanel hotPanel = Add<InventoryHotPanel> ("InventoryHotPanel");
        // Slot i shows the count of types[i]: Meat goes to QuickSlot0, and UpdateItemCount ignores
        // any type not listed here.
        hotPanel.types = new[] { ItemType.Meat, ItemType.FriedMeat, ItemType.Bottle };
        hotPanel.counts = Many<Text> ("QuickSlot", 3);
        LootJournal journal = Add<LootJournal> ("LootJournal");
        // Lines and icons are made in equal numbers because AddText shifts both arrays by the same
        // index.
        journal.lines = Many<Text> ("JournalLine", 5);
        journal.icons = Many<Image> ("JournalIcon", 5);
        Add<WeaponsStrenght> ("WeaponsStrenght").screenItem = new WeaponsStrenght.ScreenItem { ToolImage = Add<Image> ("ToolImage") };

        // Finite: once its wood is taken, TakeItem destroys the tree.
        Loot ("Tree", ItemType.Wood, true, Ingredient (ItemType.Wood, 4));
        Loot ("Rock", ItemType.Stone, true, Ingredient (ItemType.Stone, 3));
        // Not finite and with no resources, so TakeItem never removes it.
        Loot ("FishSpot", ItemType.Fish, false);
        Loot ("Lake", ItemType.Bottle, false).IsWater = true;
        // Money rather than items: the type only fills the field.
        LootItem treasure = Loot ("Treasure", ItemType.Fists, true);
        treasure.IsMoneyTresure = true;
        treasure.money = 100;
        LootItem box = Loot ("Box", ItemType.Meat, false, Ingredient (ItemType.Meat, 2), Ingredient (ItemType.AntiRad, 1));
        // Not harvested in place: this source is a box that opens, with 3 of 6 places filled.
        box.doDestroyObject = false;
        box.MaxSize = 6;
        box.CurrenSize = 3;

        // The bridges are private to BridgeController: the loader sets them, and so does this.
        BridgeController bridgeController = Add<BridgeController> ("BridgeController");
        // GetNestedType with NonPublic is needed because Bridge is a private type.
        Type bridgeType = typeof (BridgeController).GetNestedType ("Bridge", BindingFlags.NonPublic);
        // A typed Bridge array, so the private field below accepts it.
        Array bridges = Array.CreateInstance (bridgeType, 2);
        for (int i = 0; i < bridges.Length; i++) {
            object bridge = Activator.CreateInstance (bridgeType);
            // GetField with no flags finds only public fields, so this works because Bridge's
            // fields are public even though the type is not.
            bridgeType.GetField ("bridgeObject").SetValue (bridge, Ui ("Bridge" + i, false));
            bridgeType.GetField ("trigger").SetValue (bridge, Obj ("BridgeTrigger" + i));
            bridgeType.GetField ("blockCollider").SetValue (bridge, Obj ("BridgeBlock" + i));
            bridges.SetValue (bridge, i);
        }
        typeof (BridgeController).GetField ("bridges", BindingFlags.NonPublic | BindingFlags.Instance).SetValue (bridgeController, bridges);

        GameObject fps = Obj ("FPSController");
        // One unit above the ground, at the origin; the go command moves this object by its name.
        fps.transform.position = new Vector3 (0, 1, 0);
        PlayerController player = fps.AddComponent<PlayerController> ();
        player.fps = fps;
        // Shares FPSController with PlayerController, whose triggers report loot in reach.
        fps.AddComponent<SwimmingController> ();
        Add<Creator> ("Creator");
        DayNightSurvival daynight = Add<DayNightSurvival> ("DayNightSurvival");
        daynight.sun = Obj ("Sun").transform;
        WeaponController weapons = Add<WeaponController> ("WeaponController");
        // Fists and Axe, each with a hidden model named like "AxeInHand" that Show lists once it
        // is visible.
        weapons.weapons = new[] { ItemType.Fists, ItemType.Axe }.Select (t => new WeaponController.Weapon { type = t, model = Ui (t + "InHand", false) }).ToArray ();
        weapons.playingPanel = Ui ("playingPanel", true);
        weapons.BoxPanel = Ui ("BoxPanel", false);

        GameObject gameObject = Obj ("GameController");
        gameObject.AddComponent<PlayerData> ();
        GameController game = gameObject.AddComponent<GameController> ();
        game.playerController = player;
        game.weaponController = weapons;
        game.clothController = Add<ClothController> ("ClothController");
        game.daynight = daynight;
        game.fog = Add<FogOfWar> ("FogOfWar");
        game.lootJournal = journal;
        // Both start empty; Show later skips any entry that has become null.
        game.lootsInRange = new List<Collider> ();
        game.botsInRange = new List<Collider> ();
        // The same two panels as the weapon controller's, so both controllers switch the same
        // objects.
        game.plaingpanel = weapons.playingPanel;
        game.boxpanel = weapons.BoxPanel;
        game.inventorypanel = Ui ("inventorypanel", false);
        game.soundEat = Add<AudioSource> ("soundEat");
        game.soundFry = Add<AudioSource> ("soundFry");
        game.soundMain = Add<AudioSource> ("soundMain");
        game.soundMenu = Add<AudioSource> ("soundMenu");
        game.soundStep = Add<AudioSource> ("soundStep");
        game.cooldown = Ui ("cooldown", false);
        game.cooldownArrow = Ui ("cooldownArrow", false);
        game.cooldownArrow.AddComponent<RectTransform> ();
        game.btnLoot = Ui ("btnLoot", false);
        game.btnCollectWater = Ui ("btnCollectWater", true);
        game.roughSleep = Ui ("roughSleep", false);
        game.ScreenLose = Ui ("ScreenLose", false);
        game.ScreenGameGUI = Ui ("ScreenGameGUI", true);
        game.intro = Ui ("intro", false);
        game.tutor = Ui ("tutor", false);
        game.joy = Ui ("joy", true);
        // A Canvas, so Visible also treats the joystick as hidden while its Canvas is disabled.
        game.joy.AddComponent<Canvas> ();
        Add<Image> ("joyKnob").transform.SetParent (game.joy.transform);
        game.joystickImage = Add<Image> ("joystickImage");
        game.btnCreator = Ui ("btnCreator", true);
        game.btnCreatorCancel = Ui ("btnCreatorCancel", true);
        game.Slider = Ui ("Slider", true);
        // Active but shrunk to zero, as Creator.HideButtons leaves them; Visible counts a zero x
        // scale as hidden.
        foreach (GameObject hidden in new[] { game.btnCreator, game.btnCreatorCancel, game.Slider }) {
            hidden.transform.localScale = Vector3.zero;
        }
        game.scoreText = Add<Text> ("scoreText");
        game.scoreMarketText = Add<Text> ("scoreMarketText");
        game.dayNightIndicator = Obj ("dayNightIndicator").AddComponent<RectTransform> ();
        // Six clothes slots, each with its own hidden Image.
        game.Head = Armory ("Head");
        game.Body = Armory ("Body");
        game.Hands = Armory ("Hands");
        game.Lags = Armory ("Lags");
        game.Steps = Armory ("Steps");
        game.Bag = Armory ("Bag");
        // The scene's fire and water: the player can cook and collect water.
        game.canCook = true;
        game.canCollectWater = true;
        return game;
    }

    // A number, true or false, an item type, a scene object (its Collider is passed) or a recipe;
    // null when the word names none of them.
    public static object Argument (string word) {
        int number;
        bool flag;
        ItemType type;
        // The order decides ties: numbers first, then "true" or "false" in any case, then item
        // type names, which are case-sensitive.
        if (int.TryParse (word, out number)) {
            return number;
        }
        if (bool.TryParse (word, out flag)) {
            return flag;
        }
        // An item name wins over an object of the same name: "Campfire" yields ItemType.Campfire,
        // not the Campfire object.
        if (Enum.TryParse (word, out type)) {
            return type;
        }
        GameObject go = GameObject.Find (word);
        if (go != null) {
            // Only active objects are found; one with no Collider gives null, which Command
            // reports as an unknown argument.
            return go.GetComponent<Collider> ();
        }
        return recipes.ContainsKey (word) ? recipes[word] : null;
    }

    // Runs frames for that much real time, and loads the scene that the game asks for: the game
    // scene anew; false for any other, such as the menu, which is not part of this project.
    public static bool Wait (float seconds) {
        // A value of 0 or less runs no frames and handles no scene request; 0.02 runs exactly one.
        for (float t = 0; t < seconds; t += FrameTime) {
            string scene = SceneManager.loading;
            // Cleared before anything else, so each request is handled once even when Build runs.
            SceneManager.loading = null;
            if (scene == "game") {
                Console.WriteLine ("The game scene loads anew.");
                // Frames go on in the new scene for the rest of the time.
                Build ();
            } else if (scene != null) {
                Console.WriteLine ("The " + scene + " scene is not part of this project: the end.");
                // False ends Main's loop.
                return false;
            }
            PlayerLoop.Frame (FrameTime);
        }
        return true;
    }

    static bool Visible (GameObject go) {
        // activeSelf ignores the parents' state; a Canvas, when there is one, must also be
        // enabled.
        return go.activeSelf && go.transform.localScale.x != 0 && (go.GetComponent<Canvas> () == null || go.GetComponent<Canvas> ().enabled);
    }

    public static void Show () {
        GameController game = GameController.Instance;
        PlayerData p = game.playerData;
        // Time of day is rounded to whole degrees.
        Console.WriteLine ("scores " + game.scoreText.text + ", level " + game.playerLVL + ", XP " + game.playerXP + "/" + game.playerXPtogetLVL + ", day " + game.Day + ", time of day " + game.daynight.stime.ToString ("0") + " degrees");
        Console.WriteLine ($"health {p.healthCurrent:0}/{p.healthMax:0}, energy {p.energyCurrent:0}/{p.energyMax:0}, max energy {p.maxEnergyCurrent:0}/{p.maxEnergyMax:0}, fulness {p.fulnessCurrent:0}, warmth {p.warmcurrent:0}");
        Console.WriteLine ("backpack " + p.InventorySize + "/" + p.InventoryMaxSize + ": " + string.Join (", ", InventoryBackpack.Instance.itemsDictionary.Values.Select (i => i.type + " " + i.count)));
        Console.WriteLine ("worn: " + string.Join (", ", game.clothController.weared.Select (w => w.Key + " " + w.Value.Stats.type)));
        // Destroyed colliders compare equal to null, so used-up sources still in the list are
        // skipped.
        Console.WriteLine ("in reach: " + string.Join (", ", game.lootsInRange.Where (l => l != null).Select (l => l.name)));
        // Only objects made through Ui can appear here.
        Console.WriteLine ("shown: " + string.Join (", ", shown.Where (Visible).Select (go => go.name)));
        // Empty lines are left out, so a new journal prints nothing after the colon.
        Console.WriteLine ("journal: " + string.Join (" | ", game.lootJournal.lines.Select (l => l.text).Where (t => t != "")));
    }
}
