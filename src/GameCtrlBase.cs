/*
 * Base class for UI panels. It looks up scene objects by string key from an inspector-filled list,
 * runs one-shot callbacks on init and on close, and can bring the panel in with an optional slide,
 * scale and fade animation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GameCtrlBase : MonoBehaviour
{
    [Serializable]
    public class MyDictionay
    {
        public string Key;
        public PropertyReference Value;

        public MyDictionay(string k, PropertyReference v)
        {
            Key = k;
            Value = v;
        }
    }

    public List<MyDictionay> onSceneItems = new List<MyDictionay>();
    public Action extraInit;
    public Action onReopen;
    public Action onClose;
    public TweenPosition tweenPos;
    public TweenScale tweenScale;
    public TweenAlpha tweenAlpha;

    public PropertyReference this[string _Key]
    {
        get
        {
            return GetPropertyFromList(_Key);
        }
    }

    /// <summary>
    /// Returns the first entry whose key matches, so duplicate keys resolve to the earliest one; a
    /// missing key throws.
    /// </summary>
    PropertyReference GetPropertyFromList(string key)
    {
        var propertys = onSceneItems.Where(t => t.Key == key).Select(t => t.Value);
        if (propertys.Count() == 0)
        {
            throw new Exception("Dont contain this key : " + key);
        }

        return propertys.First();
    }

    /// <summary>
    /// Runs extraInit at most once and then clears it, so a second Init does nothing.
    /// </summary>
    protected virtual void Init()
    {
        if (extraInit != null)
        {
            extraInit();
            extraInit = null;
        }
    }

    public virtual void Close()
    {
        if (onClose != null)
        {
            onClose();
            onClose = null;
        }
        GameAudioManager.PlayBGM("ui_back");
        Destroy(gameObject);
    }

    public virtual void UIBringInAnimation(int direction)
    {
        if (tweenPos)
        {
            tweenPos.ResetToBeginning();
            // The panel slides in from 900 units to the right for a positive direction and from
            // 900 to the left for a negative one; Mathf.Sign returns 1 for zero.
            tweenPos.from = Vector3.right * 900 * Mathf.Sign(direction);
            tweenPos.PlayForward();
            if (onReopen != null)
            {
                tweenPos.onFinished.Clear();
                tweenPos.AddOnFinished(() => { onReopen(); });
            }

            tweenScale.ResetToBeginning();
            tweenScale.PlayForward();
            tweenAlpha.ResetToBeginning();
            tweenAlpha.PlayForward();
        }
    }
}
