/*
 * Kills the player on contact by zeroing hp and calling Die with itself; at Start it finds a
 * sibling named "RebornPos".
 */
using UnityEngine;

public class DeadTrigger : MonoBehaviour
{
    public Transform rebornPos;

    void Start()
    {
        rebornPos = transform.parent.Find("RebornPos");
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.tag.Equals("Player"))
        {
            PlayerController.curPlayer.Data.Hp = 0;
            PlayerController.curPlayer.Die(this);
        }
    }
}
