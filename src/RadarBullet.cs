/*
 * Hits the player once if their position is inside this bullet's box when FireCallBack runs. Fire
 * must be called before that, because the damage value comes from the turret's data.
 */
using UnityEngine;

public class RadarBullet : MonoBehaviour
{
    private RadarTurret radarTurret;
    [SerializeField]
    private BoxCollider curBoxcollder;
    /// <summary>
    /// Keeps repeated callbacks from hitting the player again.
    /// </summary>
    private bool damageIsDone;

    public void Fire(RadarTurret _radarTurret)
    {
        radarTurret = _radarTurret;
    }

    public void FireCallBack()
    {
        // The collider is enabled before the bounds check; bounds of a disabled collider are
        // empty.
        curBoxcollder.enabled = true;
        if (curBoxcollder.bounds.Contains(PlayerController.curPlayer.transform.position))
        {
            if (!damageIsDone)
            {
                damageIsDone = true;
                PlayerController.curPlayer.TakeDamage(radarTurret.data.damage, DAMAGE_TYPE_ENUM.damage_type_normal);
            }
        }
    }
}
