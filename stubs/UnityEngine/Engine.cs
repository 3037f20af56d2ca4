// Stand-in for the Unity engine (not Unity's code): the host's entry point, the frame loop, scene loads,
// script messages, Destroy and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        // Host: builds scene i's objects.
        public static Action<int> SceneBuilder;

        // Host: scene names by index.
        public static string[] SceneNames;

        // Debug.Log, ExternalEval and "Loaded scene <i>" lines.
        public static TextWriter Output = Console.Out;

        // Set by Application.Quit.
        public static bool QuitRequested;

        internal static List<GameObject> all = new List<GameObject>();
        static Dictionary<string, List<GameObject>> byName = new Dictionary<string, List<GameObject>>();
        internal static int frame;
        internal static int loadedLevel;
        internal static int pendingLoad = -1;

        static List<MonoBehaviour> starting = new List<MonoBehaviour>();
        static List<MonoBehaviour> waiting = new List<MonoBehaviour>();
        static List<(MonoBehaviour b, Action a)> updates = new List<(MonoBehaviour, Action)>();
        static List<(MonoBehaviour b, Action a)> lateUpdates = new List<(MonoBehaviour, Action)>();
        static List<MonoBehaviour> levelListeners = new List<MonoBehaviour>();
        static List<Object> toDestroy = new List<Object>();
        static List<(Object obj, double at)> timedDestroys = new List<(Object, double)>();
        static bool deferring;
        static List<MonoBehaviour> deferred = new List<MonoBehaviour>();
        static bool dirty;

        // ---------------------------------------------------------------- host API

        // Empties the world and the other parts' state.
        public static void Reset()
        {
            foreach (GameObject g in all)
                MarkDestroyed(g);
            all.Clear();
            byName.Clear();
            starting.Clear();
            waiting.Clear();
            updates.Clear();
            lateUpdates.Clear();
            levelListeners.Clear();
            toDestroy.Clear();
            timedDestroys.Clear();
            deferred.Clear();
            deferring = false;
            dirty = false;
            Coroutines.Clear();
            frame = 0;
            loadedLevel = 0;
            pendingLoad = -1;
            QuitRequested = false;
            Time.now = 0;
            Time.real = 0;
            Time.timeScale = 1f;
            Time.delta = Time.FrameSeconds;
            Input.ResetState();
            Physics.ResetState();
            Screen.ResetState();
            PlayerPrefs.ResetState();
            EventSystems.EventSystem.current = null;
        }

        // Loads the first scene, as the player does at start-up (no OnLevelWasLoaded).
        public static void Start(int scene)
        {
            Load(scene, true);
        }

        // One frame of 1/60 s.
        public static void Step()
        {
            frame++;
            Time.delta = Time.FrameSeconds * Time.timeScale;
            Time.now += Time.delta;
            Time.real += 1.0 / 60.0;
            RunStarts();
            RunUpdates(updates);
            Coroutines.Step();
            // Trigger messages are sent here after Update and the coroutines, whereas Unity sends
            // them from its physics step, which runs before Update in the frame.
            Physics.StepTriggers();
            ParticleSystem.StepAll();
            RunUpdates(lateUpdates);
            EndOfFrame();
            Input.EndFrame();
        }

        public static GameObject NewObject(string name, Transform parent = null, bool rect = false)
        {
            GameObject g = new GameObject(name, rect);
            if (parent is not null)
                g._transform.SetParent(parent, false);
            return g;
        }

        // An inactive template root; its clones are active.
        public static GameObject NewPrefab(string name)
        {
            GameObject g = new GameObject(name, false);
            g.prefab = true;
            return g;
        }

        // The live root objects (scene and persistent, active or not; no prefabs), in creation order.
        public static List<GameObject> Roots()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject g in all)
                if (g._transform._parent is null && !g.destroyed && !g.dying && !g.prefab)
                    roots.Add(g);
            return roots;
        }

        // The objects (live or destroyed since the last frame end) that have this name, in creation order.
        internal static List<GameObject> Named(string name)
        {
            List<GameObject> list;
            if (!byName.TryGetValue(name, out list))
                byName[name] = list = new List<GameObject>();
            return list;
        }

        internal static void Rename(GameObject g, string name)
        {
            if (g._name == name)
                return;
            Named(g._name).Remove(g);
            g._name = name;
            Named(name).Add(g);
        }

        // ---------------------------------------------------------------- frame loop

        static void RunStarts()
        {
            for (int i = 0; i < starting.Count; i++)
            {
                MonoBehaviour b = starting[i];
                if (b.destroyed)
                    continue;
                if (!b.enabled || !b._gameObject.activeInHierarchy)
                {
                    waiting.Add(b);
                    continue;
                }
                TypeInfo ti = Info(b.GetType());
                if (ti.update != null)
                    updates.Add((b, (Action)ti.update.CreateDelegate(typeof(Action), b)));
                if (ti.lateUpdate != null)
                    lateUpdates.Add((b, (Action)ti.lateUpdate.CreateDelegate(typeof(Action), b)));
                Call(b, ti.start, null);
            }
            List<MonoBehaviour> t = starting;
            starting = waiting;
            waiting = t;
            waiting.Clear();
        }

        static void RunUpdates(List<(MonoBehaviour b, Action a)> list)
        {
            int n = list.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour b = list[i].b;
                if (b.destroyed || !b.enabled || !b._gameObject.activeInHierarchy)
                    continue;
                try
                {
                    list[i].a();
                }
                catch (Exception e)
                {
                    LogException(e);
                }
            }
        }

        static void EndOfFrame()
        {
            for (int i = 0; i < timedDestroys.Count; i++)
            {
                if (timedDestroys[i].at <= Time.now)
                {
                    toDestroy.Add(timedDestroys[i].obj);
                    timedDestroys.RemoveAt(i--);
                }
            }
            FlushDestroys();
            Coroutines.EndOfFrame();
            FlushDestroys();
            if (pendingLoad >= 0)
                Load(pendingLoad, false);
            Compact();
        }

        // ---------------------------------------------------------------- scenes

        static void Load(int scene, bool first)
        {
            pendingLoad = -1;
            int n = all.Count;
            for (int i = 0; i < n; i++)
            {
                GameObject g = all[i];
                if (!g.destroyed && g._transform._parent is null && !g.persistent && !g.prefab)
                    DestroyNow(g);
            }
            Compact();
            loadedLevel = scene;
            Output.WriteLine("Loaded scene " + scene);

            deferring = true;
            try
            {
                if (SceneBuilder != null)
                    SceneBuilder(scene);
            }
            finally
            {
                deferring = false;
            }
            for (int i = 0; i < deferred.Count; i++)
            {
                MonoBehaviour b = deferred[i];
                if (!b.awoken && !b.destroyed && b._gameObject.activeInHierarchy)
                    Awaken(b);
            }
            deferred.Clear();
            // Objects that destroyed themselves in Awake are gone before OnLevelWasLoaded and Start.
            FlushDestroys();

            if (!first)
            {
                n = levelListeners.Count;
                for (int i = 0; i < n; i++)
                {
                    MonoBehaviour b = levelListeners[i];
                    if (!b.destroyed && b._gameObject.activeInHierarchy)
                        Call(b, FindMethod(b.GetType(), "OnLevelWasLoaded", true), scene);
                }
            }
            Compact();
        }

        // ---------------------------------------------------------------- Awake

        // A new script: Awake now if its object is active, or after the scene builder returns.
        internal static void Created(MonoBehaviour b)
        {
            if (deferring)
                deferred.Add(b);
            else if (b._gameObject.activeInHierarchy)
                Awaken(b);
        }

        // Awake for every script not yet awoken in an object that has become active.
        internal static void AwakeTree(GameObject g)
        {
            if (deferring)
            {
                Collect(g, deferred, true);
                return;
            }
            if (!g.activeInHierarchy)
                return;
            List<MonoBehaviour> found = new List<MonoBehaviour>();
            Collect(g, found, false);
            foreach (MonoBehaviour b in found)
                if (!b.awoken && !b.destroyed && b._gameObject.activeInHierarchy)
                    Awaken(b);
        }

        static void Collect(GameObject g, List<MonoBehaviour> found, bool inactiveToo)
        {
            foreach (Component c in g.components)
                if (c is MonoBehaviour b && !b.awoken)
                    found.Add(b);
            foreach (Transform child in g._transform.children)
                if (inactiveToo || child._gameObject._active)
                    Collect(child._gameObject, found, inactiveToo);
        }

        /// <summary>
        /// Only Awake runs here and no OnEnable follows it, unlike Unity, which calls OnEnable
        /// straight after Awake for an enabled script on an active object.
        /// </summary>
        static void Awaken(MonoBehaviour b)
        {
            b.awoken = true;
            TypeInfo ti = Info(b.GetType());
            if (ti.start != null || ti.update != null || ti.lateUpdate != null)
                starting.Add(b);
            if (ti.levelLoaded)
                levelListeners.Add(b);
            Call(b, ti.awake, null);
        }

        // ---------------------------------------------------------------- messages

        internal sealed class Message
        {
            internal MethodInfo method;
            internal bool takesArg;
        }

        static Dictionary<(Type, string, bool), Message> messages = new Dictionary<(Type, string, bool), Message>();

        // The most derived method of that name, any access; withArg allows (and prefers) one parameter.
        internal static Message FindMethod(Type type, string name, bool withArg)
        {
            Message found;
            if (messages.TryGetValue((type, name, withArg), out found))
                return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                        continue;
                    int n = m.GetParameters().Length;
                    if (n == 0 && (found == null || !withArg))
                        found = new Message { method = m };
                    else if (n == 1 && withArg)
                        found = new Message { method = m, takesArg = true };
                }
            }
            messages[(type, name, withArg)] = found;
            return found;
        }

        // Game code throwing is logged and the frame goes on, as in Unity.
        internal static void Call(MonoBehaviour b, Message m, object arg)
        {
            if (m == null)
                return;
            try
            {
                m.method.Invoke(b, m.takesArg ? new object[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
            catch (ArgumentException e)
            {
                LogException(e);
            }
        }

        internal static void LogException(Exception e)
        {
            Output.WriteLine(e.GetType().Name + ": " + e.Message);
            Console.Error.WriteLine(e);
        }

        // Calls the method on every script of go (trigger and particle messages, SendMessage).
        internal static void Send(GameObject go, string method, object arg)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed)
                    Call(b, FindMethod(b.GetType(), method, true), arg);
        }

        // ---------------------------------------------------------------- Destroy

        internal static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.destroyed)
                return;
            if (t > 0f)
            {
                timedDestroys.Add((obj, Time.now + t));
                return;
            }
            toDestroy.Add(obj);
            if (obj is GameObject g)
                g.dying = true;
        }

        static void FlushDestroys()
        {
            for (int i = 0; i < toDestroy.Count; i++)
                DestroyNow(toDestroy[i]);
            toDestroy.Clear();
        }

        /// <summary>
        /// No OnDisable or OnDestroy message reaches a script or object removed here, whether
        /// through Destroy or a scene load, unlike Unity, which calls them as the object goes.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            dirty = true;
            if (obj is GameObject g)
            {
                Transform p = g._transform._parent;
                if (p is not null)
                    p.children.Remove(g._transform);
                MarkDestroyed(g);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform is silently ignored here, while Unity refuses it and logs
                // an error.
                if (c is Transform)
                    return;
                c.destroyed = true;
                c._gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void MarkDestroyed(GameObject g)
        {
            g.destroyed = true;
            foreach (Component c in g.components)
                c.destroyed = true;
            foreach (Transform child in g._transform.children)
                MarkDestroyed(child._gameObject);
        }

        static void Compact()
        {
            if (!dirty)
                return;
            dirty = false;
            HashSet<string> names = new HashSet<string>();
            all.RemoveAll(g =>
            {
                if (g.destroyed)
                    names.Add(g._name);
                return g.destroyed;
            });
            foreach (string name in names)
                byName[name].RemoveAll(g => g.destroyed);
            updates.RemoveAll(e => e.b.destroyed);
            lateUpdates.RemoveAll(e => e.b.destroyed);
            levelListeners.RemoveAll(b => b.destroyed);
        }

        // ---------------------------------------------------------------- Instantiate

        sealed class TypeInfo
        {
            internal Message awake, start;
            internal MethodInfo update, lateUpdate;
            internal bool levelLoaded;
            internal bool behaviour;
            internal FieldInfo[] fields;
            internal FieldKind[] kinds;
        }

        enum FieldKind { Plain, Ref, Copy }

        static Dictionary<Type, TypeInfo> infos = new Dictionary<Type, TypeInfo>();

        static TypeInfo Info(Type type)
        {
            TypeInfo ti;
            if (infos.TryGetValue(type, out ti))
                return ti;
            ti = new TypeInfo();
            Type stop = typeof(Component);
            if (typeof(Transform).IsAssignableFrom(type))
                stop = typeof(Transform);
            else if (typeof(MonoBehaviour).IsAssignableFrom(type))
                stop = typeof(MonoBehaviour);
            else if (typeof(Behaviour).IsAssignableFrom(type))
                stop = typeof(Behaviour);
            if (stop == typeof(MonoBehaviour))
            {
                ti.awake = FindMethod(type, "Awake", false);
                ti.start = FindMethod(type, "Start", false);
                ti.update = FindMethod(type, "Update", false)?.method;
                ti.lateUpdate = FindMethod(type, "LateUpdate", false)?.method;
                ti.levelLoaded = FindMethod(type, "OnLevelWasLoaded", true) != null;
            }
            ti.behaviour = typeof(Behaviour).IsAssignableFrom(type);
            Fields(type, stop, out ti.fields, out ti.kinds);
            infos[type] = ti;
            return ti;
        }

        // The instance fields that a clone copies, from type up to (not including) stop.
        static void Fields(Type type, Type stop, out FieldInfo[] fields, out FieldKind[] kinds)
        {
            List<FieldInfo> fs = new List<FieldInfo>();
            List<FieldKind> ks = new List<FieldKind>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != stop; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    FieldKind k;
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && Kind(f.FieldType, out k))
                    {
                        fs.Add(f);
                        ks.Add(k);
                    }
                }
            }
            fields = fs.ToArray();
            kinds = ks.ToArray();
        }

        // Plain values are shared, Ref values remapped into the clone, Copy values (arrays, lists,
        // serializable classes) copied. Other classes (dictionaries, delegates) keep the new component's own.
        static bool Kind(Type t, out FieldKind kind)
        {
            kind = FieldKind.Plain;
            if (t.IsValueType || t == typeof(string))
                return true;
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (MayHoldSceneObject(t))
                    kind = FieldKind.Ref;
                return true;
            }
            // Fields typed object or as an interface are carried into the clone, remapped when
            // they point into the cloned tree, whereas Unity's serializer skips such fields and
            // leaves them as the new component's constructor set them.
            if (t == typeof(object) || t.IsInterface)
            {
                kind = FieldKind.Ref;
                return true;
            }
            kind = FieldKind.Copy;
            return t.IsArray || IsList(t) || IsSerializable(t);
        }

        static bool MayHoldSceneObject(Type t)
        {
            return t.IsAssignableFrom(typeof(GameObject)) || t.IsAssignableFrom(typeof(Component))
                || typeof(Component).IsAssignableFrom(t) || t.IsInterface;
        }

        static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        static bool IsSerializable(Type t)
        {
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
                && !(t.Namespace ?? "").StartsWith("System");
        }

        // Elements that need more than a shallow copy.
        static bool DeepElements(Type e)
        {
            FieldKind k;
            return Kind(e, out k) && k != FieldKind.Plain;
        }

        internal static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original)._gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> sources = new List<Component>();
            GameObject clone = CloneTree(source, null, map, sources);
            clone._transform.lp = position;
            clone._transform.lr = rotation;
            foreach (Component s in sources)
                CopyFields(s, map[s], map);
            AwakeTree(clone);
            return original is GameObject ? clone : (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map, List<Component> sources)
        {
            Transform st = source._transform;
            GameObject g = new GameObject(parent is null ? source._name + "(Clone)" : source._name, st is RectTransform);
            g.tag = source.tag;
            g.layer = source.layer;
            g._active = source._active;
            Transform t = g._transform;
            t.lp = st.lp;
            t.lr = st.lr;
            t.ls = st.ls;
            if (parent is not null)
            {
                t._parent = parent;
                parent.children.Add(t);
            }
            map[source] = g;
            map[st] = t;
            sources.Add(st);
            for (int i = 1; i < source.components.Count; i++)
            {
                Component sc = source.components[i];
                Component c = (Component)Activator.CreateInstance(sc.GetType(), true);
                c._gameObject = g;
                g.components.Add(c);
                map[sc] = c;
                sources.Add(sc);
            }
            foreach (Transform child in st.children)
                CloneTree(child._gameObject, t, map, sources);
            return g;
        }

        static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            TypeInfo ti = Info(source.GetType());
            for (int i = 0; i < ti.fields.Length; i++)
                ti.fields[i].SetValue(target, CopyValue(ti.fields[i].GetValue(source), ti.kinds[i], map, 0));
            if (ti.behaviour)
                ((Behaviour)target).enabled = ((Behaviour)source).enabled;
        }

        static object CopyValue(object v, FieldKind kind, Dictionary<object, object> map, int depth)
        {
            if (v == null || kind == FieldKind.Plain)
                return v;
            object mapped;
            if (v is Object)
                return map.TryGetValue(v, out mapped) ? mapped : v;
            Type t = v.GetType();
            if (t.IsValueType || v is string || depth > 8)
                return v;
            if (v is Array a)
            {
                Array copy = (Array)a.Clone();
                if (a.Rank == 1 && DeepElements(t.GetElementType()))
                    for (int i = 0; i < a.Length; i++)
                        copy.SetValue(CopyValue(a.GetValue(i), FieldKind.Copy, map, depth + 1), i);
                return copy;
            }
            if (IsList(t))
            {
                IList list = (IList)v;
                IList copy = (IList)Activator.CreateInstance(t, list.Count);
                bool deep = DeepElements(t.GetGenericArguments()[0]);
                foreach (object e in list)
                    copy.Add(deep ? CopyValue(e, FieldKind.Copy, map, depth + 1) : e);
                return copy;
            }
            if (IsSerializable(t))
            {
                object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                FieldInfo[] fields;
                FieldKind[] kinds;
                Fields(t, null, out fields, out kinds);
                for (int i = 0; i < fields.Length; i++)
                    fields[i].SetValue(copy, CopyValue(fields[i].GetValue(v), kinds[i], map, depth + 1));
                return copy;
            }
            return v;
        }
    }
}
