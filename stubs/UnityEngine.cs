// Stand-in for the game engine's UnityEngine API (no engine here): the object hierarchy, components,
// Awake/Update messages, coroutines, Instantiate and Destroy, driven by EngineLoop, one frame per Step.
// Only the members that the game's scripts and its start call; there is no physics world and no renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Object overloads == so that a destroyed object compares equal to null; this stub
    /// keeps reference equality, so a destroyed object stays non-null and only its destroyed flag
    /// changes.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        private string _name = "";

        public virtual string name { get => _name; set => _name = value; }

        public override string ToString() => $"{name} ({GetType().Name})";

        public static T Instantiate<T>(T original) where T : Object => EngineLoop.Clone(original, null, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => EngineLoop.Clone(original, parent, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => EngineLoop.Clone(original, null, position);

        public static void Destroy(Object obj, float t = 0f) => EngineLoop.DestroyLater(obj, t);

        /// <summary>
        /// Searches only behaviours that have received Awake, so other component types are never
        /// found, unlike Unity, whose search covers any active loaded object.
        /// </summary>
        public static T FindObjectOfType<T>() where T : Object => EngineLoop.Awoken.OfType<T>().FirstOrDefault(o => !o.destroyed);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new();
        private bool _activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only Awake is sent, on first activation; Unity also sends OnEnable and OnDisable.
        /// </summary>
        public void SetActive(bool value)
        {
            _activeSelf = value;
            EngineLoop.AwakeTree(this);
        }

        internal void SetActiveQuiet(bool value) => _activeSelf = value;

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Attach((T)Activator.CreateInstance(typeof(T), true));
            EngineLoop.AwakeTree(this);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Inactive children are searched too, while Unity's default skips inactive objects.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T own = GetComponent<T>();
            if (own != null) { return own; }
            foreach (Transform child in transform)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) { return found; }
            }
            return default;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new();
        private Transform _parent;

        /// <summary>
        /// A plain stored value, so moving a parent leaves its children where they are, unlike
        /// Unity's world position.
        /// </summary>
        public Vector3 position { get; set; }
        public Transform parent => _parent;
        public int childCount => children.Count;

        public void SetParent(Transform newParent)
        {
            SetParentQuiet(newParent);
            EngineLoop.AwakeTree(gameObject);
        }

        internal void SetParentQuiet(Transform newParent)
        {
            _parent?.children.Remove(this);
            _parent = newParent;
            newParent?.children.Add(this);
        }

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Matches a direct child's exact name only; Unity also accepts a slash-separated path to a
        /// deeper child.
        /// </summary>
        public Transform Find(string childName) => children.FirstOrDefault(c => c.name == childName);

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    /// <summary>
    /// In Unity RectTransform is a Transform; here it never serves as an object's transform.
    /// </summary>
    public class RectTransform : Component
    {
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;

        public void StartCoroutine(IEnumerator routine) => EngineLoop.StartRoutine(this, routine);
    }

    public class Rigidbody : Component
    {
        // No physics world: a force moves nothing.
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) { }
    }

    public enum ForceMode { Impulse }

    public class Collider : Component { }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        // No physics world: a ray hits nothing.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            return false;
        }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public Color color = new Color(1f, 1f, 1f);
    }

    public class Camera : Behaviour
    {
        public static Camera main { get; private set; }

        public Camera()
        {
            // The first camera ever constructed becomes main, whatever its tag; Unity returns the
            // first enabled camera tagged MainCamera.
            main ??= this;
        }
    }

    public class ScriptableObject : Object { }

    public class GraphicsBuffer { }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenu : Attribute
    {
        public string menuName;
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 0f ? this * (1f / magnitude) : this;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color red => new Color(1f, 0f, 0f);
        public static Color green => new Color(0f, 1f, 0f);
        public static Color blue => new Color(0f, 0f, 1f);
        public static Color yellow => new Color(1f, 0.92f, 0.016f);

        public override string ToString() => FormattableString.Invariant($"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})");
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static int Max(int a, int b) => Math.Max(a, b);
        public static float Min(float a, float b) => Math.Min(a, b);
        public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);
    }

    public static class Random
    {
        private static readonly System.Random random = new();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public enum KeyCode { X, BackQuote, RightArrow, LeftArrow }

    public static class Input
    {
        private static readonly HashSet<KeyCode> pressed = new();

        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);

        /// <summary>Host: the key reads as down during the next frame.</summary>
        public static void Press(KeyCode key) => pressed.Add(key);

        internal static void Clear() => pressed.Clear();
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Host: the engine's frame loop, 60 frames a second.</summary>
    public static class EngineLoop
    {
        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double resumeAt;
        }

        internal static readonly List<MonoBehaviour> Awoken = new();
        private static readonly List<Routine> routines = new();
        private static readonly List<(Object target, double at)> destroys = new();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new();

        internal static double Now { get; private set; }

        /// <summary>
        /// Each frame sends Update only; Unity also sends Start before an object's first Update,
        /// and LateUpdate.
        /// </summary>
        public static void Step()
        {
            Time.deltaTime = 1f / 60f;
            Now += 1.0 / 60.0;
            Routine[] due = routines.ToArray();
            foreach (MonoBehaviour behaviour in Awoken.ToArray())
            {
                if (!behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                {
                    Send(behaviour, "Update");
                }
            }
            foreach (Routine routine in due)
            {
                if (routine.resumeAt <= Now + 1e-9) { Advance(routine); }
            }
            foreach (var entry in destroys.ToArray())
            {
                if (entry.at <= Now + 1e-9)
                {
                    destroys.Remove(entry);
                    DestroyNow(entry.target);
                }
            }
            Input.Clear();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * 60f);
            for (int i = 0; i < frames; i++) { Step(); }
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body) => Advance(new Routine { owner = owner, body = body });

        private static void Advance(Routine routine)
        {
            routines.Remove(routine);
            // A routine stops only when its owner is destroyed; Unity also stops a behaviour's
            // coroutines when its GameObject is deactivated.
            if (routine.owner != null && routine.owner.destroyed) { return; }
            try
            {
                if (!routine.body.MoveNext()) { return; }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return;
            }
            // Any yield other than WaitForSeconds, a yielded IEnumerator included, only waits a
            // frame, while Unity runs a yielded IEnumerator as a nested coroutine.
            routine.resumeAt = Now + (routine.body.Current is WaitForSeconds wait ? wait.seconds : 1e-6);
            routines.Add(routine);
        }

        internal static void AwakeTree(GameObject gameObject)
        {
            if (gameObject.destroyed || !gameObject.activeInHierarchy) { return; }
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                if (behaviour.awoken) { continue; }
                behaviour.awoken = true;
                Awoken.Add(behaviour);
                Send(behaviour, "Awake");
            }
            foreach (Transform child in gameObject.transform)
            {
                AwakeTree(child.gameObject);
            }
        }

        private static void Send(MonoBehaviour behaviour, string message)
        {
            Type type = behaviour.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[(type, message)] = method;
            }
            try
            {
                method?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static void DestroyLater(Object target, float delay) => destroys.Add((target, Now + delay));

        private static void DestroyNow(Object target)
        {
            if (target is GameObject gameObject)
            {
                gameObject.transform.SetParentQuiet(null);
                MarkDestroyed(gameObject);
            }
            else if (target is Component component)
            {
                // No OnDestroy is sent here, unlike Unity, which sends it to an awoken
                // MonoBehaviour destroyed on its own.
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
        }

        private static void MarkDestroyed(GameObject gameObject)
        {
            gameObject.destroyed = true;
            gameObject.components.OfType<MonoBehaviour>().Where(b => b.awoken).ToList().ForEach(b => Send(b, "OnDestroy"));
            gameObject.components.ForEach(c => c.destroyed = true);
            foreach (Transform child in gameObject.transform) { MarkDestroyed(child.gameObject); }
        }

        internal static T Clone<T>(T original, Transform parent, Vector3? position) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component && p.Key is not Transform))
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            if (position.HasValue) { copy.transform.position = position.Value; }
            copy.transform.SetParent(parent);
            return (T)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            copy.SetActiveQuiet(source.activeSelf);
            copy.transform.position = source.transform.position;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.components.Skip(1))
            {
                map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType(), true));
            }
            foreach (Transform child in source.transform)
            {
                CopyTree(child.gameObject, map).transform.SetParentQuiet(copy.transform);
            }
            return copy;
        }

        private static void CopyFields(Object source, Object copy, Dictionary<Object, Object> map)
        {
            for (Type t = source.GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField));
                    if (serialized && !field.IsInitOnly && !typeof(Delegate).IsAssignableFrom(field.FieldType))
                    {
                        field.SetValue(copy, Remap(field.GetValue(source), map));
                    }
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o when map.TryGetValue(o, out Object mapped):
                    return mapped;
                case UnityEventBase unityEvent:
                    return unityEvent.CloneFor(target => target is Object o && map.TryGetValue(o, out Object m) ? m : target);
                case IList list when value.GetType().IsGenericType || value.GetType().IsArray:
                    IList copy = value is Array array ? (IList)array.Clone() : (IList)Activator.CreateInstance(value.GetType());
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (copy.Count > i) { copy[i] = Remap(list[i], map); }
                        else { copy.Add(Remap(list[i], map)); }
                    }
                    return copy;
                // Dictionaries and plain class instances end up shared by reference between
                // original and copy, whereas Unity deep-copies serializable classes and skips
                // dictionaries.
                default:
                    return value;
            }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        protected List<Delegate> listeners = new();

        internal UnityEventBase CloneFor(Func<object, object> retarget)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            // Listeners added at run time are copied too; Unity's Instantiate keeps only
            // persistent listeners.
            copy.listeners = listeners.Select(d => d.Target == null ? d : Delegate.CreateDelegate(d.GetType(), retarget(d.Target), d.Method)).ToList();
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) { call(); }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray()) { call(arg0); }
        }
    }
}

namespace UnityEngine.Serialization { }

namespace UnityEngine.SocialPlatforms { }
