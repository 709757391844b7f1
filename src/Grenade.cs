/*
 * A thrown grenade. Build clears its velocity and kicks it with an impulse toward the player's
 * facing. The first trigger hit on layerMask spawns a pooled GrenadeExplosion at the grenade's
 * position and despawns the grenade itself.
 */
using UnityEngine;

public class Grenade : MonoBehaviour {

    [SerializeField]
    private Vector3 leftDirectionForce;
    [SerializeField]
    private Vector3 rightDirectionForce;
    [SerializeField]
    private Rigidbody m_Rigidbody;
    [SerializeField]
    protected LayerMask layerMask;

	public void Build()
    {
        // Velocity is cleared first so a reused grenade does not keep its previous motion.
        m_Rigidbody.velocity = Vector3.zero;
        m_Rigidbody.AddForce(PlayerController.curPlayer.curDirection == PlayerDirection.left ? leftDirectionForce : rightDirectionForce, ForceMode.Impulse);
    }

    private void OnTriggerEnter(Collider collider)
    {
        if ((layerMask.value & (1 << collider.gameObject.layer)) == 0)
        {
            return;
        }
        ShowExplosion();
    }

    private void ShowExplosion()
    {
        Transform tran = PlayerController.playerSpawnPool.Spawn("GrenadeExplosion");
        tran.position = transform.position ;
        PlayerController.playerSpawnPool.Despawn(transform);
    }
}
