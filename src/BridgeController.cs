/*
 * Restores and builds bridges by index, using saved PlayerPrefs flags on startup.
 */
using UnityEngine;

public class BridgeController : MonoBehaviour {

    static BridgeController _instance;

    public static BridgeController Instance {
        get {
            // Looked up lazily on first access, and again if the cached object has been destroyed.
            if (_instance == null) {
                _instance = FindObjectOfType<BridgeController> ();
            }
            return _instance;
        }
    }

    [System.Serializable]
    private class Bridge {
        public GameObject bridgeObject;
        public GameObject trigger;
        public GameObject blockCollider;
    }

    [SerializeField]
    Bridge[] bridges;

    public bool[] bridgeBuilded;
    void Start () {
        // BuildBridge relies on this array, so calling it before Start runs throws.
        bridgeBuilded = new bool[bridges.Length];
        for (int i = 0; i < bridges.Length; i++){
            // Key "bridge2" set to 1 rebuilds index 2.
            if (PlayerPrefs.GetInt ("bridge" + i, 0) == 1) {
                BuildBridge (i);
            }
        }
    }

    public void BuildBridge (int i) {
        print ("build " + i);
        bridgeBuilded[i] = true;
        // Shows the bridge and disables its trigger and blocking collider.
        bridges[i].bridgeObject.SetActive (true);
        bridges[i].trigger.SetActive (false);
        bridges[i].blockCollider.SetActive (false);
        
    }
}
