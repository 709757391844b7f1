using System;
using UnityEngine;

/// <summary>
/// A rectangle in touch coordinates, from (minX, minY) to (maxX, maxY); the edges count as inside.
/// </summary>
[Serializable]
public class JoyStickSize
{
    public float minX;
    public float minY;
    public float maxX;
    public float maxY;

    public float getWidth()
    {
        return maxX - minX;
    }

    public float getHeight()
    {
        return maxY - minY;
    }

    public bool containsPosition(Vector2 v2)
    {
        return v2.x >= minX && v2.x <= maxX && v2.y >= minY && v2.y <= maxY;
    }
}
