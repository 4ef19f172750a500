// Stand-in for the Unity engine (not its code): scene objects, their components and the frame loop
// that the engine plays, as far as the game's scripts and the host's part call them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object obj) { return (object)obj != null && !obj.destroyed; }

        /// <summary>Copies a GameObject with its children and components; references into the original
        /// point at the copy's own parts. The copy is put active in the scene.</summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            // Only GameObject originals work here: a component throws InvalidCastException,
            // whereas Unity copies its GameObject and returns the copy's component.
            GameObject copy = Copy((GameObject)original, null, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                for (Type t = pair.Key.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = f.GetValue(pair.Key);
                        f.SetValue(pair.Value, value != null && map.TryGetValue(value, out object own) ? own : value);
                    }
            copy.name += "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            // The clone always ends up active and wakes, whereas Unity keeps the original's active
            // state, so an inactive prefab gives an inactive clone there.
            copy.activeSelf = false;
            copy.SetActive(true);
            return copy;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        static GameObject Copy(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            copy.transform.parent = parent;
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component c in original.components)
            {
                var own = (Component)Activator.CreateInstance(c.GetType());
                own.gameObject = copy;
                copy.components.Add(own);
                map[c] = own;
            }
            foreach (Transform child in original.transform.children) Copy(child.gameObject, copy.transform, map);
            return copy;
        }

        /// <summary>Removes a GameObject and its children at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            // A component passed here is ignored, whereas Unity removes that component.
            if (obj is GameObject g) Scene.doomed.Add(g);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Scene.objects.Add(this);
        }

        internal bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>The first activation wakes the components: Awake, then OnEnable.</summary>
        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            // Deactivation calls nothing here, while Unity would call OnDisable.
            if (activeInHierarchy) Wake();
        }

        void Wake()
        {
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) b.Wake();
            foreach (Transform child in transform.children.ToArray())
                if (child.gameObject.activeSelf) child.gameObject.Wake();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            if (activeInHierarchy) (c as MonoBehaviour)?.Wake();
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        /// <summary>Active objects only.</summary>
        public static GameObject Find(string name)
        {
            return Scene.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public void SendMessage(string methodName, object value)
        {
            // A message with no receiver is skipped silently, whereas Unity's default options log
            // an error.
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) b.Call(methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }

        public bool CompareTag(string tag) { return gameObject.tag == tag; }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            T c = GetComponent<T>();
            // Inactive children are searched too, whereas Unity's default skips inactive objects.
            foreach (Transform child in transform.children)
                if (c == null) c = child.GetComponentInChildren<T>();
            return c;
        }
    }

    /// <summary>Position and rotation in the world; children follow their parent (scale aside).</summary>
    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition; }
            set { localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        /// <summary>Setting it keeps the world position and rotation.</summary>
        public Transform parent
        {
            get { return _parent; }
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                _parent?.children.Remove(this);
                _parent = value;
                value?.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public void LookAt(Vector3 worldPosition)
        {
            rotation = Quaternion.LookRotation(worldPosition - position, Vector3.up);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        bool awake;
        internal bool started;

        internal void Wake()
        {
            if (!awake)
            {
                awake = true;
                Call("Awake");
            }
            if (enabled) Call("OnEnable");
        }

        internal void Call(string method, params object[] args)
        {
            MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null && m.GetParameters().Length == args.Length)
                m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }

    /// <summary>The engine's frame loop; the host's part calls Frame, and Clear for an empty scene.</summary>
    public static class Scene
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();

        public static void Clear()
        {
            objects.Clear();
            doomed.Clear();
        }

        /// <summary>Start once for new behaviours, FixedUpdate, the physics step, Update, then the
        /// frame's Destroys.</summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Component[] parts = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToArray();
            MonoBehaviour[] live = parts.OfType<MonoBehaviour>().Where(b => b.enabled).ToArray();
            foreach (MonoBehaviour b in live.Where(b => !b.started))
            {
                b.started = true;
                b.Call("Start");
            }
            // FixedUpdate runs exactly once per frame with the frame's delta, whereas Unity runs
            // it on a fixed step, zero or more times a frame.
            Each(live, "FixedUpdate");
            foreach (Rigidbody rb in parts.OfType<Rigidbody>())
                if (rb.gameObject.activeInHierarchy) rb.Step(deltaTime);
            Each(live, "Update");
            foreach (GameObject g in doomed.ToArray()) Remove(g);
            doomed.Clear();
        }

        static void Each(MonoBehaviour[] live, string method)
        {
            foreach (MonoBehaviour b in live)
                if (b.enabled && b.gameObject.activeInHierarchy) b.Call(method);
        }

        static void Remove(GameObject g)
        {
            // No OnDisable or OnDestroy is called here, unlike Unity.
            g.destroyed = true;
            foreach (Component c in g.components) c.destroyed = true;
            objects.Remove(g);
            foreach (Transform child in g.transform.children.ToArray()) Remove(child.gameObject);
            g.transform.parent?.children.Remove(g.transform);
        }
    }
}
