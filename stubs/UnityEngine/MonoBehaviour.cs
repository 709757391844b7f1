// Stand-in for the Unity engine's scripting side (MonoBehaviour, coroutines and yield instructions,
// Time, script attributes); the frame loop that drives them is in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        // OnEnable ran and OnDisable has not run since.
        internal bool enableCalled;

        internal override void EnabledChanged()
        {
            Engine.EnabledChanged(this);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutineByName(methodName, new object[0]);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            return StartCoroutineByName(methodName, new[] { value });
        }

        private Coroutine StartCoroutineByName(string methodName, object[] args)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName, args.Length);
            if (m == null)
            {
                Debug.Log("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Engine.StartCoroutine(this, m.Invoke(this, args) as IEnumerator, methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in Engine.coroutines)
            {
                if (ReferenceEquals(co.owner, this) && co.routine == routine)
                {
                    co.done = true;
                }
            }
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine co in Engine.coroutines)
            {
                if (ReferenceEquals(co.owner, this) && co.methodName == methodName)
                {
                    co.done = true;
                }
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        // The running enumerator on top, the ones waiting for it below.
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        // What it yielded last, in which frame, and for WaitForSeconds when that time is up.
        internal object wait;
        internal int waitFrame;
        internal float resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
            stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        // The scene it loads; null for a resource request.
        internal string sceneName;

        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Time
    {
        public static float deltaTime { get { return Host.FrameTime * timeScale; } }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        /// <summary>
        /// These two are internal here, so scripts cannot read them, while Unity exposes
        /// Time.unscaledTime and Time.frameCount as public read-only properties.
        /// </summary>
        internal static float unscaledTime;
        internal static int frameCount;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// The min and max arguments are discarded here, unlike Unity, whose RangeAttribute keeps
        /// them in its public min and max fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type requiredType;

        public RequireComponent(Type requiredComponent)
        {
            requiredType = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        /// <summary>
        /// The menu name is discarded here, unlike Unity, whose AddComponentMenu keeps it and
        /// exposes it through its componentMenu property.
        /// </summary>
        public AddComponentMenu(string menuName)
        {
        }
    }
}
