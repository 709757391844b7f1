/*
 * A bullet that lives 2 s and flies along its own right axis. On any hit it damages the player
 * unless the player is invincible, then removes itself.
 */
using UnityEngine;

public class Enemy10Bullet : EnemyBullet {

	public override void Initialze(Enemy_Direction direction, float damage,Vector3 eulerAngles,string _explosion)
	{
		m_Direction = direction;
		m_Damage = damage;
		explosion = _explosion;
		m_LiveTime = 2.0f;
		transform.eulerAngles = eulerAngles;
	}
	
	void Update()
    {
		if ((m_LiveTime -= Time.deltaTime) <= 0) {
			DestorySelf ();
		} else {
			transform.Translate (transform.right * Time.deltaTime * moveSpeed, Space.World);
		}
	}
	
	protected override void OnColliderTakeDamage(Collider collider, float damage)
	{
		if (collider.gameObject.tag == "Player" && !PlayerController.curPlayer.invincible) {
			//击中目标
			PlayerController.curPlayer.TakeDamage(m_Damage, DAMAGE_TYPE_ENUM.damage_type_normal);
			Explosion ();
		}
		// Any reported collider ends the bullet, whether or not it hit the player.
		DestorySelf ();
	}

	protected override void Explosion()
	{
		Transform tempExplosion = LevelManager.Instance.enemySpawnPool.Spawn (explosion);
		// Places the pooled explosion at the player, offset up to 0.1 in x and y.
		tempExplosion.position = PlayerController.curPlayer.transform.position + new Vector3 (Random.Range (-0.1f, 0.1f), Random.Range (-0.1f, 0.1f), 0);
	}


}
