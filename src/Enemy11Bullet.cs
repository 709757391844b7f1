/*
 * Launches a chain-like projectile that tweens 5 units forward in its facing direction while
 * scaling, keeps the chain texture tiled to its length, and hits the player at most once per
 * launch.
 */
using UnityEngine;

public class Enemy11Bullet : EnemyBullet
{
    public MeshRenderer chain;

    public TweenPosition tp;
    public TweenScale ts;

    Material chainMaterial;

	// Use this for initialization
	void Start ()
    {
        // Caches the renderer's own material instance so that Update can change its tiling.
        chainMaterial = chain.GetComponent<MeshRenderer>().material;
	}

    public override void Initialze(Enemy_Direction direction, float damage, Vector3 eulerAngles, string _explosion)
    {
        m_Direction = direction;
        m_Damage = damage;
        explosion = _explosion;

        //左右方向的调整
        transform.eulerAngles = (m_Direction == Enemy_Direction.enemy_dir_left ? Vector3.up * 180 : Vector3.zero);

        damageIsDone = false;

        tp.from = this.transform.position;
        // The end point is 5 units along the facing, with the direction's integer value giving the
        // sign; both tweens restart from the beginning on each launch.
        tp.to = this.transform.position + Vector3.right * 5 * (int)m_Direction;
        tp.ResetToBeginning();
        tp.PlayForward();
        ts.ResetToBeginning();
        ts.PlayForward();
    }
	// Update is called once per frame
	void Update ()
    {
        // Tiling follows the chain's X scale, e.g. a scale of 3 repeats the texture 3 times
        // instead of stretching it.
        chainMaterial.mainTextureScale = new Vector2(chain.transform.localScale.x, 1);
	
	}

    protected override void OnColliderTakeDamage(Collider collider, float damage)
    {
        if (collider.gameObject.tag == "Player" &&
            !damageIsDone && !PlayerController.curPlayer.invincible)
        {
            PlayerController.curPlayer.TakeDamage(m_Damage, DAMAGE_TYPE_ENUM.damage_type_normal);
            damageIsDone = true;

            Explosion();
        }
    }

    protected override void Explosion()
    {
        //播放特效
        Transform _explosion = LevelManager.Instance.enemySpawnPool.Spawn(explosion);
        // The effect is placed at the player's center with up to 0.1 of random jitter.
        _explosion.position = PlayerController.curPlayer.center.position + new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), 0);

    }
}
