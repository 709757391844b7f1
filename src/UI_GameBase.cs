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
}
