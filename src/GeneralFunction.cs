/*
 * Static combat and physics helpers: a raycast that returns hit details as a HitBox or null, plus
 * formulas for damage after defence, accuracy after dodge, and a random hit roll.
 */
using UnityEngine;

public class HitBox
{
    public Vector3 normal;
    public Transform value;
    public Vector3 point;
    public float distance;
    public string tag;
    public string layer;

    public HitBox(Vector3 normal, Transform value, Vector3 point, float distance, string tag, string layer)
    {
        this.normal = normal;
        this.value = value;
        this.point = point;
        this.distance = distance;
        this.tag = tag;
        this.layer = layer;
    }
}

public class GeneralFunction {
    /// <summary>
    /// Draws the ray only when debug is true, but casts either way; returns null when nothing on
    /// mask is hit within distance.
    /// </summary>
    public static HitBox DrawDebugRay(Vector3 origin, Vector3 direction, float distance, LayerMask mask, bool debug, Color color)
    {
        HitBox hitBoInfo = null;

        if (debug)
        {
            Debug.DrawLine(origin, origin + direction * distance, color);
        }

        RaycastHit hitInfo;

        if (Physics.Raycast(origin, direction, out hitInfo, distance, mask))
        {
            hitBoInfo = new HitBox(hitInfo.normal, hitInfo.transform, hitInfo.point, hitInfo.distance,
                hitInfo.transform.tag, LayerMask.LayerToName(hitInfo.collider.gameObject.layer));
        }

        return hitBoInfo;
    }

    public static int GetRealAttack(float attack, float def)
    {
        // def acts as a percentage, and the result is truncated and floored at 1. For example,
        // attack 50 with def 20 gives 40, while def 100 or more gives 1.
        int realAttack = (int) (attack * (1 - def / 100));

        if (realAttack <= 0)
        {
            realAttack = 1;
        }

        return realAttack;
    }

    public static int GetRealAccuracy(int accuracy, int dodge)
    {
        // The result is clamped to 0..100. For example, accuracy 10 with dodge 30 gives 80, and
        // accuracy 20 with dodge 5 gives 100.
        int realAccuracy = accuracy + 100 - dodge;

        if (realAccuracy > 100)
        {
            realAccuracy = 100;
        }

        if (realAccuracy < 0)
        {
            realAccuracy = 0;
        }

        return realAccuracy;
    }

    public static bool CheckHit(float dodge)
    {
        // The int roll runs from 1 to 100 inclusive, so dodge 30 hits with a 70 percent chance and
        // dodge 100 never hits.
        return UnityEngine.Random.Range(1, 101) > dodge;
    }
}
