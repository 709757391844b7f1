// Stand-in for the Unity engine's platform side (Resources, Input, Application, SystemInfo, Debug,
// and the Android Java bridge): what the host registered or set, and nothing of a real device.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Resources
    {
        // Blank art made for paths the host registered nothing under, one per path and type.
        internal static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

        static readonly Type[] artTypes =
        {
            typeof(AudioClip), typeof(Texture2D), typeof(Texture), typeof(Sprite), typeof(Material), typeof(Shader), typeof(Mesh)
        };

        public static Object Load(string path)
        {
            Object asset;
            return Engine.resources.TryGetValue(path, out asset) ? asset : null;
        }

        // What the host registered under path, as T (the T component of a registered GameObject);
        // blank art where nothing is registered; null for a GameObject or a component.
        public static T Load<T>(string path) where T : Object
        {
            Object asset;
            if (Engine.resources.TryGetValue(path, out asset))
            {
                if (asset is T)
                {
                    return (T)asset;
                }
                GameObject go = asset as GameObject;
                return go != null && typeof(Component).IsAssignableFrom(typeof(T)) ? go.GetComponent<T>() : null;
            }
            foreach (Type art in artTypes)
            {
                if (typeof(T).IsAssignableFrom(art))
                {
                    string key = art.Name + ":" + path;
                    if (!placeholders.TryGetValue(key, out asset))
                    {
                        asset = art == typeof(Material) ? new Material((Shader)null) : (Object)Activator.CreateInstance(art);
                        asset.name = path.Substring(path.LastIndexOf('/') + 1);
                        placeholders[key] = asset;
                    }
                    return (T)asset;
                }
            }
            return null;
        }

        public static ResourceRequest LoadAsync(string path)
        {
            ResourceRequest request = new ResourceRequest();
            request.asset = Load(path);
            request.progress = 1f;
            request.isDone = true;
            return request;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.progress = 1f;
            op.isDone = true;
            return op;
        }
    }

    public enum KeyCode
    {
        Backspace = 8,
        Escape = 27,
        Space = 32,
        Alpha1 = 49,
        Alpha5 = 53,
        A = 97,
        D = 100,
        E = 101,
        G = 103,
        Q = 113,
        S = 115
    }

    public static class Input
    {
        // Held keys, each with the frame in which it first reads as down.
        internal static readonly Dictionary<int, int> keys = new Dictionary<int, int>();

        internal static void Set(Dictionary<int, int> held, int code, bool down)
        {
            if (!down)
            {
                held.Remove(code);
            }
            else if (!held.ContainsKey(code))
            {
                held[code] = Time.frameCount + 1;
            }
        }

        public static bool GetKey(KeyCode key)
        {
            return keys.ContainsKey((int)key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            int frame;
            return keys.TryGetValue((int)key, out frame) && frame == Time.frameCount;
        }

        // The stand-in has no mouse.
        public static bool GetMouseButton(int button)
        {
            return false;
        }
    }

    public enum NetworkReachability
    {
        NotReachable = 0
    }

    public static class Application
    {
        public static bool isPlaying { get { return true; } }

        // The stand-in has no network.
        public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }

        public static string persistentDataPath { get { return Host.PersistentDataPath; } }
    }

    public static class SystemInfo
    {
        // Stable for the machine.
        public static string deviceUniqueIdentifier
        {
            get { return ((uint)Environment.MachineName.GetHashCode()).ToString("x8") + "-headless"; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message ?? "Null");
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    // The phone's Java side: GetStatic gives back another such object, and Call only records the
    // method name in Host.AndroidCalls.
    public class AndroidJavaObject : IDisposable
    {
        internal AndroidJavaObject()
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default(T);
        }

        public void Call(string methodName, params object[] args)
        {
            Host.AndroidCalls.Add(methodName);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }
    }
}
