/*
 * A stack in an inventory: its type, its count and the inventory that holds it.
 */
using UnityEngine;

public class InventoryItem : MonoBehaviour {
    public ItemType type;
    public int count;
    public Inventory parentInventory;
}
