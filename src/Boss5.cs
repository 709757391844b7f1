/*
 * Runs a boss that enters with a short show-up sequence and then, after each idle period, picks
 * one of four attacks at random. OnInit starts ShowUp, which waits one second, fires the show-up
 * trigger and plays the tween toward storyTPPos. ShowUpCallBack then sets isReady, and only after
 * that does Update start choosing attacks. Each AttackNYield sets currentAction and an animator
 * flag, places an area warning and waits. It then calls AttackCallBack, which returns the boss to
 * Idle and restarts the idle timer. The matching AttackNCallBack methods spawn the pooled hit
 * objects, using currentSide or laserPosition to pick the variant.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss5 : BossAIBase
{
	/// <summary>
	/// The values -1 and 1 are used as signs, for example to mirror the Attack3 effect's scale.
	/// </summary>
	public enum Boss_Side_Enum
	{
		Nothing = 0,
		Boss_Side_Left = -1,
		Boss_Side_Right = 1
	}

	public enum Laser_Position_Enum
	{
		Nothing = 0,
		Laser_Position_Left = 1,
		Laser_Position_Middle,
		Laser_Position_Right
	}

	[SerializeField]
	protected Boss_Side_Enum currentSide;

	[SerializeField]
	protected Laser_Position_Enum laserPosition;

	/// <summary>
	/// Fixed world position that the show-up tween moves the boss to.
	/// </summary>
	private Vector3 storyTPPos = new Vector3(96.52f, -11.94f, 4.61f);

	[SerializeField]
	private TweenPosition boss5Tp;

	public List<Transform> skill1pos;

	public List<Transform> skillWarning1pos;

	/// <summary>
	/// The Attack2 effect is kept here so OnDie can despawn it while it is still attached to the
	/// boss.
	/// </summary>
	private Transform skill2;

	public Transform skill2pos;

	public Transform skillWarning3pos;

	public List<Transform> skill4pos;

	private bool isReady;

	protected override void OnInit()
	{
		attackTypeList = new List<int>
		{
			1,
			2,
			3,
			4
		};
		StartCoroutine(ShowUp());
		currentSide = Boss_Side_Enum.Boss_Side_Left;
		// The tween runs from wherever the boss was placed at init to storyTPPos.
		boss5Tp.from = base.transform.position;
		boss5Tp.to = storyTPPos;
	}

	private void Update()
	{
		if (LevelManager.Instance.GameState != Game_State_Enum.S_Pause && !bossAIData.isDead && isReady)
		{
			// The animator state is read every frame while active; only the idle and timing checks
			// in RandomAttackType decide when an attack starts.
			stateInfo = bossControll.MAnimator.GetCurrentAnimatorStateInfo(0);
			RandomAttackType();
		}
	}

	private IEnumerator ShowUp()
	{
		yield return new WaitForSeconds(1f);
		bossControll.MAnimator.SetTrigger("showup");
		boss5Tp.PlayForward();
	}

	public void ShowUpCallBack()
	{
		isReady = true;
		idleStartTime = Time.time;
	}

	public void ShowUpCallBack1()
	{
		Transform showUp = LevelManager.Instance.enemySpawnPool.Spawn("Boss5ShowUp1");
		showUp.position = base.transform.position;
	}

	public void ShowUpCallBack2()
	{
		Transform showUp = LevelManager.Instance.enemySpawnPool.Spawn("Boss5ShowUp2");
		showUp.position = base.transform.position;
	}

	protected override IEnumerator Attack1Yield()
	{
		MirrorBoss();
		currentAction = Boss_Action_Enum.Attack1;
		bossControll.MAnimator.SetBool(bossControll.ani_Attack1, true);
		Transform warning = LevelManager.Instance.enemySpawnPool.Spawn("BossSkillAreaWarning");
		// If the player is more than 2 units away horizontally, the side laser is used; otherwise
		// the middle one is. For example, player x 10 and boss x 15 gives a gap of 5, which is
		// more than 2, with the player on the left. That chooses Left, trigger suffix "_1" and
		// warning point 0.
		if (Mathf.Abs(PlayerController.curPlayer.transform.position.x - base.transform.position.x) > 2f)
		{
			laserPosition = ((PlayerController.curPlayer.transform.position.x < base.transform.position.x) ? Laser_Position_Enum.Laser_Position_Left : Laser_Position_Enum.Laser_Position_Right);
			bossControll.MAnimator.SetTrigger(bossControll.ani_Attack1 + ((PlayerController.curPlayer.transform.position.x < base.transform.position.x) ? "_1" : "_3"));
			// The warning point index follows the laser: Left uses 0, Right uses 2, and Middle
			// uses 1 below.
			warning.position = skillWarning1pos[(laserPosition != Laser_Position_Enum.Laser_Position_Left) ? 2 : 0].position;
		}
		else
		{
			laserPosition = Laser_Position_Enum.Laser_Position_Middle;
			bossControll.MAnimator.SetTrigger(bossControll.ani_Attack1 + "_2");
			warning.position = skillWarning1pos[1].position;
		}
		warning.localScale = new Vector3(1f, 4f, 1f);
		// After 1.5 seconds the boss goes back to idle, whether or not Attack1CallBack has fired.
		yield return new WaitForSeconds(1.5f);
		AttackCallBack();
	}

	public void Attack1CallBack()
	{
		Transform laser1 = LevelManager.Instance.enemySpawnPool.Spawn("Boss5Skill1");
		// The two lasers get indices 0 and 1. Each then follows skill1pos at that index every
		// frame, so both lists need at least two entries.
		laser1.GetComponent<Boss5Skill1>().Build(this, 0);
		Transform laser2 = LevelManager.Instance.enemySpawnPool.Spawn("Boss5Skill1");
		laser2.GetComponent<Boss5Skill1>().Build(this, 1);
		// Each laser's angle depends on the side chosen in Attack1Yield; Right also tilts both
		// lasers on the y axis.
		switch (laserPosition)
		{
		case Laser_Position_Enum.Laser_Position_Left:
			laser1.transform.localEulerAngles = Vector3.forward * 75f;
			laser2.transform.localEulerAngles = Vector3.forward * 57f;
			break;
		case Laser_Position_Enum.Laser_Position_Middle:
			laser1.transform.localEulerAngles = Vector3.forward * 100f;
			laser2.transform.localEulerAngles = Vector3.forward * 78f;
			break;
		case Laser_Position_Enum.Laser_Position_Right:
			laser1.transform.localEulerAngles = new Vector3(0f, 11f, 120f);
			laser2.transform.localEulerAngles = new Vector3(0f, 52f, 105f);
			break;
		}
		bossControll.MAnimator.SetBool(bossControll.ani_Attack1, false);
	}

	protected override IEnumerator Attack2Yield()
	{
		currentAction = Boss_Action_Enum.Attack2;
		bossControll.MAnimator.SetBool(bossControll.ani_Attack2, true);
		yield return new WaitForSeconds(2f);
		AttackCallBack();
	}

	public void Attack2CallBack()
	{
		skill2 = LevelManager.Instance.enemySpawnPool.Spawn("Boss5Skill2");
		skill2.parent = LevelManager.Instance.enemySpawnPool.transform;
		TweenPosition tp = UITweener.Begin<TweenPosition>(skill2.gameObject, 1f);
		// Subtracting (14, -6.5, -1) starts the effect 14 units left of the boss, 6.5 up and 1
		// further on z. It then tweens over 1 second to 6.3 units left at the same height and
		// depth.
		skill2.position = base.transform.position - new Vector3(14f, -6.5f, -1f);
		tp.from = skill2.position;
		tp.to = base.transform.position - new Vector3(6.3f, -6.5f, -1f);
		// Once the tween ends, the effect is parented to skill2pos so it moves with the boss, and
		// the temporary tween component is removed.
		tp.AddOnFinished(delegate
		{
			skill2.parent = skill2pos;
			Object.Destroy(tp);
		});
	}

	protected override IEnumerator Attack3Yield()
	{
		MirrorBoss();
		currentAction = Boss_Action_Enum.Attack3;
		bossControll.MAnimator.SetBool(bossControll.ani_Attack3, true);
		// currentSide was just set by MirrorBoss: Left uses the "_1" variant, and any other value
		// uses "_2".
		bossControll.MAnimator.SetTrigger(bossControll.ani_Attack3 + ((currentSide != Boss_Side_Enum.Boss_Side_Left) ? "_2" : "_1"));
		Transform warning = LevelManager.Instance.enemySpawnPool.Spawn("BossSkillAreaWarning");
		warning.position = skillWarning3pos.position;
		warning.localScale = new Vector3(6.75f, 2.3f, 1f);
		yield return new WaitForSeconds(3f);
		AttackCallBack();
	}

	public void Attack3CallBack()
	{
		Transform skill3 = LevelManager.Instance.enemySpawnPool.Spawn("Boss5Skill3");
		skill3.position = base.transform.position;
		// The x scale is the negated side sign, so Left (-1) gives 1 and Right (1) gives -1,
		// mirroring the effect toward the player.
		skill3.transform.localScale = new Vector3(-(int)currentSide, 1f, 1f);
	}

	protected override IEnumerator Attack4Yield()
	{
		MirrorBoss();
		currentAction = Boss_Action_Enum.Attack4;
		bossControll.MAnimator.SetBool(bossControll.ani_Attack4, true);
		bossControll.MAnimator.SetTrigger(bossControll.ani_Attack4 + ((currentSide != Boss_Side_Enum.Boss_Side_Left) ? "_2" : "_1"));
		Transform warning = LevelManager.Instance.enemySpawnPool.Spawn("BossSkillAreaWarning");
		// Left uses skill4pos[0] and any other side uses skill4pos[1]. Attack4CallBack uses the
		// same index, so the hit lands where the warning was shown.
		warning.position = skill4pos[(currentSide != Boss_Side_Enum.Boss_Side_Left) ? 1 : 0].position;
		warning.localScale = new Vector3(2.65f, 2.3f, 1f);
		yield return new WaitForSeconds(2f);
		AttackCallBack();
	}

	public void Attack4CallBack()
	{
		Transform skill4 = LevelManager.Instance.enemySpawnPool.Spawn("Boss5Skill4");
		skill4.position = skill4pos[(currentSide != Boss_Side_Enum.Boss_Side_Left) ? 1 : 0].position;
	}

	public void AttackCallBack()
	{
		idleStartTime = Time.time;
		currentAction = Boss_Action_Enum.Idle;
		bossControll.MAnimator.SetBool(bossControll.ani_Attack1, false);
		bossControll.MAnimator.SetBool(bossControll.ani_Attack2, false);
		bossControll.MAnimator.SetBool(bossControll.ani_Attack3, false);
		bossControll.MAnimator.SetBool(bossControll.ani_Attack4, false);
		bossControll.MAnimator.SetFloat(bossControll.ani_MoveSpeed, 0f);
		TurnAround();
	}

	private void RandomAttackType()
	{
		// Nothing is chosen while an attack runs or before idleTime seconds have passed since the
		// last idle start.
		if (currentAction != Boss_Action_Enum.Idle || Time.time - idleStartTime < idleTime)
		{
			return;
		}
		// The integer Random.Range excludes its upper bound, so each of the four entries has a 1
		// in 4 chance.
		switch (attackTypeList[Random.Range(0, attackTypeList.Count)])
		{
		case 1:
			StartCoroutine(Attack1Yield());
			break;
		case 2:
			StartCoroutine(Attack2Yield());
			break;
		case 3:
			StartCoroutine(Attack3Yield());
			break;
		case 4:
			StartCoroutine(Attack4Yield());
			break;
		}
	}

	private void MirrorBoss()
	{
		// Left means the player is at a smaller x than the boss; equal x counts as Right.
		currentSide = ((PlayerController.curPlayer.transform.position.x < base.transform.position.x) ? Boss_Side_Enum.Boss_Side_Left : Boss_Side_Enum.Boss_Side_Right);
	}

	protected override void OnDie()
	{
		if (skill2 != null)
		{
			// After its tween, the Attack2 effect is a child of skill2pos. It is moved back under
			// the pool before despawning, and the reference is cleared so a later death does not
			// despawn it twice.
			skill2.transform.parent = LevelManager.Instance.enemySpawnPool.transform;
			LevelManager.Instance.enemySpawnPool.Despawn(skill2);
			skill2 = null;
		}
		base.OnDie();
	}
}
