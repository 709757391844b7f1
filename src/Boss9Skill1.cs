/*
 * A projectile launched by Build. It hurts the player on contact unless the player is invincible,
 * and then goes back to the pool.
 */
using UnityEngine;

/// <summary>
/// boss9技能1
/// </summary>
public class Boss9Skill1 : MonoBehaviour {
    public Rigidbody curRigidbody;

    public void Build(Boss_Direction_Enum direction)
    {
        // Clearing the velocity first stops a reused pooled object from keeping its old motion.
        // The impulse is then 10 times the direction's integer value sideways and 5 upward.
        curRigidbody.velocity = Vector3.zero;
        curRigidbody.AddForce(new Vector3(10 * (int)direction, 5), ForceMode.Impulse);
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.tag.Equals("Player")) {
            // An invincible player is not hit, and the projectile stays active and keeps flying.
            if (!PlayerController.curPlayer.invincible)
            {
                PlayerController.curPlayer.TakeDamage(LevelManager.Instance.boss.Data.AttackDamage, DAMAGE_TYPE_ENUM.damage_type_normal);
                LevelManager.Instance.enemySpawnPool.Despawn(this.transform);
            }
        }
    }
}
