// Plain stand-in of the Unity engine: Object, GameObject, Component and Behaviour, with Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { None = 0, DontSave = 52 }

    public class Object
    {
        static int nextId = 1;
        readonly int instanceId = nextId++;
        internal bool destroyed;
        string objName = "";

        public virtual string name { get { return objName; } set { objName = value; } }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() { return instanceId; }
        public override int GetHashCode() { return instanceId; }
        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
        public override string ToString() { return name; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsNull(obj)) return;
            if (t > 0) Engine.DestroyLater(obj, t);
            else Engine.destroyQueue.Add(obj);
        }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Engine.Clone(original, position, rotation, null);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Engine.Clone(original, position, rotation, parent);
        }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Clone(original, null, null, parent); }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf_ = true;
        internal bool awoken, isPrefab;
        /// <summary>
        /// Any string is accepted as a tag here, whereas Unity throws when a tag that is not
        /// defined in its tag manager is assigned.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        public bool isStatic;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            components.Add(new Transform());
            components[0].gameObject_ = this;
            Engine.Register(this);
            foreach (Type t in types) AddComponent(t);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelf_; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelf_) return false;
                Transform p = transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelf_ == value) return;
            bool was = activeInHierarchy;
            activeSelf_ = value;
            if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type t)
        {
            if (t == typeof(RectTransform) && !(components[0] is RectTransform))
            {
                RectTransform r = new RectTransform();
                Transform old = transform;
                r.gameObject_ = this;
                r.localPosition = old.localPosition; r.localRotation = old.localRotation; r.localScale = old.localScale;
                r.parent_ = old.parent_;
                if (old.parent_ != null) old.parent_.children[old.parent_.children.IndexOf(old)] = r;
                foreach (Transform child in old.children) { child.parent_ = r; r.children.Add(child); }
                components[0] = r;
                return r;
            }
            Component c = (Component)Activator.CreateInstance(t, true);
            c.gameObject_ = this;
            components.Add(c);
            Engine.Track(c);
            if (awoken && activeInHierarchy) Engine.Awaken(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type t)
        {
            foreach (Component c in components) if (t.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            List<T> r = new List<T>();
            foreach (Component c in components) if (c is T && !c.destroyed) r.Add((T)(object)c);
            return r.ToArray();
        }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type t, bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy) return null;
            Component c = GetComponent(t);
            if (c != null) return c;
            foreach (Transform child in transform.children)
            {
                c = child.gameObject.GetComponentInChildren(t, includeInactive);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> r = new List<T>();
            CollectInChildren(r, includeInactive);
            return r.ToArray();
        }
        void CollectInChildren<T>(List<T> r, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            r.AddRange(GetComponents<T>());
            foreach (Transform child in transform.children) child.gameObject.CollectInChildren(r, includeInactive);
        }
        /// <summary>
        /// Inactive objects on the way up are searched too, while Unity's GetComponentInParent
        /// without an includeInactive argument returns only components on active objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        /// <summary>
        /// A tag that is not defined just finds nothing here and gives null, unlike Unity, which
        /// throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.objects) if (go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }
        /// <summary>
        /// An undefined tag likewise gives an empty array here rather than Unity's exception.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> r = new List<GameObject>();
            foreach (GameObject go in Engine.objects) if (go.tag == tag && go.activeInHierarchy) r.Add(go);
            return r.ToArray();
        }
        /// <summary>
        /// The name is matched whole against each object, so a name containing '/' is not read as a
        /// path through the hierarchy, as Unity reads it.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.Objects()) if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject gameObject_;
        public GameObject gameObject { get { return gameObject_; } }
        public Transform transform { get { return gameObject_.transform; } }
        public override string name { get { return gameObject_.name; } set { gameObject_.name = value; } }
        public string tag { get { return gameObject_.tag; } set { gameObject_.tag = value; } }
        public T GetComponent<T>() { return gameObject_.GetComponent<T>(); }
        public Component GetComponent(Type t) { return gameObject_.GetComponent(t); }
        public T[] GetComponents<T>() { return gameObject_.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject_.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type t) { return gameObject_.GetComponentInChildren(t); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject_.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObject_.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        bool enabled_ = true;
        public bool enabled
        {
            get { return enabled_; }
            set
            {
                if (enabled_ == value) return;
                enabled_ = value;
                if (gameObject_ != null && gameObject_.activeInHierarchy && this is MonoBehaviour)
                    Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }
}
