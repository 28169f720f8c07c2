/*
 * Trigger callbacks that report colliders carrying a LootItem to ProcessLoot, with true when they
 * enter reach and false when they leave.
 */
using UnityEngine;

// On FPSController, beside its SwimmingController.
public class PlayerController : MonoBehaviour {
    public PlayerData playerData;
    public int money;
    public bool isActive = true;
    public GameObject fps;

    // A loot source comes into reach.
    void OnTriggerEnter (Collider other) {
        // Colliders with no LootItem are ignored.
        if (other.GetComponent<LootItem> () != null) {
            GameController.Instance.ProcessLoot (other, true);
        }
    }

    void OnTriggerExit (Collider other) {
        if (other.GetComponent<LootItem> () != null) {
            GameController.Instance.ProcessLoot (other, false);
        }
    }
}
