using System;
using UnityEngine;

/// <summary>
/// An in-game touch button. The screen that owns it fills in the callbacks it wants; a press type
/// of 0 or 2 holds the button down and any other lets it go.
/// </summary>
public class UI_GameBase : MonoBehaviour
{
    public Action<Vector2> m_click;
    public Action<Vector2, int> m_press;
    public Action<Vector2, float> m_hover;
    public Action<Vector2, float> m_slide;

    /// <summary>
    /// Where the touch that holds the button last was, from the button's centre as a share of half
    /// its size: (1, 0) is its right edge.
    /// </summary>
    private Vector2 touchPosition;

    private bool isPressed;

    void OnPress(bool isDown)
    {
        isPressed = isDown;
        touchPosition = GetTouchPosition();
        if (m_press != null)
        {
            m_press(touchPosition, isDown ? 0 : 1);
        }
    }

    void OnClick()
    {
        if (m_click != null)
        {
            m_click(GetTouchPosition());
        }
    }

    void OnDrag(Vector2 delta)
    {
        touchPosition = GetTouchPosition();
        if (m_slide != null)
        {
            m_slide(touchPosition, Mathf.Clamp01(Vector2.Distance(Vector2.zero, touchPosition)));
        }
    }

    /// <summary>
    /// A held touch rests on the button every frame, so holding the attack keeps firing.
    /// </summary>
    void Update()
    {
        if (isPressed && m_hover != null)
        {
            m_hover(touchPosition, Mathf.Clamp01(Vector2.Distance(Vector2.zero, touchPosition)));
        }
    }

    private Vector2 GetTouchPosition()
    {
        Vector3 local = transform.InverseTransformPoint(UICamera.currentCamera.ScreenToWorldPoint(UICamera.lastEventPosition));
        BoxCollider box = GetComponent<BoxCollider>();
        return new Vector2((local.x - box.center.x) / (box.size.x / 2), (local.y - box.center.y) / (box.size.y / 2));
    }
}
