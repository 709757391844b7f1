using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the host's part for the tests: a fresh save and engine, and the objects a scene or prefab would hold.
/// </summary>
public static class TestHost
{
    const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    /// <summary>Resets the engine stand-in and points the save at a new folder, so the databases are made anew.</summary>
    public static string FreshSave()
    {
        Host.Reset();
        string dir = Path.Combine(Path.GetTempPath(), "shooter2d-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Host.PersistentDataPath = dir;
        Type dataBase = typeof(GameCtrlBase).Assembly.GetType("LocalDataBase");
        dataBase.GetField("dynamicdb", All).SetValue(null, null);
        dataBase.GetField("staticdb", All).SetValue(null, null);
        return dir;
    }

    /// <summary>
    /// Builds a screen: component T on a new object, with onSceneItems for the keys. A key is "name" (a UILabel's
    /// text), "name:Type" (a widget of that type, its "enabled") or "name:Type.member".
    /// </summary>
    public static T Screen<T>(GameObject parent, params string[] keys) where T : GameCtrlBase
    {
        GameObject go = new GameObject(typeof(T).Name);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        go.SetActive(false);
        T screen = go.AddComponent<T>();
        foreach (string key in keys)
        {
            string[] parts = key.Split(':');
            string typeName = parts.Length > 1 ? parts[1].Split('.')[0] : "UILabel";
            string member = parts.Length > 1 ? (parts[1].Contains('.') ? parts[1].Split('.')[1] : "enabled") : "text";
            GameObject child = new GameObject(parts[0]);
            child.transform.parent = go.transform;
            Type type = FindType(typeName);
            Component target = type == typeof(Transform) ? child.transform
                : (Component)typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(child, null);
            screen.onSceneItems.Add(new GameCtrlBase.MyDictionay(parts[0], new PropertyReference(target, member)));
        }
        go.SetActive(true);
        return screen;
    }

    /// <summary>The widget behind a screen's key.</summary>
    public static W Widget<W>(GameCtrlBase screen, string key) where W : Component
    {
        return screen[key].target.GetComponent<W>();
    }

    public static Type FindType(string name)
    {
        return new[] { typeof(GameObject).Assembly, typeof(GameCtrlBase).Assembly }
            .Select(a => a.GetType(name) ?? a.GetType("UnityEngine." + name)).First(t => t != null);
    }

    /// <summary>Sets a serialized field, as the scene or prefab would.</summary>
    public static void Set(object target, string field, object value)
    {
        Type t = target.GetType();
        while (t.GetField(field, All) == null)
        {
            t = t.BaseType;
        }
        t.GetField(field, All).SetValue(target, value);
    }

    /// <summary>Reads a field of any access level.</summary>
    public static V Get<V>(object target, string field)
    {
        Type t = target.GetType();
        while (t.GetField(field, All) == null)
        {
            t = t.BaseType;
        }
        return (V)t.GetField(field, All).GetValue(target);
    }

    /// <summary>Calls a method of any access level, as a button or an animation event would.</summary>
    public static object Call(object target, string method, params object[] args)
    {
        Type t = target.GetType();
        while (t.GetMethod(method, All) == null)
        {
            t = t.BaseType;
        }
        return t.GetMethod(method, All).Invoke(target, args);
    }

    /// <summary>Runs the test where the decimal separator is a comma.</summary>
    public static void InCommaCulture(Action test)
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            test();
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }
}
