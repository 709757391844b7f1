/*
 * When the player enters, sets the follow camera's current height to an enormous value.
 */
using UnityEngine;

public class CameraFollowingTrigger : MonoBehaviour
{
    void OnTriggerEnter(Collider collider)
    {
        if (collider.tag.Equals("Player"))
        {
            CameraFollow.Instance.curCameraHeight = 1e8f;
        }
    }
}
