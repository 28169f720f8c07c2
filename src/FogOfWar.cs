using UnityEngine;

public class FogOfWar : MonoBehaviour {
    public Texture2D mask;
    public int size = 64;

    // Takes the saved mask, or makes a new one when there is none.
    public void LoadMask (Texture2D texture) {
        if (texture == null) {
            CreateNewMask ();
        } else {
            mask = texture;
        }
    }

    // A new mask, wholly fogged.
    public void CreateNewMask () {
        mask = new Texture2D (size, size);
        for (int x = 0; x < size; x++) {
            for (int y = 0; y < size; y++) {
                mask.SetPixel (x, y, Color.black);
            }
        }
        mask.Apply ();
    }
}
