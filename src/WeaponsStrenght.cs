/*
 * Gives the first active WeaponsStrenght, cached and looked up again whenever the cache is null or
 * destroyed, and holds the image of the tool in hand.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponsStrenght : MonoBehaviour {

    static WeaponsStrenght _instance;

    public static WeaponsStrenght Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<WeaponsStrenght> ();
            }
            return _instance;
        }
    }

    [System.Serializable]
    public class ScreenItem {
        // The image of the tool in hand.
        public Image ToolImage;
    }

    public ScreenItem screenItem;
}
