using UnityEngine;

// Places what the player builds: GameController parks it far below the world until then.
public class Creator : MonoBehaviour {
    public GameObject obj;
    public ItemType objtype;
    // How far in front of the player a building goes.
    public float distance = 2;

    // Readies go for placing in buildMode. Every mode places on the ground, the only ground there
    // is here, and there is no preview to show: nothing to ready.
    public void UpdateObj2 (GameObject go, int buildMode) {
    }

    // The place button: sets obj on the ground in front of the player and uses up its item.
    public void Create () {
        Transform player = GameController.Instance.pltr;
        RaycastHit hit;
        if (Physics.Raycast (player.position + player.forward * distance, Vector3.down, out hit)) {
            obj.transform.position = hit.point;
            GameController.Instance.ConsumeItem (objtype);
            HideButtons ();
        }
    }

    // The cancel button.
    public void Cancel () {
        Destroy (obj);
        HideButtons ();
    }

    void HideButtons () {
        GameController gameController = GameController.Instance;
        gameController.btnCreator.transform.localScale = Vector3.zero;
        gameController.btnCreatorCancel.transform.localScale = Vector3.zero;
        gameController.Slider.transform.localScale = Vector3.zero;
    }
}
