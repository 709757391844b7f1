/*
 * Runs another ground enemy's per-frame state machine, whose special types use fixed animations
 * and facings. Combat goes through the inherited FindTarget, CheckDirection and
 * RotateLookAtTarget. Normal and special attack callbacks share one counter, so a bullet comes out
 * only on every third call.
 */
using UnityEngine;

public class Enemy10 : EnemyGroundAI {

	/// <summary>
	/// Shared by all attack callbacks; each third increment fires a bullet.
	/// </summary>
	private int attackCount;

	[SerializeField]
	private Transform shootPos2;

	[SerializeField]
	private Transform pelvis;//骨盆

	public override void Build()
	{
		base.Build();
		attackCount = 0;
		// Types 2 to 4 play a fixed attack animation in the patrol state. Types 3 and 4 also take
		// a fixed facing, left or right.
		switch (enemySpeicalAIType) {
		case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType1:
			enemyAI=Enemy_GROUND_AI.enemy_ground_normal;
			break;
		case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType2:
			enemyAI=Enemy_GROUND_AI.enemy_ground_patrol;
			MAnimator.SetTrigger (ani_Attack2);
			break;
		case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType3:
			enemyAI=Enemy_GROUND_AI.enemy_ground_patrol;
			MAnimator.SetTrigger (ani_Attack3);
			MDirection = Enemy_Direction.enemy_dir_left;
			RotateLookAtTarget ();
			break;
		case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType4:
			enemyAI=Enemy_GROUND_AI.enemy_ground_patrol;
			MAnimator.SetTrigger (ani_Attack4);
			MDirection = Enemy_Direction.enemy_dir_right;
			RotateLookAtTarget ();
			break;
		case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType5:
			isSpawn=true;
			m_EnemyAIData.hpBar.gameObject.SetActive (false);
			enemyAI=Enemy_GROUND_AI.enemy_ground_spawn;
			break;
		}
	}

	protected override void Update()
	{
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
        } else if (enemyAI == Enemy_GROUND_AI.enemy_ground_patrol)
        {
            Move();
        } else if (enemyAI == Enemy_GROUND_AI.enemy_ground_speical)
        {
                                    
        } else if (enemyAI == Enemy_GROUND_AI.enemy_ground_spawn)
        {
            Spawn();
        }
    }
	protected override void Move()
	{
		HorizonalForce(m_EnemyAIData.Data.MovementSpeed * (int)MDirection);
		// Types 3 and 4 keep pushing in their fixed direction; the other types reverse at a wall
		// or ledge.
		if (enemySpeicalAIType != Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType3 && enemySpeicalAIType != Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType4)
		{
			if ((MDirection == Enemy_Direction.enemy_dir_left && m_ColliderLeft) || (MDirection == Enemy_Direction.enemy_dir_right && m_ColliderRight)
				     || (MDirection == Enemy_Direction.enemy_dir_left && !m_ColliderLeftBelow) || (MDirection == Enemy_Direction.enemy_dir_right && !m_ColliderRightBelow))
			{
				MDirection = (Enemy_Direction)(-(int)MDirection);	
				RotateLookAtTarget();
			}
		}
	}
	
	protected override void Follow()
	{
		//检测是否应该进行转身
		CheckDirection ();
		RotateLookAtTarget ();
		//判断主角和自己的距离，是否小于攻击距离
		if (m_EnemyAIData.distance > m_EnemyAIData.Data.AttackDistance) {
			if (!stateInfo.IsName ("move")) {
				MAnimator.SetFloat (ani_MoveSpeed, 1.0f);
			}
			HorizonalForce (m_EnemyAIData.Data.MovementSpeed * (int)MDirection);
		} else {
			MAnimator.SetFloat (ani_MoveSpeed, 0);
			SetAttackState ();
		}
	}
	
	protected override void Attack()
	{
		CheckDirection ();
		RotateLookAtTarget ();
		if (m_EnemyAIData.distance > m_EnemyAIData.Data.AttackDistance || !m_Target
		    || (MDirection == Enemy_Direction.enemy_dir_left && m_ColliderLeft) || (MDirection == Enemy_Direction.enemy_dir_right && m_ColliderRight)
		    || (MDirection == Enemy_Direction.enemy_dir_left && !m_ColliderLeftBelow) || (MDirection == Enemy_Direction.enemy_dir_right && !m_ColliderRightBelow)) {
			SetTargetState ();
		} else {
			if (!stateInfo.IsName ("attack1")) {
				GameAudioManager.PlayBGM(m_EnemyAIData.m_AttackAudio);
				MAnimator.SetFloat (ani_MoveSpeed, 0);
				MAnimator.SetTrigger (ani_Attack1);		
			}
		}
		// This push happens even in range: with AttackDistance 5 and distance 4, it attacks and
		// still closes to 2.5.
		if (m_EnemyAIData.distance > 2.5f) {
			HorizonalForce(m_EnemyAIData.Data.MovementSpeed * (int)MDirection);
		}
	}
	protected override void Spawn()
	{
		// Leaving the spawn state at once stops Update from starting a new tween each frame. The
		// tween's end shows the HP bar and starts a patrol.
		enemyAI = Enemy_GROUND_AI.enemy_ground_speical;
		transform.eulerAngles = spawnPoint.localEulerAngles;
		TweenPosition	tp=UITweener.Begin<TweenPosition>(gameObject, 2.5f);
		tp.from = transform.position;
		tp.to = spawnPoint.transform.position;
		tp.onFinished.Add(new EventDelegate(()=> {
			isSpawn = false;
			m_EnemyAIData.hpBar.gameObject.SetActive(true);
			SetNormalState();
			Destroy(tp);
		}));
	}
	public override void AttackCallBack ()
	{
		attackCount++;
		if (attackCount % 3 == 0) {
			// Faces left through a 180° yaw, else uses zero rotation.
			m_Shoot.Shoot (this, m_Shoot.m_ShootPos, MDirection == Enemy_Direction.enemy_dir_left ? Vector3.up * 180 : Vector3.zero, m_EnemyAIData.m_Bullet, m_EnemyAIData.m_Explosion);
		}
	}

	public override void SpecialAttack1CallBack ()
	{
		if (m_EnemyAIData.distance <= m_EnemyAIData.Data.AttackDistance) {
			// The player must be in range and on the facing side (equal x counts); the shot shares
			// AttackCallBack's counter.
			if ((MDirection ==Enemy_Direction.enemy_dir_left &&PlayerController.curPlayer.transform.position.x <= transform.position.x)
			    || (MDirection == Enemy_Direction.enemy_dir_right &&PlayerController.curPlayer.transform.position.x >= transform.position.x)) {
				AttackCallBack ();
			}
		}
	}

	public override void SpecialAttack2CallBack ()
	{
		if (m_EnemyAIData.distanceX <= m_EnemyAIData.Data.AttackDistance) {
			attackCount++;
			if (attackCount % 3 == 0) {
				// Uses the horizontal gap only. Fires from shootPos2 at -90° yaw for Type3,
				// otherwise +90°.
				m_Shoot.Shoot (this, shootPos2, enemySpeicalAIType==Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType3?Vector3Int.up * -90:Vector3Int.up*90, m_EnemyAIData.m_Bullet, m_EnemyAIData.m_Explosion);
			}
		}
	}

	public override void Die()
	{
		enemyAI = Enemy_GROUND_AI.enemy_ground_dead;
		base.Die();
	}
	
}
