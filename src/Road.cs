/*
 * Makes the collider a one-way platform: it is solid only while the player's y is at least
 * heightOffset above the collider object's y. heightOffset is the collider's size.z scaled by the
 * parent's localScale.y, minus 0.25; for example size.z 1 and scale 2 give 1.75.
 */
using UnityEngine;

public class Road : MonoBehaviour
{
    [SerializeField]
    private float heightOffset;
    [SerializeField]
    private BoxCollider curCollider;
    [SerializeField]
    private bool needDebug;

    void Start()
    {
        heightOffset = curCollider.size.z * transform.parent.localScale.y - 0.25f;
    }

    // Update is called once per frame
    void Update()
    {
        if (PlayerController.curPlayer != null)
        {
            if (needDebug)
            {
                // Logs the values used in the check each frame when needDebug is set.
                Debug.Log(curCollider.transform.position.y + " " + curCollider.size.z + " " + PlayerController.curPlayer.transform.position.y);
            }

            if (PlayerController.curPlayer.transform.position.y - curCollider.transform.position.y >= heightOffset)
            {
                curCollider.enabled = true;
            }
            else
            {
                curCollider.enabled = false;
            }
        }
    }
}
