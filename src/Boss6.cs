/*
 * Runs a boss that moves back and forth 27 units per pass using a position tween and fires
 * missiles while it moves. Patrol sets the state to Wait and starts the tween. During Wait, after
 * a random 2–2.5 second delay, RandomAttackType pauses the tween, fires one of two attacks and
 * resumes it 1.25 seconds later. When a pass finishes, the handler sets Idle, reverses direction,
 * turns the boss and refills the missile racks. Update then calls Patrol again for the next pass.
 */
using System.Collections;
using UnityEngine;

public class Boss6 : BossAIBase
{
	public GameObject[] leftMissileArray;

	public GameObject[] rightMissileArray;

	public GameObject largeMissile;

	public Transform shootPos1_1;

	public Transform shootPos1_2;

	public Transform shootPos2;

	private int leftSkill1Index;

	private int rightSkill1Index;

	public TweenRotation[] largeMissileTr;

	public TweenPosition bossTp;

	protected override void OnInit()
	{
		bossAIData.OnTarget();
	}

	private void Update()
	{
		// The boss freezes while paused, reviving, waiting or dead.
		if (LevelManager.Instance.GameState == Game_State_Enum.S_Pause || LevelManager.Instance.GameState == Game_State_Enum.S_Revice || LevelManager.Instance.GameState == Game_State_Enum.S_Waiting || bossAIData.isDead)
		{
			return;
		}
		RandomAttackType();
		if (currentAction == Boss_Action_Enum.Idle)
		{
			Patrol(1f);
		}
	}

	protected override void Patrol(float movementRate = 1f)
	{
		currentAction = Boss_Action_Enum.Wait;
		// Patrol runs on every pass, so the finish handler is added only once; otherwise it would
		// pile up and run several times.
		if (bossTp.onFinished.Count == 0)
		{
			bossTp.AddOnFinished(delegate
			{
				currentAction = Boss_Action_Enum.Idle;
				// Negating the direction's integer value flips which way the next pass goes. The
				// same value, multiplied by 90, sets the boss's facing.
				currentDirection = (Boss_Direction_Enum)(-(int)currentDirection);
				base.transform.localEulerAngles = Vector3.up * 90f * (int)currentDirection;
				leftSkill1Index = 0;
				rightSkill1Index = 0;
				// Both racks are refilled in one loop over the left array's length, so the right
				// array must be at least that long.
				for (int i = 0; i < leftMissileArray.Length; i++)
				{
					leftMissileArray[i].SetActive(true);
					rightMissileArray[i].SetActive(true);
				}
				largeMissile.SetActive(true);
			});
		}
		bossTp.from = base.transform.position;
		// Each pass covers 27 units along x, with the direction's sign setting left or right.
		bossTp.to = base.transform.position + (int)currentDirection * Vector3.right * 27f;
		bossTp.ResetToBeginning();
		bossTp.PlayForward();
		idleTime = Random.Range(2f, 2.5f);
		idleStartTime = Time.time;
	}

	protected override IEnumerator Attack1Yield()
	{
		// Disabling the tween freezes the boss mid-pass. PlayForward later resumes it, and only
		// when it finishes does the state return to Idle.
		bossTp.enabled = false;
		currentAction = Boss_Action_Enum.Attack1;
		Attack1CallBack();
		yield return new WaitForSeconds(1.25f);
		bossTp.PlayForward();
	}

	private void Attack1CallBack()
	{
		// Left-facing shots start at shootPos1_2 and others at shootPos1_1, turned to face the
		// direction of travel.
		LevelManager.Instance.enemySpawnPool.Spawn("Boss6Skill1", (currentDirection == Boss_Direction_Enum.Boss_Direction_Left) ? shootPos1_2.position : shootPos1_1.position, Quaternion.Euler(Vector3.up * (int)currentDirection * 90f)).GetComponent<Boss6Skill1>().Build(currentDirection);
		if (currentDirection == Boss_Direction_Enum.Boss_Direction_Left)
		{
			leftMissileArray[leftSkill1Index].SetActive(false);
			// Each shot hides the next missile on that side's rack. The index returns to 0 when
			// the pass finishes.
			leftSkill1Index++;
		}
		else
		{
			rightMissileArray[rightSkill1Index].SetActive(false);
			rightSkill1Index++;
		}
	}

	protected override IEnumerator Attack2Yield()
	{
		bossTp.enabled = false;
		currentAction = Boss_Action_Enum.Attack2;
		Attack2CallBack();
		yield return new WaitForSeconds(1.25f);
		bossTp.PlayForward();
	}

	private void Attack2CallBack()
	{
		LevelManager.Instance.enemySpawnPool.Spawn("Boss6Skill2", shootPos2.position, Quaternion.Euler(Vector3.up * (int)currentDirection * 90f)).GetComponent<Boss6Skill2>().Build();
		largeMissile.SetActive(false);
		for (int i = 0; i < largeMissileTr.Length; i++)
		{
			largeMissileTr[i].ResetToBeginning();
			largeMissileTr[i].PlayForward();
		}
	}

	private void RandomAttackType()
	{
		// Attacks start only during Wait, and the attack sets a new state. That allows at most one
		// attack per pass.
		if (currentAction != Boss_Action_Enum.Wait || Time.time - idleStartTime < idleTime)
		{
			return;
		}
		// Random.Range(1, 101) returns 1 to 100, so 1 to 50 gives Attack1 and 51 to 100 gives
		// Attack2, an even split.
		switch ((Random.Range(1, 101) <= 50) ? 1 : 2)
		{
		case 1:
			StartCoroutine(Attack1Yield());
			break;
		case 2:
			StartCoroutine(Attack2Yield());
			break;
		}
	}
}
