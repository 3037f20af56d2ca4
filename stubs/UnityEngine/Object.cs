// Stand-in for the Unity engine (not Unity's code): the base object with Unity's null rules, Destroy and Instantiate.
namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal string _name = "";

        // A component's name is its GameObject's name.
        public string name
        {
            get { return this is Component c && c._gameObject is not null ? c._gameObject._name : _name; }
            set
            {
                GameObject g = this as GameObject;
                if (g is null && this is Component c)
                    g = c._gameObject;
                if (g is not null)
                    Engine.Rename(g, value);
                else
                    _name = value;
            }
        }

        // A destroyed object equals null.
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = x is null || x.destroyed;
            bool yNull = y is null || y.destroyed;
            if (xNull || yNull)
                return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return exists is not null && !exists.destroyed;
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        // Takes effect at the end of the frame, or t seconds (scaled time) from now.
        public static void Destroy(Object obj, float t = 0f)
        {
            Engine.Destroy(obj, t);
        }

        // Keeps a root object through scene loads.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go is null && target is Component c)
                go = c._gameObject;
            if (go is not null)
                go.persistent = true;
        }

        // Clones the original's whole hierarchy; a Component original gives the clone's matching component.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Instantiate(original, position, rotation);
        }
    }
}
