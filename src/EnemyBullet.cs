/*
 * Base class for enemy projectiles. Collisions are filtered by layer mask and passed to virtual
 * handlers, and helpers return the bullet to the pool and spawn its explosion.
 */
using UnityEngine;

public class EnemyBullet : MonoBehaviour
{
    [SerializeField]
    protected float m_Damage = 0;
    [SerializeField]
    protected float moveSpeed = 0f;
    [SerializeField]
    protected Enemy_Direction m_Direction = Enemy_Direction.enemy_dir_left;
    [SerializeField]
    protected float m_LiveTime = 0;
    public LayerMask m_LayerMask;
    protected string explosion;
    [SerializeField]
    protected bool damageIsDone = false;
    public EnemyAIData owner;

    public virtual void Initialze(Enemy_Direction direction, float damage, Vector3 eulerAngles, string explosion)
    {

    }

    protected virtual void OnTriggerEnter(Collider collider)
    {
        // Bit test on the layer mask. Example: layer 8 is 1 << 8 = 256, so a collider on that
        // layer is ignored unless bit 256 is set in m_LayerMask.
        if((m_LayerMask.value & (1 << collider.gameObject.layer))== 0)
        {
            return;
        }

        // Colliders that can take damage get m_Damage; anything else in the mask, such as scenery,
        // gets 0.
        ITakeDamage target = (ITakeDamage)(collider.gameObject.GetComponent(typeof(ITakeDamage)));
        if (target != null)
        {
            OnColliderTakeDamage(collider, m_Damage);
        }
        else
        {
            OnColliderTakeDamage(collider, 0f);
        }

        
    }

    protected virtual void OnColliderTakeDamage(Collider collider, float damage)
    {

    }

    protected virtual void DestorySelf()
    {
        LevelManager.Instance.enemySpawnPool.Despawn(this.transform);
    }

    /// <summary>
    /// explosion is the pool key passed to Spawn. The effect lands within 0.1 of the bullet on x
    /// and y.
    /// </summary>
    protected virtual void Explosion()
    {
        Transform t = LevelManager.Instance.enemySpawnPool.Spawn(explosion);
        t.position = this.transform.position + new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), 0);
    }
}
