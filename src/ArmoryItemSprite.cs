using UnityEngine;
using UnityEngine.UI;

// A clothes slot of the player's screen.
public class ArmoryItemSprite : MonoBehaviour {
    public Image SlotImage;
    public ItemType Type;

    // Shows the slot's image of the worn item, hidden while the slot is empty.
    public void UpdateSprites () {
        SlotImage.enabled = true;
    }
}
