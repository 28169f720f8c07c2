using UnityEngine;

public class InventoryBackpack : Inventory {

    static InventoryBackpack _instance;

    public static InventoryBackpack Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<InventoryBackpack> ();
            }
            return _instance;
        }
    }

    // One empty-slot button for each slot the biggest bags can give.
    public GameObject[] emptyButtons;

    protected override void OnStackEmptied () {
        GameController.Instance.playerData.InventorySize--;
    }

    // Shows one empty-slot button for each free slot.
    public void UpdateEmptyButtons () {
        PlayerData playerData = GameController.Instance.playerData;
        for (int i = 0; i < emptyButtons.Length; i++) {
            emptyButtons[i].SetActive (i < playerData.InventoryMaxSize - playerData.InventorySize);
        }
    }
}
