/*
 * Spawns a boss skill at the boss's position and slides it toward a point near the player, marking
 * that point with a warning. OnEnable picks the target and Update eases toward it each frame.
 * FireCallBack shakes the camera and places an explosion that deals the boss's attack damage.
 */
using UnityEngine;

public class Boss4Skill3 : MonoBehaviour
{
	[SerializeField]
	private Transform bullet;

	[SerializeField]
	private Transform explosionPos;

	private Vector3 targetPos;

	private void OnEnable()
	{
		if (LevelManager.Instance && LevelManager.Instance.boss)
		{
			base.transform.position = LevelManager.Instance.boss.transform.position;
			// Target x is the player's x plus a random offset in [-5, 5], kept at the boss's
			// height. If the level manager or boss is missing, targetPos keeps its last value,
			// which starts as zero.
			targetPos = new Vector3(PlayerController.curPlayer.transform.position.x + Random.Range(-5f, 5f), LevelManager.Instance.boss.transform.position.y, 0f);
			Transform warning = LevelManager.Instance.enemySpawnPool.Spawn("BossSkillAirWarning");
			warning.position = new Vector3(targetPos.x, base.transform.position.y, base.transform.position.z);
		}
	}

	private void Update()
	{
		// Lerp by deltaTime*3 moves a share of the remaining gap each frame, so the approach slows
		// as it nears the target. At 60 fps that is about 5% per frame.
		base.transform.position = Vector3.Lerp(base.transform.position, targetPos, Time.deltaTime * 3f);
	}

	public void FireCallBack()
	{
		LevelManager.Instance.sceneCamera.StartShake(0.1f, 0.1f);
		Transform explosion = LevelManager.Instance.enemySpawnPool.Spawn("Effect_Explosion");
		explosion.GetComponent<ExplosionEffect>().Build(LevelManager.Instance.boss.Data.AttackDamage, 0.3f, false, 0f, false);
		explosion.transform.position = explosionPos.position + Vector3.up * 0.25f;
	}

	private void OnDisable()
	{
		// Puts the bullet back at a fixed local offset, so the pooled object starts from the same
		// place when it is enabled again.
		bullet.transform.localPosition = new Vector3(0f, 25.05f, 1.067f);
	}
}
