/*
 * Hazard that hangs until the player comes within distanceByPlayer horizontally (3.5 by default),
 * then falls under gravity. It destroys itself on touching a Wall or Terrain collider and still
 * passes each contact to the base hazard logic.
 */
using UnityEngine;

public class IceCone : SceneHarmfulObject
{
    [SerializeField]
    private float distance;
    [SerializeField]
    private Rigidbody curRigidbody;
    [SerializeField]
    private bool isTriggered;
    [SerializeField]
    private float distanceByPlayer = 3.5f; 

    void Update()
    {
        if (isTriggered)
            return;
        if (PlayerController.curPlayer != null)
        {
            // Only the horizontal gap counts, so a player far below still triggers it. The
            // player's local x is compared with this object's world x.
            distance = Mathf.Abs(PlayerController.curPlayer.transform.localPosition.x - this.transform.position.x);
            if (distance <= distanceByPlayer)
            {
                Trigger();
            }
        }
    }

    protected override void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.tag.Equals("Wall") || collider.gameObject.tag.Equals("Terrain"))
        {
            Destroy(this.gameObject);
        }
        base.OnTriggerEnter(collider);
    }

    void Trigger()
    {
        isTriggered = true;
        curRigidbody.useGravity = true;
        curRigidbody.isKinematic = false;
    }
}
