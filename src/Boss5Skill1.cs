/*
 * A laser hit object that keeps its position on one of the boss's laser anchors and damages the
 * player at most once per Build.
 */
using UnityEngine;

public class Boss5Skill1 : MonoBehaviour
{
	private Boss5 parent;

	private int index;

	private bool damageIsDone;

	public void Build(Boss5 _parent, int _index)
	{
		parent = _parent;
		index = _index;
		damageIsDone = false;
	}

	private void Update()
	{
		if (parent != null)
		{
			// The laser snaps to its anchor every frame, so it follows the boss's animated anchor
			// points.
			base.transform.position = parent.skill1pos[index].position;
		}
	}

	private void OnTriggerEnter(Collider collider)
	{
		if (collider.tag.Equals("Player") && !damageIsDone && !PlayerController.curPlayer.invincible)
		{
			PlayerController.curPlayer.TakeDamage(LevelManager.Instance.boss.Data.AttackDamage, DAMAGE_TYPE_ENUM.damage_type_normal);
			damageIsDone = true;
		}
	}
}
