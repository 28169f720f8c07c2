using UnityEngine;

public class WeaponController : MonoBehaviour {

    [System.Serializable]
    public class Weapon {
        public ItemType type;
        // The weapon as it is held.
        public GameObject model;
        public float Durability;
        public float DurabilityMax = 100;
        public bool isEnchanted;
    }

    public Weapon[] weapons;
    public GameObject playingPanel;
    public GameObject BoxPanel;

    // Puts the weapon of type in hand and the others away.
    public void ChangeWeaponTo (ItemType type) {
        foreach (Weapon weapon in weapons) {
            weapon.model.SetActive (weapon.type == type);
        }
    }

    // Closes the inventory, and the box panel that shows it beside a box, back to play.
    public void CloseInventory () {
        GameController.Instance.inventorypanel.SetActive (false);
        BoxPanel.SetActive (false);
        playingPanel.SetActive (true);
    }
}
