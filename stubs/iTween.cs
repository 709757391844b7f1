// Stand-in for the iTween animation library and its iTweenPath component: MoveTo along a path of
// nodes on the scaled clock. Only the members that the scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInOutQuad,
    }

    Vector3[] path;
    float time = 1f;
    bool easeInOutQuad;
    // "none" stops at the end, "pingPong" goes back and forth.
    string loopType = "none";
    float elapsed;

    // Moves target's world position along args["path"] (linear between the nodes, at an even
    // speed) in args["time"] seconds.
    public static void MoveTo(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.path = (Vector3[])args["path"];
        if (args.Contains("time"))
        {
            tween.time = Convert.ToSingle(args["time"]);
        }
        tween.easeInOutQuad = args.Contains("easeType") && (EaseType)args["easeType"] == EaseType.easeInOutQuad;
        if (args.Contains("loopType"))
        {
            tween.loopType = args["loopType"].ToString();
        }
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = time > 0f ? elapsed / time : 1f;
        bool done = false;
        if (loopType == "pingPong")
        {
            float pass = Mathf.Floor(t);
            t -= pass;
            if ((int)pass % 2 == 1)
            {
                t = 1f - t;
            }
        }
        else if (t >= 1f)
        {
            t = 1f;
            done = true;
        }
        if (easeInOutQuad)
        {
            t = t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
        }
        transform.position = PointOnPath(t);
        if (done)
        {
            Destroy(this);
        }
    }

    Vector3 PointOnPath(float t)
    {
        float length = 0f;
        for (int i = 1; i < path.Length; i++)
        {
            length += Vector3.Distance(path[i - 1], path[i]);
        }
        float left = t * length;
        for (int i = 1; i < path.Length; i++)
        {
            float segment = Vector3.Distance(path[i - 1], path[i]);
            if (left <= segment && segment > 0f)
            {
                return Vector3.Lerp(path[i - 1], path[i], left / segment);
            }
            left -= segment;
        }
        return path[path.Length - 1];
    }
}

public class iTweenPath : MonoBehaviour
{
    // Paths by lower-cased name; the scripts add them. A path leaves it when its object is destroyed.
    public static Dictionary<string, iTweenPath> paths = new Dictionary<string, iTweenPath>();

    public string pathName = "";
    public List<Vector3> nodes = new List<Vector3>() { Vector3.zero, Vector3.zero };

    void OnDestroy()
    {
        iTweenPath path;
        if (pathName != null && paths.TryGetValue(pathName.ToLower(), out path) && ReferenceEquals(path, this))
        {
            paths.Remove(pathName.ToLower());
        }
    }
}
