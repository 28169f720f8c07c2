// Stand-in for Unity's value types and services (UnityEngine): vectors, colours, time, input, the
// save folder and PlayerPrefs, textures (PNG by BigGustave), the ground ray and plain components.
// Only the members this game calls; written from its callers, not Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BigGustave;

namespace UnityEngine {

    public struct Vector3 {
        public float x, y, z;

        public Vector3 (float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero {
            get { return new Vector3 (0, 0, 0); }
        }

        public static Vector3 one {
            get { return new Vector3 (1, 1, 1); }
        }

        public static Vector3 up {
            get { return new Vector3 (0, 1, 0); }
        }

        public static Vector3 down {
            get { return new Vector3 (0, -1, 0); }
        }

        public static Vector3 operator + (Vector3 a, Vector3 b) {
            return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator * (Vector3 a, float d) {
            return new Vector3 (a.x * d, a.y * d, a.z * d);
        }

        /// <summary>
        /// Unity prints each component with a fixed number of decimals, while this stub uses the
        /// default float text of the current culture.
        /// </summary>
        public override string ToString () {
            return "(" + x + ", " + y + ", " + z + ")";
        }
    }

    // Kept as its Euler angles, each in 0-360 as Unity reports them.
    public struct Quaternion {
        public Vector3 eulerAngles;

        public static Quaternion Euler (float x, float y, float z) {
            return new Quaternion { eulerAngles = new Vector3 ((x % 360 + 360) % 360, (y % 360 + 360) % 360, (z % 360 + 360) % 360) };
        }

        public static Quaternion Euler (Vector3 euler) {
            return Euler (euler.x, euler.y, euler.z);
        }
    }

    public struct Color {
        public float r, g, b, a;

        public Color (float r, float g, float b, float a) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white {
            get { return new Color (1, 1, 1, 1); }
        }

        public static Color black {
            get { return new Color (0, 0, 0, 1); }
        }
    }

    public static class Mathf {
        public static float Sqrt (float f) {
            return (float)Math.Sqrt (f);
        }

        public static float Min (float a, float b) {
            return Math.Min (a, b);
        }

        public static float Max (float a, float b) {
            return Math.Max (a, b);
        }
    }

    public static class Random {
        static System.Random random = new System.Random ();

        public static int Range (int min, int max) {
            return random.Next (min, max);
        }
    }

    // Set by PlayerLoop.Frame: deltaTime and time are scaled by timeScale, the others are not.
    public static class Time {
        public static float timeScale = 1;
        public static float deltaTime, unscaledDeltaTime, time, realtimeSinceStartup;
    }

    public enum KeyCode { P }

    public static class Input {
        // The keys the host pressed for this frame.
        public static HashSet<KeyCode> keysDown = new HashSet<KeyCode> ();

        public static bool GetKeyDown (KeyCode key) {
            return keysDown.Contains (key);
        }
    }

    public static class Debug {
        public static void Log (object message) {
            Console.WriteLine (message);
        }
    }

    public class HeaderAttribute : Attribute {
        public HeaderAttribute (string header) {
        }
    }

    public class HideInInspector : Attribute {
    }

    public class SerializeField : Attribute {
    }

    public class RequireComponent : Attribute {
        /// <summary>
        /// The type is ignored here: Unity adds the required component along with the script, and
        /// the stub's AddComponent does not.
        /// </summary>
        public RequireComponent (Type type) {
        }
    }

    public static class Application {
        // The folder named by PERSISTENT_DATA_PATH, else save/ under the working directory.
        public static string persistentDataPath {
            get {
                string path = Environment.GetEnvironmentVariable ("PERSISTENT_DATA_PATH") ?? Path.Combine (Directory.GetCurrentDirectory (), "save");
                Directory.CreateDirectory (path);
                return path;
            }
        }
    }

    // Kept in one file in persistentDataPath, written on each change.
    public static class PlayerPrefs {
        static string file;
        static Dictionary<string, object> values;

        static Dictionary<string, object> Values {
            get {
                string path = Path.Combine (Application.persistentDataPath, "PlayerPrefs.txt");
                if (path != file) {
                    file = path;
                    values = new Dictionary<string, object> ();
                    foreach (string[] line in File.Exists (path) ? File.ReadAllLines (path).Select (l => l.Split ('\t')) : new string[0][]) {
                        values[line[0]] = line[1] == "i" ? int.Parse (line[2]) : line[1] == "f" ? float.Parse (line[2], CultureInfo.InvariantCulture) : (object)line[2];
                    }
                }
                return values;
            }
        }

        /// <summary>
        /// Every change rewrites the whole file here, whereas Unity keeps changes in memory until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        static void Save () {
            File.WriteAllLines (file, Values.Select (kv => kv.Key + "\t" + (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Convert.ToString (kv.Value, CultureInfo.InvariantCulture)));
        }

        static void Set (string key, object value) {
            Values[key] = value;
            Save ();
        }

        static T Get<T> (string key, T defaultValue) {
            object value;
            return Values.TryGetValue (key, out value) && value is T ? (T)value : defaultValue;
        }

        public static int GetInt (string key, int defaultValue = 0) {
            return Get (key, defaultValue);
        }

        public static float GetFloat (string key, float defaultValue = 0) {
            return Get (key, defaultValue);
        }

        public static string GetString (string key, string defaultValue = "") {
            return Get (key, defaultValue);
        }

        public static void SetInt (string key, int value) {
            Set (key, value);
        }

        public static void SetFloat (string key, float value) {
            Set (key, value);
        }

        public static void SetString (string key, string value) {
            Set (key, value);
        }

        public static bool HasKey (string key) {
            return Values.ContainsKey (key);
        }

        public static void DeleteKey (string key) {
            if (Values.Remove (key)) {
                Save ();
            }
        }

        public static void DeleteAll () {
            Values.Clear ();
            Save ();
        }
    }

    public class Texture2D : Object {
        public int width, height;
        Color[] pixels;

        public Texture2D (int width, int height) {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixel (int x, int y, Color color) {
            pixels[y * width + x] = color;
        }

        public Color GetPixel (int x, int y) {
            return pixels[y * width + x];
        }

        // Nothing to upload: the stand-in has no graphics card.
        public void Apply () {
        }

        /// <summary>
        /// Texture row y becomes PNG row y counted from the top, whereas in Unity row 0 is the
        /// bottom of the image. LoadImage reads back the same way, so a round trip here keeps each
        /// pixel in place.
        /// </summary>
        public byte[] EncodeToPNG () {
            PngBuilder png = PngBuilder.Create (width, height, true);
            for (int y = 0; y < height; y++) {
                for (int x = 0; x < width; x++) {
                    Color c = GetPixel (x, y);
                    png.SetPixel (new Pixel ((byte)(c.r * 255), (byte)(c.g * 255), (byte)(c.b * 255), (byte)(c.a * 255), false), x, y);
                }
            }
            return png.Save ();
        }

        /// <summary>
        /// This returns true whenever Png.Open returns. Unity returns false for data it cannot
        /// load, and the stub has no false path.
        /// </summary>
        public bool LoadImage (byte[] data) {
            Png png = Png.Open (data);
            width = png.Width;
            height = png.Height;
            pixels = new Color[width * height];
            for (int y = 0; y < height; y++) {
                for (int x = 0; x < width; x++) {
                    Pixel p = png.GetPixel (x, y);
                    SetPixel (x, y, new Color (p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f));
                }
            }
            return true;
        }
    }

    public struct RaycastHit {
        public Vector3 point;
    }

    public static class Physics {
        // The stand-in's only geometry is the ground, the plane y = 0.
        public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo) {
            float distance = -origin.y / direction.y;
            hitInfo = new RaycastHit { point = origin + direction * distance };
            return distance >= 0 && distance < float.PositiveInfinity;
        }
    }

    public class Transform : Component {
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 localScale = Vector3.one;
        List<Transform> children = new List<Transform> ();

        public Vector3 forward {
            get {
                double pitch = rotation.eulerAngles.x * Math.PI / 180, yaw = rotation.eulerAngles.y * Math.PI / 180;
                return new Vector3 ((float)(Math.Sin (yaw) * Math.Cos (pitch)), (float)-Math.Sin (pitch), (float)(Math.Cos (yaw) * Math.Cos (pitch)));
            }
        }

        public Transform GetChild (int index) {
            return children[index];
        }

        /// <summary>
        /// This only adds the child to the new parent's list: the old parent keeps it and nothing
        /// else changes. Unity removes the child from its old parent.
        /// </summary>
        public void SetParent (Transform parent) {
            parent.children.Add (this);
        }
    }

    public class RectTransform : Transform {
    }

    public class Collider : Component {
    }

    public class Sprite : Object {
    }

    public class ScriptableObject : Object {
    }

    public class Animator : Behaviour {
    }

    public class Canvas : Behaviour {
    }

    // The stand-in has no sound: Play and Stop do nothing.
    public class AudioSource : Behaviour {
        public float volume = 1;

        public void Play () {
        }

        public void Stop () {
        }
    }
}
