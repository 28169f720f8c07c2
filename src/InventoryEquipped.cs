/// <summary>
/// A single-slot inventory reached through a cached scene lookup; AddItem destroys every held
/// item's object and empties the dictionary before storing the new item, so at most one stack
/// remains.
/// </summary>
public class InventoryEquipped : Inventory {

    static InventoryEquipped _instance;

    public static InventoryEquipped Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<InventoryEquipped> ();
            }
            return _instance;
        }
    }

    // The slot holds this one item; the one before goes.
    public void AddItem (InventoryItem item) {
        foreach (InventoryItem old in itemsDictionary.Values) {
            Destroy (old.gameObject);
        }
        itemsDictionary.Clear ();
        itemsDictionary[item.type] = item;
    }
}
