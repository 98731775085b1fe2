// A plain stand-in for the Unity engine, not Unity: objects, components, the frame loop and scenes,
// written from what the game's scripts, the example and the tests call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        // A destroyed object counts as null, as in `if (rb)` or `instance == null`.
        public static implicit operator bool(Object o) => (object)o != null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || !a && !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Clone(original, position, rotation);

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj) => Engine.doomed.Add(obj);

        static T Clone<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            var source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            var root = Copy(source.transform, null, map);
            foreach (var pair in map)
                if (pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, map);
            root.transform.position = position ?? source.transform.position;
            root.transform.rotation = rotation ?? source.transform.rotation;
            // The copy is made active whatever the source's state, unlike Unity, where a copy of
            // an inactive object stays inactive; here cloning an inactive template gives a live
            // object.
            root.SetActive(true);
            return (T)map[original];
        }

        static GameObject Copy(Transform from, Transform parent, Dictionary<Object, Object> map)
        {
            var source = from.gameObject;
            var go = new GameObject(parent ? source.name : source.name + "(Clone)") { layer = source.layer };
            go.active = parent && source.active;
            go.transform.SetParent(parent, false);
            map[source] = go;
            map[from] = go.transform;
            foreach (var c in source.components)
                if (!(c is Transform))
                    map[c] = go.AddComponent(c.GetType());
            foreach (var child in from.children)
                Copy(child, go.transform, map);
            return go;
        }

        // Copies the serialized fields; one that points into the copied hierarchy points at the copy's part.
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            object Remap(object v) => v is Object o && map.TryGetValue(o, out var copy) ? copy : v;
            for (var type = from.GetType(); type != typeof(Component); type = type.BaseType)
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Fields of generic type, such as List<T>, are not copied, unlike Unity, which
                    // serializes List<T> fields into the copy.
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField)) || f.FieldType.IsGenericType)
                        continue;
                    var value = f.GetValue(from);
                    if (value is Array array)
                    {
                        var copied = (Array)array.Clone();
                        for (int i = 0; i < copied.Length; i++)
                            copied.SetValue(Remap(array.GetValue(i)), i);
                        value = copied;
                    }
                    f.SetValue(to, Remap(value));
                }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        public int layer;
        public Transform transform { get; }

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            Engine.objects.Add(this);
            transform = AddComponent<Transform>();
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (!transform.parent || transform.parent.gameObject.activeInHierarchy);

        // Awake runs when an object first becomes active.
        public void SetActive(bool value)
        {
            active = value;
            if (value)
                Engine.Wake(transform);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour)
                Engine.Wake(transform);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => transform.Hierarchy().Where(t => t.gameObject.activeInHierarchy)
            .SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();

        // Calls the named method on every script of this object.
        public void SendMessage(string methodName, object value = null)
        {
            // A method that no script defines is skipped without a message, unlike Unity's default
            // SendMessage, which logs an error when nothing receives it.
            foreach (var b in components.OfType<MonoBehaviour>().ToArray())
                b.Call(methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t; t = t.parent)
                if (t.GetComponent<T>() is T found)
                    return found;
            return default;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal bool awoken, started;
        readonly List<(long due, string method)> invokes = new List<(long, string)>();
        readonly List<IEnumerator> routines = new List<IEnumerator>();

        public void Invoke(string methodName, float time) => invokes.Add((Time.micros + Time.Micros(time), methodName));

        // Runs the routine up to its first yield now, then one step a frame.
        public void StartCoroutine(IEnumerator routine)
        {
            if (Engine.Guard(routine.MoveNext))
                routines.Add(routine);
        }

        internal void Call(string name, object arg = null)
        {
            var key = (GetType(), name);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null)
                Engine.Guard(() =>
                {
                    m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
                    return true;
                });
        }

        internal void Tick()
        {
            foreach (var i in invokes.Where(i => i.due <= Time.micros).ToArray())
            {
                invokes.Remove(i);
                Call(i.method);
            }
            foreach (var r in routines.ToArray())
                if (!Engine.Guard(r.MoveNext))
                    routines.Remove(r);
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        public Transform parent { get; private set; }
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            get => parent ? parent.TransformPoint(localPosition) : localPosition;
            set => localPosition = parent ? Vector3.Divide(Quaternion.Inverse(parent.rotation) * (value - parent.position), parent.lossyScale) : value;
        }

        public Quaternion rotation
        {
            get => parent ? parent.rotation * localRotation : localRotation;
            set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
        }

        public Vector3 lossyScale => parent ? Vector3.Scale(parent.lossyScale, localScale) : localScale;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        public Matrix4x4 localToWorldMatrix => new Matrix4x4 { position = position, rotation = rotation, scale = lossyScale };

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);
        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 p = position, s = lossyScale;
            Quaternion r = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = p;
                rotation = r;
                localScale = parent ? Vector3.Divide(s, parent.lossyScale) : s;
            }
        }

        public bool IsChildOf(Transform other)
        {
            for (var t = this; t; t = t.parent)
                if (t == other)
                    return true;
            return false;
        }

        internal IEnumerable<Transform> Hierarchy() => children.SelectMany(c => c.Hierarchy()).Prepend(this);
    }

    /// <summary>The host's side of the engine: one Step() call a frame.</summary>
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static bool loading;

        public static List<T> All<T>() => objects.ToArray().Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<T>().ToArray()).ToList();

        static IEnumerable<MonoBehaviour> Started() => All<MonoBehaviour>().Where(b => b.enabled && b.started);

        // A frame is 0.02 s of game time times Time.timeScale.
        public static void Step()
        {
            // Each frame lasts a fixed 0.02 s scaled by timeScale and runs FixedUpdate once,
            // unlike Unity, where frame time follows the real clock and FixedUpdate may run
            // several times or not at all in a frame.
            Time.deltaTime = 0.02f * Time.timeScale;
            Time.micros += Time.Micros(Time.deltaTime);
            for (bool again = true; again;)
            {
                again = false;
                foreach (var b in All<MonoBehaviour>())
                    if (b.enabled && b.awoken && !b.started)
                    {
                        b.started = again = true;
                        b.Call("Start");
                    }
            }
            if (Time.timeScale > 0f)
            {
                foreach (var b in Started())
                    b.Call("FixedUpdate");
                Physics.Simulate(Time.deltaTime);
            }
            foreach (var b in Started())
                b.Call("Update");
            foreach (var agent in All<AI.NavMeshAgent>())
                agent.Move(Time.deltaTime);
            foreach (var b in Started())
                b.Tick();
            // OnAnimatorIK(0) goes to every started script on an object with an Animator each
            // frame, whereas Unity calls it only for animator layers with IK Pass enabled.
            foreach (var b in Started())
                if (b.GetComponent<Animator>())
                    b.Call("OnAnimatorIK", 0);
            foreach (var o in doomed.ToArray())
                Kill(o);
            doomed.Clear();
            SceneManagement.SceneManager.Load();
            Input.EndFrame();
        }

        internal static void Kill(Object o)
        {
            if (o is GameObject g)
            {
                foreach (var child in g.transform.children.ToArray())
                    Kill(child.gameObject);
                g.transform.SetParent(null, false);
                objects.Remove(g);
                g.components.ForEach(c => c.destroyed = true);
            }
            else if (o is Component c)
                c.gameObject.components.Remove(c);
            o.destroyed = true;
        }

        // Awake, in the order the objects were made, for the active objects under root (all when null).
        internal static void Wake(Transform root)
        {
            if (loading)
                return;
            foreach (var g in objects.ToArray())
                if (g.activeInHierarchy && (!root || g.transform.IsChildOf(root)))
                    foreach (var b in g.components.OfType<MonoBehaviour>().ToArray())
                        if (!b.awoken)
                        {
                            b.awoken = true;
                            b.Call("Awake");
                        }
        }

        // A script's exception is logged and the frame goes on.
        internal static bool Guard(Func<bool> action)
        {
            try { return action(); }
            catch (Exception e) { Debug.LogError(e.GetBaseException()); return false; }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        static int active, pending = -1;

        /// <summary>Raised when a scene is loaded; the host's handler makes that scene's objects.</summary>
        public static event Action<Scene> sceneLoaded;

        public static Scene GetActiveScene() => new Scene { buildIndex = active };
        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

        internal static void Load()
        {
            if (pending < 0)
                return;
            foreach (var g in Engine.objects.ToArray())
                Engine.Kill(g);
            active = pending;
            pending = -1;
            AI.NavMeshSurface.baked = false;
            Engine.loading = true;
            sceneLoaded?.Invoke(GetActiveScene());
            Engine.loading = false;
            Engine.Wake(null);
        }
    }
}

namespace UnityEditor
{
    public static class EditorApplication
    {
        public static bool isPlaying = true;
    }
}
