// Saves key items by this enum's int value ("item" + (int)type): new types go at the end only.
public enum ItemType {
    Fists, Fish, Bottle, Meat, FriedMeat, AntiRad, Wood, Stone, Axe, Hat, Jacket, SmallBag, BigBag, Campfire
}
