// Stand-in for the Unity engine, not the engine: only the members that src/, example/ and tests/
// call, and a frame loop (Engine.Frame) that the host drives in the engine's place.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object; an object counts as true wherever it is not null.
    /// </summary>
    public class Object
    {
        public string name;

        /// <summary>
        /// True for any non-null reference; Unity also reports a destroyed object as false.
        /// </summary>
        public static implicit operator bool(Object target)
        {
            return target is not null;
        }

        /// <summary>
        /// Copies the original's whole object with all its components and returns the copy's
        /// counterpart; the copy is active even when the original (a prefab) is kept inactive.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            GameObject copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (Component part in source.components.Skip(1))
            {
                // Components are shallow copies, so any references they hold still point at the
                // original's objects, whereas Unity remaps references within the copied hierarchy
                // to the clone. Child objects are not copied here either.
                copy.Attach(part.Copy());
            }
            return original is GameObject ? (T)(Object)copy : (T)(Object)copy.components[source.components.IndexOf(original as Component)];
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();

        /// <summary>
        /// A new object joins the current scene.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Engine.objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;
        public Transform transform => (Transform)components[0];

        public void SetActive(bool value)
        {
            // Only this object's flag changes, and no OnEnable or OnDisable is sent. Children stay
            // active, unlike Unity, where an inactive parent makes its children inactive in the
            // hierarchy.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Attach(new T());
        }

        public Component AddComponent(Type type)
        {
            return Attach((Component)Activator.CreateInstance(type));
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        /// <summary>
        /// Sees active objects only.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.objects.FirstOrDefault(o => o.activeSelf && o.tag == tag);
        }

        internal Component Attach(Component part)
        {
            part.gameObject = this;
            components.Add(part);
            if (part is MonoBehaviour behaviour)
            {
                // Awake runs as soon as the component is added, even on an inactive object; Unity
                // delays Awake until the object becomes active.
                Engine.Awake(behaviour);
            }
            return part;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Calls the parameterless method after that much scaled time, also once this behaviour
        /// is disabled.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            Engine.timers.Add((Time.time + time, this, methodName));
        }

        /// <summary>
        /// Runs the routine to its first yield at once, then on later frames.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine running = new Coroutine { body = routine };
            Engine.routines.Add(running);
            Engine.Step(running);
            return running;
        }
    }

    public class Coroutine
    {
        internal IEnumerator body;
        internal int frame;
        internal float until;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// The host's side: the current scene's objects and the frame loop.
    /// </summary>
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static string sceneName;

        /// <summary>
        /// Builds the named scene's objects; set by the host.
        /// </summary>
        public static Action<string> build;

        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
        internal static readonly List<(float due, MonoBehaviour target, string method)> timers = new List<(float, MonoBehaviour, string)>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static string pendingScene;
        internal static KeyCode? keyDown;
        static KeyCode? keyNextFrame;
        static int frameCount;

        /// <summary>
        /// Ends the current scene's objects and has the host build the named scene.
        /// </summary>
        public static void Load(string name)
        {
            objects.Clear();
            behaviours.Clear();
            started.Clear();
            timers.Clear();
            routines.Clear();
            sceneName = name;
            build(name);
        }

        /// <summary>
        /// Holds the key down for the next frame.
        /// </summary>
        public static void Press(KeyCode key)
        {
            keyNextFrame = key;
        }

        /// <summary>
        /// One frame of the given length: pending Starts, Updates, due Invokes, coroutines, then a
        /// scene load that the frame asked for.
        /// </summary>
        public static void Frame(float length)
        {
            frameCount++;
            keyDown = keyNextFrame;
            keyNextFrame = null;
            Time.deltaTime = length * Time.timeScale;
            Time.time += Time.deltaTime;
            for (int i = 0; i < behaviours.Count; i++)
            {
                if (Live(behaviours[i]) && started.Add(behaviours[i]))
                {
                    Send(behaviours[i], "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (Live(behaviour) && started.Contains(behaviour))
                {
                    Send(behaviour, "Update");
                }
            }
            foreach (var timer in timers.ToArray())
            {
                if (timer.due <= Time.time && timers.Remove(timer))
                {
                    Send(timer.target, timer.method);
                }
            }
            foreach (Coroutine routine in routines.ToArray())
            {
                if (routine.frame < frameCount && routine.until <= Time.time)
                {
                    Step(routine);
                }
            }
            keyDown = null;
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                Load(name);
            }
        }

        internal static void Awake(MonoBehaviour behaviour)
        {
            behaviours.Add(behaviour);
            Send(behaviour, "Awake");
        }

        internal static void Step(Coroutine routine)
        {
            if (!routine.body.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            routine.frame = frameCount;
            routine.until = routine.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
        }

        static bool Live(MonoBehaviour behaviour)
        {
            return behaviour.enabled && behaviour.gameObject.activeSelf;
        }

        static void Send(MonoBehaviour target, string method)
        {
            (Type, string) key = (target.GetType(), method);
            if (!messages.TryGetValue(key, out MethodInfo found))
            {
                found = messages[key] = key.Item1.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            }
            found?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time;
        public static float timeScale = 1f;
    }

    public enum KeyCode
    {
        /// <summary>
        /// The only key this stub defines.
        /// </summary>
        Delete
    }

    public static class Input
    {
        /// <summary>
        /// True during the frame in which the host presses the key.
        /// </summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.keyDown == key;
        }
    }

    /// <summary>
    /// Saved values, kept in memory; an unset key reads 0.
    /// </summary>
    public static class PlayerPrefs
    {
        public static readonly SortedDictionary<string, object> saved = new SortedDictionary<string, object>();

        public static int GetInt(string key)
        {
            return saved.TryGetValue(key, out object value) && value is int number ? number : 0;
        }

        public static void SetInt(string key, int value)
        {
            saved[key] = value;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return saved.TryGetValue(key, out object value) && value is float number ? number : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            saved[key] = value;
        }

        public static void DeleteAll()
        {
            saved.Clear();
        }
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
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : zero;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (a - b).magnitude;
        }

        public override string ToString()
        {
            return FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
        }
    }

    /// <summary>
    /// Stand-in rotation: keeps only the direction faced.
    /// </summary>
    public struct Quaternion
    {
        public Vector3 forward;

        public static Quaternion LookRotation(Vector3 forward)
        {
            return new Quaternion { forward = forward.normalized };
        }
    }

    public class Transform : Component
    {
        /// <summary>
        /// A plain field: assigning it keeps the local offset, so the world position shifts with
        /// the new parent, whereas Unity's parent setter keeps the world position.
        /// </summary>
        public Transform parent;
        public Quaternion rotation = Quaternion.LookRotation(Vector3.forward);
        Vector3 localPosition;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Vector3 forward => rotation.forward;

        public void LookAt(Vector3 point)
        {
            rotation = Quaternion.LookRotation(point - position);
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position);
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static float Range(float min, float max)
        {
            // This stub never returns the maximum; Unity's float Range can return it.
            return min + (float)random.NextDouble() * (max - min);
        }

        /// <summary>
        /// max is exclusive.
        /// </summary>
        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 point;
                do
                {
                    point = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                }
                while (point.magnitude > 1);
                return point;
            }
        }
    }

    public static class Mathf
    {
        public static int FloorToInt(float f)
        {
            return (int)Math.Floor(f);
        }

        public static float Round(float f)
        {
            return (float)Math.Round(f);
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height)
        {
        }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }
}
