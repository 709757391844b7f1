/*
 * Handles three kinds of shot, picked by type: 1 flies straight for 2 s and explodes, 2 is thrown
 * by a physics impulse and lasts 2 s, and 3 faces the firing direction and lasts 1 s. Explosions
 * place an effect near the bullet and shake the scene camera.
 */
using UnityEngine;

public class Enemy13Bullet : EnemyBullet
{
    public int type;
    [SerializeField]
    private Rigidbody m_Rigidbody;

    public override void Initialze(Enemy_Direction direction, float damage, Vector3 eulerAngles, string _explosion)
    {
        m_Direction = direction;
        m_Damage = damage;
        explosion = _explosion;

        if (type == 1)
        {
            m_LiveTime = 2;
            // A type 1 shot takes the rotation passed in and then moves along its negative right
            // axis each frame.
            transform.eulerAngles = eulerAngles;
        }
        else if (type == 2)
        {
            m_LiveTime = 2;

            m_Rigidbody.velocity = Vector3.zero;
            // Velocity is cleared first so that only this impulse sets the motion; the sideways
            // part grows with the owner's distanceX, e.g. 3 gives 6 sideways and 5 up.
            m_Rigidbody.AddForce(new Vector3(owner.distanceX * 2 * (int)direction, 5, 0), ForceMode.Impulse);
        }
        else if (type == 3)
        {
            m_LiveTime = 1;
            transform.eulerAngles = direction == Enemy_Direction.enemy_dir_right ? Vector3.zero : Vector3.up * 180;
        }


        
    }

    void Update()
    {
        if (type == 1)
        {
            if ((m_LiveTime -= Time.deltaTime) <= 0f)
            {
                Explosion();
                DestorySelf();
            }
            else
            {
                //蓄力炮平移运动
                transform.Translate(-transform.right * Time.deltaTime * moveSpeed, Space.World);
            }
        }
        else
        {
            // Types 2 and 3 disappear at timeout with no explosion.
            if ((m_LiveTime -= Time.deltaTime) <= 0f)
            {
                DestorySelf();
            }
        }
    }

    protected override void OnColliderTakeDamage(Collider collider, float damage)
    {
        if (collider.gameObject.tag == "Player" && !PlayerController.curPlayer.invincible)
        {
            PlayerController.curPlayer.TakeDamage(damage, DAMAGE_TYPE_ENUM.damage_type_normal);
        }

        // Contact does not remove a type 3 shot; it stays until its 1 s life ends.
        if (type != 3)
        {
            Explosion();
            DestorySelf();
        }
    }

    protected override void Explosion()
    {
        //播放特效
        Transform _explosion = LevelManager.Instance.enemySpawnPool.Spawn(explosion);
        _explosion.position = this.transform.position + new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), 0);
        LevelManager.Instance.sceneCamera.StartShake(0.25f, 0.1f);

    }
}
