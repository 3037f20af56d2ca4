// Helpers the host uses to build the objects that the scenes and prefabs would hold.
using System;
using System.Reflection;
using UnityEngine;

static class Build
{
    // A new object under parent (a root when parent is null); rect gives it a RectTransform.
    public static GameObject Obj(string name, Transform parent = null, bool rect = false)
    {
        return Engine.NewObject(name, parent, rect);
    }

    // Adds a component and sets the named fields (private [SerializeField] ones too), as the inspector would.
    public static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
    {
        T c = go.AddComponent<T>();
        foreach (var (field, value) in fields)
            Set(c, field, value);
        return c;
    }

    public static void Set(object target, string field, object value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            FieldInfo f = t.GetField(field, flags);
            if (f != null) { f.SetValue(target, value); return; }
            PropertyInfo p = t.GetProperty(field, flags);
            if (p != null && p.CanWrite) { p.SetValue(target, value); return; }
        }
        throw new ArgumentException(target.GetType().Name + " has no field " + field);
    }

    // Blank placeholder art.
    public static Sprite Sprite(string name, float size = 0.5f)
    {
        return new Sprite(name, new Vector2(size, size));
    }

    public static Sprite[] Sprites(string name, int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
            sprites[i] = Sprite(name + i);
        return sprites;
    }
}
