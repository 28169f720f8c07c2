using UnityEngine;
using UnityEngine.UI;

public class LootJournal : MonoBehaviour {

    static LootJournal _instance;

    public static LootJournal Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<LootJournal> ();
            }
            return _instance;
        }
    }

    // The journal's lines and their icons, oldest first.
    public Text[] lines;
    public Image[] icons;

    // Shows the message on the last line, moving the older ones up.
    public void AddText (string text, Sprite sprite = null) {
        for (int i = 0; i < lines.Length - 1; i++) {
            lines[i].text = lines[i + 1].text;
            icons[i].sprite = icons[i + 1].sprite;
        }
        lines[lines.Length - 1].text = text;
        icons[icons.Length - 1].sprite = sprite;
    }
}
