/*
 * Holds the stats of every item and, once Awake has run, a lookup from type to stats.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemsSetup : MonoBehaviour {

    static ItemsSetup _instance;

    public static ItemsSetup Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<ItemsSetup> ();
            }
            return _instance;
        }
    }

    public ItemStats[] items;
    public Dictionary<ItemType, ItemStats> itemsDictionary;

    void Awake () {
        itemsDictionary = new Dictionary<ItemType, ItemStats> ();
        foreach (ItemStats item in items) {
            // When a type appears twice, the later entry replaces the earlier one.
            itemsDictionary[item.type] = item;
        }
    }

    // Turns a saved type name back into its ItemType.
    public ItemType GetType (string typeName) {
        // Throws for a name that is not an ItemType; the match is case-sensitive.
        return (ItemType)Enum.Parse (typeof (ItemType), typeName);
    }
}
