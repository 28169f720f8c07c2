using System;
using UnityEngine;

public class PlayerData : MonoBehaviour {
    public float healthCurrent = 100;
    public float healthMax = 100;
    public float lastHealth = 100;
    public float energyCurrent = 100;
    public float energyMax = 100;
    // Falls with tiredness; sleep restores it.
    public float maxEnergyCurrent = 100;
    public float maxEnergyMax = 100;
    public float fulnessCurrent = 100;
    public float warmcurrent = 100;
    public int InventorySize;
    public int InventoryMaxSize = 20;
    public int[] counterGathered = new int[Enum.GetValues (typeof (ItemType)).Length];
    public GameState gameState;
    // Time.time of the last damage.
    public float lastHit;

    [Header("Per second of game time")]
    public float hungerRate = 0.2f;
    public float coldRate = 0.2f;
    public float tirednessRate = 0.1f;
    public float damageRate = 1f;
    // The warmth bonuses of the clothes worn, which slow the cold.
    public float clothesWarm;
    public float clothesWarmCoaf;

    // Adds a food's amounts, each up to its maximum. The player has no oxygen or water stat.
    public void ChangeStats (float health, float energy, float fulness, float oxygen, float water) {
        healthCurrent = Mathf.Min (healthMax, healthCurrent + health);
        energyCurrent = Mathf.Min (energyMax, energyCurrent + energy);
        fulnessCurrent = Mathf.Min (100, fulnessCurrent + fulness);
    }

    // Adds (or, negative, takes away) the bonuses of clothes.
    public void ChangeMaxStats (float health, float energy, float warm, float warmCoaf, int bagSlots) {
        healthMax += health;
        energyMax += energy;
        clothesWarm += warm;
        clothesWarmCoaf += warmCoaf;
        InventoryMaxSize += bagSlots;
    }

    public void ChangeMaxEnergy (float amount) {
        maxEnergyCurrent = Mathf.Min (maxEnergyMax, maxEnergyCurrent + amount);
    }

    public void ChangeEnergy (float amount) {
        energyCurrent = Mathf.Min (energyMax, energyCurrent + amount);
    }

    // Hunger, cold and tiredness grow with game time; health falls while the player starves or
    // freezes, and at 0 the player dies.
    public void UpdateStats () {
        fulnessCurrent = Mathf.Max (0, fulnessCurrent - hungerRate * Time.deltaTime);
        warmcurrent = Mathf.Max (0, warmcurrent - coldRate * Time.deltaTime / (1 + clothesWarm / 100 + clothesWarmCoaf));
        maxEnergyCurrent = Mathf.Max (0, maxEnergyCurrent - tirednessRate * Time.deltaTime);
        if (fulnessCurrent <= 0 || warmcurrent <= 0) {
            healthCurrent -= damageRate * Time.deltaTime;
        }
        if (healthCurrent < lastHealth) {
            lastHit = Time.time;
        }
        lastHealth = healthCurrent;
        if (healthCurrent <= 0) {
            healthCurrent = 0;
            GameController gameController = GameController.Instance;
            gameController.ScreenLose.SetActive (true);
            gameController.HideJOY ();
            Time.timeScale = 0;
            gameController.playerController.isActive = false;
        }
    }
}
