// Stand-in for the Unity engine (UnityEngine): objects, components, behaviours, coroutines and the
// frame that the host runs. Only the members this game calls; written from its callers, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

    public class Object {
        public string name;
        internal bool destroyed;

        static bool Dead (Object obj) {
            return ReferenceEquals (obj, null) || obj.destroyed;
        }

        // As in Unity, a destroyed object equals null.
        public static bool operator == (Object a, Object b) {
            return Dead (a) ? Dead (b) : !Dead (b) && ReferenceEquals (a, b);
        }

        public static bool operator != (Object a, Object b) {
            return !(a == b);
        }

        public static implicit operator bool (Object obj) {
            return !Dead (obj);
        }

        public static void Destroy (Object obj) {
            if (!obj) {
                return;
            }
            obj.destroyed = true;
            if (obj is GameObject go) {
                go.components.ForEach (c => c.destroyed = true);
                PlayerLoop.objects.Remove (go);
            } else if (obj is Component component) {
                component.gameObject.components.Remove (component);
            }
        }

        static GameObject Owner (Object obj) {
            return obj as GameObject ?? ((Component)obj).gameObject;
        }

        // Copies the GameObject with its components; for a component, returns the copy's component.
        public static T Instantiate<T> (T original) where T : Object {
            GameObject source = Owner (original);
            GameObject copy = new GameObject (source.name + "(Clone)");
            copy.active = source.active;
            foreach (Component component in source.components) {
                copy.Attach ((Component)component.MemberwiseClone ());
            }
            return original is GameObject ? (T)(Object)copy : (T)(Object)copy.components[source.components.IndexOf ((Component)(Object)original)];
        }

        public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object {
            T copy = Instantiate (original);
            Owner (copy).transform.position = position;
            Owner (copy).transform.rotation = rotation;
            return copy;
        }

        public static T FindObjectOfType<T> () where T : Object {
            return PlayerLoop.objects.Where (o => o.active).SelectMany (o => o.components).OfType<T> ().FirstOrDefault ();
        }
    }

    public class GameObject : Object {
        internal List<Component> components = new List<Component> ();
        internal bool active = true;
        public Transform transform;

        public GameObject (string name) {
            this.name = name;
            PlayerLoop.objects.Add (this);
            AddComponent<Transform> ();
        }

        public bool activeSelf {
            get { return active; }
        }

        public void SetActive (bool value) {
            active = value;
        }

        public T GetComponent<T> () {
            return components.OfType<T> ().FirstOrDefault ();
        }

        public T AddComponent<T> () where T : Component, new () {
            return (T)Attach (new T ());
        }

        internal Component Attach (Component component) {
            component.gameObject = this;
            component.name = name;
            // A RectTransform takes the place of the plain Transform, as on a UI object.
            if (component is Transform t) {
                components.Remove (transform);
                transform = t;
            }
            components.Add (component);
            PlayerLoop.added.Add (component);
            return component;
        }

        // Only active objects are found, as in Unity.
        public static GameObject Find (string name) {
            return PlayerLoop.objects.FirstOrDefault (o => o.active && o.name == name);
        }

        // Calls the method on each MonoBehaviour of the object, as a UI button or a physics event does.
        public void SendMessage (string methodName, params object[] args) {
            bool received = false;
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour> ().ToList ()) {
                received |= PlayerLoop.Invoke (behaviour, methodName, args);
            }
            if (!received) {
                Debug.Log ("SendMessage " + methodName + " has no receiver on " + name + "!");
            }
        }
    }

    public class Component : Object {
        public GameObject gameObject;

        public Transform transform {
            get { return gameObject.transform; }
        }

        public T GetComponent<T> () {
            return gameObject.GetComponent<T> ();
        }
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        // Runs the routine to its first yield; the frames run the rest.
        public Coroutine StartCoroutine (IEnumerator routine) {
            Coroutine coroutine = new Coroutine { routine = routine, owner = this };
            coroutine.Step ();
            PlayerLoop.coroutines.Add (coroutine);
            return coroutine;
        }

        public static void print (object message) {
            Debug.Log (message);
        }
    }

    public class Coroutine {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        object waitFor;

        internal void Step () {
            if (waitFor is Coroutine inner && !inner.done || waitFor is WaitForSeconds wait && Time.time < wait.until) {
                return;
            }
            done = !routine.MoveNext ();
            waitFor = done ? null : routine.Current;
        }
    }

    public class WaitForSeconds {
        internal float until;

        public WaitForSeconds (float seconds) {
            until = Time.time + seconds;
        }
    }

    // The host's side of the engine: the scene's objects, and one frame at a time.
    public static class PlayerLoop {
        internal static List<GameObject> objects = new List<GameObject> ();
        internal static List<Component> added = new List<Component> ();
        internal static List<Coroutine> coroutines = new List<Coroutine> ();

        // Awake of each component added since the last frame, then Start of each, FixedUpdate (not while
        // time is stopped) and Update of each enabled behaviour on an active object, then the coroutines.
        public static void Frame (float dt) {
            Time.unscaledDeltaTime = dt;
            Time.realtimeSinceStartup += dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            List<Component> fresh = new List<Component> (added);
            added.Clear ();
            Each (fresh, "Awake");
            Each (fresh, "Start");
            List<Component> live = objects.Where (o => o.active).SelectMany (o => o.components).Where (c => c is Behaviour b && b.enabled).ToList ();
            if (Time.timeScale > 0) {
                Each (live, "FixedUpdate");
            }
            Each (live, "Update");
            // Newest first, so that a routine waiting on one that ends goes on in the same frame.
            foreach (Coroutine coroutine in Enumerable.Reverse (coroutines).ToList ()) {
                if (coroutine.owner && !coroutine.done) {
                    coroutine.Step ();
                }
            }
            coroutines.RemoveAll (c => c.done || !c.owner);
            Input.keysDown.Clear ();
        }

        static void Each (List<Component> components, string message) {
            foreach (Component component in components) {
                if (component) {
                    Invoke (component, message);
                }
            }
        }

        // Destroys every object of the scene.
        public static void Clear () {
            objects.ToList ().ForEach (Object.Destroy);
            added.Clear ();
            coroutines.Clear ();
        }

        // Calls a method of the script by name, private ones too, as Unity does: the first whose
        // parameters take the arguments (an enum passes as an int), the rest left to their defaults.
        internal static bool Invoke (object target, string method, params object[] args) {
            for (Type type = target.GetType (); type != typeof (MonoBehaviour) && type != null; type = type.BaseType) {
                foreach (MethodInfo m in type.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    ParameterInfo[] ps = m.GetParameters ();
                    if (m.Name != method || ps.Length < args.Length) {
                        continue;
                    }
                    object[] call = ps.Select ((p, i) => i < args.Length ? Fit (args[i], p.ParameterType) : p.IsOptional ? p.DefaultValue : Missing.Value).ToArray ();
                    if (!call.Contains (Missing.Value)) {
                        m.Invoke (target, BindingFlags.DoNotWrapExceptions, null, call, null);
                        return true;
                    }
                }
            }
            return false;
        }

        static object Fit (object arg, Type type) {
            if (arg == null ? !type.IsValueType : type.IsInstanceOfType (arg)) {
                return arg;
            }
            return arg is Enum && type == typeof (int) ? Convert.ToInt32 (arg) : Missing.Value;
        }
    }
}
