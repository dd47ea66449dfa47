// Stand-in for the Unity engine, which cannot run here: only the members that the scripts in src/
// and the editor's part in example/ call. Objects live in memory and nothing is drawn; the scripts'
// Awake, OnEnable, Start and OnDisable are called by name, as Unity calls them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {

    public class Object {
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>
        /// The original is cast to GameObject, so passing a Component throws InvalidCastException
        /// here, whereas Unity copies the component's object and returns the copied component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object {
            return Instantiate(original, ((GameObject)(Object)original).transform.position, new Quaternion());
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
            GameObject copy = ((GameObject)(Object)original).Copy(null);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            GameObject.Wake(copy);
            return (T)(Object)copy;
        }

        // Immediate here; Unity waits for the end of the frame. Only GameObjects are destroyed.
        public static void Destroy(Object obj) {
            GameObject gameObject = obj as GameObject;
            if (gameObject == null) {
                return;
            }
            gameObject.Send("OnDisable");
            gameObject.transform.siblings.Remove(gameObject.transform);
            gameObject.Kill();
        }

        public static void DontDestroyOnLoad(Object target) {
            ((GameObject)target).kept = true;
        }

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b) {
            bool aLive = (object)a != null && !a.destroyed;
            bool bLive = (object)b != null && !b.destroyed;
            return aLive || bLive ? ReferenceEquals(a, b) : true;
        }

        public static bool operator !=(Object a, Object b) {
            return !(a == b);
        }

        public override bool Equals(object other) {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        bool active = true;

        // Touching a destroyed object throws, as in Unity.
        public bool activeSelf {
            get {
                if (destroyed) {
                    throw new MissingReferenceException("The GameObject '" + name + "' has been destroyed but is still used.");
                }
                return active;
            }
        }

        public Transform transform { get; private set; }

        public bool activeInHierarchy {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        // A new object stands at the root of the loaded scene.
        public GameObject(string name) {
            this.name = name;
            // Unity gives a new GameObject a Transform, while this stub gives it a RectTransform.
            transform = AddComponent<RectTransform>();
            SceneManager.roots.Add(transform);
        }

        /// <summary>
        /// Unity calls Awake and OnEnable during AddComponent on an active object, but this stub
        /// calls neither.
        /// </summary>
        public T AddComponent<T>() where T : Component, new() {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() {
            foreach (Component component in components) {
                if (component is T found) {
                    return found;
                }
            }
            return default(T);
        }

        /// <summary>
        /// This stub also searches inactive objects, while Unity's overload without includeInactive
        /// skips them.
        /// </summary>
        public T GetComponentInChildren<T>() {
            T found = GetComponent<T>();
            for (int i = 0; i < transform.childCount && found == null; i++) {
                found = transform.GetChild(i).gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        /// <summary>
        /// Unity also calls Awake the first time an object is activated, but this stub only sends
        /// OnEnable.
        /// </summary>
        public void SetActive(bool value) {
            if (value == active || destroyed) {
                return;
            }
            if (!value) {
                Send("OnDisable");
            }
            active = value;
            if (value) {
                Send("OnEnable");
            }
        }

        // Finds only active objects, among all that are loaded.
        public static GameObject Find(string name) {
            foreach (Transform root in SceneManager.roots) {
                GameObject found = root.gameObject.FindActive(name);
                if (found != null) {
                    return found;
                }
            }
            return null;
        }

        GameObject FindActive(string name) {
            if (!active) {
                return null;
            }
            if (this.name == name) {
                return this;
            }
            foreach (Transform child in transform.children) {
                GameObject found = child.gameObject.FindActive(name);
                if (found != null) {
                    return found;
                }
            }
            return null;
        }

        // Copies the object, its children and each script's fields; references to other objects
        // stay as they are.
        internal GameObject Copy(Transform parent) {
            GameObject copy = new GameObject(name);
            copy.active = active;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            foreach (Component component in components) {
                if (component != transform) {
                    copy.components.Add(component.CopyTo(copy));
                }
            }
            if (parent != null) {
                copy.transform.SetParent(parent, false);
            }
            foreach (Transform child in transform.children) {
                child.gameObject.Copy(copy.transform);
            }
            return copy;
        }

        internal void Kill() {
            destroyed = true;
            active = false;
            foreach (Component component in components) {
                component.destroyed = true;
            }
            foreach (Transform child in transform.children) {
                child.gameObject.Kill();
            }
        }

        // Awake and OnEnable on each active script, then Start on each.
        internal static void Wake(params GameObject[] objects) {
            foreach (GameObject gameObject in objects) {
                gameObject.Send("Awake", "OnEnable");
            }
            foreach (GameObject gameObject in objects) {
                gameObject.Send("Start");
            }
        }

        // Calls the methods on the active scripts of this object and its children. An exception
        // is logged and the rest go on, as in Unity.
        internal void Send(params string[] methods) {
            foreach (Component component in components.ToArray()) {
                foreach (string method in methods) {
                    if (component is MonoBehaviour && activeInHierarchy && !destroyed) {
                        Call(component, method);
                    }
                }
            }
            foreach (Transform child in transform.children.ToArray()) {
                child.gameObject.Send(methods);
            }
        }

        static void Call(Component script, string method) {
            for (Type type = script.GetType(); type != typeof(MonoBehaviour); type = type.BaseType) {
                MethodInfo found = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public
                    | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (found != null) {
                    try {
                        found.Invoke(script, null);
                    } catch (TargetInvocationException e) {
                        Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
                    }
                    return;
                }
            }
        }
    }

    public class MissingReferenceException : Exception {
        public MissingReferenceException(string message) : base(message) {
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }

        public Transform transform {
            get { return gameObject.transform; }
        }

        public override string name {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>() {
            return gameObject.GetComponentInChildren<T>();
        }

        internal Component CopyTo(GameObject gameObject) {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = gameObject;
            return copy;
        }
    }

    public class MonoBehaviour : Component {
    }

    public class Canvas : Component {
    }

    public class Transform : Component {
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;

        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get; private set; }

        // The parent's world position plus the local one.
        public Vector3 position {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public int childCount {
            get { return children.Count; }
        }

        internal List<Transform> siblings {
            get { return parent == null ? SceneManager.roots : parent.children; }
        }

        public Transform GetChild(int index) {
            return children[index];
        }

        public void SetParent(Transform parent) {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays) {
            Vector3 world = position;
            siblings.Remove(this);
            this.parent = parent;
            siblings.Add(this);
            if (worldPositionStays) {
                position = world;
            }
        }

        public void SetSiblingIndex(int index) {
            siblings.Remove(this);
            siblings.Insert(Math.Min(index, siblings.Count), this);
        }

        public void SetAsLastSibling() {
            SetSiblingIndex(siblings.Count);
        }
    }

    public class RectTransform : Transform {
    }

    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Vector3(float x, float y) : this(x, y, 0) {
        }

        public static Vector3 zero {
            get { return new Vector3(0, 0, 0); }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b) {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        // Equal within Unity's small tolerance on the squared distance.
        public static bool operator ==(Vector3 a, Vector3 b) {
            Vector3 d = a - b;
            return d.x * d.x + d.y * d.y + d.z * d.z < 9.99999944E-11f;
        }

        public static bool operator !=(Vector3 a, Vector3 b) {
            return !(a == b);
        }

        public override bool Equals(object other) {
            return other is Vector3 && this == (Vector3)other;
        }

        public override int GetHashCode() {
            return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode();
        }

        public override string ToString() {
            return "(" + x + ", " + y + ", " + z + ")";
        }
    }

    // Rotations are not kept.
    public struct Quaternion {
    }

    public struct Color {
        public static Color black {
            get { return new Color(); }
        }
    }

    public enum TextAnchor {
        LowerCenter
    }

    public class Sprite : Object {
    }

    public static class Debug {
        public static void Log(object message) {
            Console.WriteLine(message);
        }

        public static void LogError(object message) {
            Console.WriteLine("Error: " + message);
        }
    }

    // Kept in memory only.
    public static class PlayerPrefs {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key) {
            int value;
            return values.TryGetValue(key, out value) ? value : 0;
        }

        public static void SetInt(string key, int value) {
            values[key] = value;
        }

        public static void DeleteAll() {
            values.Clear();
        }
    }

    public static class Application {
        public static event Action quitting;

        /// <summary>
        /// Only logs the address, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) {
            Debug.Log("Opened " + url);
        }

        /// <summary>
        /// Only raises quitting, and the process keeps running, unlike a Unity player, which exits.
        /// </summary>
        public static void Quit() {
            if (quitting != null) {
                quitting();
            }
        }
    }

    public class TextAsset : Object {
        public string text;
    }

    // Reads the text of the file of that name, whatever its extension, in the Resources folder
    // beside the program; null when there is none.
    public static class Resources {
        public static T Load<T>(string path) where T : Object {
            // Always builds a TextAsset, so a T of any other type throws InvalidCastException
            // here, where Unity would load an asset of type T.
            string[] files = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), path + ".*");
            return files.Length == 0 ? null : (T)(Object)new TextAsset { text = File.ReadAllText(files[0]) };
        }
    }

    public static class Screen {
        public static int width {
            // Fixed at 1080 by 1920, where Unity reports the real screen.
            get { return 1080; }
        }

        public static int height {
            get { return 1920; }
        }
    }
}

namespace UnityEngine.UI {

    public class Text : Component {
        public string text;
    }

    public class Image : Component {
        public Sprite sprite;
    }
}

namespace UnityEngine.SceneManagement {

    public struct Scene {
        public string name { get; internal set; }

        public int buildIndex { get; internal set; }

        // Every loaded root object, those that DontDestroyOnLoad kept included.
        public GameObject[] GetRootGameObjects() {
            // Unity keeps DontDestroyOnLoad objects in a separate scene, but this stub lists them
            // among the active scene's roots.
            return SceneManager.roots.ConvertAll(root => root.gameObject).ToArray();
        }
    }

    public static class SceneManager {
        internal static readonly List<Transform> roots = new List<Transform>();
        static Scene active;

        // The build order: each scene's name and the code that builds its objects, which the
        // editor supplies.
        public static readonly List<KeyValuePair<string, Action>> buildOrder = new List<KeyValuePair<string, Action>>();

        public static Scene GetActiveScene() {
            return active;
        }

        public static void LoadScene(string sceneName) {
            int index = buildOrder.FindIndex(scene => scene.Key == sceneName);
            if (index < 0) {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            LoadScene(index);
        }

        // Destroys every root object that DontDestroyOnLoad did not keep, builds the scene and
        // starts it.
        public static void LoadScene(int sceneBuildIndex) {
            // Unity completes a LoadScene in the next frame, while this stub destroys, builds and
            // wakes everything before returning.
            foreach (Transform root in roots.ToArray()) {
                if (!root.gameObject.kept) {
                    Object.Destroy(root.gameObject);
                }
            }
            active = new Scene { name = buildOrder[sceneBuildIndex].Key, buildIndex = sceneBuildIndex };
            int before = roots.Count;
            buildOrder[sceneBuildIndex].Value();
            GameObject.Wake(roots.GetRange(before, roots.Count - before).ConvertAll(root => root.gameObject).ToArray());
        }
    }
}
