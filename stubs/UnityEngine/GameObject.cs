// Stand-in for the Unity engine (not Unity's code): GameObject, its components, activity and lookups.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal Transform _transform;
        internal bool _active = true;
        internal bool prefab;      // a template root made by Engine.NewPrefab
        internal bool persistent;  // kept through scene loads
        internal bool dying;       // Destroy called; gone at the end of the frame

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool rect)
        {
            _name = name;
            _transform = rect ? new RectTransform() : new Transform();
            _transform._gameObject = this;
            components.Add(_transform);
            Engine.all.Add(this);
            Engine.Named(_name).Add(this);
        }

        public Transform transform { get { return _transform; } }

        /// <summary>
        /// Any string is accepted here; Unity throws when the tag is not one defined in the Tag
        /// Manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// Any int is kept here; Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf { get { return _active; } }

        // Active itself and all its parents, and not part of a prefab template.
        public bool activeInHierarchy
        {
            get
            {
                Transform t = _transform;
                while (true)
                {
                    GameObject g = t._gameObject;
                    if (!g._active)
                        return false;
                    if (t._parent is null)
                        return !g.prefab;
                    t = t._parent;
                }
            }
        }

        // Destroy was called on it or on a parent this frame.
        internal bool Dying
        {
            get
            {
                for (Transform t = _transform; t is not null; t = t._parent)
                    if (t._gameObject.dying)
                        return true;
                return false;
            }
        }

        public void SetActive(bool value)
        {
            if (_active == value)
                return;
            _active = value;
            if (value)
                Engine.AwakeTree(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found)
                    return found;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
                if (c is T t)
                    found.Add(t);
            return found.ToArray();
        }

        // This object and its children, depth first, active objects only.
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
                return default(T);
            return InChildren<T>(this);
        }

        static T InChildren<T>(GameObject go)
        {
            foreach (Component c in go.components)
                if (c is T found)
                    return found;
            foreach (Transform child in go._transform.children)
            {
                if (!child._gameObject._active)
                    continue;
                T found = InChildren<T>(child._gameObject);
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c._gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b)
                Engine.Created(b);
            return c;
        }

        // An active object with this name, or null.
        public static GameObject Find(string name)
        {
            // The whole argument is matched as one name; Unity's Find also takes a path through
            // parents, split by slashes, which finds nothing here.
            foreach (GameObject g in Engine.Named(name))
                if (!g.destroyed && g.activeInHierarchy && !g.Dying)
                    return g;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // An undefined tag gives an empty array in this stub, unlike Unity, which throws.
            List<GameObject> found = new List<GameObject>();
            List<GameObject> all = Engine.all;
            for (int i = 0; i < all.Count; i++)
            {
                GameObject g = all[i];
                if (!g.destroyed && g.tag == tag && g.activeInHierarchy && !g.Dying)
                    found.Add(g);
            }
            return found.ToArray();
        }

        // Calls the named method on every script of this object; no receiver is not an error.
        public void SendMessage(string methodName, object value = null)
        {
            if (activeInHierarchy)
                Engine.Send(this, methodName, value);
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
    }
}
