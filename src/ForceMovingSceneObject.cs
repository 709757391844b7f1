/*
 * Moves scene pieces each frame in the force-moving mode. Air walls and triggers keep their x and
 * z but ride 5 units above the player's height. A turret group drifts at (-1, -0.35, 0) per second
 * along its own local axes, since Translate defaults to local space.
 */
using UnityEngine;

public class ForceMovingSceneObject : MonoBehaviour
{
    private enum SceneObjectType
    {
        Nothing,
        AirWall,
        Trigger,
        TurretGroup
    }

    [SerializeField] private SceneObjectType sceneObjectType;
    
    void Update()
    {
        switch (sceneObjectType)
        {
            case SceneObjectType.Nothing:
                break;
            
            case SceneObjectType.AirWall:
            case SceneObjectType.Trigger:
                transform.position = new Vector3(transform.position.x, PlayerController.curPlayer.transform.position.y + 5, transform.position.z);
                break;
            
            case SceneObjectType.TurretGroup:
                transform.Translate(new Vector3(-1, -0.35f, 0) * Time.deltaTime);
                break;
            
            default:
                break;
        }
    }
}
