/*
 * Applies one hit of explosion damage to the player. Build sets the damage, trigger radius and
 * knock-up, and enables the sphere trigger for disableTime seconds. OnTriggerEnter then damages
 * the player at most once while the trigger is enabled, and OnDisable resets state for reuse.
 */
using System;
using System.Collections;
using UnityEngine;

public class ExplosionEffect : MonoBehaviour
{
	public void Build(float _damage, float _explosionRadius, bool _damageIsDone, float disableTime, bool _needKnockUp)
	{
		this.damage = _damage;
		this.curCollider.radius = _explosionRadius;
		// Passing true here makes the explosion harmless, since OnTriggerEnter only acts while
		// this is false.
		this.damageIsDone = _damageIsDone;
		base.StartCoroutine(this.DisableCollider(disableTime));
		this.needKnockUp = _needKnockUp;
	}

	private void OnTriggerEnter(Collider collider)
	{
		if (collider.tag.Equals("Player") && !this.damageIsDone && !PlayerController.curPlayer.invincible)
		{
			// Set before dealing damage so that later contacts in the same window are ignored.
			this.damageIsDone = true;
			PlayerController.curPlayer.TakeDamage(this.damage, DAMAGE_TYPE_ENUM.damage_type_normal);
			if (this.needKnockUp && PlayerController.curPlayer.m_ColliderButtom && PlayerController.curPlayer.roleState != RoleState.jumping)
			{
				PlayerController.curPlayer.KnockedIntoTheAir();
			}
		}
	}

	private IEnumerator DisableCollider(float disableTime)
	{
		this.curCollider.enabled = true;
		yield return new WaitForSeconds(disableTime);
		this.curCollider.enabled = false;
		yield break;
	}

	private void OnDisable()
	{
		this.damage = 0f;
		this.curCollider.radius = 0.5f;
		this.damageIsDone = true;
	}

	[SerializeField]
	private float damage;

	[SerializeField]
	private SphereCollider curCollider;

	private bool damageIsDone;

	private bool needKnockUp;
}
