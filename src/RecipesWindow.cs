using System.Linq;
using UnityEngine;

public class RecipesWindow : MonoBehaviour {

    static RecipesWindow _instance;

    public static RecipesWindow Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<RecipesWindow> ();
            }
            return _instance;
        }
    }

    // The recipes and, by the same index, their buttons.
    public CraftingRecipe[] recipes;
    public GameObject[] buttons;

    // A recipe's button is active only while the backpack holds all its ingredients.
    public void UpdateAvailability () {
        for (int i = 0; i < recipes.Length; i++) {
            buttons[i].SetActive (recipes[i].ingredients.All (ci => InventoryBackpack.Instance.Count (ci.type) >= ci.count));
        }
    }
}
