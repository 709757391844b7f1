/*
 * A bullet whose serialized type picks its behavior. Type 1 turns to its direction and deals its
 * own normal damage. For Enemy colliders it uses that enemy's defense and dodge, and for Target
 * colliders the boss part's data; the explosion plays, but the bullet stays active. Other types
 * rotate the parent to the angle and reset to the parent's origin. On an Enemy or Target hit they
 * run the base damage, explode and deactivate. Only type 2 also moves along its right axis each
 * frame.
 */
using UnityEngine;

public class Bullet2 : BulletBase
{
	[SerializeField]
	private int type = 0;

	public override void Initialize (float angle, string explosionName)
	{
		base.Initialize (angle, explosionName);
		if (this.type == 1)
		{
			RotateByDirection();
			GameAudioManager.PlayBGM ("attack2_1");
		}
		else
		{
			this.transform.parent.eulerAngles = Vector3.forward * angle;
			gameObject.SetActive (true);
			this.transform.localPosition = Vector3.zero;
			GameAudioManager.PlayBGM ("attack2_2");
		}
		
	}
	protected override void OnUpdate (float at)
	{
		if (this.type == 2) {
			this.transform.Translate (this.transform.right * Time.deltaTime * this.speed, Space.World);
		}
	}
	protected override void ColliderTakeDamage(Collider collider)
	{
		if (this.type == 1) {
			if (collider.tag.Equals ("Enemy")) {
				EnemyAIData enemyData = collider.GetComponent<EnemyAIData> ();
				bool isCrit = false;
				float realDamage = PlayerController.curPlayer.GetRealAttackDamage (DAMAGE_TYPE_ENUM.damage_type_normal, enemyData.Data.Defense, enemyData.Data.Dodge, out isCrit);
				collider.GetComponent<ITakeDamage> ().TakeDamage (realDamage, isCrit == true ? DAMAGE_TYPE_ENUM.damage_type_critical : DAMAGE_TYPE_ENUM.damage_type_normal);
				ShowExplosion (collider);
			} else if (collider.tag.Equals ("Target")) {
				BossHurtPart bossHurtPart = collider.GetComponent<BossHurtPart> ();
				bool isCrit = false;
				float realDamage = PlayerController.curPlayer.GetRealAttackDamage (DAMAGE_TYPE_ENUM.damage_type_normal, bossHurtPart.bossAIData.Data.Defense, bossHurtPart.bossAIData.Data.Dodge, out isCrit);
				bossHurtPart.takeDamage.TakeDamage (realDamage, isCrit == true ? DAMAGE_TYPE_ENUM.damage_type_critical : DAMAGE_TYPE_ENUM.damage_type_normal);
				ShowExplosion (null);
			}
		} else {
			base.ColliderTakeDamage (collider);
			if (collider.gameObject.tag.Equals ("Enemy") || collider.gameObject.tag.Equals ("Target"))
			{
				ShowExplosionAndDestory (collider);
			}
		}
	}

	protected override void ShowExplosionAndDestory (Collider collider)
	{
		ShowExplosion (collider);
		// The object is deactivated, not destroyed; the non-type-1 branch of Initialize turns it
		// back on.
		gameObject.SetActive (false);
	}
}
