// Stand-in for the UnityEngine engine, which can't be had here: only the members that src/ and the
// host call, written from those calls. Engine is the player's part: scene load, frames, trigger
// contacts, taps and keys.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new(a.x * f, a.y * f, a.z * f);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
    }

    public record struct Rect(float x, float y, float width, float height);

    /// <summary>
    /// Only Escape exists here, unlike Unity's KeyCode with its many keys, so only "key escape"
    /// parses.
    /// </summary>
    public enum KeyCode { Escape }

    public class Object
    {
        public virtual string name { get; set; }

        /// Removes the object at the end of the frame.
        public static void Destroy(Object obj) => Engine.destroys.Add(obj);

        /// The first script or component of type T on an active object (enabled, for scripts).
        public static T FindObjectOfType<T>() where T : Object =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>()
                .FirstOrDefault(c => c is not Behaviour b || b.enabled);

        /// Clones a GameObject, or a component's GameObject, with its children and their field values.
        public static T Instantiate<T>(T original) where T : Object
        {
            var source = original as GameObject ?? (original as Component).gameObject;
            var copy = Clone(source, null);
            Engine.Sync(copy.Subtree());
            return original is GameObject ? copy as T : copy.components[source.components.IndexOf(original as Component)] as T;
        }

        static GameObject Clone(GameObject source, Transform parent)
        {
            var copy = new GameObject(source.name) { activeSelf = source.activeSelf };
            copy.transform.parent = parent;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            foreach (var component in source.components.Skip(1))
            {
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (var child in source.transform.children) Clone(child.gameObject, copy.transform);
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new();
        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;

        /// A new object in the scene, with its Transform.
        public GameObject(string name)
        {
            this.name = name;
            components.Add(transform = new Transform { gameObject = this });
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Collider collider => GetComponent<Collider>();
        public Renderer renderer => GetComponent<Renderer>();
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => Subtree().SelectMany(g => g.components).OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            Engine.Sync(new[] { this });
            return component;
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Sync(Subtree());
        }

        /// Calls the named method, public or not, on each script of this object.
        public void SendMessage(string methodName, object value = null)
        {
            // A script without the method is skipped silently here, while Unity's SendMessage by
            // default logs an error when nothing receives it.
            foreach (var script in components.OfType<MonoBehaviour>().ToList()) Engine.Call(script, methodName, value);
        }

        internal List<GameObject> Subtree() => transform.children.SelectMany(t => t.gameObject.Subtree()).Prepend(this).ToList();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public Collider collider => gameObject.collider;
        public Renderer renderer => gameObject.renderer;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    /// Position is the parent's position plus the local position; there is no rotation.
    public class Transform : Component
    {
        Transform parentTransform;
        internal List<Transform> children = new();
        public Vector3 localPosition;
        public Vector3 localScale = new(1, 1, 1);

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Vector3 position
        {
            // Parent scale is ignored here: a child's position is its parent's position plus its
            // local position, whereas Unity scales the local position by the parent's scale and
            // rotation.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awake, live, started;

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 size = new(1, 1, 1);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public float alpha = 1f;
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play() => isPlaying = true;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public void Play() => PlayOneShot(clip);
        public void PlayOneShot(AudioClip clip)
        {
            if (!mute) Debug.Log("sound: " + clip.name);
        }
    }

    /// An orthographic camera: size 5 (half the screen's height in world units), a 640 x 960 screen.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public int pixelWidth = 640, pixelHeight = 960;
        public static Camera main => FindObjectOfType<Camera>();
        float Unit => 2 * orthographicSize / pixelHeight;

        public Vector3 ScreenToWorldPoint(Vector3 p) =>
            transform.position + new Vector3((p.x - pixelWidth / 2f) * Unit, (p.y - pixelHeight / 2f) * Unit, p.z);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var d = p - transform.position;
            return new Vector3(d.x / Unit + pixelWidth / 2f, d.y / Unit + pixelHeight / 2f, d.z);
        }
    }

    public static class Time
    {
        public static float time;
        /// <summary>
        /// Fixed at one thirtieth of a second here, while in Unity it is the real length of each
        /// frame.
        /// </summary>
        public static float deltaTime = 1f / 30f;
    }

    public static class Input
    {
        internal static HashSet<KeyCode> down = new();
        public static Vector3 mousePosition { get; set; }
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) => System.Console.Error.WriteLine(message);
        public static void LogError(object message) => System.Console.Error.WriteLine(message);
    }

    /// Saved values, kept in memory for the run.
    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> values = new();
        static T Get<T>(string key, T defaultValue) => values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void DeleteKey(string key) => values.Remove(key);
        public static void DeleteAll() => values.Clear();
        public static void Save() { }
    }

    public static class Random
    {
        static System.Random random = new();
        public static void InitState(int seed) => random = new System.Random(seed);
        /// max is excluded.
        public static int Range(int min, int max) => random.Next(min, max);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Application
    {
        public static event System.Action quitting;
        public static void Quit() => quitting?.Invoke();
    }

    /// The player's part: the scene's objects, scene load, frames, trigger contacts, taps and keys.
    public static class Engine
    {
        /// Every object in the scene; an object the host removes from here is a prefab.
        public static List<GameObject> objects = new();
        internal static List<Object> destroys = new();
        internal static List<(MonoBehaviour script, string method, float time)> invokes = new();
        static HashSet<(Collider, Collider)> touching = new();
        static bool loaded;

        /// Empties the scene and starts the clock, saved values and input anew.
        public static void Reset()
        {
            objects.Clear();
            destroys.Clear();
            invokes.Clear();
            touching.Clear();
            PlayerPrefs.values.Clear();
            Input.down.Clear();
            Input.mousePosition = default;
            Time.time = 0;
            loaded = false;
        }

        /// Loads the built scene: Awake and OnEnable for every active script.
        public static void Load()
        {
            loaded = true;
            Sync(objects.ToList());
        }

        /// Awake (once) and OnEnable for scripts that became active and enabled, OnDisable for those that stopped.
        internal static void Sync(IEnumerable<GameObject> scope)
        {
            if (!loaded) return;
            foreach (var script in scope.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
            {
                bool live = script.enabled && script.gameObject.activeInHierarchy;
                if (live == script.live) continue;
                script.live = live;
                if (live && !script.awake)
                {
                    script.awake = true;
                    Call(script, "Awake");
                }
                Call(script, live ? "OnEnable" : "OnDisable");
            }
        }

        /// One frame: the clock, due Invokes, Start and Update, trigger contacts, then destroys.
        public static void Frame()
        {
            Time.time += Time.deltaTime;
            foreach (var due in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(due);
                if (objects.Contains(due.script.gameObject)) Call(due.script, due.method);
            }
            foreach (var script in objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
            {
                if (!script.live || !script.enabled) continue;
                if (!script.started)
                {
                    script.started = true;
                    Call(script, "Start");
                }
                Call(script, "Update");
            }
            Contacts();
            foreach (var obj in destroys)
            {
                if (obj is GameObject g)
                {
                    g.transform.parent = null;
                    g.Subtree().ForEach(d => objects.Remove(d));
                }
                else ((Component)obj).gameObject.components.Remove((Component)obj);
            }
            destroys.Clear();
            Input.down.Clear();
        }

        /// A tap at a screen point: OnMouseDown, then OnMouseUp, to the front-most active object whose
        /// enabled collider is under it. Returns that object, or null.
        public static GameObject Tap(Vector3 screen)
        {
            var camera = Camera.main;
            if (screen.x < 0 || screen.y < 0 || screen.x > camera.pixelWidth || screen.y > camera.pixelHeight) return null;
            var point = camera.ScreenToWorldPoint(screen);
            var hit = Boxes().Where(b => Overlap(point, default, b.center, b.size)).OrderBy(b => b.center.z)
                .Select(b => b.collider.gameObject).FirstOrDefault();
            hit?.SendMessage("OnMouseDown");
            hit?.SendMessage("OnMouseUp");
            return hit;
        }

        /// A key press, seen by Input.GetKeyDown in the next frame.
        public static void Key(KeyCode key) => Input.down.Add(key);

        internal static void Call(MonoBehaviour script, string method, object value = null)
        {
            var m = script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
        }

        static List<(Collider collider, Vector3 center, Vector3 size)> Boxes() =>
            objects.Where(g => g.activeInHierarchy && g.collider != null && g.collider.enabled)
                .Select(g => (g.collider, g.transform.position, Vector3.Scale(g.collider.size, g.transform.lossyScale))).ToList();

        static bool Overlap(Vector3 a, Vector3 aSize, Vector3 b, Vector3 bSize) =>
            System.Math.Abs(a.x - b.x) * 2 < System.Math.Abs(aSize.x) + System.Math.Abs(bSize.x)
            && System.Math.Abs(a.y - b.y) * 2 < System.Math.Abs(aSize.y) + System.Math.Abs(bSize.y);

        /// OnTriggerEnter to both objects of each pair that begins to overlap, one of them a trigger; a
        /// box scaled to nothing touches nothing.
        static void Contacts()
        {
            // Any overlapping pair with a trigger gets OnTriggerEnter here, unlike Unity, which
            // also needs a Rigidbody on one of the two; OnTriggerStay and OnTriggerExit are never
            // sent.
            var boxes = Boxes().Where(b => b.size.x * b.size.y != 0).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    var (a, b) = (boxes[i].collider, boxes[j].collider);
                    if (!(a.isTrigger || b.isTrigger) || !Overlap(boxes[i].center, boxes[i].size, boxes[j].center, boxes[j].size)) continue;
                    if (now.Add((a, b)) && !touching.Contains((a, b)))
                    {
                        a.gameObject.SendMessage("OnTriggerEnter", b);
                        b.gameObject.SendMessage("OnTriggerEnter", a);
                    }
                }
            touching = now;
        }
    }
}
