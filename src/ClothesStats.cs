/// <summary>
/// Stats of a wearable item: its slot, bonuses and maximum durability.
/// </summary>
public class ClothesStats : ItemStats {
    public Slot slot;
    public float AddHealth;
    public float AddEnergy;
    public float AddWarm;
    public float WarmCoaf;
    public int BagSlotAdd;
    public float DurabilityMax;
}
