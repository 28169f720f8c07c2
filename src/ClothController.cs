using System.Collections.Generic;
using UnityEngine;

public class ClothController : MonoBehaviour {
    // One Cloth per clothes item, in ItemsSetup's order: saves keep their durability by position.
    public Dictionary<ItemType, Cloth> clothes = new Dictionary<ItemType, Cloth> ();
    public Dictionary<Slot, Cloth> weared = new Dictionary<Slot, Cloth> ();

    void Awake () {
        foreach (ItemStats item in ItemsSetup.Instance.items) {
            if (item is ClothesStats stats) {
                clothes[stats.type] = new Cloth { Stats = stats, Durability = stats.DurabilityMax };
            }
        }
    }

    public void WearCloth (ClothesStats stats) {
        weared[stats.slot] = clothes[stats.type];
    }

    // Frees the slot of stats.
    public void RemoveCloth (ClothesStats stats) {
        weared.Remove (stats.slot);
    }
}
