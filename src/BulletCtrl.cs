/*
 * The parent of one or more bullets. Each Build puts every child bullet back at the parent's
 * origin and initializes it; the three-argument form passes the charge time on.
 */
using System.Collections.Generic;
using UnityEngine;

public class BulletCtrl : MonoBehaviour {

    [SerializeField]
    private List<BulletBase> bullets = new List<BulletBase>();

    public void Build(float angle,string explosionName)
    {
        for (int i = 0; i < bullets.Count; i++)
        {
            bullets[i].transform.localPosition = Vector3.zero;
            bullets[i].Initialize(angle, explosionName);
        }
    }

    public void Build(float angle, string explosionName,float time)
    {
        for (int i = 0; i < bullets.Count; i++)
        {
            bullets[i].transform.localPosition = Vector3.zero;
            bullets[i].Initialize(angle, explosionName,time);
        }
    }
}
