/*
 * Creates a group of orbiting bombs from four text properties: count, radius, speed in degrees per
 * second, and the start delay step between bombs.
 */
using System.Globalization;
using UnityEngine;

public class FuguBombQueue : SceneObjectScriptableBase
{
    public override void Build(params string[] properties)
    {
        int count = int.Parse(properties[0]);
        for (int i = 0; i < count; i++)
        {
            GameObject fuguBomb = NGUITools.AddChild(this.gameObject, Resources.Load<GameObject>("New/SceneObject/FuguBomb"));
            // Bomb i waits i times the step; for example, count 3 and step 0.5 give delays of 0,
            // 0.5 and 1 s. The coroutines run on this queue object.
            StartCoroutine(fuguBomb.GetComponent<FuguBomb>().Build(float.Parse(properties[1], CultureInfo.InvariantCulture), float.Parse(properties[2], CultureInfo.InvariantCulture), i * float.Parse(properties[3], CultureInfo.InvariantCulture)));
        }
    }
}
