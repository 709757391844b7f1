/*
 * Flies a turret's bullet straight along its forward axis at the turret's bulletSpeed. It is
 * destroyed after covering bulletDistance, or on hitting a player who is not invincible, whom it
 * damages by the turret's damage value.
 */
using PathologicalGames;
using UnityEngine;

public class CannonBullet : MonoBehaviour
{
    private CannonTurret cannonTurret;

    [SerializeField]
    private float bulletDistance = 8f;

    [SerializeField]
    private float bulletLiveTime;
    [SerializeField]
    private GameObject effect;

    public void Build(CannonTurret _cannonTurret)
    {
        cannonTurret = _cannonTurret;
        // Lifetime is distance divided by speed: 8 units at speed 4 gives 2 seconds. Build must
        // run before Update, which reads cannonTurret.
        bulletLiveTime = bulletDistance / cannonTurret.bulletSpeed;
    }

    void Update()
    {
        bulletLiveTime -= Time.deltaTime;

        if (bulletLiveTime <= 0)
        {
            Destroy(gameObject);
            return;
        }

        transform.Translate(transform.forward * Time.deltaTime * cannonTurret.bulletSpeed, Space.World);
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.tag.Equals("Player") && !PlayerController.curPlayer.invincible)
        {
            PlayerController.curPlayer.TakeDamage(cannonTurret.data.damage, DAMAGE_TYPE_ENUM.damage_type_normal);
            Destroy(gameObject);
        }
    }
}
