// Stand-in for Unity's UnityEngine objects (Object, GameObject, Component, Transform,
// RectTransform, MonoBehaviour): the hierarchy, world space turned about z only, the life cycle
// (Awake, Start), Instantiate and Destroy, as the game's scripts and the console host use them.
// Not Unity's code; written from what the scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        readonly int id = ++lastId;
        string ownName;
        internal bool destroyed;

        public virtual string name { get => ownName; set => ownName = value; }

        public int GetInstanceID() => id;

        public static GameObject Instantiate(GameObject original, Transform parent, bool instantiateInWorldSpace)
        {
            GameObject clone = Cloning.Clone(original);
            clone.transform.Attach(parent, instantiateInWorldSpace);
            clone.HierarchyChanged();
            return clone;
        }

        /// <summary>
        /// The rotation argument is ignored: the clone's world turn is set to zero whatever is
        /// passed, whereas Unity applies the given rotation to the clone.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            GameObject clone = Cloning.Clone(original);
            clone.transform.Attach(parent, false);
            clone.transform.position = position;
            clone.transform.worldAngle = 0; // the identity, the only turn called for
            clone.HierarchyChanged();
            return clone;
        }

        /// <summary>Removes the object at the end of the frame; only whole objects are destroyed here.</summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) Frames.destroyQueue.Add(go);
        }

        /// <summary>
        /// Only a GameObject can be passed here, since a Component fails the cast with an
        /// InvalidCastException; Unity also accepts a component and then keeps that component's
        /// whole hierarchy.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => Frames.kept.Add(((GameObject)target).transform.Root().gameObject);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        bool active = true;
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; }

        public GameObject(string name) : this(name, new Type[0]) { }

        /// <summary>A RectTransform among the types replaces the Transform, as in Unity.</summary>
        public GameObject(string name, params Type[] componentTypes)
        {
            this.name = name;
            transform = Array.IndexOf(componentTypes, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            Bind(transform);
            Frames.roots.Add(this);
            foreach (Type type in componentTypes)
                if (type != typeof(RectTransform)) AddComponent(type);
        }

        internal GameObject(string name, Transform transform)
        {
            this.name = name;
            this.transform = transform;
            Bind(transform);
        }

        void Bind(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public bool activeSelf => active;

        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            HierarchyChanged();
        }

        /// <summary>
        /// Wakes what has just become active in the hierarchy, and stops the coroutines of what
        /// has just become inactive.
        /// </summary>
        internal void HierarchyChanged()
        {
            if (activeInHierarchy) Frames.Awaken(this);
            else Frames.StopAll(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found) return found;
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            Bind(component);
            if (activeInHierarchy) Frames.Awaken(this);
            return component;
        }

        internal void AddClonedComponent(Component component) => Bind(component);

        /// <summary>Finds an active object with the tag, or null.</summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // Any tag string is accepted, and one that no object carries simply gives null; Unity
            // throws a UnityException for a tag that is not defined in its tag manager.
            foreach (GameObject root in Frames.roots.ToArray())
            {
                GameObject found = Find(root, tag);
                if (found != null) return found;
            }
            return null;
        }

        static GameObject Find(GameObject go, string tag)
        {
            if (!go.activeInHierarchy) return null;
            if (go.tag == tag) return go;
            foreach (Transform child in go.transform)
            {
                GameObject found = Find(child.gameObject, tag);
                if (found != null) return found;
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public string tag => gameObject.tag;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>Copies an engine component's own state into its clone.</summary>
        internal virtual void CopyTo(Component clone, Dictionary<Object, Object> counterparts) { }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;

        public void StartCoroutine(IEnumerator routine) => Frames.StartCoroutine(this, routine);

        /// <summary>Starts a coroutine by its method's name, private ones too.</summary>
        public void StartCoroutine(string methodName) => Frames.StartCoroutine(this, (IEnumerator)Method(methodName).Invoke(this, null));

        public void Invoke(string methodName, float time) => Frames.Invoke(this, Method(methodName), time);

        internal MethodInfo Method(string name)
        {
            for (Type type = GetType(); type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null) return method;
            }
            return null;
        }
    }

    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal float localAngle;

        public Transform parent => parentTransform;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        internal Transform Root() => parentTransform == null ? this : parentTransform.Root();

        internal float worldAngle
        {
            get => parentTransform == null ? localAngle : parentTransform.worldAngle + localAngle;
            set => localAngle = parentTransform == null ? value : value - parentTransform.worldAngle;
        }

        /// <summary>The turn about z, in degrees.</summary>
        public Vector3 eulerAngles
        {
            // Only the z turn is kept: x and y always read as zero and the setter ignores them,
            // unlike Unity, whose Transform holds a full three-dimensional rotation.
            get => new Vector3(0, 0, Normalise(worldAngle));
            set => worldAngle = value.z;
        }

        internal Vector3 lossyScale => parentTransform == null ? localScale : Multiply(parentTransform.lossyScale, localScale);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        Vector3 TransformPoint(Vector3 local) => position + Turn(Multiply(lossyScale, local), worldAngle);

        Vector3 InverseTransformPoint(Vector3 world)
        {
            Vector3 turned = Turn(world - position, -worldAngle);
            Vector3 scale = lossyScale;
            return new Vector3(turned.x / scale.x, turned.y / scale.y, turned.z / scale.z);
        }

        public void SetParent(Transform parent) => SetParent(parent, true);

        /// <summary>With worldPositionStays, the world position, turn and scale are kept.</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Attach(parent, worldPositionStays);
            gameObject.HierarchyChanged();
        }

        internal void Attach(Transform parent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            float angle = worldAngle;
            Vector3 scale = lossyScale;

            if (parentTransform != null) parentTransform.children.Remove(this);
            else Frames.roots.Remove(gameObject);
            parentTransform = parent;
            if (parent != null) parent.children.Add(this);
            else Frames.roots.Add(gameObject);

            if (!worldPositionStays) return;
            worldAngle = angle;
            Vector3 parentScale = parent == null ? new Vector3(1, 1, 1) : parent.lossyScale;
            localScale = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, scale.z / parentScale.z);
            position = worldPosition;
        }

        internal void Detach() => parentTransform?.children.Remove(this);

        static Vector3 Multiply(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        /// <summary>Turns about z. Whole multiples of 90 degrees use exact sines and cosines.</summary>
        static Vector3 Turn(Vector3 v, float degrees)
        {
            double quarters = degrees / 90.0;
            double whole = Math.Round(quarters);
            float cos, sin;
            if (Math.Abs(quarters - whole) < 1e-6)
            {
                int k = (int)(((long)whole % 4 + 4) % 4);
                cos = k == 0 ? 1 : k == 2 ? -1 : 0;
                sin = k == 1 ? 1 : k == 3 ? -1 : 0;
            }
            else
            {
                double radians = degrees * Math.PI / 180.0;
                cos = (float)Math.Cos(radians);
                sin = (float)Math.Sin(radians);
            }
            return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
        }

        internal static float Normalise(float degrees)
        {
            float d = degrees % 360f;
            return d < 0 ? d + 360f : d;
        }
    }

    /// <summary>The transform of a UI object.</summary>
    public class RectTransform : Transform { }

    /// <summary>
    /// Instantiate's copy: every component of the clone is a new instance; public fields of
    /// serialisable kinds are copied, with references into the original's hierarchy pointed at
    /// the clone's counterparts and lists made new.
    /// </summary>
    static class Cloning
    {
        internal static GameObject Clone(GameObject original)
        {
            var counterparts = new Dictionary<Object, Object>();
            GameObject clone = Copy(original, counterparts);
            clone.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in counterparts)
            {
                if (pair.Key is MonoBehaviour) CopyFields(pair.Key, pair.Value, counterparts);
                else if (pair.Key is Component component) component.CopyTo((Component)pair.Value, counterparts);
            }
            return clone;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> counterparts)
        {
            Transform from = original.transform;
            Transform to = from is RectTransform ? new RectTransform() : new Transform();
            to.localPosition = from.localPosition;
            to.localScale = from.localScale;
            to.localAngle = from.localAngle;
            var clone = new GameObject(original.name, to) { tag = original.tag };
            if (!original.activeSelf) clone.SetActive(false);
            counterparts[original] = clone;
            counterparts[from] = to;
            foreach (Component component in original.components)
            {
                if (component is Transform) continue;
                var copy = (Component)Activator.CreateInstance(component.GetType(), true);
                clone.AddClonedComponent(copy);
                counterparts[component] = copy;
            }
            foreach (Transform child in from)
                Copy(child.gameObject, counterparts).transform.Attach(to, false);
            return clone;
        }

        static void CopyFields(Object from, Object to, Dictionary<Object, Object> counterparts)
        {
            foreach (FieldInfo field in from.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (!Serialisable(field.FieldType)) continue;
                object value = field.GetValue(from);
                if (value is IList list)
                {
                    var copy = (IList)Activator.CreateInstance(field.FieldType);
                    foreach (object item in list) copy.Add(Counterpart(item, counterparts));
                    value = copy;
                }
                field.SetValue(to, Counterpart(value, counterparts));
            }
        }

        static object Counterpart(object value, Dictionary<Object, Object> counterparts) =>
            value is Object o && counterparts.TryGetValue(o, out Object counterpart) ? counterpart : value;

        static bool Serialisable(Type type)
        {
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                type = type.GetGenericArguments()[0];
            // Structs such as Vector3 and Color fail this test and keep their default values in
            // the clone, whereas Unity copies them. Non-public fields are never copied either,
            // because GetFields asks only for public ones, while Unity also copies private fields
            // marked for serialisation.
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type);
        }
    }
}
