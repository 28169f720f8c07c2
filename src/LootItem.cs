using System.Collections.Generic;
using UnityEngine;

// A loot source, on an object with a Collider that the player's trigger meets.
[RequireComponent(typeof(Collider))]
public class LootItem : MonoBehaviour {
    public ItemType type;
    public bool IsMoneyTresure;
    public int money;
    // True: harvested in place; false: a box that opens.
    public bool doDestroyObject;
    public bool IsWater;
    // The most of each resource. By the same index, startCount is the least and P the percent
    // chance of each unit above it.
    public List<CraftingIngredient> whatToLoot;
    public int[] startCount;
    public int[] P;
    public bool isFinite;
    public int MaxSize;
    public int CurrenSize;

    // Takes resource i; an emptied finite source is used up.
    public void TakeItem (int i) {
        whatToLoot.RemoveAt (i);
        if (isFinite && whatToLoot.Count == 0) {
            SelfDistruction ();
        }
    }

    public void SelfDistruction () {
        Destroy (gameObject);
    }
}
