/*
 * Runs a ground enemy as a per-frame state machine on enemyAI. Build picks the starting state from
 * enemySpeicalAIType, and Update calls the handler for that state while the level is running. A
 * turn has two steps: a handler flips MDirection or sets lookAtTarget, stores the state to resume
 * in lastEnemyAI and enters the turn-around state. RotateLookAtTarget then ends the turn through
 * OnRotateLookAtTargetFinished. Attacks are three-shot bursts counted through animation callbacks,
 * followed by a short advance. The third special type runs a timed coroutine instead.
 */
using System.Collections;
using UnityEngine;

public class Enemy1 : EnemyGroundAI {


	/// <summary>
	/// Shot index within a burst: Attack resets it to 0, AttackFinishCallBack advances it, and
	/// AttackCallBack reads it.
	/// </summary>
	[SerializeField]
	private int attack1Count;

	[SerializeField]
	private float attack1MoveDistance=2;

	public override void Build()
	{
		base.Build();
		// Type2 starts with the HP bar hidden, in the spawn state. Type3 sits in the special
		// state, which Update ignores, so only the coroutine drives it.
		switch (enemySpeicalAIType) {
			case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType1:
				enemyAI=Enemy_GROUND_AI.enemy_ground_normal;
				break;
			case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType2:
				isSpawn=true;
				m_EnemyAIData.hpBar.gameObject.SetActive (false);
				enemyAI=Enemy_GROUND_AI.enemy_ground_spawn;
				break;
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType3:
                enemyAI = Enemy_GROUND_AI.enemy_ground_speical;
                SpecialAI1();
                break;
        }
    }

	protected override void Update()
	{
        // No AI runs before the level starts, after it ends, or while it is paused, reviving or
        // waiting.
        if (!LevelManager.gameIsBegin||LevelManager.gameIsOver||LevelManager.Instance.GameState==Game_State_Enum.S_Pause||LevelManager.Instance.GameState==Game_State_Enum.S_Revice||LevelManager.Instance.GameState==Game_State_Enum.S_Waiting)
			return;
		if (m_EnemyAIData.isDead)
			return;
		base.Update();
		if (enemyAI == Enemy_GROUND_AI.enemy_ground_normal) {			
			Patrol ();
			if (skipFindTargetTime > 0) {
				skipFindTargetTime -= Time.deltaTime;
			} else {
				//还没有开始战斗，要识别是否进入战斗区域
				FindTarget();
			}
		} else if (enemyAI ==Enemy_GROUND_AI.enemy_ground_target) {
            //已经在战斗中,需要判断golem是否还存活着
            FindTarget ();
			// skipTargetState means FindTarget has just started a turn, so Follow and Attack must
			// not replace that state this frame.
			if (!skipTargetState) {
				if (m_Target == null || PlayerController.curPlayer.isDead) {
					//任务丢失，或者主角已死亡
					SetNormalState ();
				} else {
					//已经在战斗中
					Follow ();
				}
			}        
		} else if (enemyAI == Enemy_GROUND_AI.enemy_ground_attack) {
			FindTarget ();
			if (!skipTargetState) {
				if (m_Target == null || PlayerController.curPlayer.isDead) {
					//任务丢失，或者主角已死亡
					SetNormalState ();
				} else {
					//已经在战斗中
					Attack ();
				}
			}
        } else if (enemyAI == Enemy_GROUND_AI.enemy_ground_idle)
        {
            Idle();
        } else if (enemyAI == Enemy_GROUND_AI.enemy_ground_turnAround) {
			//要旋转
			waitToTurnAroundTime -= Time.deltaTime;
			// The turn first waits out waitToTurnAroundTime: 1 s after a patrol, 0.5 s at a wall
			// or ledge, 2 s when the target is behind.
			if (waitToTurnAroundTime <= 0) {
				RotateLookAtTarget ();
			}
        } else if (enemyAI == Enemy_GROUND_AI.enemy_ground_spawn)
        {
            Spawn();
        } else if (enemyAI == Enemy_GROUND_AI.enemy_ground_speical)
        {
        }
    }

	protected override void Patrol()
	{
		MAnimator.SetFloat (ani_MoveSpeed, 1);
		HorizonalForce(m_EnemyAIData.Data.MovementSpeed * (int)MDirection);
		patrolTime -= Time.deltaTime;
		// Reverses when the random timer runs out, or when the facing side reports a wall or has
		// no ground below it.
		if (patrolTime <= 0 || (MDirection == Enemy_Direction.enemy_dir_left && m_ColliderLeft) || (MDirection == Enemy_Direction.enemy_dir_right && m_ColliderRight)
			|| (MDirection == Enemy_Direction.enemy_dir_left && !m_ColliderLeftBelow) || (MDirection == Enemy_Direction.enemy_dir_right && !m_ColliderRightBelow)) {
			waitToTurnAroundTime = 1.0f;
			turnAroundSpeed = 1.0f;
			lookAtTarget = false;
			MDirection = (Enemy_Direction)(-(int)MDirection);
			enemyAI = Enemy_GROUND_AI.enemy_ground_turnAround;
			lastEnemyAI = Enemy_GROUND_AI.enemy_ground_normal;
			patrolTime = Random.Range (2f, 3f);
		}
	
	} 
	
	protected override void Follow()
	{
		//检测是否应该进行转身
		CheckDirection ();
		//判断主角和自己的距离，是否小于攻击距离
		if (m_EnemyAIData.distance > m_EnemyAIData.Data.AttackDistance) {
			// Force is applied only in the idle or move clip, so a playing attack is not slid
			// along.
			if (stateInfo.IsName ("idle") || stateInfo.IsName ("move")) {
				MAnimator.SetFloat (ani_MoveSpeed, 1.0f);
				HorizonalForce (m_EnemyAIData.Data.MovementSpeed * (int)MDirection);
			}
		} else {
			MAnimator.SetFloat (ani_MoveSpeed, 0);
			SetAttackState ();
		}
	}

	protected override void Attack()
	{
		if (m_EnemyAIData.distance > m_EnemyAIData.Data.AttackDistance || !m_Target
			|| (MDirection == Enemy_Direction.enemy_dir_left && m_ColliderLeft) || (MDirection == Enemy_Direction.enemy_dir_right && m_ColliderRight)
			|(MDirection == Enemy_Direction.enemy_dir_left&&!m_ColliderLeftBelow)||(MDirection==Enemy_Direction.enemy_dir_right&&!m_ColliderRightBelow)) {
			SetTargetState ();
		} else {
			// A zero attackStartTime means the enemy has not attacked yet. AttackFinishCallBack
			// also resets it, so the cooldown counts from the last shot's end: with AttackSpeed 2
			// and the third shot ending at t=10, the next burst comes at t=12.
			if (attackStartTime == 0 || (Time.time-attackStartTime)>=m_EnemyAIData.Data.AttackSpeed) {  
				GameAudioManager.PlayBGM(m_EnemyAIData.m_AttackAudio);
				MAnimator.SetTrigger (ani_Attack1);
				attackStartTime = Time.time;
				attack1Count = 0;
				lastEnemyAI = Enemy_GROUND_AI.enemy_ground_attack;
			}
		}
	}

	protected override void FindTarget()
	{
		// In forced-movement levels or forced battles, the player is the target with no range or
		// edge checks.
		if (LevelManager.Instance.GameType == Game_Type_Enum.ForceMoving || isForceBattle)
        {
            m_Target = PlayerController.curPlayer.gameObject;
            SetTargetState();
            skipTargetState = false;
            return;
        }
            //在识别区域内
        if ((MDirection == Enemy_Direction.enemy_dir_left && m_ColliderLeft) || (MDirection == Enemy_Direction.enemy_dir_right && m_ColliderRight)
            || (MDirection == Enemy_Direction.enemy_dir_left && !m_ColliderLeftBelow) || (MDirection == Enemy_Direction.enemy_dir_right && !m_ColliderRightBelow)) { 

			// A wall or ledge ahead drops the target, turns the enemy back to patrol after 0.5 s,
			// and blocks detection for 2 s.
			m_Target = null;
			skipFindTargetTime = 2.0f;
			waitToTurnAroundTime = 0.5f;
			turnAroundSpeed = 1.0f;
			lookAtTarget = false;
			MDirection = (Enemy_Direction)(-(int)MDirection);
			enemyAI = Enemy_GROUND_AI.enemy_ground_turnAround;
			lastEnemyAI = Enemy_GROUND_AI.enemy_ground_normal;
			skipTargetState = true;
		}else if (m_EnemyAIData.distanceX <= m_EnemyAIData.Data.WarningDistanceX && m_EnemyAIData.distanceY <= m_EnemyAIData.Data.WarningDistanceY) {
            //在Y轴 识别范围内
				m_Target = PlayerController.curPlayer.gameObject;
				// The player is inside the warning box when both distanceX and distanceY are
				// within their limits.
				SetTargetState ();
				skipTargetState = false;
		} else {
			//丢失目标
			m_Target = null;
			skipTargetState = false;
		}
	}

	protected override void Spawn()
	{
		// Leaving the spawn state at once keeps Update from calling Spawn again and starting a new
		// tween every frame.
		enemyAI = Enemy_GROUND_AI.enemy_ground_speical;
		MAnimator.SetTrigger(ani_Idle);
		transform.eulerAngles = spawnPoint.localEulerAngles;
		TweenPosition	tp=UITweener.Begin<TweenPosition>(gameObject, 2.5f);
		tp.from = transform.position;
		tp.to = spawnPoint.transform.position;
		tp.onFinished.Add(new EventDelegate(()=> {
			waitToTurnAroundTime = 0.5f;
			turnAroundSpeed = 1.0f;
			lookAtTarget = false;
			MDirection= PlayerController.curPlayer.transform.position.x>=transform.position.x? Enemy_Direction.enemy_dir_right:Enemy_Direction.enemy_dir_left;			
			enemyAI = Enemy_GROUND_AI.enemy_ground_turnAround;
			// OnRotateLookAtTargetFinished sees this marker, shows the HP bar and resumes in the
			// chase state.
			lastEnemyAI = Enemy_GROUND_AI.enemy_ground_spawn;
			Destroy(tp);
		}));
	}

	protected override void CheckDirection()
	{
		if (m_Target) {
			heroX = m_Target.transform.position.x;
			selfX = transform.position.x;
			//判断主角处于怪物的方向
			if ((MDirection == Enemy_Direction.enemy_dir_left && heroX >= selfX) || (MDirection == Enemy_Direction.enemy_dir_right && heroX < selfX)) {
				//需要转向
				waitToTurnAroundTime = 2.0f;
				turnAroundSpeed = 1.0f;
				// The direction is not flipped here. RotateLookAtTarget rechecks the player's side
				// after the wait and flips only if the player is still behind.
				lookAtTarget = true;
				enemyAI = Enemy_GROUND_AI.enemy_ground_turnAround;
				lastEnemyAI = Enemy_GROUND_AI.enemy_ground_target;
			}
		}

	}

	protected override void RotateLookAtTarget()
	{
		if (lookAtTarget && m_Target) {
			//转身之前检查一下，是否需要转身了
			lookAtTarget = false;
			heroX = m_Target.transform.position.x;
			selfX = transform.position.x;
			//判断主角处于怪物的方向
			if ((MDirection == Enemy_Direction.enemy_dir_left && heroX >= selfX) || (MDirection == Enemy_Direction.enemy_dir_right && heroX < selfX)) {
				MDirection = (Enemy_Direction)(-(int)MDirection);
			}
		}
		// Left faces y=270 and right faces y=90. At 180°/s times turnAroundSpeed, a half turn
		// takes 1 s at speed 1 and 0.5 s at speed 2.
		if (MDirection ==Enemy_Direction.enemy_dir_left) {
			transform.localEulerAngles += Vector3.up * 180 * Time.deltaTime * turnAroundSpeed;
			if (transform.localEulerAngles.y >= 270) {
				transform.localEulerAngles = Vector3.up * 270;
				m_EnemyAIData.hpPos.transform.localEulerAngles = new Vector3 (0, 180, 0);
				OnRotateLookAtTargetFinished ();
			}
		} else {
			transform.localEulerAngles -= Vector3.up * 180 * Time.deltaTime * turnAroundSpeed;
			if (transform.localEulerAngles.y <= 90) {
				transform.localEulerAngles =Vector3.up*90;
				m_EnemyAIData.hpPos.transform.localEulerAngles = new Vector3 (0, 0, 0);
				OnRotateLookAtTargetFinished ();
			}
		}
	}

	public  void OnRotateLookAtTargetFinished()
	{
		if(lastEnemyAI==Enemy_GROUND_AI.enemy_ground_spawn) {
			isSpawn = false;
			m_EnemyAIData.hpBar.gameObject.SetActive(true);
			lastEnemyAI = Enemy_GROUND_AI.enemy_ground_target;
		}
		enemyAI = lastEnemyAI;
	}

    public override void AttackCallBack()
    {
        isAttacking = true;
        // The second argument passed to Shoot is forward×-15, zero, then forward×15 for shots 0, 1
        // and 2 of the burst.
        m_Shoot.Shoot(this,
                      attack1Count == 0 ? Vector3.forward * -15 : attack1Count == 1 ? Vector3.zero : Vector3.forward * 15,
                      m_EnemyAIData.m_Bullet, m_EnemyAIData.m_Explosion);
	}

	public override void AttackFinishCallBack()
	{
        attackStartTime = Time.time;
		attack1Count++;
        if (attack1Count == 3)
        {
            isAttacking = false;
            StartCoroutine(AttackChargeAndMove());
        }
    }

    private IEnumerator AttackChargeAndMove()
    {
        float tempStartTime = Time.time;
        // For up to 1.5 s, pushes at half speed while distanceX ≥ attack1MoveDistance: a gap of 3
        // against 2 pushes, 1.5 does not. The move clip or any wall or ledge flag, on either side,
        // ends it early.
        while (Time.time - tempStartTime < 1.5f)
        {
            if (stateInfo.IsName("move") || m_ColliderLeft || m_ColliderRight || !m_ColliderLeftBelow || !m_ColliderRightBelow)
                break;
            if (m_EnemyAIData.distanceX >= attack1MoveDistance)
            {
                HorizonalForce(m_EnemyAIData.Data.MovementSpeed * 0.5f * (int)MDirection);
            }
            yield return new WaitForEndOfFrame();
        }
    }
    protected override void SpecialAI1()
    {
        StartCoroutine(SpeicalAction1());
    }
    private IEnumerator SpeicalAction1()
    {
        // Repeats every specialAttack1CDTime seconds until death. A player behind flips the enemy
        // for a double-speed turn; otherwise the enemy triggers its second attack.
        while (true)
        {
            if (!GameGuideManager.isGuiding && enemyAI != Enemy_GROUND_AI.enemy_ground_turnAround && !PlayerController.curPlayer.isDead)
            {
                if (m_EnemyAIData.isDead)
                    break;
                if (m_EnemyAIData.distance <= m_EnemyAIData.Data.WarningDistanceX)
                {
                    heroX = PlayerController.curPlayer.transform.position.x;
                    selfX = transform.position.x;
                    //判断主角处于怪物的方向
                    if ((MDirection == Enemy_Direction.enemy_dir_left && heroX >= selfX) || (MDirection == Enemy_Direction.enemy_dir_right && heroX < selfX))
                    {
                        //需要转向
                        MDirection = (Enemy_Direction)(-(int)MDirection);
                        waitToTurnAroundTime = 0.5f;
                        turnAroundSpeed = 2.0f;
                        lookAtTarget = true;
                        enemyAI = Enemy_GROUND_AI.enemy_ground_turnAround;
                        lastEnemyAI = Enemy_GROUND_AI.enemy_ground_speical;
                    }
                    else {
                        MAnimator.SetTrigger(ani_Attack2);
                    }
                }
            }
            yield return new WaitForSeconds(specialAttack1CDTime);
        }
    }
    public override void SpecialAttack1CallBack()
    {
        m_Shoot.Shoot(this, Vector3.zero, m_EnemyAIData.m_Bullet, m_EnemyAIData.m_Explosion);
    }
}
