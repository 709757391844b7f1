/*
 * Spawns enemy bullets from the level's enemySpawnPool by prefab name. Each bullet is initialised
 * with the shooter's AttackDamage and an explosion name. The overloads differ in where the bullet
 * starts (m_ShootPos or a given transform), which direction it gets (the shooter's MDirection or a
 * given one), an optional angle, and an optional owner.
 */
using UnityEngine;

public class EnemyShoot : MonoBehaviour
{
    public Transform m_ShootPos;

    /// <summary>
    /// The default shot starts at m_ShootPos in the shooter's facing direction with a zero angle;
    /// EnemyGroundAI's remote AttackCallBack uses it.
    /// </summary>
    public virtual void Shoot(EnemyControll ctrl, string m_Bullet, string m_Explosion)
    {
        var bullet = LevelManager.Instance.enemySpawnPool.Spawn(m_Bullet).gameObject;
        bullet.transform.localPosition = m_ShootPos.position;
        var b = bullet.GetComponent<EnemyBullet>();
        b.Initialze(ctrl.MDirection, ctrl.m_EnemyAIData.Data.AttackDamage, Vector3.zero, m_Explosion);
    }

    public void Shoot(EnemyControll ctrl, Transform shootPos, string m_Bullet, string m_Explosion)
    {
        var bullet = LevelManager.Instance.enemySpawnPool.Spawn(m_Bullet).gameObject;
        bullet.transform.localPosition = shootPos.position;
        var b = bullet.GetComponent<EnemyBullet>();
        b.Initialze(ctrl.MDirection, ctrl.m_EnemyAIData.Data.AttackDamage, Vector3.zero, m_Explosion);
    }

    public void Shoot(EnemyControll ctrl, Vector3 angle, string m_Bullet, string m_Explosion)
    {
        var bullet = LevelManager.Instance.enemySpawnPool.Spawn(m_Bullet).gameObject;
        bullet.transform.localPosition = m_ShootPos.position;
        var b = bullet.GetComponent<EnemyBullet>();
        b.Initialze(ctrl.MDirection, ctrl.m_EnemyAIData.Data.AttackDamage, angle, m_Explosion);
        // After Initialze, a right-facing shooter gets 180 degrees added around Y, while a
        // left-facing one keeps the yaw that Initialze left.
        b.transform.localEulerAngles = ctrl.MDirection == Enemy_Direction.enemy_dir_left ? b.transform.localEulerAngles : b.transform.localEulerAngles + Vector3.up * 180;
    }

    public void Shoot(EnemyControll ctrl, Enemy_Direction direction, string m_Bullet, string m_Explosion)
    {
        var bullet = LevelManager.Instance.enemySpawnPool.Spawn(m_Bullet).gameObject;
        bullet.transform.localPosition = m_ShootPos.position;
        var b = bullet.GetComponent<EnemyBullet>();
        b.Initialze(direction, ctrl.m_EnemyAIData.Data.AttackDamage, Vector3.zero, m_Explosion);
    }

    public void Shoot(EnemyControll ctrl, Transform shootPos, Vector3 angle, string m_Bullet, string m_Explosion)
    {
        var bullet = LevelManager.Instance.enemySpawnPool.Spawn(m_Bullet).gameObject;
        bullet.transform.localPosition = shootPos.position;
        var b = bullet.GetComponent<EnemyBullet>();
        b.Initialze(ctrl.MDirection, ctrl.m_EnemyAIData.Data.AttackDamage, angle, m_Explosion);
    }

    public void Shoot(EnemyControll ctrl, Enemy_Direction direction, Transform shootPos, string m_Bullet, string m_Explosion, EnemyAIData owner)
    {
        var bullet = LevelManager.Instance.enemySpawnPool.Spawn(m_Bullet).gameObject;
        bullet.transform.localPosition = shootPos.position;
        var b = bullet.GetComponent<EnemyBullet>();
        // The owner is assigned before Initialze, so it is already set when initialisation runs.
        b.owner = owner;
        b.Initialze(direction, ctrl.m_EnemyAIData.Data.AttackDamage, Vector3.zero, m_Explosion);
    }
}
