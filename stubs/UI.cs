// Stand-in for Unity's UI, scene and event modules (UnityEngine.UI, UnityEngine.SceneManagement,
// UnityEngine.Events): plain components and the scene load that the host carries out.
// Only the members this game calls; written from its callers, not Unity's code.
namespace UnityEngine.UI {

    public class Image : Behaviour {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Text : Behaviour {
        public string text = "";
    }

    public class GridLayoutGroup : Behaviour {
    }
}

namespace UnityEngine.SceneManagement {

    public static class SceneManager {
        // The scene asked for, for the host to load.
        public static string loading;

        public static void LoadScene (string sceneName) {
            PlayerLoop.Clear ();
            loading = sceneName;
        }
    }
}

namespace UnityEngine.Events {

    public delegate void UnityAction ();
}
