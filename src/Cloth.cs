/// <summary>
/// Pairs a clothes item's stats with its current durability, serializable for the inspector.
/// </summary>
[System.Serializable]
public class Cloth {
    public float Durability;
    public ClothesStats Stats;
}
