/*
 * A rotating hit effect that is reset each time it is enabled. Its collider is live for only 0.3
 * seconds, and within that window it damages a non-invincible player at most once.
 */
using System.Collections;
using UnityEngine;

public class Boss5Skill3 : MonoBehaviour
{
	[SerializeField]
	private Transform parent;

	[SerializeField]
	private TweenRotation boss5Tr;

	[SerializeField]
	private BoxCollider curCollider;

	private bool damageIsDone;

	private void OnEnable()
	{
		// ResetToBeginning before PlayForward makes a reused pooled object spin again from the
		// start angle.
		boss5Tr.ResetToBeginning();
		boss5Tr.PlayForward();
		curCollider.enabled = true;
		StartCoroutine(DisableCollider());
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
		yield return new WaitForSeconds(0.3f);
		curCollider.enabled = false;
	}
}
