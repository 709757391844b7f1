/*
 * A projectile that moves along its local -right at 7.5 units per second and bounces off walls and
 * terrain. Each frame a ray cast 0.4 units ahead checks for a hit. The reflected direction is
 * worked out, and the signs of its x and y choose how the Euler angles are rewritten so that the
 * heading turns. Touching a player who is not invincible deals damage and sends the projectile
 * back to the pool.
 */
using UnityEngine;

/// <summary>
/// boss9技能2
/// </summary>
public class Boss9Skill2 : MonoBehaviour
{
    //要偵測的圖層
    public LayerMask layerMask;
    Vector3 origin;
    RaycastHit castHit;
    float moveSpeed = 7.5f;
    float distance = 0.4f;

    private void Update()
    {
        // The movement is in world space along -transform.right, so the z rotation alone decides
        // the heading.
        transform.Translate(-transform.right * Time.deltaTime * moveSpeed, Space.World);

        // layerMask limits what the ray can hit, and TouchWallOrTerrain then also requires a Wall
        // or Terrain tag.
        if (Physics.Raycast(transform.position, -transform.right, out castHit, distance, layerMask.value))
        {
            TouchWallOrTerrain(castHit.collider.gameObject);
        }
    }

    private void TouchWallOrTerrain(GameObject gameObject)
    {
        if (gameObject.tag.Equals("Wall") || gameObject.tag.Equals("Terrain"))
        {
            ChangeDirection();
        }
    }

    private void ChangeDirection()
    {
        // The direction from the projectile to the hit point is reflected about the surface
        // normal. Only the signs of the result are used below.
        var newReflectAngle = Vector3.Reflect((castHit.point - transform.position).normalized, castHit.normal);

        // Negating the angles turns z into -z, which flips the vertical part of the heading.
        // Setting 180 - z flips the horizontal part. Example: at z = 45 the projectile heads
        // down-left, and hitting a floor with normal (0, 1) gives a reflection with x < 0 and y >=
        // 0. The third branch then negates z to -45 (read back as 315), so the projectile heads
        // up-left.
        if (newReflectAngle.x >= 0 && newReflectAngle.y >= 0)
        {
            if (transform.localEulerAngles.z < 270 || transform.localEulerAngles.z > 360)
            {
                transform.localEulerAngles *= -1;
            }
            else
            {
                transform.localEulerAngles = Vector3.forward * 180 - transform.localEulerAngles;
            }
        }
        else if (newReflectAngle.x >= 0 && newReflectAngle.y < 0)
        {
            if (transform.localEulerAngles.z < 180 || transform.localEulerAngles.z > 270)
            {
                transform.localEulerAngles = Vector3.forward * 180 - transform.localEulerAngles;
            }
            else
            {
                transform.localEulerAngles *= -1;
            }
        }
        else if (newReflectAngle.x < 0 && newReflectAngle.y >= 0)
        {
            if (transform.localEulerAngles.z < 180 || transform.localEulerAngles.z > 270)
            {
                transform.localEulerAngles *= -1;
            }
            else
            {
                transform.localEulerAngles = Vector3.forward * 180 - transform.localEulerAngles;
            }
        }
        else if (newReflectAngle.x < 0 && newReflectAngle.y < 0)
        {
            if (transform.localEulerAngles.z < 270 || transform.localEulerAngles.z > 360)
            {
                transform.localEulerAngles = Vector3.forward * 180 - transform.localEulerAngles;
            }
            else
            {
                transform.localEulerAngles *= -1;
            }
        }
    }

    /// <summary>
    /// Unlike a wall hit, hitting the player removes the projectile, but only when the player is
    /// not invincible.
    /// </summary>
    private void OnTriggerEnter(Collider collider)
    {
        if (collider.tag.Equals("Player"))
        {
            if (!PlayerController.curPlayer.invincible)
            {
                PlayerController.curPlayer.TakeDamage(LevelManager.Instance.boss.Data.AttackDamage, DAMAGE_TYPE_ENUM.damage_type_normal);
                LevelManager.Instance.enemySpawnPool.Despawn(this.transform);
            }
        }
    }
}
