/*
 * A short-lived hit area. Each time it is enabled, it turns on its collider for 0.5 seconds and
 * damages a non-invincible player once at most.
 */
using System.Collections;
using UnityEngine;

public class Boss5Skill4 : MonoBehaviour
{
	[SerializeField]
	private BoxCollider curCollider;

	private bool damageIsDone;

	private void OnEnable()
	{
		curCollider.enabled = true;
		StartCoroutine(DisableCollider());
		// The flag is cleared on every enable, so each reuse from the pool can hit again.
		damageIsDone = false;
	}

	private void OnTriggerEnter(Collider collider)
	{
		if (collider.tag.Equals("Player") && !damageIsDone && !PlayerController.curPlayer.invincible)
		{
			PlayerController.curPlayer.TakeDamage(LevelManager.Instance.boss.Data.AttackDamage, DAMAGE_TYPE_ENUM.damage_type_normal);
			damageIsDone = true;
		}
	}

	private IEnumerator DisableCollider()
	{
		yield return new WaitForSeconds(0.5f);
		curCollider.enabled = false;
	}
}
