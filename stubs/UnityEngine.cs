// Stand-in for the Unity engine: only the members that the game's scripts call, plus Host, through
// which a host program builds scenes, runs frames and delivers input. It runs the scripts the way
// the engine does (lifecycle calls, frames, scaled time, Invoke, coroutines, activation,
// Instantiate, tags, PlayerPrefs, scene loads). Nothing is rendered and no physics is simulated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;
        /// <summary>
        /// Only this conversion treats a destroyed object as gone; == is not overloaded here, so a
        /// destroyed object still compares unequal to null, unlike Unity, where it equals null.
        /// </summary>
        public static implicit operator bool(Object o) => o != null && !o.destroyed;
        public override string ToString() => name;

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>();
            void Clone(GameObject g)
            {
                map[g] = g.MemberwiseClone();
                foreach (var c in g.components) map[c] = c.MemberwiseClone();
                foreach (Transform t in g.transform) Clone(t.gameObject);
            }
            // The original must be a GameObject: passing a component throws an
            // InvalidCastException here, while Unity clones that component's object and returns
            // the copied component.
            var source = (GameObject)original;
            Clone(source);
            foreach (var copy in map.Values)
                for (var type = copy.GetType(); type != null; type = type.BaseType)
                    foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(copy, Remap(f.GetValue(copy), map));
            var root = (GameObject)map[source];
            root.name = source.name + "(Clone)";
            root.transform.parentField = null;
            root.transform.position = position;
            root.transform.rotation = rotation;
            foreach (var copy in map.Values)
            {
                if (copy is GameObject g) { g.asset = false; Host.Scene.Add(g); }
                if (copy is MonoBehaviour b) b.awoken = b.started = b.live = false;
            }
            Host.Sync();
            return root;
        }

        // References into the original point at the copy's own parts; others are kept.
        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var copy) ? copy : o;
            if (value is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
            {
                var c = (Array)a.Clone();
                for (int i = 0; i < c.Length; i++) c.SetValue(Remap(c.GetValue(i), map), i);
                return c;
            }
            if (value is IList l && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
            {
                var c = (IList)Activator.CreateInstance(value.GetType());
                foreach (var x in l) c.Add(Remap(x, map));
                return c;
            }
            return value;
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            // Only GameObjects are queued for destruction; a component passed here is ignored,
            // whereas Unity removes it from its object.
            if (obj is GameObject g) Host.destroys.Add((g, Time.time + t));
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        internal List<Component> components = new List<Component>();
        internal bool asset;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = (Transform)Activator.CreateInstance(components.FirstOrDefault(typeof(Transform).IsAssignableFrom) ?? typeof(Transform));
            Attach(transform);
            foreach (var type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
                Attach((Component)Activator.CreateInstance(type));
            Host.Scene.Add(this);
        }

        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            Host.Sync();
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            Attach(c);
            Host.Sync();
            return c;
        }

        void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        /// <summary>
        /// A tag no active object carries gives null here, even when that tag is not defined at
        /// all; Unity throws for an undefined tag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            Host.Scene.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: changing it calls no OnEnable or OnDisable until the next Host.Sync, such
        /// as the one at the start of the next frame, while in Unity the switch takes effect at
        /// once.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;

        public static void print(object message) => Debug.Log(message);

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0f);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Host.invokes.Add(new Host.Pending { behaviour = this, method = methodName, at = Time.time + time, repeat = repeatRate });

        /// <summary>
        /// Runs the routine to its first yield at once, then resumes it once per frame whatever it
        /// yields, so yield instructions do not delay it as they would in Unity; nothing is
        /// returned to stop it by.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext()) Host.coroutines.Add((this, routine));
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal List<Transform> children = new List<Transform>();
        /// <summary>
        /// Two independent fields: setting one or reparenting never updates the other, unlike
        /// Unity, where localPosition is the position relative to the parent.
        /// </summary>
        public Vector3 position, localPosition;
        public Quaternion rotation = Quaternion.identity;

        public Transform parent
        {
            get => parentField;
            set
            {
                parentField?.children.Remove(this);
                parentField = value;
                value?.children.Add(this);
                Host.Sync();
            }
        }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value.x, value.y, value.z); }

        public void Rotate(float x, float y, float z) =>
            eulerAngles = new Vector3(eulerAngles.x + x, eulerAngles.y + y, eulerAngles.z + z);
    }

    public class RectTransform : Transform { }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp(t, 0f, 1f);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }
        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    // Keeps the Euler angles it was made from; the scripts only turn about one axis at a time.
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity => default;
        public static Quaternion Euler(float x, float y, float z) =>
            new Quaternion { eulerAngles = new Vector3(Wrap(x), Wrap(y), Wrap(z)) };
        static float Wrap(float a) => (a % 360f + 360f) % 360f;
        public override string ToString() => eulerAngles.ToString();
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color white => new Color(1, 1, 1, 1);
        public static Color green => new Color(0, 1, 0, 1);
    }

    public record struct Rect(float x, float y, float width, float height);

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Max(min, Math.Min(max, value));
    }

    public static class Time
    {
        public static float deltaTime, time, timeScale = 1f;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static Vector3 acceleration;
        public static bool GetKeyDown(KeyCode key) => Host.keysDown.Contains(key);
    }

    public static class PlayerPrefs
    {
        public static int GetInt(string key) => Host.Prefs.TryGetValue(key, out var v) ? v : 0;
        public static void SetInt(string key, int value) => Host.Prefs[key] = value;
    }

    public static class Application
    {
        public static int loadedLevel;

        public static AsyncOperation LoadLevelAsync(int index)
        {
            return Host.loading = new AsyncOperation { level = index, frames = Host.LoadFrames };
        }

        // There are no scene files here: the request is only logged.
        public static void LoadLevelAdditive(string name) => Debug.Log("LoadLevelAdditive " + name);
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
        internal int level, frames;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// A played clip never ends here, so isPlaying stays true until Stop, even for a
        /// non-looping source; in Unity it turns false when the clip finishes.
        /// </summary>
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
    }

    public static class AudioListener
    {
        public static float volume = 1f;
        public static bool pause;
    }

    public class Texture : Object { }

    public static class GUI
    {
        public static void DrawTexture(Rect position, Texture image) => Host.Draws.Add((position, image));
    }

    public static class Screen
    {
        public static int width, height;
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class Mesh : Object
    {
        public int[] triangles = new int[0];
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class Animator : Behaviour { }

    public class Collider : Component { }

    /// <summary>The host program's side of the engine: scenes, frames, input and what was drawn.</summary>
    public static class Host
    {
        public static List<GameObject> Scene = new List<GameObject>();
        public static Dictionary<string, int> Prefs = new Dictionary<string, int>();
        public static List<(Rect position, Texture image)> Draws = new List<(Rect, Texture)>();
        /// <summary>Builds scene n into the empty scene; called for every scene load.</summary>
        public static Action<int> BuildScene;
        /// <summary>Frames an asynchronous scene load takes.</summary>
        public static int LoadFrames = 150;

        internal class Pending { public MonoBehaviour behaviour; public string method; public float at, repeat; }
        internal static List<Pending> invokes = new List<Pending>();
        internal static List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();
        internal static List<(GameObject target, float at)> destroys = new List<(GameObject, float)>();
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysPressed = new HashSet<KeyCode>();
        internal static AsyncOperation loading;
        static bool building;

        public static void Reset()
        {
            Unload();
            Prefs.Clear();
            Draws.Clear();
            keysDown.Clear();
            keysPressed.Clear();
            loading = null;
            Time.time = Time.deltaTime = 0f;
            Time.timeScale = 1f;
            AudioListener.volume = 1f;
            AudioListener.pause = false;
            Input.acceleration = default;
            Application.loadedLevel = 0;
        }

        /// <summary>Makes a built object an asset: no lifecycle calls, not found by tag.</summary>
        public static GameObject Prefab(GameObject root)
        {
            foreach (var g in Hierarchy(root)) { g.asset = true; Scene.Remove(g); }
            return root;
        }

        public static void Press(KeyCode key) => keysPressed.Add(key);

        /// <summary>Calls a message, such as OnTriggerEnter, on every behaviour of the object.</summary>
        public static void Send(GameObject target, string message, params object[] args)
        {
            foreach (var b in target.components.OfType<MonoBehaviour>().ToList()) Call(b, message, args);
        }

        public static void LoadScene(int index)
        {
            Unload();
            Application.loadedLevel = index;
            building = true;
            BuildScene?.Invoke(index);
            building = false;
            Sync();
        }

        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            keysDown = keysPressed;
            keysPressed = new HashSet<KeyCode>();
            Sync();
            foreach (var b in Live()) if (b.live && !b.started) { b.started = true; Call(b, "Start"); }
            foreach (var b in Live()) if (b.live && b.started) Call(b, "Update");
            foreach (var i in invokes.ToList())
            {
                if (i.behaviour.destroyed) invokes.Remove(i);
                else if (i.at <= Time.time)
                {
                    if (i.repeat > 0f) i.at += i.repeat; else invokes.Remove(i);
                    Call(i.behaviour, i.method);
                }
            }
            foreach (var c in coroutines.ToList())
                if (c.owner.destroyed || !c.routine.MoveNext()) coroutines.Remove(c);
            Draws.Clear();
            foreach (var b in Live()) if (b.live) Call(b, "OnGUI");
            foreach (var d in destroys.Where(d => d.at <= Time.time).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.target);
            }
            if (loading != null && --loading.frames <= 0)
            {
                var done = loading;
                loading = null;
                done.isDone = true;
                LoadScene(done.level);
            }
        }

        static List<MonoBehaviour> Live() =>
            Scene.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.live).ToList();

        static IEnumerable<GameObject> Hierarchy(GameObject root) =>
            new[] { root }.Concat(root.transform.children.SelectMany(t => Hierarchy(t.gameObject)));

        static void DestroyNow(GameObject root)
        {
            var all = Hierarchy(root).ToList();
            foreach (var g in all) { g.destroyed = true; g.components.ForEach(c => c.destroyed = true); }
            Sync();
            root.transform.parentField?.children.Remove(root.transform);
            Scene.RemoveAll(all.Contains);
        }

        static void Unload()
        {
            foreach (var g in Scene.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
            invokes.Clear();
            coroutines.Clear();
            destroys.Clear();
        }

        /// <summary>Brings every scene behaviour's Awake, OnEnable and OnDisable up to date.</summary>
        internal static void Sync()
        {
            if (building) return;
            foreach (var g in Scene.ToList())
                foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
                {
                    bool active = g.activeInHierarchy;
                    if (active && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
                    if ((active && b.enabled) != b.live) { b.live = !b.live; Call(b, b.live ? "OnEnable" : "OnDisable"); }
                }
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // Like the engine, a script's exception is logged and the frame goes on.
        static void Call(MonoBehaviour b, string method, params object[] args)
        {
            var key = (b.GetType(), method);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = key.Item1.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return;
            try { m.Invoke(b, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
    }
}

// Imported by GameControllerScript; nothing in them is called.
namespace UnityEngine.Advertisements { public static class Advertisement { } }
namespace DG.Tweening { public static class DOTween { } }
