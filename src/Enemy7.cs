/*
 * Drives a flying enemy that closes in on the player, holds a set height above them and attacks
 * with a claw. While an attack lasts, Update pushes it sideways at 1.5 times its move speed. The
 * animation events spawn a claw-mounted hitbox on the first callback and count finished swings
 * until three end the attack. The state branches only run while m_Target is set.
 */
using UnityEngine;

public class Enemy7 : EnemyAirAI
{
    [SerializeField]
    private Transform claw;
    [SerializeField]
    private int attackCount;

    public override void Build()
    {
        base.Build();
    }

    protected override void Update()
    {
		if (!LevelManager.gameIsBegin || LevelManager.gameIsOver)
		{
			return;
		}

		if (LevelManager.Instance.GameState == Game_State_Enum.S_Pause || LevelManager.Instance.GameState == Game_State_Enum.S_Revice || LevelManager.Instance.GameState == Game_State_Enum.S_Waiting)
		{
			return;
		}

		if (m_EnemyAIData.isDead)
		{
			return;
		}

        base.Update();

        // Without a target, none of the state branches run.
        if (this.m_Target != null)
        {
            if (this.enemyAI == Enemy_AIR_AI.enemy_air_idle)
            {
                // m_IdleTemp counts down while idle; at zero the enemy starts targeting.
                if ((this.m_IdleTemp -= Time.deltaTime) <= 0f)
                {
                    this.SetTargetState();
                }
            }
            else if (this.enemyAI == Enemy_AIR_AI.enemy_air_target)
            {
                if (PlayerController.curPlayer.isDead)
                {
                    this.SetIdleState();
                }
                else
                {
                    this.Target();
                }
            }
            else if (this.enemyAI == Enemy_AIR_AI.enemy_air_attack)
            {
                if (PlayerController.curPlayer.isDead)
                {
                    this.SetIdleState();
                }
                else
                {
                    this.Attack();
                }
                // Attack returns early during a swing, so this push is what moves the enemy, at
                // 1.5 times move speed; e.g. speed 2 gives 3 in the facing direction.
                if (this.isAttacking)
                {
                    this.HorizonalForce(this.m_EnemyAIData.Data.MovementSpeed * 1.5f * (int)this.MDirection);
                }
            }
            else if(this.enemyAI == Enemy_AIR_AI.enemy_air_patrol)
            {
                this.Patrol();
            }
            else if (this.enemyAI == Enemy_AIR_AI.enemy_air_speical)
            {
            }
        }
    }

    protected override void Attack()
    {
        this.CheckDirection();
        this.RotateLookAtTarget();
        if (this.m_EnemyAIData.distance > this.m_EnemyAIData.Data.WarningDistanceX)
        {
            this.SetPatrolState();
        }
        else
        {
            if (this.isAttacking)
            {
                return;
            }
            if (this.m_EnemyAIData.distanceX >= this.m_EnemyAIData.Data.AttackDistance)
            {
                this.HorizonalForce(this.m_EnemyAIData.Data.MovementSpeed * (int)this.MDirection);
            }
            // Moves vertically until within 0.1 of tempPosY plus height, pushing by the sign of
            // the difference; e.g. a goal of 3.0 with own y 2.5 gives an upward push.
            if (Mathf.Abs(PlayerController.curPlayer.tempPosY + height - this.transform.position.y) >= 0.1f)
            {
                this.VerticalForce(this.m_EnemyAIData.Data.MovementSpeed * Mathf.Sign(PlayerController.curPlayer.tempPosY + height - this.transform.position.y));
            }
            if (this.m_EnemyAIData.distanceX < this.m_EnemyAIData.Data.AttackDistance)
            {
                // An attackStartTime of 0 lets the first swing start at once.
                if (this.attackStartTime == 0f || Time.time - this.attackStartTime >= this.m_EnemyAIData.Data.AttackSpeed)
                {
                    GameAudioManager.PlayBGM(this.m_EnemyAIData.m_AttackAudio);
                    this.MAnimator.SetTrigger(ani_Attack1);
                    this.attackCount = 0;
                    this.attackStartTime = Time.time;
					this.isAttacking = true;
                }
            }
        }
    }

    public override void AttackCallBack()
    {
        // Only the first callback of an attack spawns the hitbox, parented to the claw at zero
        // local offset.
        if (attackCount == 0)
        {
            Transform t = LevelManager.Instance.enemySpawnPool.Spawn(this.m_EnemyAIData.m_Bullet);
            t.GetComponent<Enemy7Bullet>().Initialze(this.m_Direction, this.m_EnemyAIData.Data.AttackDamage, Vector3.zero, this.m_EnemyAIData.m_Explosion);
            t.parent = this.claw;
            t.transform.localPosition = Vector3.zero;
        }
        // Both callbacks refresh attackStartTime, so the AttackSpeed cooldown counts from the last
        // swing event, not from when the attack began.
        this.attackStartTime = Time.time;
    }

    public override void AttackFinishCallBack()
    {
        this.attackCount++;
        // The attack ends after three finished swings.
        if (this.attackCount == 3)
        {
            this.isAttacking = false;
        }
        this.attackStartTime = Time.time;
    }
}
