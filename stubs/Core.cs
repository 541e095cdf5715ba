// Stand-in for Unity's object model and frame loop: objects, components, transforms, Time, Application, Resources, Debug.
// Engine is the host's handle: it resets the world and runs one frame at a time as Unity's player loop does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);
        public override bool Equals(object o) => o is Object u ? this == u : o == null && Dead(this);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static void Destroy(Object obj) => Engine.toDestroy.Add(obj);

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var live = Engine.objects.Where(g => g.activeInHierarchy);
            if (typeof(T) == typeof(GameObject)) return live.Cast<T>().ToArray();
            return live.SelectMany(g => g.components).OfType<T>().ToArray();
        }

        // Copies a whole GameObject hierarchy; references inside it point to the copies.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree((original as GameObject) ?? ((Component)(Object)original).gameObject, map);
            foreach (var pair in map)
            {
                if (!(pair.Value is Component c) || c is Transform) continue;
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(c) is Object v && map.TryGetValue(v, out Object to))
                            f.SetValue(c, to);
                c.Copied();
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name + (map.Count == 0 ? "(Clone)" : "")) { tag = src.tag, active = src.activeSelf };
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components.Skip(1))
            {
                var cc = (Component)c.MemberwiseClone();
                if (cc is MonoBehaviour mb) mb.started = false;
                go.components.Add(cc);
                map[c] = cc;
            }
            for (int i = 0; i < src.transform.childCount; i++)
                CopyTree(src.transform.GetChild(i).gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        public string tag = "Untagged";

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            Engine.objects.Add(this);
            AddComponent<Transform>();
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// This stub only sets the flag, while Unity also calls OnEnable or OnDisable on the
        /// object's behaviours.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component, new()
        {
            // Unlike Unity, no Awake or OnEnable runs here. A new behaviour's first call is Start,
            // at its first frame.
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>
        /// This stub matches the whole name only, while Unity also accepts a path with slashes to a
        /// child.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        /// <summary>
        /// A tag no object has gives null here, while Unity throws a UnityException for a tag that
        /// is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        // Calls the method of that name on every behaviour of this object, with the argument if it takes one.
        public void SendMessage(string methodName, object value = null)
        {
            // A message with no receiver does nothing here, while Unity by default logs an error.
            foreach (var mb in GetComponents<MonoBehaviour>())
                Engine.Call(mb, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        internal virtual void Copied() { }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
    }

    public class Transform : Component
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent => parentTransform;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// With worldPositionStays true this stub keeps only position and rotation, while Unity
        /// also adjusts localScale to keep the world scale.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 pos = position; Quaternion rot = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (worldPositionStays) { position = pos; rotation = rot; }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
        public void Translate(float x, float y, float z) => position += TransformDirection(new Vector3(x, y, z));
        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up);
    }

    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        static float fixedTime;
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

        // Empties the world and sets time, input and settings back to their start.
        public static void Reset()
        {
            DestroyAll();
            toDestroy.Clear();
            DG.Tweening.DOTween.tweens.Clear();
            Time.time = fixedTime = 0;
            Application.targetFrameRate = -1;
            Input.Reset();
            SceneManagement.SceneManager.Reset();
            Resources.assets.Clear();
        }

        // One frame: Start, FixedUpdate and the physics at 0.02 s steps, Update, Invoke, tweens, LateUpdate, then destroys and scene loads.
        public static void Frame()
        {
            // Each frame lasts exactly 1/targetFrameRate seconds, or 1/60 when none is set, unlike
            // Unity's measured frame time. Time.time therefore depends only on the frame count.
            float dt = Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 60;
            Time.time += dt;
            while (fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Run("FixedUpdate");
                foreach (var rb in Object.FindObjectsOfType<Rigidbody>()) rb.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = dt;
            Run("Update");
            foreach (var due in invokes.Where(i => i.time <= Time.time + 1e-5f).ToList())
            {
                invokes.Remove(due);
                if (due.target) Call(due.target, due.method, null);
            }
            DG.Tweening.DOTween.Step(dt);
            Run("LateUpdate");
            foreach (Object o in toDestroy.ToList()) DestroyNow(o);
            toDestroy.Clear();
            if (SceneManagement.SceneManager.pending != null) { DestroyAll(); SceneManagement.SceneManager.BuildPending(); }
            Input.EndFrame();
        }

        static void Run(string method)
        {
            var live = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<MonoBehaviour>()).ToList();
            foreach (var mb in live.Where(b => !b.started))
                if (Live(mb)) { mb.started = true; Call(mb, "Start", null); }
            foreach (var mb in live)
                if (Live(mb)) Call(mb, method, null);
        }

        static bool Live(MonoBehaviour mb) => mb && mb.isActiveAndEnabled;

        // Finds the method by name, private ones included; an exception is logged and the frame goes on.
        internal static void Call(MonoBehaviour mb, string name, object arg)
        {
            var key = (mb.GetType(), name);
            if (!methods.TryGetValue(key, out var found))
            {
                var list = new List<MethodInfo>();
                for (Type t = mb.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == name && m.GetParameters().Length <= 1));
                methods[key] = found = list.ToArray();
            }
            MethodInfo method = found.FirstOrDefault(m => m.GetParameters().Length == 1 && arg != null && m.GetParameters()[0].ParameterType.IsInstanceOfType(arg))
                ?? found.FirstOrDefault(m => m.GetParameters().Length == 0);
            if (method == null) return;
            try { method.Invoke(mb, method.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException.GetType().Name + ": " + e.InnerException.Message); }
        }

        static void DestroyNow(Object o)
        {
            if (o is GameObject go)
            {
                foreach (Transform child in Enumerable.Range(0, go.transform.childCount).Select(go.transform.GetChild).ToList()) DestroyNow(child.gameObject);
                // Unlike Unity, no OnDisable or OnDestroy is called.
                go.transform.SetParent(null, false);
                foreach (Component c in go.components) c.destroyed = true;
                objects.Remove(go);
            }
            else if (o is Component c) c.gameObject.components.Remove(c);
            o.destroyed = true;
        }

        // Every object, with the invokes that would call them.
        static void DestroyAll()
        {
            invokes.Clear();
            foreach (GameObject go in objects.ToList()) { foreach (Component c in go.components) c.destroyed = true; go.destroyed = true; }
            objects.Clear();
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = 1f / 60;
        public static float time { get; internal set; }
        /// <summary>
        /// This stub fixes it at 0.02 and makes it read-only, while Unity lets it be set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is a fixed 800 by 600 in this stub.
        /// </summary>
        public static int width => 800;
        public static int height => 600;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static void LoadLevel(int index) => SceneManagement.SceneManager.LoadScene(index);
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        /// <summary>
        /// This stub finds only assets registered with Add, not files in Resources folders as Unity
        /// does. An unknown path gives null in both.
        /// </summary>
        public static Object Load(string path) => assets.TryGetValue(path, out Object o) ? o : null;

        // Host: registers an asset under its path; a GameObject leaves the scene and takes no part in frames.
        public static void Add(string path, Object asset)
        {
            assets[path] = asset;
            if (asset is GameObject go) Remove(go);
            static void Remove(GameObject g)
            {
                Engine.objects.Remove(g);
                for (int i = 0; i < g.transform.childCount; i++) Remove(g.transform.GetChild(i).gameObject);
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }
}
