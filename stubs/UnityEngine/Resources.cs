// Stand-in for the Unity engine (not Unity's code): assets the host registers under a path.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        static Dictionary<string, Object[]> assets = new Dictionary<string, Object[]>();

        // The registered assets of type T under path, in registration order.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> found = new List<T>();
            Object[] list;
            if (assets.TryGetValue(path, out list))
                foreach (Object o in list)
                    if (o is T t)
                        found.Add(t);
            return found.ToArray();
        }

        // Host: replaces what path holds.
        public static void Register(string path, Object[] assets)
        {
            Resources.assets[path] = assets;
        }
    }
}
