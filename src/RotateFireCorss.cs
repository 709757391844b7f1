using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns on the first fireCount fire objects and sets the rotation tween's duration from
/// whole-number level properties.
/// </summary>
public class RotateFireCorss : SceneObjectScriptableBase
{
    [SerializeField]
    private List<GameObject> fires;
    [SerializeField]
    private TweenRotation tr;

    public override void Build(params string[] properties)
    {
        // fireCount must not exceed the number of entries in fires; entries past it are left as
        // they are.
        int fireCount = int.Parse(properties[0]);

        for(int i = 0; i<fireCount;i++)
        {
            if(i < fireCount)
            {
                fires[i].gameObject.SetActive(true);
            }
        }

        tr.duration = int.Parse(properties[1]);
    }
}
