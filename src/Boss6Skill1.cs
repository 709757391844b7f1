/*
 * A missile that first drops straight down to just above the player's ground height and then flies
 * 25 units horizontally. If the player is already behind it, it first turns around with the
 * rotation tween. Touching a non-invincible player deals the boss's damage, shakes the camera,
 * spawns an explosion and despawns the missile.
 */
using UnityEngine;

public class Boss6Skill1 : MonoBehaviour
{
	public TweenRotation tr;

	private Boss_Direction_Enum curDirection;

	private TweenPosition[] tp = new TweenPosition[0];

	public void Build(Boss_Direction_Enum direction)
	{
		curDirection = direction;
		if (tp.Length == 0)
		{
			// The two TweenPosition components are read once and kept. The object needs at least
			// two: [0] for the drop and [1] for the flight.
			tp = GetComponents<TweenPosition>();
		}
		tp[0].from = base.transform.position;
		// The drop ends 0.2 to 1 unit above the player's terrainHeight, keeping the spawn's x and
		// z.
		tp[0].to = new Vector3(base.transform.position.x, PlayerController.curPlayer.terrainHeight + Random.Range(0.2f, 1f), base.transform.position.z);
		tp[0].ResetToBeginning();
		tp[0].PlayForward();
		// Handlers are added only on the first Build. They read the curDirection field, so a
		// reused missile uses the latest direction.
		if (tp[0].onFinished.Count == 0)
		{
			tp[0].AddOnFinished(delegate
			{
				// This checks whether the player is behind the missile relative to its direction.
				// For example, facing Left at x 5 with the player at x 8 means 5 < 8, so the
				// missile turns and then flies the other way.
				if ((curDirection == Boss_Direction_Enum.Boss_Direction_Left && base.transform.position.x < PlayerController.curPlayer.transform.position.x) || (curDirection == Boss_Direction_Enum.Boss_Direction_Right && base.transform.position.x > PlayerController.curPlayer.transform.position.x))
				{
					tr.from = (int)curDirection * Vector3.up * 90f;
					// The rotation goes from +90 to -90 degrees times the direction, a half turn
					// about y.
					tr.to = -(int)curDirection * Vector3.up * 90f;
					tr.ResetToBeginning();
					tr.PlayForward();
					if (tr.onFinished.Count == 0)
					{
						tr.AddOnFinished(delegate
						{
							tp[1].from = base.transform.position;
							tp[1].to = base.transform.position + -(int)curDirection * Vector3.right * 25f;
							tp[1].ResetToBeginning();
							tp[1].PlayForward();
						});
					}
				}
				else
				{
					tp[1].from = base.transform.position;
					tp[1].to = base.transform.position + (int)curDirection * Vector3.right * 25f;
					tp[1].ResetToBeginning();
					tp[1].PlayForward();
				}
			});
		}
	}

	private void OnTriggerEnter(Collider collider)
	{
		if (collider.tag.Equals("Player") && !PlayerController.curPlayer.invincible)
		{
			PlayerController.curPlayer.TakeDamage(LevelManager.Instance.boss.Data.AttackDamage, DAMAGE_TYPE_ENUM.damage_type_normal);
			LevelManager.Instance.sceneCamera.StartShake(0.25f, 0.1f);
			Transform explosion = LevelManager.Instance.enemySpawnPool.Spawn("Effect_Explosion", base.transform.position, Quaternion.identity);
			explosion.GetComponent<ExplosionEffect>().Build(LevelManager.Instance.boss.Data.AttackDamage, 0.3f, false, 0f, false);
			LevelManager.Instance.enemySpawnPool.Despawn(base.transform);
		}
	}
}
