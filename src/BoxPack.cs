// The open loot box.
public class BoxPack : Inventory {

    /// <summary>
    /// Found once by scene lookup and cached for later calls.
    /// </summary>
    static BoxPack _instance;

    public static BoxPack Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<BoxPack> ();
            }
            return _instance;
        }
    }

    public LootItem loot;
    public int MaxSize;
    public int CurrentSize;

    /// <summary>
    /// Pairs type[i] with count[i]; count must be at least as long as type.
    /// </summary>
    public void UpdateItemCount (ItemType[] type, int[] count) {
        for (int i = 0; i < type.Length; i++) {
            UpdateItemCount (type[i], count[i]);
        }
    }
}
