using System;
using UnityEngine;
using UnityEngine.UI;

public class InventoryHotPanel : MonoBehaviour {

    static InventoryHotPanel _instance;

    public static InventoryHotPanel Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<InventoryHotPanel> ();
            }
            return _instance;
        }
    }

    // The quick slots: the item type of each, and the text that shows its count.
    public ItemType[] types;
    public Text[] counts;

    public void UpdateItemCount (ItemType type, int count) {
        int i = Array.IndexOf (types, type);
        if (i >= 0) {
            counts[i].text = count.ToString ();
        }
    }
}
