/*
 * Pooled projectile for Boss7's attack 2. It flies along its negative Y until it hits a wall, then
 * sits on a countdown and explodes. A player hit explodes it at once, and each contact with a
 * Bullet-tagged collider spawns a Boss7Skill4 at its position and sets the countdown to 5 seconds.
 */
using UnityEngine;

public class Boss7Skill2 : MonoBehaviour
{
    private bool isFreeze = false;
    private float moveSpeed = 10f;
    private float releaseTime = 15;

    public void Build()
    {
        isFreeze = false;
        // The countdown only runs while frozen, so a wall-stuck projectile explodes 15 s after
        // landing unless a bullet shortens it.
        releaseTime = 15f;
    }

    void Update()
    {
        if (!isFreeze)
        {
            transform.Translate(-transform.up * Time.deltaTime * moveSpeed, Space.World);
        }
        else
        {
            releaseTime -= Time.deltaTime;
            if (releaseTime <= 0)
            {
                LevelManager.Instance.enemySpawnPool.Spawn("Boss7Skill2Explison", transform.position, Quaternion.identity);
                LevelManager.Instance.enemySpawnPool.Despawn(this.transform);
            }
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.tag.Equals("Player"))
        {
            if (!PlayerController.curPlayer.invincible)
            {
                PlayerController.curPlayer.TakeDamage(LevelManager.Instance.boss.Data.AttackDamage, DAMAGE_TYPE_ENUM.damage_type_normal);
                LevelManager.Instance.enemySpawnPool.Spawn("Boss7Skill2Explison", transform.position, Quaternion.identity);
                LevelManager.Instance.enemySpawnPool.Despawn(this.transform);
            }
        }
        else if (collider.tag.Equals("Wall"))
        {
            isFreeze = true;
        }
        else if(collider.tag.Equals("Bullet"))
        {
            GameObject shootPrefab = LevelManager.Instance.enemySpawnPool.Spawn("Boss7Skill4", transform.position, Quaternion.identity).gameObject;
            shootPrefab.GetComponent<Boss7Skill4>().Build();

            // Set whether or not it is frozen; if it is still flying, the 5 s start once it
            // reaches a wall. Each further bullet contact resets it again and spawns another
            // Boss7Skill4.
            releaseTime = 5;
        }
    }
}
