// Stand-in for the Unity engine's object model (UnityEngine): objects, GameObjects, components and the transform
// hierarchy, plain enough for the mod's code to run outside the game. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum HideFlags { None = 0, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        static int lastId;
        int id = ++lastId;
        internal bool destroyed;
        string ownName = "";
        public virtual string name { get => ownName; set => ownName = value; }
        public HideFlags hideFlags;

        public int GetInstanceID() => id;
        public override string ToString() => $"{name} ({GetType().Name})";
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => id;

        static bool Alive(Object o) => o is not null && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, false);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Instantiate(original, position, rotation, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T copy = Clone(original, parent, true);
            Transform t = copy is GameObject g ? g.transform : (copy as Component)?.transform;
            if (t != null)
            {
                t.position = position;
                t.rotation = rotation;
            }
            return copy;
        }

        static T Clone<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            if (!original)
                throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is not GameObject && original is not Component)
                return (T)original.CloneShallow();
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = source.CloneTree(map);
            clone.name = source.name + "(Clone)";
            clone.transform.SetParent(parent, worldPositionStays);
            // Every instance field is copied, private or not serialized, where Unity's Instantiate
            // copies only serialized fields.
            foreach (Component c in map.Values.OfType<Component>().Where(c => c is not Transform))
                foreach (FieldInfo f in Fields(c.GetType()))
                    f.SetValue(c, Copy(f.GetValue(c), map));
            // Only Awake runs on the clone's components, while Unity also calls OnEnable and later
            // Start.
            foreach (Component c in map.Values.OfType<Component>().ToList())
                if (c.gameObject.activeInHierarchy)
                    c.Call("Awake");
            return (T)map[original];
        }

        // A clone's fields: references into the cloned hierarchy point at the clone's own parts, and what it holds
        // (arrays, lists, events) is its own copy.
        static object Copy(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case null or string or ValueType or Delegate:
                    return value;
                case Array array:
                    var copy = (Array)array.Clone();
                    for (int i = 0; i < copy.Length; i++)
                        copy.SetValue(Copy(copy.GetValue(i), map), i);
                    return copy;
                case ICollection:
                    return Activator.CreateInstance(value.GetType(), value);
                default:
                    return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
            }
        }

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (; type != typeof(Component); type = type.BaseType)
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        internal Object CloneShallow()
        {
            var copy = (Object)MemberwiseClone();
            copy.id = ++lastId;
            return copy;
        }

        /// <summary>
        /// Destruction takes effect at once and OnDestroy is never called, unlike Unity, which
        /// calls OnDestroy and delays destruction until after the current frame's update.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!obj)
                return;
            if (obj is GameObject g)
            {
                g.transform.SetParent(null, true);
                g.DestroyTree();
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else
                obj.destroyed = true;
        }

        internal static T FindObjectOfType<T>() =>
            SceneManager.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool asset;
        public Transform transform { get; private set; }
        public int layer;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            SceneManager.objects.Add(this);
            foreach (Type type in components.Where(t => t != typeof(RectTransform)))
                AddComponent(type);
        }

        internal GameObject CloneTree(Dictionary<Object, Object> map)
        {
            var copy = (GameObject)CloneShallow();
            map[this] = copy;
            copy.asset = false;
            SceneManager.objects.Add(copy);
            copy.components = new List<Component>();
            foreach (Component c in components)
            {
                var cc = (Component)c.CloneShallow();
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            copy.transform = (Transform)map[transform];
            copy.transform.Reset();
            foreach (Transform child in transform.children)
                child.gameObject.CloneTree(map).transform.SetParent(copy.transform, false);
            return copy;
        }

        internal void DestroyTree()
        {
            foreach (Transform child in transform.children.ToList())
                child.gameObject.DestroyTree();
            foreach (Component c in components)
                c.destroyed = true;
            destroyed = true;
            SceneManager.objects.Remove(this);
        }

        internal void MakeAsset()
        {
            asset = true;
            SceneManager.objects.Remove(this);
            foreach (Transform child in transform.children)
                child.gameObject.MakeAsset();
        }

        /// <summary>
        /// Only the flag changes. Unity would also call OnEnable or OnDisable, and Awake on a first
        /// activation, and none of that happens here.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            // Unity also runs OnEnable at this point. A component added to an inactive object
            // never gets Awake later in this stub, since SetActive calls nothing.
            if (activeInHierarchy && !asset)
                c.Call("Awake");
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
        /// <summary>
        /// Inactive objects are searched too in this stub, whereas Unity's GetComponentInParent and
        /// GetComponentInChildren skip them by default.
        /// </summary>
        public T GetComponentInParent<T>() =>
            GetComponent<T>() is T c && c != null ? c : transform.parent != null ? transform.parent.gameObject.GetComponentInParent<T>() : default;
        public T GetComponentInChildren<T>() =>
            GetComponent<T>() is T c && c != null ? c : transform.children.Select(t => t.gameObject.GetComponentInChildren<T>()).FirstOrDefault(x => x != null);

        /// <summary>
        /// A method name that no component has is silently ignored here, where Unity's default
        /// option logs an error for a missing receiver.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.OfType<MonoBehaviour>().ToList())
                c.Call(methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);

        // How the host calls a component's own methods (Awake, Start, Update, OnTriggerEnter ...): by name, by reflection.
        internal void Call(string methodName, object value = null)
        {
            for (Type type = GetType(); type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 1);
                if (method != null)
                {
                    try
                    {
                        method.Invoke(this, method.GetParameters().Length == 1 ? new[] { value } : null);
                    }
                    catch (TargetInvocationException e)
                    {
                        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                    return;
                }
            }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        // The host has no frame loop: an invoke runs at once.
        public void Invoke(string methodName, float time) => Call(methodName);
    }

    public class ScriptableObject : Object { }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        internal void Reset()
        {
            parentTransform = null;
            children = new List<Transform>();
        }

        public Transform parent { get => parentTransform; set => SetParent(value, true); }

        /// <summary>
        /// Only position and rotation are kept, while Unity would also adjust localScale to keep
        /// the world scale.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 position = this.position;
            Quaternion rotation = this.rotation;
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                this.position = position;
                this.rotation = rotation;
            }
        }

        public Vector3 position
        {
            // Parent scale is left out of the world position here, unlike Unity.
            get => parent != null ? parent.position + parent.rotation * localPosition : localPosition;
            set => localPosition = parent != null ? Quaternion.Inverse(parent.rotation) * (value - parent.position) : value;
        }

        public Quaternion rotation
        {
            get => parent != null ? parent.rotation * localRotation : localRotation;
            set => localRotation = parent != null ? Quaternion.Inverse(parent.rotation) * value : value;
        }

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public void LookAt(Vector3 worldPosition) => forward = worldPosition - position;

        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string part in path.Split('/'))
                if ((found = found?.children.FirstOrDefault(c => c.name == part)) == null)
                    return null;
            return found;
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform { }
}
