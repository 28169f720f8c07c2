using UnityEngine;

public class ItemStats : ScriptableObject {
    public ItemType type;
    public string itemName;
    public Sprite inventoryItemSprite;
    // What UseItem places; null for an item that is not built.
    public GameObject prefab;
    public int buildMode;
}
