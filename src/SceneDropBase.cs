using UnityEngine;

/// <summary>
/// Base for dropped objects: touching anything on the Terrain layer freezes the body in place.
/// Every trigger contact, terrain or not, is then passed to OnTrigger for subclasses.
/// </summary>
public class SceneDropBase : MonoBehaviour
{
    public Rigidbody rigid;
    public BoxCollider curCollider;
    protected float WaitToEnableColliderStartTime;
    protected float WaitToEnableColliderTime = 0.5f;

    public virtual void OnTriggerEnter(Collider collider)
    {
        if(collider.gameObject.layer == LayerMask.NameToLayer("Terrain"))
        {
            // Turning off gravity and making the body kinematic stops it from falling through the
            // ground.
            rigid.useGravity = false;
            rigid.isKinematic = true;
        }

        OnTrigger(collider);
    }

    public virtual void OnTrigger(Collider other)
    {

    }
}
