using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// What the backpack, its view in the box panel, the open box and the equipped slot share: one
// stack a type, each an InventoryItem.
public class Inventory : MonoBehaviour {
    public Dictionary<ItemType, InventoryItem> itemsDictionary = new Dictionary<ItemType, InventoryItem> ();
    public GridLayoutGroup gridLayoutGroup;

    // Sets the stack of type to count, making its item when it is new.
    public void UpdateItemCount (ItemType type, int count) {
        if (!itemsDictionary.ContainsKey (type)) {
            InventoryItem item = new GameObject (type.ToString ()).AddComponent<InventoryItem> ();
            item.type = type;
            item.parentInventory = this;
            itemsDictionary[type] = item;
        }
        itemsDictionary[type].count = count;
    }

    // Takes one, or the whole stack; an emptied stack leaves the inventory.
    public void RemoveItem (ItemType type, bool all = false) {
        InventoryItem item;
        if (!itemsDictionary.TryGetValue (type, out item)) {
            return;
        }
        item.count = all ? 0 : item.count - 1;
        if (item.count <= 0) {
            itemsDictionary.Remove (type);
            Destroy (item.gameObject);
            OnStackEmptied ();
        }
    }

    protected virtual void OnStackEmptied () {
    }

    public int Count (ItemType type) {
        return itemsDictionary.ContainsKey (type) ? itemsDictionary[type].count : 0;
    }
}
