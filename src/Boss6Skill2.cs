using UnityEngine;

public class Boss6Skill2 : MonoBehaviour
{
	public TweenPosition tp;

	public TweenRotation tr;

	private bool follow;

	private float liveTime;

	private Vector3 dir;

	private float attackAngle;

	/// <summary>
	/// Starts a homing missile. It first sinks 0.25 to 0.5 units, and when that tween finishes it
	/// starts chasing the player.
	/// </summary>
	public void Build()
	{
		follow = false;
		// The 5-second lifetime only counts down after the sink finishes, since Update returns
		// early until follow is true.
		liveTime = 5f;
		tp.from = base.transform.position;
		tp.to = base.transform.position - Vector3.up * Random.Range(0.25f, 0.5f);
		tp.ResetToBeginning();
		tp.PlayForward();
		if (tp.onFinished.Count == 0)
		{
			tp.AddOnFinished(delegate
			{
				// Added only on the first Build, so reused missiles do not get extra handlers.
				follow = true;
			});
		}
	}

	private void Update()
	{
		if (!follow)
		{
			return;
		}
		liveTime -= Time.deltaTime;
		if (liveTime <= 0f)
		{
			// When the lifetime runs out, the missile explodes where it is, with a stronger shake
			// than on a direct hit.
			LevelManager.Instance.sceneCamera.StartShake(0.25f, 0.1f);
			Transform explosion = LevelManager.Instance.enemySpawnPool.Spawn("Effect_Explosion", base.transform.position, Quaternion.identity);
			explosion.GetComponent<ExplosionEffect>().Build(LevelManager.Instance.boss.Data.AttackDamage, 0.3f, false, 0f, false);
			LevelManager.Instance.enemySpawnPool.Despawn(base.transform);
		}
		dir = (PlayerController.curPlayer.center.position - base.transform.position).normalized;
		// Moves at 2.5 units per second toward the player's center; dir is a world direction, so
		// it is applied in world space, whatever the missile's rotation.
		base.transform.Translate(dir * Time.deltaTime * 2.5f, Space.World);
		// attackAngle is the angle of the line to the player measured from horizontal, in 0 to 90
		// degrees, since both offsets are absolute.
		attackAngle = Mathf.Atan2(Mathf.Abs(PlayerController.curPlayer.center.position.y - base.transform.position.y), Mathf.Abs(PlayerController.curPlayer.center.position.x - base.transform.position.x)) * Mathf.Rad2Deg;
		// The x rotation is built from the signs of dir, with y fixed at -90. For example, a
		// target up-right at 45° gives 45 + 180 = 225. A target down-left at 30° gives -(180 - 30)
		// + 180 = 30.
		base.transform.localEulerAngles = ((dir.x >= 0f) ? new Vector3(attackAngle * ((dir.y >= 0f) ? 1 : (-1)) + 180f, -90f) : new Vector3(-(180f - attackAngle) * ((dir.y >= 0f) ? (-1) : 1) + 180f, -90f));
	}

	private void OnTriggerEnter(Collider collider)
	{
		if (collider.tag.Equals("Player") && !PlayerController.curPlayer.invincible)
		{
			PlayerController.curPlayer.TakeDamage(LevelManager.Instance.boss.Data.AttackDamage, DAMAGE_TYPE_ENUM.damage_type_normal);
			LevelManager.Instance.sceneCamera.StartShake(0.1f, 0.1f);
			Transform explosion = LevelManager.Instance.enemySpawnPool.Spawn("Effect_Explosion", base.transform.position, Quaternion.identity);
			explosion.GetComponent<ExplosionEffect>().Build(LevelManager.Instance.boss.Data.AttackDamage, 0.3f, false, 0f, false);
			LevelManager.Instance.enemySpawnPool.Despawn(base.transform);
		}
	}
}
