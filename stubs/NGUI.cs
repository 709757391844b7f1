// Stand-in for the NGUI user-interface library: widgets that hold their values, the tweens that
// move them on the stand-in clock, PropertyReference/EventDelegate, UIGrid layout and NGUITools.
// Only the members that the project's scripts use; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    [Serializable]
    public class AnchorPoint
    {
        public int absolute;
    }

    /// <summary>
    /// Only the absolute offset is kept here, and nothing reads it to place the rect. NGUI's anchor
    /// points also name a target and a relative position, and they move the rect with that target.
    /// </summary>
    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint();
    public AnchorPoint bottomAnchor = new AnchorPoint();

    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    public enum AspectRatioSource
    {
        Free,
        BasedOnHeight,
    }

    public Color color = Color.white;
    /// <summary>
    /// Width and height are plain fields with no lower bound. NGUI's width and height properties
    /// keep a widget at or above its minimum size.
    /// </summary>
    public int width = 100;
    public int height = 100;
    /// <summary>
    /// This value is only stored and nothing here ties width to height. An NGUI widget set to
    /// BasedOnHeight derives its width from its height and aspect ratio.
    /// </summary>
    public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;

    public override float alpha
    {
        get { return color.a; }
        set
        {
            Color c = color;
            c.a = value;
            color = c;
        }
    }

    // No atlas or texture sizes exist here, so only the position is snapped to whole pixels.
    public virtual void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), pos.z);
    }
}

public class UISprite : UIWidget
{
    public string spriteName;
    /// <summary>
    /// Any value is kept as given. NGUI's fillAmount clamps it to the range 0 to 1.
    /// </summary>
    public float fillAmount = 1f;
}

public class UI2DSprite : UIWidget
{
}

public class UILabel : UIWidget
{
    /// <summary>
    /// A null assigned here stays null. NGUI's text property stores an empty string for null or
    /// empty input.
    /// </summary>
    public string text = "";
}

public class UIPanel : UIRect
{
    public Vector2 clipOffset;
    [SerializeField]
    float mAlpha = 1f;

    /// <summary>
    /// Any value is stored, even one outside 0 to 1. NGUI's UIPanel clamps alpha to that range.
    /// </summary>
    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = value; }
    }
}

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    // Set to true to lay the children out in the next Update (after this frame's Destroy()s).
    public bool repositionNow = false;

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    // Places the active children in child order, one cell apart along x.
    public void Reposition()
    {
        // The layout is always a single row along x in child order, with inactive children left
        // out and no row height. NGUI's UIGrid can also lay out vertically, wrap rows at
        // maxPerLine and sort the children.
        int index = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            child.localPosition = new Vector3(cellWidth * index, 0f, child.localPosition.z);
            index++;
        }
    }
}

public class UICamera : MonoBehaviour
{
    // The host sets it to the screen position of the touch or click being handled.
    public static Vector2 lastEventPosition;
    // And to the camera that saw it.
    public static Camera currentCamera;
}

public class RealTime : MonoBehaviour
{
    public static float time
    {
        get { return Host.RealTime; }
    }
}

// A named field or property of a component; Set assigns it, converting the value to its type.
[Serializable]
public class PropertyReference
{
    const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    [SerializeField]
    Component mTarget;
    [SerializeField]
    string mName;

    public PropertyReference(Component target, string name)
    {
        mTarget = target;
        mName = name;
    }

    public Component target
    {
        get { return mTarget; }
    }

    public bool Set(object value)
    {
        if (mTarget == null || string.IsNullOrEmpty(mName))
        {
            return false;
        }
        for (Type type = mTarget.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(mName, Flags);
            if (field != null)
            {
                object converted;
                if (!Convert(value, field.FieldType, out converted))
                {
                    return false;
                }
                field.SetValue(mTarget, converted);
                return true;
            }
            PropertyInfo property = type.GetProperty(mName, Flags);
            if (property != null && property.CanWrite)
            {
                object converted;
                if (!Convert(value, property.PropertyType, out converted))
                {
                    return false;
                }
                property.SetValue(mTarget, converted, null);
                return true;
            }
        }
        return false;
    }

    static bool Convert(object value, Type type, out object result)
    {
        result = null;
        if (value == null)
        {
            return !type.IsValueType;
        }
        if (type.IsInstanceOfType(value))
        {
            result = value;
            return true;
        }
        if (type == typeof(string))
        {
            result = System.Convert.ToString(value, CultureInfo.InvariantCulture);
            return true;
        }
        MethodInfo op = FindOperator(value.GetType(), value.GetType(), type) ?? FindOperator(type, value.GetType(), type);
        try
        {
            if (op != null)
            {
                result = op.Invoke(null, new object[] { value });
                return true;
            }
            if (type.IsEnum)
            {
                result = value is string ? Enum.Parse(type, (string)value) : Enum.ToObject(type, System.Convert.ToInt64(value));
                return true;
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
            {
                result = System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                return true;
            }
        }
        catch (Exception)
        {
        }
        return false;
    }

    // An implicit or explicit conversion operator declared on owner, from the value's type to type.
    static MethodInfo FindOperator(Type owner, Type from, Type to)
    {
        foreach (MethodInfo method in owner.GetMethods(BindingFlags.Public | BindingFlags.Static))
        {
            if ((method.Name == "op_Implicit" || method.Name == "op_Explicit") && method.ReturnType == to)
            {
                ParameterInfo[] parameters = method.GetParameters();
                if (parameters.Length == 1 && parameters[0].ParameterType.IsAssignableFrom(from))
                {
                    return method;
                }
            }
        }
        return null;
    }
}

// A callback to run. One that is a method of a component is also kept as component + method name.
[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField]
    MonoBehaviour mTarget;
    [SerializeField]
    string mMethodName;
    [NonSerialized]
    Callback mCallback;

    public EventDelegate(Callback call)
    {
        mCallback = call;
        // A method of a component is also kept by name, so a copy made by Instantiate calls it on
        // the copied component.
        if (call != null && call.Target is MonoBehaviour)
        {
            mTarget = (MonoBehaviour)call.Target;
            mMethodName = call.Method.Name;
        }
    }

    public void Execute()
    {
        if (mCallback != null)
        {
            mCallback();
            return;
        }
        if (mTarget == null || string.IsNullOrEmpty(mMethodName))
        {
            return;
        }
        for (Type type = mTarget.GetType(); type != null; type = type.BaseType)
        {
            MethodInfo method = type.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            if (method != null)
            {
                method.Invoke(mTarget, null);
                return;
            }
        }
    }
}

// Moves a value from "from" to "to" over duration seconds, once, looping or back and forth.
public abstract class UITweener : MonoBehaviour
{
    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    // Null means linear.
    public AnimationCurve animationCurve;
    public Style style = Style.Once;
    public bool ignoreTimeScale = true;
    public float delay = 0f;
    public float duration = 1f;
    public int tweenGroup = 0;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float mFactor = 0f;
    float mDirection = 1f;
    bool mStarted = false;
    float mDelayLeft = 0f;

    public static T Begin<T>(GameObject go, float duration, float delay = 0f) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        comp.mStarted = false;
        comp.mFactor = 0f;
        comp.mDirection = 1f;
        comp.duration = duration;
        comp.delay = delay;
        comp.style = Style.Once;
        comp.animationCurve = null;
        comp.enabled = true;
        return comp;
    }

    protected void Update()
    {
        float delta = ignoreTimeScale ? Host.FrameTime : Time.deltaTime;
        if (!mStarted)
        {
            mStarted = true;
            mDelayLeft = delay;
        }
        if (mDelayLeft > 0f)
        {
            mDelayLeft -= delta;
            if (mDelayLeft > 0f)
            {
                return;
            }
            delta = -mDelayLeft;
        }

        mFactor += (duration > 0f ? delta / duration : 1f) * mDirection;
        if (style == Style.Loop)
        {
            if (mFactor > 1f || mFactor < 0f)
            {
                mFactor -= Mathf.Floor(mFactor);
            }
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f)
            {
                mFactor = 2f - mFactor;
                mDirection = -mDirection;
            }
            else if (mFactor < 0f)
            {
                mFactor = -mFactor;
                mDirection = -mDirection;
            }
        }

        if (style == Style.Once && (duration <= 0f || mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor);
            // Disabled before the handlers run, so a handler may play this tween again.
            enabled = false;
            foreach (EventDelegate del in new List<EventDelegate>(onFinished))
            {
                del.Execute();
            }
        }
        else
        {
            Sample(mFactor);
        }
    }

    public void PlayForward()
    {
        mDirection = 1f;
        enabled = true;
    }

    public void PlayReverse()
    {
        mDirection = -1f;
        enabled = true;
    }

    // Puts the value back at the start of the current direction; the delay applies again.
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mDirection < 0f ? 1f : 0f;
        Sample(mFactor);
    }

    public void SetOnFinished(EventDelegate.Callback del)
    {
        onFinished.Clear();
        onFinished.Add(new EventDelegate(del));
    }

    public void AddOnFinished(EventDelegate.Callback del)
    {
        onFinished.Add(new EventDelegate(del));
    }

    public void AddOnFinished(EventDelegate del)
    {
        onFinished.Add(del);
    }

    void Sample(float factor)
    {
        OnUpdate(animationCurve != null ? animationCurve.Evaluate(factor) : factor);
    }

    protected abstract void OnUpdate(float factor);
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor)
    {
        transform.localPosition = from * (1f - factor) + to * factor;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    protected override void OnUpdate(float factor)
    {
        transform.localScale = from * (1f - factor) + to * factor;
    }
}

public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor)
    {
        transform.localEulerAngles = from * (1f - factor) + to * factor;
    }
}

// Fades the UIRect (widget or panel) on the object, or else the first one below it.
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor)
    {
        UIRect rect = GetComponent<UIRect>();
        if (rect == null)
        {
            UIRect[] rects = GetComponentsInChildren<UIRect>();
            rect = rects.Length > 0 ? rects[0] : null;
        }
        if (rect != null)
        {
            rect.alpha = from * (1f - factor) + to * factor;
        }
    }
}

public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    protected override void OnUpdate(float factor)
    {
        // Only a UIWidget on this object is tinted, and otherwise nothing changes. NGUI's
        // TweenColor also drives a Light, a renderer's material or a SpriteRenderer.
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            float f = 1f - factor;
            widget.color = new Color(from.r * f + to.r * factor, from.g * f + to.g * factor, from.b * f + to.b * factor, from.a * f + to.a * factor);
        }
    }
}

public class TweenWidth : UITweener
{
    public int from = 100;
    public int to = 100;

    protected override void OnUpdate(float factor)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.width = Mathf.RoundToInt(from * (1f - factor) + to * factor);
        }
    }
}

public static class NGUITools
{
    // A copy of prefab (or a new empty object when prefab is null) under parent, at its origin.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = prefab != null ? UnityEngine.Object.Instantiate(prefab) : new GameObject();
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    public static void DestroyChildren(Transform t)
    {
        for (int i = t.childCount - 1; i >= 0; i--)
        {
            UnityEngine.Object.Destroy(t.GetChild(i).gameObject);
        }
    }

    public static void SetActive(GameObject go, bool state)
    {
        go.SetActive(state);
    }

    public static void SetChildLayer(Transform t, int layer)
    {
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            child.gameObject.layer = layer;
            SetChildLayer(child, layer);
        }
    }
}
