// Stand-in for the Unity engine's player loop: Host is the host's side (the start program and the
// tests step frames, register prefabs, resources and scenes, set input, send messages); Engine runs
// the objects' lifecycle, coroutines, destroys and scene loads behind it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Host
    {
        // Unscaled seconds per frame.
        public static float FrameTime = 1f / 30f;

        // Every AndroidJavaObject.Call method name, in order.
        public static readonly List<string> AndroidCalls = new List<string>();

        // Exceptions thrown by scripts inside messages, coroutines and sends: the engine logs them and
        // goes on, as Unity does; they are kept here so that a test can see them.
        public static readonly List<Exception> Errors = new List<Exception>();

        static string persistentDataPath;

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                Engine.Frame();
            }
        }

        public static void RunFor(float seconds)
        {
            float end = Time.unscaledTime + seconds;
            while (Time.unscaledTime + 1e-5f < end)
            {
                Engine.Frame();
            }
        }

        public static bool RunUntil(Func<bool> cond, int maxFrames = 10000)
        {
            for (int i = 0; i < maxFrames && !cond(); i++)
            {
                Engine.Frame();
            }
            return cond();
        }

        public static float RealTime { get { return Time.unscaledTime; } }

        public static void Reset()
        {
            Engine.Reset();
            AndroidCalls.Clear();
            Errors.Clear();
        }

        public static void Seed(int seed)
        {
            Random.rng = new System.Random(seed);
        }

        public static GameObject NewPrefab(string name)
        {
            GameObject go = new GameObject(name);
            go.asset = true;
            return go;
        }

        public static void RegisterResource(string path, Object asset)
        {
            Engine.resources[path] = asset;
        }

        public static void RegisterScene(string name, Action build)
        {
            Engine.scenes[name] = build;
        }

        public static string LastLoadedScene { get { return Engine.activeScene; } }

        public static void SetKey(KeyCode key, bool down)
        {
            Input.Set(Input.keys, (int)key, down);
        }

        public static string PersistentDataPath
        {
            get { return persistentDataPath ?? (persistentDataPath = NewFolder("persistent")); }
            set { persistentDataPath = value; }
        }

        static string NewFolder(string kind)
        {
            string path = Path.Combine(Path.GetTempPath(), "unity-" + kind + "-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        // Calls that method (any access level) on every MonoBehaviour of target that declares or
        // inherits it; a method taking no parameters is called when none takes args.Length.
        public static void Send(GameObject target, string method, params object[] args)
        {
            if (args == null)
            {
                args = new object[] { null };
            }
            foreach (Component c in target.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null)
                {
                    continue;
                }
                MethodInfo m = Engine.FindMethod(mb.GetType(), method, args.Length);
                if (m != null)
                {
                    Engine.Invoke(mb, m, args);
                }
                else if ((m = Engine.FindMethod(mb.GetType(), method, 0)) != null)
                {
                    Engine.Invoke(mb, m, null);
                }
            }
        }

        public static void SetAnimatorState(Animator animator, string state)
        {
            animator.state = state;
        }

        // The value last set for that Animator parameter (a trigger reads true), or null.
        public static object GetAnimatorParameter(Animator animator, string name)
        {
            object value;
            return animator.parameters.TryGetValue(name, out value) ? value : null;
        }

        // The Collision that OnCollisionEnter/Stay/Exit receive when the host sends them.
        public static Collision NewCollision(GameObject other)
        {
            return new Collision { other = other };
        }
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        // Scene loads in the order asked for; each waits for allowSceneActivation.
        internal static readonly List<AsyncOperation> sceneLoads = new List<AsyncOperation>();
        internal static string activeScene = "";

        // Objects to destroy and the scaled time from which they are due.
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

        internal static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            // Objects made by OnDestroy during the teardown go too, without messages.
            foreach (GameObject go in objects)
            {
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
                go.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            resources.Clear();
            scenes.Clear();
            sceneLoads.Clear();
            destroyQueue.Clear();
            activeScene = "";
            Resources.placeholders.Clear();
            Input.keys.Clear();
            Time.time = 0f;
            Time.unscaledTime = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
        }

        internal static void Frame()
        {
            Time.frameCount++;
            Time.unscaledTime += Host.FrameTime;
            Time.time += Time.deltaTime;

            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.started && IsRunning(mb))
                {
                    mb.started = true;
                    IEnumerator routine = Call(mb, "Start") as IEnumerator;
                    if (routine != null)
                    {
                        StartCoroutine(mb, routine, null);
                    }
                }
            }
            // Exactly one FixedUpdate pass runs per frame while timeScale is above 0, tied to
            // Host.FrameTime. Unity runs FixedUpdate on its own fixed timestep, which can mean
            // none or several passes in one frame.
            if (Time.timeScale > 0f)
            {
                CallAll("FixedUpdate");
            }
            CallAll("Update");
            RunCoroutines(false);
            CallAll("LateUpdate");
            RunCoroutines(true);
            ProcessDestroys();
            ProcessSceneLoads();
        }

        static bool IsRunning(MonoBehaviour mb)
        {
            return mb.enableCalled && !mb.destroyed && mb.owner.IsRunning;
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && IsRunning(mb))
                {
                    Call(mb, message);
                }
            }
        }

        // ---- messages ----

        // An instance method of that name and parameter count, of any access level, declared by the
        // type or inherited by it.
        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            string key = type.AssemblyQualifiedName + ":" + name + ":" + parameterCount;
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found))
            {
                return found;
            }
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name == name && m.GetParameters().Length == parameterCount && !m.ContainsGenericParameters)
                    {
                        found = m;
                        break;
                    }
                }
            }
            methodCache[key] = found;
            return found;
        }

        internal static object Call(MonoBehaviour mb, string message)
        {
            MethodInfo m = FindMethod(mb.GetType(), message, 0);
            return m == null ? null : Invoke(mb, m, null);
        }

        internal static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Report(e);
            }
            return null;
        }

        internal static void Report(Exception e)
        {
            Host.Errors.Add(e);
            Console.Error.WriteLine(e);
        }

        // ---- lifecycle ----

        // Awake (once) and OnEnable, for a component of a running object.
        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabledFlag && !mb.enableCalled && !mb.destroyed && mb.owner.IsRunning)
            {
                mb.enableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        static void Sleep(MonoBehaviour mb)
        {
            if (mb.enableCalled)
            {
                mb.enableCalled = false;
                Call(mb, "OnDisable");
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.awoken || !mb.owner.IsRunning)
            {
                return;
            }
            if (mb.enabledFlag)
            {
                Wake(mb);
            }
            else
            {
                Sleep(mb);
            }
        }

        // Brings the components of go and its children in line with whether each object now runs:
        // Awake/OnEnable for those that run, OnDisable and the end of coroutines for those that stopped.
        internal static void Refresh(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            bool running = go.IsRunning;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed)
                {
                    continue;
                }
                if (running)
                {
                    Wake(mb);
                }
                else
                {
                    Sleep(mb);
                    StopCoroutines(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            float due = delay > 0f ? Time.time + delay : float.NegativeInfinity;
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, due));
        }

        static void ProcessDestroys()
        {
            // OnDestroy may ask for more destroys; those that are due go in the same frame.
            for (int round = 0; round < 100; round++)
            {
                List<Object> due = new List<Object>();
                for (int i = destroyQueue.Count - 1; i >= 0; i--)
                {
                    if (destroyQueue[i].Value <= Time.time + 1e-4f || Object.IsNull(destroyQueue[i].Key))
                    {
                        due.Insert(0, destroyQueue[i].Key);
                        destroyQueue.RemoveAt(i);
                    }
                }
                if (due.Count == 0)
                {
                    return;
                }
                foreach (Object obj in due)
                {
                    DestroyNow(obj);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                Transform parent = go.transform.parent;
                DestroyTree(go);
                if (parent != null)
                {
                    parent.children.Remove(go.transform);
                }
                return;
            }
            if (obj is Transform)
            {
                Debug.Log("Can't destroy Transform component of '" + obj.name + "'.");
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    EndBehaviour(mb);
                }
                c.owner.components.Remove(c);
            }
            obj.destroyed = true;
        }

        static void EndBehaviour(MonoBehaviour mb)
        {
            Sleep(mb);
            if (mb.awoken)
            {
                Call(mb, "OnDestroy");
            }
            StopCoroutines(mb);
            mb.destroyed = true;
            behaviours.Remove(mb);
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed)
                {
                    EndBehaviour(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            foreach (Component c in go.components)
            {
                c.destroyed = true;
            }
            go.destroyed = true;
            objects.Remove(go);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (mb.destroyed || !mb.owner.IsRunning)
            {
                Debug.Log("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(mb, routine, methodName);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.owner == (object)mb)
                {
                    co.done = true;
                }
            }
        }

        // Runs the coroutine up to its next yield (entering nested enumerators at once).
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0)
                {
                    co.done = true;
                    return;
                }
                IEnumerator e = co.stack.Peek();
                bool moved;
                try
                {
                    moved = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Report(ex);
                    co.done = true;
                    return;
                }
                if (co.done)
                {
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    continue;
                }
                object yielded = e.Current;
                IEnumerator nested = yielded as IEnumerator;
                if (nested != null)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.wait = yielded;
                co.waitFrame = Time.frameCount;
                WaitForSeconds seconds = yielded as WaitForSeconds;
                if (seconds != null)
                {
                    co.resumeAt = Time.time + seconds.seconds;
                }
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            if (co.wait is WaitForEndOfFrame)
            {
                return true;
            }
            if (Time.frameCount <= co.waitFrame)
            {
                return false;
            }
            if (co.wait is WaitForSeconds)
            {
                return Time.time + 1e-4f >= co.resumeAt;
            }
            if (co.wait is AsyncOperation)
            {
                return ((AsyncOperation)co.wait).isDone;
            }
            if (co.wait is Coroutine)
            {
                return ((Coroutine)co.wait).done;
            }
            // Anything else that is yielded, null and WaitForFixedUpdate alike, resumes after the
            // next frame's Update. Unity resumes WaitForFixedUpdate right after a FixedUpdate
            // pass, so it never resumes while timeScale is 0.
            return true;
        }

        // The coroutines waiting for the end of the frame, or all the others.
        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || (co.wait is WaitForEndOfFrame) != endOfFrame)
                {
                    continue;
                }
                if (co.owner.destroyed || !co.owner.owner.IsRunning)
                {
                    co.done = true;
                    continue;
                }
                if (Ready(co))
                {
                    Advance(co);
                }
            }
            coroutines.RemoveAll(co => co.done);
        }

        // ---- scenes ----

        internal static AsyncOperation RequestScene(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            op.sceneName = sceneName;
            // Progress reads 0.9 as soon as the load is requested. In Unity it rises toward 0.9
            // while the scene loads in the background.
            op.progress = 0.9f;
            sceneLoads.Add(op);
            return op;
        }

        static void ProcessSceneLoads()
        {
            // Loads asked for while a scene is built wait for the next frame.
            for (int n = sceneLoads.Count; n > 0 && sceneLoads.Count > 0 && sceneLoads[0].allowSceneActivation; n--)
            {
                AsyncOperation op = sceneLoads[0];
                sceneLoads.RemoveAt(0);
                // The whole scene is built at once, at the end of the first frame in which this
                // load is first in line and allows activation. Unity spreads an asynchronous load
                // over several frames.
                LoadScene(op.sceneName);
                op.progress = 1f;
                op.isDone = true;
            }
        }

        static void LoadScene(string sceneName)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.asset && !go.keepOnLoad)
                {
                    DestroyNow(go);
                }
            }
            activeScene = sceneName;
            Action build;
            if (scenes.TryGetValue(sceneName, out build) && build != null)
            {
                build();
            }
        }
    }
}
