/*
 * After delayTime, it instantiates a prefab from "New/SceneObject/" under each descendant
 * transform. It then snaps its own Y onto the moving terrain's second road and enables the
 * forceMovingSceneObject component. It destroys itself destroyTime seconds later, so its lifetime
 * is delayTime plus destroyTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TurretGroup : MonoBehaviour
{
    [SerializeField]
    private float delayTime;

    [SerializeField]
    private ForceMovingSceneObject forceMovingSceneObject;

    [SerializeField]
    private float destroyTime;

    IEnumerator Start ()
    {
        yield return new WaitForSeconds(delayTime);
        InitTurretGroupObjects();
        transform.position = new Vector3(transform.position.x, LevelManager.Instance.sceneManager.movingTerrain.GetSecondRoadPositionY(), transform.position.z);
        forceMovingSceneObject.enabled = true;
        
        yield return new WaitForSeconds(destroyTime);

        Destroy(this.gameObject);
    }

    public void InitTurretGroupObjects()
    {
        // The array is taken before any prefab is added, so spawned objects are not visited. It
        // includes the root itself, which is skipped below.
        Transform[] transforms = GetComponentsInChildren<Transform>();
        foreach (var obj in transforms)
        {
            if (obj == this.transform) continue;
            // Tagged children are named "prefab-arg-arg". For example, "Turret-3-left" loads
            // Turret and builds it with ["3", "left"].
            if(obj.tag.Equals("SceneObjectScriptable"))
            {
                string[] prefabName = obj.name.Split('-');
                var arr = new List<string>(prefabName);
                arr.Remove(prefabName[0]);
                GameObject preObj = NGUITools.AddChild(obj.gameObject, (GameObject)Resources.Load("New/SceneObject/" + prefabName[0]));
                SceneObjectBase soBase = preObj.GetComponent<SceneObjectBase>();
                SceneObjectScriptableBase soBaseScriptable = preObj.GetComponent<SceneObjectScriptableBase>();
                // SceneObjectBase takes precedence; otherwise the prefab is expected to carry
                // SceneObjectScriptableBase.
                if(soBase)
                {
                    soBase.Build(arr.ToArray());
                }
                else
                {
                    soBaseScriptable.Build(arr.ToArray());
                }
            }
            else
            {
                // Untagged children use their whole name as the prefab name and get no Build
                // arguments.
                GameObject preObj = NGUITools.AddChild(obj.gameObject, (GameObject)Resources.Load("New/SceneObject/" + obj.name));
            }
        }
    }
}
