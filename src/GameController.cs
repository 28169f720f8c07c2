/*
 * Runs one play session: it loads and saves the player's progress in PlayerPrefs and a fog-of-war
 * PNG, routes looting, crafting, cooking, eating, equipping and wearing through the backpack and
 * box UIs, and controls pause, timed work actions, rough sleep and scene reloads. The shared flag
 * canloot is set by LootTheItem(ItemType, ...), and Cook, CraftItem and the parameterless
 * LootTheItem read it right after that call to decide whether to go on. Start calls LoadAllItems
 * before anything else reads the player's stats. SaveAllItems writes the same keys that
 * LoadAllItems reads.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Analytics;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using System;

[RequireComponent(typeof(PlayerData))]
public class GameController : MonoBehaviour
{
    private static GameController _instance;
    /// <summary>
    /// Looks the controller up with FindObjectOfType on first access and caches it. It returns null
    /// if no GameController is in the scene.
    /// </summary>
    public static GameController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<GameController>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// pickCooldown is the real-time length in seconds of the work animation that WantToLootTheItem
    /// plays before looting.
    /// </summary>
    [Header("Кулдаун крафта и сбора")]
    public float pickCooldown = 1.5f;
    public float craftCooldown = 2f;
    public GameObject cooldown;
    public GameObject cooldownArrow;
    /// <summary>
    /// True only while WorkAnimation runs, from its start until just before its callback.
    /// </summary>
    public bool isCooldown;
    public float startWorldTimer;

    [Header("Аниматоры")]
    public Animator cameraAnimator;
	[Header("Звуки")]
	public AudioSource soundEat;
	public AudioSource soundFry;
	public AudioSource soundWoodCut;
	public AudioSource soundStoneCut;
	public AudioSource soundRadiation;
    public AudioSource soundMain;
    public AudioSource soundMenu;
    public AudioSource soundStep;

	[Header("Список ботов")]
    public List<Collider> botsInRange;
    /// <summary>
    /// Filled and emptied by ProcessLoot without duplicates. The parameterless LootTheItem takes
    /// the first non-null entry.
    /// </summary>
    [Header("Список объектов")]
    public List<Collider> lootsInRange;

    [Header("Параметры игрока")]
    public bool isClimb;
    [HideInInspector]
    private int _scores;
    /// <summary>
    /// The setter also writes the value into both score labels, so scoreText and scoreMarketText
    /// must be assigned before scores is set.
    /// </summary>
    public int scores {
        get {
            return _scores;
        }

        set {
            _scores = value;
            scoreText.text = value.ToString();
            scoreMarketText.text = value.ToString();
        }
    }
    public int playerXP;
    public int playerLVL;
    /// <summary>
    /// Set in PlayerXPAdd and LoadAllItems from (int)(sqrt(L)*L)*15 for the current level L, and
    /// for L-1 in the previous-level field. XP is cumulative and is never reset on level-up.
    /// </summary>
    public int playerXPtogetLVL;
    public int playerXPtogetLVLprev;
    public int scoresToNewLife;
    public bool canCollectWater;
    /// <summary>
    /// Counts down in Update. When it reaches zero and canCollectWater is true, the collect-water
    /// button comes back.
    /// </summary>
    public float waterLootTimer;
    public PlayerController playerController;
    public WeaponController weaponController;
    public ClothController clothController;
    public PlayerData playerData;
    [HideInInspector]
    public Transform pltr;

    [Header("Параметры ботов")]
    public int botMax;
    public int botNum;
    public int botCounter;

    public int Day = 1;
    public void Debug_Print(string text){
        print (text);
    }
    /// <summary>
    /// Adds exactly the XP still missing for the next level, so PlayerXPAdd raises at least one
    /// level.
    /// </summary>
    public void Debug_LevelUp(){
        PlayerXPAdd (playerXPtogetLVL-playerXP);
    }
    /// <summary>
    /// Both coroutines run at once for 3 seconds. OnRoughWakeUp runs when the work animation ends.
    /// </summary>
    public void BtnRoughSleep(){
        StartCoroutine(WorkAnimation (OnRoughWakeUp, 3f));
        StartCoroutine(FastTimeSpend (3f, 0.3f));
    }
    /// <summary>
    /// Advances the day/night clock in 20 equal steps. For (3, 0.3) each step adds 0.015 to the
    /// time and waits 0.15 s through CoroutineUtil.WaitForRealSeconds. WorkAnimation lowers
    /// Time.timeScale to 0.01 during the same period.
    /// </summary>
    IEnumerator FastTimeSpend(float seconds, float timeSpend){
        for(int i = 0; i < 20; i++){
            daynight.AddTime (timeSpend / 20);
            daynight.UpdateTime ();
            yield return StartCoroutine (CoroutineUtil.WaitForRealSeconds (seconds / 20));
        }
    }
    /// <summary>
    /// Passes half of maxEnergyMax to ChangeMaxEnergy, passes energyMax to ChangeEnergy, and then
    /// hides the rough-sleep button.
    /// </summary>
    public void OnRoughWakeUp(){
        GameController.Instance.playerData.ChangeMaxEnergy (GameController.Instance.playerData.maxEnergyMax * 0.5f);
        GameController.Instance.playerData.ChangeEnergy (GameController.Instance.playerData.energyMax);
        roughSleep.SetActive (false);
    }
    /// <summary>
    /// Shows the level-up popup once per call, even when the while loop below raises several
    /// levels.
    /// </summary>
    public void PlayerXPAdd(int x){
        playerXP += x;
        if (playerXP >= playerXPtogetLVL) {
            GBNHZshow.Instance.Show ("levelup");
        }

        // Example: level 1 (threshold 15) with 0 XP, adding 40. Since 40 >= 15 the level becomes 2
        // with threshold (int)2.83*15 = 30. Since 40 >= 30 the level becomes 3 with threshold
        // (int)5.20*15 = 75. Since 40 < 75 the loop stops.
        while (playerXP >= playerXPtogetLVL) {
            playerLVL++;
            
                // The product is truncated to int before multiplying by 15. Level 4 gives
                // (int)8*15 = 120, and its previous level 3 gives (int)5.196*15 = 75.
                playerXPtogetLVL = (int)((Mathf.Sqrt (playerLVL))*playerLVL)*15;
                playerXPtogetLVLprev = (int)((Mathf.Sqrt (playerLVL-1))*(playerLVL-1))*15;

            LANRIDORFlurry.Instance.pSetEventKeyVal ("Reach XP Level", playerLVL.ToString ());
            // Ends every timed level event from 1 to 19 and then starts the event for the new
            // level, so only one timed level event stays open.
            for (int i = 1; i < 20; i++) {
                Flurry.Instance.EndLogEvent ("Timed-Event Level " + i.ToString ());
            }
            Flurry.Instance.BeginLogEvent ("Timed-Event Level " + playerLVL.ToString ());

        }
    }

	/// <summary>
	/// Rebuilds the session from PlayerPrefs. The scores setter needs the score labels, and
	/// playerData, the weapon and cloth controllers and fog must all be assigned before this runs.
	/// </summary>
	public void LoadAllItems () {
        playerXP = PlayerPrefs.GetInt ("playerXP", 0);
        // A fresh save starts on day 1, with 0 XP at level 1.
        Day = (PlayerPrefs.HasKey ("Day")) ? PlayerPrefs.GetInt ("Day") : 1;
        playerLVL = PlayerPrefs.GetInt ("playerLVL", 1);

        for (int i = 1; i < 20; i++) {
            Flurry.Instance.EndLogEvent ("Timed-Event Level " + i.ToString ());
        }
        Flurry.Instance.BeginLogEvent ("Timed-Event Level " + playerLVL.ToString ());

            playerXPtogetLVL = (int)((Mathf.Sqrt (playerLVL))*playerLVL)*15;
            playerXPtogetLVLprev = (int)((Mathf.Sqrt (playerLVL-1))*(playerLVL-1))*15;
        
        scores = PlayerPrefs.GetInt("scores", 0);
		// Without a saved daytime, the day/night object's offsetDayInGrad is used as the starting
		// time.
		float time = (PlayerPrefs.HasKey("daytime"))? PlayerPrefs.GetFloat("daytime", 1): GameObject.Find("DayNightSurvival").GetComponent<DayNightSurvival>().offsetDayInGrad;
		GameObject.Find("DayNightSurvival").GetComponent<DayNightSurvival>().stime = time;
        playerData.InventoryMaxSize = PlayerPrefs.GetInt ("InventoryMaxSize", 20);
        // Each item type is restored hidden through LootTheItem, so nothing appears in the loot
        // journal. Types saved as 0 or never saved are skipped by LootTheItem's count guard.
        foreach (ItemType item in Enum.GetValues(typeof(ItemType))) {
			LoadItem (item, true);
		}
        // Weapon durability and enchantment are keyed by array index, and unsaved weapons get full
        // DurabilityMax.
        for (int i = 0; i < weaponController.weapons.Length; i++)
        {
            weaponController.weapons[i].Durability = PlayerPrefs.GetFloat("WeaponDurability" + i, weaponController.weapons[i].DurabilityMax);
            weaponController.weapons[i].isEnchanted = PlayerPrefs.GetInt("WeaponEnchanted" + i, 0) == 1;
        }

        int clothNumber = 0;
        // Cloth durability keys use the enumeration order of clothes.Values, so save and load
        // depend on that order being the same.
        foreach (Cloth cloth in clothController.clothes.Values) {
            cloth.Durability = PlayerPrefs.GetFloat ("ClothDurability" + clothNumber, cloth.Stats.DurabilityMax);
            clothNumber++;
        }
        playerData.lastHealth = playerData.healthCurrent;
        playerData.maxEnergyCurrent = PlayerPrefs.GetInt ("MaxEnergy", 100);
        playerData.energyCurrent = PlayerPrefs.GetInt ("Energy", 100);
        playerData.fulnessCurrent = PlayerPrefs.GetInt ("Fullnes", 100);
        playerData.warmcurrent = PlayerPrefs.GetInt ("Warm", 100);
        if (PlayerPrefs.HasKey ("PPX") && PlayerPrefs.HasKey ("PPY") && PlayerPrefs.HasKey ("PPZ") && PlayerPrefs.HasKey ("PRX") && PlayerPrefs.HasKey ("PRY") && PlayerPrefs.HasKey ("PRZ")) {
			// Position is saved truncated to int and raised by one unit here and by Vector3.up
			// again below. A saved y of 10.7 is stored as 10 and restored as 12.
			Vector3 position = new Vector3(PlayerPrefs.GetInt ("PPX"), PlayerPrefs.GetInt ("PPY")+1, PlayerPrefs.GetInt ("PPZ"));
			Vector3 rotation = new Vector3(PlayerPrefs.GetInt ("PRX"), PlayerPrefs.GetInt ("PRY"), PlayerPrefs.GetInt ("PRZ"));
			GameObject.Find ("FPSController").transform.position = position+Vector3.up;
			GameObject.Find ("FPSController").transform.rotation = Quaternion.Euler(rotation);
		}
        // The inventory limit is reset to 20 before worn clothes are reapplied through LoadWear,
        // which passes each bag's BagSlotAdd to ChangeMaxStats.
        playerData.InventoryMaxSize = 20;
        foreach (Slot item in Enum.GetValues(typeof(Slot)))
        {
            // Each Slot key holds the name of the worn ItemType, resolved back through
            // ItemsSetup.GetType.
            if (PlayerPrefs.HasKey(item.ToString()))
            {
                LoadWear(ItemsSetup.Instance.GetType(PlayerPrefs.GetString(item.ToString())));
            }
        }

        // Health is stored as a percent of healthMax. Example: 50 with healthMax 150 gives 0.5 *
        // 150 = 75.
        float health = PlayerPrefs.GetInt("Health", 100);
        health *= 0.01f;
        health *= playerData.healthMax;
        playerData.healthCurrent = health;
        // The inventory size is recounted from the backpack dictionary after the hidden loots
        // above changed it.
        playerData.InventorySize = InventoryBackpack.Instance.itemsDictionary.Count;
        // LoadTextureFromFile returns null when no fog file exists, and that null is passed
        // straight to LoadMask.
        fog.LoadMask (Instance.LoadTextureFromFile ("fogOfWar"));

    }

    /// <summary>
    /// Writes the keys that LoadAllItems reads, plus bridge states, and overwrites the fog-of-war
    /// PNG.
    /// </summary>
    public void SaveAllItems()
    {
        Vector3 position = GameObject.Find("FPSController").transform.position;
		Vector3 rotation = GameObject.Find("FPSController").transform.rotation.eulerAngles;
		// Position and rotation are truncated to whole units and degrees.
		PlayerPrefs.SetInt ("PPX", (int)position.x);
		PlayerPrefs.SetInt ("PPY", (int)position.y);
		PlayerPrefs.SetInt ("PPZ", (int)position.z);
		PlayerPrefs.SetInt ("PRX", (int)rotation.x);
		PlayerPrefs.SetInt ("PRY", (int)rotation.y);
		PlayerPrefs.SetInt ("PRZ", (int)rotation.z);
        PlayerPrefs.SetInt("Day", Day);
        PlayerPrefs.SetInt ("scores", scores);
        PlayerPrefs.SetInt("playerXP", playerXP);
        PlayerPrefs.SetInt("playerLVL", playerLVL);
		PlayerPrefs.SetFloat ("daytime", GameObject.Find ("DayNightSurvival").GetComponent<DayNightSurvival> ().stime);
        // Health is saved as an integer percent of healthMax. Example: 75 of 150 is saved as 50.
        float health = (playerData.healthCurrent * 100) / playerData.healthMax;

            PlayerPrefs.SetInt("Health", (int)health);
            PlayerPrefs.SetInt("Energy", (int)playerData.energyCurrent);
            PlayerPrefs.SetInt("MaxEnergy", (int)playerData.maxEnergyCurrent);
            PlayerPrefs.SetInt("Fullnes", (int)playerData.fulnessCurrent);
            PlayerPrefs.SetInt("Warm", (int)playerData.warmcurrent);
			PlayerPrefs.SetInt ("InventoryMaxSize", playerData.InventoryMaxSize);
            for (int i = 0; i < weaponController.weapons.Length; i++){
                PlayerPrefs.SetFloat("WeaponDurability" + i, weaponController.weapons[i].Durability);
                PlayerPrefs.SetInt("WeaponEnchanted" + i, weaponController.weapons[i].isEnchanted ? 1 : 0);
            }
            int clothNumber = 0;
            foreach (Cloth cloth in clothController.clothes.Values)
            {
                PlayerPrefs.SetFloat("ClothDurability" + clothNumber, cloth.Durability);
                clothNumber++;
            }
            foreach (ItemType item in Enum.GetValues(typeof(ItemType)))
            {
                SaveItem(item);
            }
            // A worn slot stores its item type's name and an empty slot has its key deleted, so
            // LoadAllItems only reapplies clothes that are actually worn.
            foreach (Slot item in Enum.GetValues(typeof(Slot)))
            {
                if (clothController.weared.ContainsKey(item))
                {
                    PlayerPrefs.SetString(item.ToString(), clothController.weared[item].Stats.type.ToString());
                }
                else
                {
                    PlayerPrefs.DeleteKey(item.ToString());
                }
            }
		Instance.SaveTextureToFile (fog.mask, "fogOfWar");

        //saving bridge state
        BridgeController bridgecontroller=BridgeController.Instance;
        // Each bridge is saved as 1 if built and 0 if not, under "bridge" plus its index.
        for (int i = 0; i < bridgecontroller.bridgeBuilded.Length; i++){
            PlayerPrefs.SetInt("bridge"+i, bridgecontroller.bridgeBuilded[i]?1:0);
        }
    }
	public IEnumerator offsave(){
		yield return new WaitForSeconds (4f);
	}
    /// <summary>
    /// Writes 0 for types missing from the backpack or with a zero count, so stale counts from an
    /// earlier save are overwritten.
    /// </summary>
    private void SaveItem (ItemType it) {
        if (InventoryBackpack.Instance.itemsDictionary.ContainsKey (it) && InventoryBackpack.Instance.itemsDictionary [it].count>0) {
            PlayerPrefs.SetInt ("item" + ((int)it).ToString (), InventoryBackpack.Instance.itemsDictionary [it].count);
        } else {
			PlayerPrefs.SetInt ("item" + ((int)it).ToString (), 0);
		}
    }
    /// <summary>
    /// A missing key counts as 0, and LootTheItem then adds nothing.
    /// </summary>
    private void LoadItem (ItemType it, bool hidden) {
        int count = (PlayerPrefs.HasKey ("item" + ((int)it).ToString ())) ? PlayerPrefs.GetInt ("item" + ((int)it).ToString (), 0) : 0;
        LootTheItem (it, count, hidden);
    }
    /// <summary>
    /// Restores health and energy to their maxima, shows the joystick, resumes time, reactivates
    /// the player, hides the lose screen and reports an analytics event.
    /// </summary>
    public void RecurrectPlayer () {
		playerController.playerData.healthCurrent = playerController.playerData.healthMax;
		playerController.playerData.lastHealth = playerController.playerData.healthMax;
		playerController.playerData.maxEnergyCurrent = playerController.playerData.maxEnergyMax;
		playerController.playerData.energyCurrent = playerController.playerData.energyMax;
        ShowJOY();
		Time.timeScale = 1;
        playerController.isActive = true;
        ScreenLose.SetActive(false);
		print("RELOAD");
		LANRIDORFlurry.Instance.pSetEventStr ("Reward Continue Earned");
    }
	/// <summary>
	/// Sets a flag that Start reads and deletes on the next scene start to show the
	/// "missiontrigger1" ad.
	/// </summary>
	public void RestartWithAds(){
		PlayerPrefs.SetInt ("ADSonStart", 1);
	}
    public void AddEnergy (int x) {
        playerData.energyCurrent += x;
    }
    public void Cook () {
		bool hasMeat = InventoryBackpack.Instance.itemsDictionary.ContainsKey (ItemType.Meat);
        // Needs a Meat entry and canCook. One meat becomes one fried meat; the meat is taken only
        // if the fried meat fit in the backpack.
        if (hasMeat && canCook) {
            LootTheItem (ItemType.FriedMeat, 1, false);
            if (canloot) {
                ConsumeItem (ItemType.Meat);
            }
            weaponController.CloseInventory();
			soundFry.Play ();
        }
    }
    /// <summary>
    /// The result is added first. The ingredients are removed one unit at a time, and only if that
    /// add set canloot, so a full inventory costs nothing.
    /// </summary>
    public void CraftItem (CraftingRecipe craftingRecipe) {
		LANRIDORFlurry.Instance.pSetEventKeyVal ("Craft Item", craftingRecipe.result.ToString ());

        LootTheItem (craftingRecipe.result, 1, false);

        if (canloot) {
            foreach (CraftingIngredient ci in craftingRecipe.ingredients) {
                for (int i = 0; i < ci.count; i++) {
                    ConsumeItem (ci.type);
                }
            }
        }
    }
    public void UseItem (int type) {
        CreateItem ((ItemType)type);
    }
    /// <summary>
    /// With a prefab, it places the copy one unit in front of the player from the last raycast hit
    /// and hands it to the creator. The copy is then parked far below the map until placement.
    /// Without a prefab, one unit of the item is consumed instead. The isBuild argument is
    /// overwritten either way.
    /// </summary>
    private GameObject CreateObject (ItemType it, GameObject go, Quaternion q, Vector3 voffset, bool isBuild = false, int type = -1) {
        if (go != null) {
            isBuild = true;
            go = Instantiate (go, hitInfo.point + playerController.transform.forward, go.transform.rotation);
            creator.UpdateObj2 (go, ItemsSetup.Instance.itemsDictionary [it].buildMode);
        } else {
            isBuild = false;
        }

        go.transform.rotation = q;
        if (isBuild) {
            // y = -1000 keeps the object out of sight until the creator positions it.
            go.transform.position = new Vector3 (0, -1000, 0);
            if (type >= 0) {
				creator.obj = go;
				// Setting localScale to one makes the confirm, cancel and slider controls visible.
				btnCreator.transform.localScale = Vector3.one;
				btnCreatorCancel.transform.localScale = Vector3.one;
				Slider.transform.localScale = Vector3.one;
				creator.objtype = it;
            }
        } else {
            ConsumeItem (it);
        }
		LANRIDORFlurry.Instance.pSetEventKeyVal ("Build Item", type.ToString ());
		weaponController.CloseInventory();

        return go;
    }
    /// <summary>
    /// The downward raycast fills hitInfo, which CreateObject reads. Nothing is built when the ray
    /// hits nothing.
    /// </summary>
    public void CreateItem (ItemType type) {
        ItemStats itemStats = ItemsSetup.Instance.itemsDictionary [type];
        if (Physics.Raycast (playerController.transform.position, Vector3.down, out hitInfo)) {
            CreateObject (itemStats.type, itemStats.prefab, itemStats.prefab.transform.rotation, Vector3.zero, true, 1);
        }
    }
	public GameObject deathParticlePrefab;
	public GameObject deathArrowPrefab;
	/// <summary>
	/// Keeps lootsInRange free of duplicates as colliders enter and leave.
	/// </summary>
	public void ProcessLoot(Collider other, bool isEnter){
        // On exit, the button stays visible only if another non-null collider is still in range.
        btnLoot.SetActive (isEnter || lootsInRange.Any (l => l != null && l != other));
		if (isEnter) {

            if (!lootsInRange.Contains (other)) {
                lootsInRange.Add (other);
            }
		} else {
            if (lootsInRange.Contains (other)) {
                lootsInRange.Remove (other);
            }
		}
	}
    /// <summary>
    /// Works only while the swimming controller reports the player in water. It gives one Bottle,
    /// then hides the button for 2 seconds through waterLootTimer.
    /// </summary>
    public void LootTheWater () {
		if (playerController.fps.GetComponent<SwimmingController>().inWater) {
			btnCollectWater.SetActive (false);
			LootTheItem (ItemType.Bottle);
			waterLootTimer = 2f;
			print ("loot");
		}
    }
    /// <summary>
    /// The actual loot happens when the work animation ends, pickCooldown real seconds later.
    /// </summary>
    public void WantToLootTheItem () {
        StartCoroutine(WorkAnimation(LootTheItem, pickCooldown));
    }
    /// <summary>
    /// Shows a cooldown dial, slows the game to 1% speed, spins the arrow in 50 real-time ticks,
    /// then sets Time.timeScale back to 1 and calls onEnd.
    /// </summary>
    public IEnumerator WorkAnimation (UnityAction onEnd, float workTime) {
		cooldown.SetActive (true);
        cooldownArrow.SetActive(true);
        isCooldown = true;
		Time.timeScale = 0.01f;
        RectTransform arrowTransform = cooldownArrow.GetComponent<RectTransform>();
        // With pickCooldown 1.5, each tick lasts 0.03 s.
        float tick = workTime / 50;
        for (int i = 0; i < 50; i++)
        {
            yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(tick));
            // Each tick turns the arrow 7.2 degrees. The last tick, i = 49, leaves it at -352.8
            // degrees.
            arrowTransform.rotation = Quaternion.Euler(0, 0, -i * 360f / 50f);
        }
		cooldown.SetActive (false);
        cooldownArrow.SetActive(false);
        isCooldown = false;
		Time.timeScale = 1;
        onEnd();
    }
    /// <summary>
    /// Loots the first non-null collider in range. The outcome depends on the LootItem flags:
    /// treasure gives money, a non-destroyed object opens the box UI, and otherwise resources are
    /// harvested.
    /// </summary>
    public void LootTheItem () {
        bool hadRoom = true;
        // If only null entries remain, the list is cleared and the button is hidden.
        if (lootsInRange.Count (l => l != null) > 0) {
            Collider collider = lootsInRange.FirstOrDefault (l => l != null);
            LootItem item = collider.GetComponent<LootItem> ();
            if (item != null) {
                if (!item.IsMoneyTresure) {
                    if (item.doDestroyObject) {
                        weaponController.playingPanel.SetActive (true);
                        if (item.type == ItemType.Fish) {
                            // Range(0, 100) returns an integer from 0 to 99, so a fish is caught
                            // on 20 of 100 values, a 20% chance.
                            if (UnityEngine.Random.Range (0, 100) < 20) {
                                LootTheItem (item);
                            }
                        } else if (item.IsWater) {
                            LootTheItem (ItemType.Bottle);
                        } else {
                            int i = 0;
                            int j = 0;

                            // whatToLoot and the startCount/P arrays are walked with separate
                            // indices. i advances only on the skip path and j advances on every
                            // pass, so the two can drift apart after a skip.
                            while (i < item.whatToLoot.Count) {
                                int count = item.startCount [j];
                                CraftingIngredient craftingIngredient = item.whatToLoot [i];
                                // When the inventory is full, an ingredient with no existing
                                // backpack entry is skipped and the inventory is marked as having
                                // had no room.
                                if (playerData.InventorySize == playerData.InventoryMaxSize && !InventoryBackpack.Instance.itemsDictionary.ContainsKey (craftingIngredient.type)) {
                                    hadRoom = false;
                                    i++;
                                    j++;
                                    continue;
                                }
                                // Starts from startCount and adds one for each roll from
                                // startCount+1 up to the ingredient count that comes in below P
                                // percent. Example: startCount 1, count 3 and P 50 give two rolls
                                // and a total of 1 to 3.
                                for (int k = item.startCount [j]+1; k <= craftingIngredient.count; k++) {
                                    if (UnityEngine.Random.Range (0,100) < item.P [j]) {
                                        count++;
                                    }
                                }
                                LootTheItem (craftingIngredient.type, count);
                                LANRIDORFlurry.Instance.pSetEventKeyVal ("Harvest Item", craftingIngredient.type.ToString ());
                                item.TakeItem (i);
                                j++;
                            }
                        }
                        if (playerData.gameState == GameState.Pause) {
                            SetPause (false);
                        }
                        if (hadRoom && !item.IsWater) {
                            btnLoot.SetActive (false);
                        }
                        if (!hadRoom) {
                            LootJournal.Instance.AddText ("Inventory is full");
                        }
                        
                    } else {
                        // A container that is not destroyed pauses the game, swaps to the box
                        // panel and copies its contents into BoxPack.
                        SetPause (true);
                        weaponController.BoxPanel.SetActive (true);
                        weaponController.playingPanel.SetActive (false);
                        Loot2backpack (item);
                        btnLoot.SetActive (false);
                    }
                } else {
                    GimmeMoney (item.money);
                }
            }
            // canloot holds the result of the last LootTheItem(ItemType) call above. It may also
            // have been left over from an earlier call when no item was added in this pass.
            if (canloot) {
                // Finite or non-LootItem colliders leave the range list. Infinite sources stay so
                // they can be looted again.
                if (item == null || item.isFinite) {
                    if (lootsInRange.Contains (collider)) {
                        lootsInRange.Remove (collider);
                    }
                }
                if (lootsInRange.Count <= 0) {
                    btnLoot.SetActive (false);
                }
            }
        } else {
            btnLoot.SetActive (false);
            lootsInRange.Clear ();
        }


    }
    public void LootTheItem (int type) {
        LootTheItem ((ItemType)type);
    }
    public void LootTheItem (LootItem item, int count = 1, bool hidden = false) {
        LootTheItem (item.type, count, hidden);
    }
    /// <summary>
    /// Adds count to an existing entry. A new type needs a free slot and takes one. Otherwise
    /// nothing is added and canloot becomes false, which callers check afterwards.
    /// </summary>
    public void LootTheItem (ItemType type, int count = 1, bool hidden = false) {
        if (count <= 0) {
            return;
        }
        InventoryBackpack.Instance.gridLayoutGroup.enabled = true;
        int countitem = count;
        // countitem becomes the new total. For a fresh type it is just count.
        if (InventoryBackpack.Instance.itemsDictionary.ContainsKey (type)) {
            countitem = InventoryBackpack.Instance.itemsDictionary [type].count + count;
            canloot = true;
        } else if (playerData.InventorySize < playerData.InventoryMaxSize) {
            Instance.playerData.InventorySize++;
            Instance.canloot = true;
        } else {
			lootJournal.AddText ("My inventory is full", null);
            Instance.canloot = false;
            countitem = 0;
        }
        // Refreshes the backpack, hot panel and recipe views with the new total.
        if (canloot) {
            InventoryBackpack.Instance.UpdateItemCount (type, countitem);
            InventoryHotPanel.Instance.UpdateItemCount (type, countitem);
            RecipeDetails.Instance.UpdateCount ();
            RecipesWindow.Instance.UpdateAvailability ();
            // hidden suppresses the "name +count" journal line. Loading and the starting Fists use
            // it.
            if (!hidden) {
                lootJournal.AddText (ItemsSetup.Instance.itemsDictionary [type].itemName + " +" + count.ToString (), ItemsSetup.Instance.itemsDictionary [type].inventoryItemSprite);
            }
        }
    }
    /// <summary>
    /// Во время открытия лутбокса, вещи забираются из него (если конечно в нем что то есть)
    /// </summary>
    /// <param name="item"></param>
    public void Loot2backpack (LootItem item) {
        // The box remembers which LootItem it shows, so poot2backpack can write the contents back
        // to it.
        BoxPack.Instance.loot = item;
        BoxPack.Instance.MaxSize = item.MaxSize;
        BoxPack.Instance.CurrentSize = item.CurrenSize;
        InventoryBackpackBox.Instance.GatherAllitem ();
        // The contents are copied into parallel type and count arrays of equal length.
        ItemType[] type = new ItemType[item.whatToLoot.Count];
        int[] count = new int[item.whatToLoot.Count];

        for (int i = 0; i < item.whatToLoot.Count; i++) {
            type [i] = item.whatToLoot [i].type;
            count [i] = item.whatToLoot [i].count;
        }
        Loot2backpack (type, count);
    }
    /// <summary>
    /// Both arrays are passed to BoxPack.UpdateItemCount together, so they are expected to have the
    /// same length.
    /// </summary>
    public void Loot2backpack (ItemType[] type, int[] count) {
        BoxPack.Instance.gridLayoutGroup.enabled = true;
        BoxPack.Instance.UpdateItemCount (type, count);
    }
    /// <summary>
    /// При закрытии лутбокса, все его содержимое отправляется в его скрипт
    /// </summary>
    public void poot2backpack () {
        // Collects what is left in the box in ItemType enum order.
        List<ItemType> type = new List<ItemType> ();
        List<int> count = new List<int> ();
        foreach (ItemType inventoryitem in Enum.GetValues(typeof(ItemType))) {
            if (BoxPack.Instance.itemsDictionary.ContainsKey (inventoryitem)) {
                type.Add (inventoryitem);
                count.Add (BoxPack.Instance.itemsDictionary [inventoryitem].count);
            }
        }
        poot2backpack (type, count);
        // Removes every known item type from both box views once the contents have been written
        // back.
        foreach (ItemType inventoryitem in ItemsSetup.Instance.itemsDictionary.Keys) {
            BoxPack.Instance.RemoveItem (inventoryitem, true);
        }
        foreach (ItemType inventoryitem in ItemsSetup.Instance.itemsDictionary.Keys) {
            InventoryBackpackBox.Instance.RemoveItem (inventoryitem, true);
        }
    }
    /// <summary>
    /// При закрытии лутбокса, все его содержимое отправляется в его скрипт
    /// </summary>
    /// <param name="type"></param>
    /// <param name="count"></param>
    public void poot2backpack (List<ItemType> type, List<int> count) {

        // The box's contents are replaced entirely by the lists, and the two lists must have equal
        // length. An empty box destroys its LootItem.
        BoxPack.Instance.loot.whatToLoot = new List<CraftingIngredient> ();
        for (int i = 0; i < type.Count; i++) {
            BoxPack.Instance.loot.whatToLoot.Add (new CraftingIngredient ());
            BoxPack.Instance.loot.whatToLoot [i].type = type [i];
            BoxPack.Instance.loot.whatToLoot [i].count = count [i];
        }
        if (BoxPack.Instance.loot.whatToLoot.Count == 0) {
            BoxPack.Instance.loot.SelfDistruction ();
        }
    }
    public void UpdateItems () {
    }
    public void ConsumeItem (int type) {
        ConsumeItem ((ItemType)type);
    }
    /// <summary>
    /// Returns false without changes when the type is absent or has count 0. Otherwise it removes
    /// through the backpack and passes the decremented count to the hot panel and recipe views.
    /// </summary>
    public bool ConsumeItem (ItemType type) {
        if (InventoryBackpack.Instance.itemsDictionary.ContainsKey (type) && InventoryBackpack.Instance.itemsDictionary [type].count > 0) {
			int nowcount = InventoryBackpack.Instance.itemsDictionary [type].count;

            --nowcount;
            InventoryBackpack.Instance.RemoveItem (type);

            InventoryHotPanel.Instance.UpdateItemCount (type, nowcount);
            RecipeDetails.Instance.UpdateCount ();
            RecipesWindow.Instance.UpdateAvailability ();
            return true;
        } else {
            return false;
        }
    }
    /// <summary>
    /// Decrements the gathered counter for the item's type index, which never goes below zero.
    /// </summary>
    public bool ConsumeItem (LootItem item) {
        if (playerData.counterGathered [(int)item.type] > 0) {
            playerData.counterGathered [(int)item.type]--;
            return true;
        } else {
            return false;
        }
    }
    [Header("Одежда")]
    public ArmoryItemSprite Head;
    public ArmoryItemSprite Body;
    public ArmoryItemSprite Lags;
    public ArmoryItemSprite Hands;
    public ArmoryItemSprite Steps;
    public ArmoryItemSprite Bag;

    /// <summary>
    /// The type must already be in the backpack dictionary, or the indexer throws. The equipped
    /// panel gets an instantiated copy whose parentInventory points back at the backpack.
    /// </summary>
    public void Equip (ItemType type) {
        WeaponsStrenght.Instance.screenItem.ToolImage.sprite = ItemsSetup.Instance.itemsDictionary [type].inventoryItemSprite;
		InventoryItem copyItem = InventoryBackpack.Instance.itemsDictionary [type];
		InventoryItem copy = Instantiate (copyItem);
		copy.parentInventory = InventoryBackpack.Instance;
		InventoryEquipped.Instance.AddItem (copy);
        weaponController.ChangeWeaponTo (type);
    }
    /// <summary>
    /// Stats change only for FoodStats items, and only if a unit was actually consumed.
    /// </summary>
    public void Eat (ItemType type) {
        ItemStats itemstats = ItemsSetup.Instance.itemsDictionary [type];
        if (itemstats is FoodStats) {
            FoodStats food = itemstats as FoodStats;
            if (ConsumeItem (type)) {
                playerData.ChangeStats (food.healingAmount, food.energyAmount, food.fulnessAmount, food.oxygenAmount, food.waterAmount);
				soundEat.Play ();
				// AntiRad also adds 25 warmth, capped at 100. For example, 90 becomes 100.
				if (type == ItemType.AntiRad) {
					playerData.warmcurrent = Mathf.Min (100, playerData.warmcurrent + 25);
				}
            }
        }
    }
    /// <summary>
    /// Picks the UI sprite holder for the cloth's slot. Any slot not listed falls back to Head.
    /// </summary>
    public void UpdateWear (ClothesStats clothes) {
        ArmoryItemSprite ais = Head;
        switch (clothes.slot) {
        case Slot.head:
            ais = Head;
            break;
        case Slot.body:
            ais = Body;
            break;
        case Slot.hand:
            ais = Hands;
            break;
        case Slot.lags:
            ais = Lags;
            break;
        case Slot.steps:
            ais = Steps;
            break;
        case Slot.bag:
            ais = Bag;
            break;
        }
        ais.SlotImage.sprite = clothes.inventoryItemSprite;
        ais.Type = clothes.type;
        ais.UpdateSprites ();
    }
    /// <summary>
    /// A bag with a larger BagSlotAdd first replaces the worn bag and subtracts its max stats. The
    /// item is worn only if its slot is then free and a unit was consumed, so an occupied non-bag
    /// slot is left unchanged.
    /// </summary>
    public void Wear (ItemType type) {
        ItemStats itemstats = ItemsSetup.Instance.itemsDictionary [type];
        if (itemstats is ClothesStats) {
            ClothesStats clothes = itemstats as ClothesStats;
            if (clothController.weared.ContainsKey (clothes.slot) && clothes.slot == Slot.bag) {
                Cloth old = clothController.weared [Slot.bag];
                if (old.Stats.BagSlotAdd < clothes.BagSlotAdd) {
                    ConsumeItem (old.Stats.type);
                    clothController.RemoveCloth (clothes);
                    playerData.ChangeMaxStats (-old.Stats.AddHealth, -old.Stats.AddEnergy, -old.Stats.AddWarm, -old.Stats.WarmCoaf, -old.Stats.BagSlotAdd);
                    InventoryBackpack.Instance.UpdateEmptyButtons ();
                    UpdateWear (clothes);
                }
            }
            if (!clothController.weared.ContainsKey (clothes.slot) && ConsumeItem (type)) {
                clothController.WearCloth (clothes);
                UpdateWear (clothes);
                playerData.ChangeMaxStats (clothes.AddHealth, clothes.AddEnergy, clothes.AddWarm, clothes.WarmCoaf, clothes.BagSlotAdd);
                InventoryBackpack.Instance.UpdateEmptyButtons ();

            }
        }
    }

    /// <summary>
    /// Same as wearing, but consumes nothing from the backpack, because LoadAllItems restores worn
    /// clothes from their saved slot keys.
    /// </summary>
    public void LoadWear(ItemType type) {
        ItemStats itemstats = ItemsSetup.Instance.itemsDictionary [type];
        if (itemstats is ClothesStats) {
            ClothesStats clothes = itemstats as ClothesStats;
            if (!clothController.weared.ContainsKey (clothes.slot)) {
                clothController.WearCloth (clothes);
                UpdateWear (clothes);
                playerData.ChangeMaxStats (clothes.AddHealth, clothes.AddEnergy, clothes.AddWarm, clothes.WarmCoaf, clothes.BagSlotAdd);
                InventoryBackpack.Instance.UpdateEmptyButtons ();
            }
        }
    }
    /// <summary>
    /// Passing true pauses and shows the game GUI. Passing false resumes, shows the intro and makes
    /// the joystick's first child image fully transparent.
    /// </summary>
    public void SwitchIntro (bool on) {
        SetPause (on);
        ScreenGameGUI.SetActive (on);
        intro.SetActive (!on);
        Color color=Color.white;
        if (!on) {
            color.a = 0;
        }
        joy.transform.GetChild (0).GetComponent<Image> ().color = color;
    }
    [Header("GUI")]
    public GameObject ScreenWin;
    public GameObject ScreenLose;
    public GameObject ScreenGameGUI;
    public GameObject tutor;
    public GameObject intro;
    public SimpleFader simpleFader;
    public GameObject joy;
    public Image joystickImage;
    public GameObject btnCreator;
    public GameObject btnCreatorCancel;
    public GameObject Slider;
    public GameObject btnLoot;
    public GameObject btnCollectWater;
    public Pointer pointer;
    public Text scoreText;
    public Text scoreMarketText;
    private bool tutorOpened;
    /// <summary>
    /// The first call ever shows the tutorial, pauses and stores the "tutor" key. Later calls only
    /// unpause.
    /// </summary>
    public void OpenTutor () {
        tutorOpened = PlayerPrefs.HasKey ("tutor");
        if (tutorOpened) {
            SetPause (false);
        } else {
            tutor.SetActive (true);
            SetPause (true);
            tutorOpened = true;
            PlayerPrefs.SetString ("tutor", "true");
        }
    }
    public GameObject CookButton;
    public bool canCook = false;
    public GameObject inventorypanel;
    public GameObject boxpanel;
    public GameObject plaingpanel;
    public void HideJOY () {
		joy.GetComponent<Canvas> ().enabled = false;
        joystickImage.enabled = false;
    }
    public void ShowJOY () {
		joy.GetComponent<Canvas> ().enabled = true;
        joystickImage.enabled = true;
    }
    public GameObject buttonExitFromVehicle;
    public GameObject roughSleep;
    public GameObject crystalSpritePrefab;
    /// <summary>
    /// Setting "tutor_" to 1 makes later Starts skip the first-run setup.
    /// </summary>
    public void LoadMission () {
        SwitchIntro (false);
        PlayerPrefs.SetInt ("tutor_", 1);
    }
    /// <summary>
    /// Replay sets reloadPending, and Update counts reloadTimer up in unscaled time before
    /// reloading the scene.
    /// </summary>
    private float reloadTimer;
    private bool reloadPending;
    /// <summary>
    /// Stores the player's money and increments the exit-to-menu counter before loading the menu
    /// scene.
    /// </summary>
    public void LoadMenu () {

        PlayerPrefs.SetInt ("money", playerController.money);
		PlayerPrefs.SetInt ("ADS_EXITTOMENU", PlayerPrefs.GetInt ("ADS_EXITTOMENU",0)+1);
        SceneManager.LoadScene ("menu");
        Time.timeScale = 1;
    }
    int pauseCounter;
    int mapCounter;
    /// <summary>
    /// Wipes PlayerPrefs and the fog file, resets the fog mask, marks the tutorial as seen and
    /// schedules a scene reload.
    /// </summary>
    public void Replay () {
        PlayerPrefs.DeleteAll ();

        PlayerPrefs.DeleteKey ("PPX");
        PlayerPrefs.DeleteKey ("PPY");
        PlayerPrefs.DeleteKey ("PPZ");
        PlayerPrefs.DeleteKey ("PRX");
        PlayerPrefs.DeleteKey ("PRY");
        PlayerPrefs.DeleteKey ("PRZ");

        for (int i = 1; i <= 5; i++) {
            PlayerPrefs.DeleteKey ("L" + i + "PX");
            PlayerPrefs.DeleteKey ("L" + i + "PY");
            PlayerPrefs.DeleteKey ("L" + i + "PZ");
            PlayerPrefs.DeleteKey ("L" + i + "RX");
            PlayerPrefs.DeleteKey ("L" + i + "RY");
            PlayerPrefs.DeleteKey ("L" + i + "RZ");
        }
        PlayerPrefs.DeleteKey ("Day");
        PlayerPrefs.DeleteKey ("scores");
        PlayerPrefs.DeleteKey ("playerXP");
        PlayerPrefs.DeleteKey ("playerLVL");
        PlayerPrefs.DeleteKey ("Health");
        PlayerPrefs.DeleteKey ("Energy");
        PlayerPrefs.DeleteKey ("MaxEnergy");
        PlayerPrefs.DeleteKey ("Fullnes");
        PlayerPrefs.DeleteKey ("Warm");

        fog.CreateNewMask ();
        DeleteFileAt ("fogOfWar");

        foreach (ItemType it in Enum.GetValues(typeof(ItemType))) {
            ClearItem (it);
        }
        foreach (Slot slot in clothController.weared.Keys) {
            PlayerPrefs.DeleteKey (slot.ToString ());
        }
        PlayerPrefs.SetString ("tutor", "true");
		PlayerPrefs.SetInt ("t", 1);
		// The reload waits in Update for 0.7 unscaled seconds, so it still runs when timeScale is
		// 0.
		reloadPending = true;
    }
    private void ClearItem (ItemType it) {
        PlayerPrefs.DeleteKey ("item" + ((int)it).ToString ());
    }
    /// <summary>
    /// Pausing freezes time, hides the joystick, swaps the main music for the menu music and cuts
    /// step volume to a tenth. Unpausing reverses each step and multiplies the volume by ten.
    /// </summary>
    public void SetPause (bool on) {
        if (on) {
            Time.timeScale = 0f;
			playerData.gameState = GameState.Pause;
            HideJOY ();
            soundMenu.Play ();
            soundMain.Stop ();
            soundStep.volume *= 0.1f;
        } else {
            
            Time.timeScale = 1f;
            playerData.gameState = GameState.Play;
            ShowJOY ();
            soundMenu.Stop();
            soundMain.Play ();
            soundStep.volume *= 10f;
        }
    }


	public void DeleteFileAt (string filename) {
		File.Delete (Application.persistentDataPath + "/" + filename);
	}
	/// <summary>
	/// Returns null when the file does not exist. Otherwise it returns a texture resized by
	/// LoadImage from the file's bytes.
	/// </summary>
	public Texture2D LoadTextureFromFile (string filename) {
		Texture2D texture = new Texture2D (1, 1);
		if (File.Exists (Application.persistentDataPath + "/" + filename)) {
			byte[] fileData = File.ReadAllBytes (Application.persistentDataPath + "/" + filename);
			texture.LoadImage (fileData);
		} else {
			texture = null;
		}
		return texture;
	}

	/// <summary>
	/// Writes the texture as PNG into persistentDataPath and replaces any existing file.
	/// </summary>
	public void SaveTextureToFile(Texture2D texture, string filename)
	{
		File.WriteAllBytes(Application.persistentDataPath + "/" + filename, texture.EncodeToPNG());
	}
    #region Creator
    [Header("Крафт объектов")]
    public Creator creator;
	public BuildSaver buildsaver;
    private Transform creatorTr;
	public HealthBarResources healthBarForResources;
    #endregion

    #region Map и fog
    [Header("Карта")]
    public FogOfWar fog;
    #endregion

    #region Подбор вещей рег и игрока
    [Header("Сообщения")]
    public LootJournal lootJournal;
    public bool canloot=false;
    #endregion

    #region Сон (день и ночь)
    [Header("Сон День Ночь")]
    public DayNightSurvival daynight;
    public GameObject textSleeping;
    public Image faderBlack1;
    public Image faderBlack2;
    public GameObject btnSleep;
	public RectTransform dayNightIndicator;
    #endregion

    private GameObject go;
    private float ktk;
    private float ktk2;

    /// <summary>
    /// Filled by the raycast in CreateItem and read by CreateObject for placement.
    /// </summary>
    private RaycastHit hitInfo;
    private LootItem chest;

    //UNITY

    private void Awake () {
        // RequireComponent guarantees PlayerData on this GameObject. Objects named "FPSController"
        // and "Creator" must exist in the scene.
        playerData = GetComponent<PlayerData> ();
        playerController.playerData = playerData;
        pltr = GameObject.Find ("FPSController").GetComponent<Transform> ();
        creator = GameObject.Find ("Creator").GetComponent<Creator> ();
        creatorTr = GameObject.Find ("Creator").GetComponent<Transform> ();
    }

    /// <summary>
    /// Consumes the one-shot ad flag, loads the save, then on first run gives hidden Fists and
    /// saves. Equip needs Fists in the backpack, which the save or this first-run grant provides.
    /// </summary>
    private void Start () {
		bool tutor = false;
        if (PlayerPrefs.HasKey ("ADSonStart")) {
            //show ADS
			GBNHZshow.Instance.Show ("missiontrigger1");
			PlayerPrefs.DeleteKey ("ADSonStart");
        }
        LoadAllItems ();
		// "tutor_" stays 0 until LoadMission runs, so this setup repeats until the mission has
		// been loaded once.
		if (PlayerPrefs.GetInt ("tutor_", 0) == 0) {
			tutor = true;
		}
        if (tutor)
			LootTheItem (ItemType.Fists, 1, true);
			
        Equip (ItemType.Fists);
        if (tutor) {
            SaveAllItems ();
            HideJOY ();
            LoadMission ();
        }
    }
    private void DayNightIndicatorControl () {
		// Turns the indicator by 180 minus the day time. For example, stime 90 gives 90 degrees.
		dayNightIndicator.rotation = Quaternion.Euler( 0, 0, 180-daynight.stime);
    }
    private void FixedUpdate() {
        playerData.UpdateStats ();

        // Pressing P adds 1,000,000 to scores, and the setter refreshes both score labels.
        if(Input.GetKeyDown(KeyCode.P)) {scores += 1000000; }
		DayNightIndicatorControl ();
	}
	public void GimmeMoney(int money){
		scores += money;
	}

    private void Update() {
        
        // Uses unscaled time so the reload after Replay happens even while paused.
        if (reloadPending) {
            reloadTimer += Time.unscaledDeltaTime;
            if (reloadTimer > 0.7f) {
                SceneManager.LoadScene ("game");
                Time.timeScale = 1;
                reloadPending = false;
            }
        }
        // deltaTime is scaled, so this countdown stops while the game is paused.
        if (waterLootTimer > 0) {
            waterLootTimer -= Time.deltaTime;
            if (waterLootTimer <= 0 && canCollectWater) {
                btnCollectWater.SetActive (true);
            }
        }

        //Попохмелье - включается при низком уровне энергии
        roughSleep.SetActive (playerData.maxEnergyCurrent < playerData.maxEnergyMax * 0.25f && !playerController.fps.GetComponent<SwimmingController>().inWater && Time.time - playerData.lastHit > 15);
    }

}
