// Stand-in for the engine's Object, GameObject and Component: the scene graph, the "destroyed equals null"
// rule, Instantiate (a whole hierarchy copied, references inside it pointed at the copy), Destroy,
// DontDestroyOnLoad and FindObjectOfType (active objects only).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }

        public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        /// <summary>
        /// Gives just the name, whereas Unity's ToString adds the type in parentheses, as in "Cube
        /// (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        /// <summary>Keeps the original's local position, rotation and scale under the new parent.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            // Only a GameObject or a Component can be copied here, since any other Object fails
            // the cast, whereas Unity also instantiates other Objects such as ScriptableObject
            // assets.
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = Cloner.CloneHierarchy(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.SetParent(parent, false);
            Cloner.CopyFields(map);
            EngineHost.ComeToLife(copy);
            return (T)map[original];
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj == null)
                return;
            EngineHost.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.keepOnLoad = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Component c in EngineHost.LiveComponents())
            {
                if (type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy)
                    return c;
            }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (Component c in EngineHost.LiveComponents())
            {
                if (c is T t && c.gameObject.activeInHierarchy)
                    found.Add(t);
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool keepOnLoad;
        internal bool isPrefab;
        internal bool live;

        public Transform transform { get; private set; }
        /// <summary>
        /// Any string is accepted here, unlike Unity, whose setter throws for a tag that is not
        /// defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }

        /// <summary>A RectTransform among the types replaces the plain Transform, as for UI objects.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            transform = (Transform)Attach(rect ? new RectTransform() : new Transform());
            EngineHost.Register(this);
            foreach (Type t in components)
            {
                if (t != typeof(RectTransform) && t != typeof(Transform))
                    AddComponent(t);
            }
        }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return activeSelfValue; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    if (!t.gameObject.activeSelfValue)
                        return false;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
                return;
            List<GameObject> subtree = transform.Subtree();
            var before = new bool[subtree.Count];
            for (int i = 0; i < subtree.Count; i++)
                before[i] = subtree[i].activeInHierarchy;
            activeSelfValue = value;
            for (int i = 0; i < subtree.Count; i++)
            {
                if (before[i] != subtree[i].activeInHierarchy)
                    EngineHost.ActivationChanged(subtree[i], !before[i]);
            }
        }

        public bool CompareTag(string t) { return tag == t; }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                    return c;
            }
            return null;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = Attach((Component)Activator.CreateInstance(type, true));
            EngineHost.ComponentAdded(c);
            return c;
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineHost.LiveObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                string path = go.transform.Path();
                if (name.Contains("/") ? path == name || path.EndsWith("/" + name) : go.name == name)
                    return go;
            }
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] private GameObject owner;

        public GameObject gameObject { get { return owner; } internal set { owner = value; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }

        public bool CompareTag(string t) { return owner.tag == t; }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value)
                    return;
                enabledValue = value;
                if (this is MonoBehaviour mb && gameObject.activeInHierarchy && mb.awoken)
                    EngineHost.Send(mb, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled { get { return enabledValue && gameObject.activeInHierarchy; } }
    }

    /// <summary>
    /// Copies a hierarchy the way the engine's Instantiate does: every object and component is created anew,
    /// then the serialized fields (public or [SerializeField], not delegates) are copied, with references to
    /// anything inside the copied hierarchy pointed at its copy.
    /// </summary>
    internal static class Cloner
    {
        internal static GameObject CloneHierarchy(GameObject src, Dictionary<Object, Object> map)
        {
            bool rect = src.transform is RectTransform;
            var copy = new GameObject(src.name, rect ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.tag = src.tag;
            copy.activeSelfValue = src.activeSelfValue;
            map[src] = copy;
            map[src.transform] = copy.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed)
                    continue;
                map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            }
            copy.transform.CopyLocal(src.transform);
            for (int i = 0; i < src.transform.childCount; i++)
            {
                GameObject child = CloneHierarchy(src.transform.GetChild(i).gameObject, map);
                child.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        internal static void CopyFields(Dictionary<Object, Object> map)
        {
            foreach (var pair in new List<KeyValuePair<Object, Object>>(map))
            {
                if (pair.Key is Component src && !(src is Transform))
                {
                    for (Type t = src.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                    {
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            if (Serialized(f))
                                f.SetValue(pair.Value, Remap(f.GetValue(src), map));
                        }
                    }
                }
            }
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
                return false;
            // Fields declared in this assembly are copied even when private and unmarked, whereas
            // Unity's Instantiate leaves private fields without SerializeField at their default in
            // the copy.
            if (f.DeclaringType.Assembly == typeof(Cloner).Assembly)
                return true;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(Remap(item, map));
                return copy;
            }
            // Other reference values, such as instances of plain serializable classes, are shared
            // with the original here, whereas Unity's serialization gives the copy its own
            // instance.
            return value;
        }
    }
}
