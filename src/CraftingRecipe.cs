/*
 * A recipe asset: the item it makes and the ingredients it takes.
 */
using UnityEngine;

public class CraftingRecipe : ScriptableObject {
    public ItemType result;
    public CraftingIngredient[] ingredients;
}
