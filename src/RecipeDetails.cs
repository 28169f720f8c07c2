using UnityEngine;
using UnityEngine.UI;

public class RecipeDetails : MonoBehaviour {

    static RecipeDetails _instance;

    public static RecipeDetails Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<RecipeDetails> ();
            }
            return _instance;
        }
    }

    // The recipe on show and, by the index of its ingredients, their texts.
    public CraftingRecipe recipe;
    public Text[] counts;

    // Shows held/needed for each ingredient.
    public void UpdateCount () {
        for (int i = 0; i < recipe.ingredients.Length; i++) {
            CraftingIngredient ci = recipe.ingredients[i];
            counts[i].text = InventoryBackpack.Instance.Count (ci.type) + "/" + ci.count;
        }
    }
}
