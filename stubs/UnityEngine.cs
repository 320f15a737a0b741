// Stand-in for the Unity engine, which is not rebuilt: only the members the game's scripts call,
// plus Engine, the part of the player loop that the host drives (Awake, Start, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public class Object
    {
        public string name;

        // Copies a GameObject tree with its components; references between them are not remapped.
        public static Object Instantiate(Object original)
        {
            var source = (GameObject)original;
            var copy = new GameObject(source.name);
            copy.SetActive(source.activeSelf);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            foreach (var component in source.components.Where(c => !(c is Transform)))
            {
                // The clone keeps the source's awoken and started flags, so a copy of a behaviour
                // that already ran Awake or Start skips them, while Unity runs them on each new
                // copy.
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (var child in source.transform.children)
            {
                ((GameObject)Instantiate(child.gameObject)).transform.parent = copy.transform;
            }
            return copy;
        }

        public static Object FindObjectOfType(Type type) => Engine.ActiveBehaviours().FirstOrDefault(type.IsInstanceOfType);
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            roots.Add(this);
        }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;

        /// <summary>
        /// Awake is not called here but on the next Frame, while Unity calls it at once on an
        /// active object.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() where T : Component =>
            GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        /// <summary>
        /// Only root objects are searched, so a child's name gives null, while Unity searches every
        /// active object.
        /// </summary>
        public static GameObject Find(string name) => roots.Find(g => g.name == name && g.activeSelf);

        /// <summary>
        /// Calls the method of that name on each component, private ones included; a method that
        /// takes no parameter is called without the value.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var component in components.ToList())
            {
                // A message that no component takes is dropped silently, while Unity by default
                // logs an error.
                var method = component.GetType().GetMethod(methodName, Engine.Methods);
                if (method != null)
                {
                    method.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.Run(routine);
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                // Setting null throws here, since the new parent's children list is used, while
                // Unity makes the object a root again.
                GameObject.roots.Remove(gameObject);
                parentTransform?.children.Remove(this);
                (parentTransform = value).children.Add(this);
            }
        }

        public Transform Find(string path)
        {
            var found = this;
            foreach (var name in path.Split('/'))
            {
                found = found?.children.Find(c => c.gameObject.name == name);
            }
            return found;
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class Camera : Behaviour
    {
        public float depth;
    }

    public class BoxCollider : Behaviour { }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 up => new Vector2(0, 1);

        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);

        public static Vector3 down => new Vector3(0, -1, 0);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public static class Debug
    {
        public static void LogFormat(string format, params object[] args) => Console.Error.WriteLine(format, args);

        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    /// <summary>
    /// Kept in a file outside the project (PLAYERPREFS_PATH, else the user's local data folder), so
    /// that the values outlast a restart.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly string path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ??
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AccumlateConsume", "PlayerPrefs.txt");
        private static readonly Dictionary<string, string> prefs = File.Exists(path) ?
            File.ReadAllLines(path).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();

        public static bool HasKey(string key) => prefs.ContainsKey(key);

        public static void SetInt(string key, int value) => prefs[key] = value.ToString();

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Add(string path, Object asset) => assets[path] = asset;

        /// <summary>
        /// A path that was never added throws KeyNotFoundException, while Unity returns null.
        /// </summary>
        public static Object Load(string path) => assets[path];
    }

    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));

        public byte[] data => new FormUrlEncodedContent(fields).ReadAsByteArrayAsync().Result;
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal bool done;
    }

    /// <summary>
    /// The player loop: each frame, Awake then Start for behaviours newly active, then a step of each
    /// coroutine; one that yields a Coroutine or a Task waits until it ends, one that throws ends.
    /// </summary>
    public static class Engine
    {
        internal const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly List<Coroutine> running = new List<Coroutine>();

        public static void NewScene()
        {
            GameObject.roots.Clear();
            running.Clear();
        }

        internal static IEnumerable<MonoBehaviour> ActiveBehaviours() => GameObject.roots.ToList().SelectMany(Active);

        private static IEnumerable<MonoBehaviour> Active(GameObject obj) => !obj.activeSelf ? Enumerable.Empty<MonoBehaviour>() :
            obj.components.OfType<MonoBehaviour>().Concat(obj.transform.children.SelectMany(c => Active(c.gameObject)));

        internal static Coroutine Run(IEnumerator routine)
        {
            var coroutine = new Coroutine { routine = routine };
            Step(coroutine);
            if (!coroutine.done)
            {
                running.Add(coroutine);
            }
            return coroutine;
        }

        private static void Step(Coroutine coroutine)
        {
            var wait = coroutine.routine.Current;
            // Waiting on a Task until it completes differs from Unity, which resumes a coroutine
            // that yields an unknown object after one frame.
            if ((wait is Coroutine other && !other.done) || (wait is Task task && !task.IsCompleted))
            {
                return;
            }
            try
            {
                coroutine.done = !coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                coroutine.done = true;
            }
        }

        private static object Call(MonoBehaviour behaviour, string methodName) => behaviour.GetType().GetMethod(methodName, Methods)?.Invoke(behaviour, null);

        public static void Frame()
        {
            var behaviours = ActiveBehaviours().ToList();
            foreach (var behaviour in behaviours.Where(b => !b.awoken))
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            // enabled is not checked, so a disabled behaviour still gets Start, unlike in Unity.
            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                if (Call(behaviour, "Start") is IEnumerator routine)
                {
                    behaviour.StartCoroutine(routine);
                }
            }
            foreach (var coroutine in running.ToList())
            {
                Step(coroutine);
            }
            running.RemoveAll(c => c.done);
        }

        // Runs frames until no coroutine waits on a Task and ten frames have passed since.
        public static void Settle()
        {
            for (var idle = 0; idle < 10; idle++)
            {
                Frame();
                if (running.Exists(c => c.routine.Current is Task task && !task.IsCompleted))
                {
                    Thread.Sleep(5);
                    idle = -1;
                }
            }
        }
    }
}
