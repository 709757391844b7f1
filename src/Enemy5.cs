/*
 * Drives a ground enemy with three start modes chosen by enemySpeicalAIType: standing idle,
 * holding position and attacking from a fixed facing, or patrolling straight away. Update
 * dispatches on enemyAI each frame; Follow closes distance and hands over to Attack, which fires a
 * bullet on a cooldown and drops back to Follow when range or footing is lost. Animation events
 * call AttackCallBack to apply damage and AttackFinishCallBack to clear isAttacking. The second
 * mode runs a coroutine instead of the state machine until the player passes behind the enemy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy5 : EnemyGroundAI
{
    private Enemy_Direction originalDirection;

    public override void Build()
    {
        base.Build();
        switch (this.enemySpeicalAIType)
        {
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType1:
                this.enemyAI = Enemy_GROUND_AI.enemy_ground_idle;
                this.Idle();
                break;
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType2:
                this.enemyAI = Enemy_GROUND_AI.enemy_ground_speical;
                this.MAnimator.SetTrigger(ani_IdleSpecial);
                // Remembered so the coroutine can tell when CheckDirection has turned the enemy
                // around, which ends the stationary mode.
                this.originalDirection = this.MDirection;
                this.SpecialAI1();
                break;
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType3:
                this.enemyAI = Enemy_GROUND_AI.enemy_ground_normal;
                this.MAnimator.SetTrigger(ani_IdleSpecial);
                break;
        }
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
        if (this.m_EnemyAIData.isDead)
        {
            return;
        }
        base.Update();
        if (this.enemyAI == Enemy_GROUND_AI.enemy_ground_normal)
        {
            this.Patrol();
            // While skipFindTargetTime is positive the enemy patrols without looking, counting the
            // time down before it searches for the player again.
            if (this.skipFindTargetTime > 0f)
            {
                this.skipFindTargetTime -= Time.deltaTime;
            }
            else
            {
                this.FindTarget();
            }
        }
        else if (this.enemyAI == Enemy_GROUND_AI.enemy_ground_target)
        {
            this.FindTarget();
            // When skipTargetState is set, this frame only refreshes the target and neither
            // follows, attacks nor falls back.
            if (!this.skipTargetState)
            {
                if (this.m_Target == null || PlayerController.curPlayer.isDead)
                {
                    this.SetNormalState();
                }
                else
                {
                    this.Follow();
                }
            }
        }
        else if (this.enemyAI == Enemy_GROUND_AI.enemy_ground_attack)
        {
            this.FindTarget();
            if (!this.skipTargetState)
            {
                if (this.m_Target == null || PlayerController.curPlayer.isDead)
                {
                    this.SetNormalState();
                }
                else
                {
                    this.Attack();
                }
            }
        }
        else if (this.enemyAI == Enemy_GROUND_AI.enemy_ground_idle)
        {
            this.FindTarget();
            if (this.m_Target != null && !PlayerController.curPlayer.isDead)
            {
                // Unlike Enemy4, a sighted player here only starts patrolling; this enemy leaves
                // idle by walking, not by chasing directly.
                this.enemyAI = Enemy_GROUND_AI.enemy_ground_normal;
            }
        }
        else if (this.enemyAI == Enemy_GROUND_AI.enemy_ground_speical)
        {
        }
    }

    protected override void Follow()
    {
        this.CheckDirection();
        this.RotateLookAtTarget();
        // Within 2 units the idle or move animation is swapped for its special variant, the same
        // swap OnTakeDamage makes.
        if (this.m_EnemyAIData.distance <= 2f)
        {
            if (stateInfo.IsName("idle"))
            {
                this.MAnimator.SetTrigger(ani_IdleSpecial);
            }
            else if (stateInfo.IsName("move"))
            {
                this.MAnimator.SetTrigger(ani_MoveSpecial);
            }
        }
        if (this.m_EnemyAIData.distance > this.m_EnemyAIData.Data.AttackDistance)
        {
            // Force is only applied in these four idle and walk states, so the enemy does not
            // slide while another clip, such as an attack, is playing.
            if (stateInfo.IsName("idle") || stateInfo.IsName("move") || stateInfo.IsName("idle_shield") || stateInfo.IsName("move_shield"))
            {
                this.MAnimator.SetFloat(ani_MoveSpeed, 1f);
                this.HorizonalForce(this.m_EnemyAIData.Data.MovementSpeed * (int)this.MDirection);
            }
        }
        else
        {
            // Reaching attack range stops the walk blend before Attack takes over on the following
            // frames.
            this.MAnimator.SetFloat(ani_MoveSpeed, 0f);
            this.SetAttackState();
        }
    }

    protected override void Attack()
    {
        this.CheckDirection();
        this.RotateLookAtTarget();
        // Any of these sends it back to following: the player is out of range, the target is gone,
        // a collider is ahead, or there is no ground ahead.
        if (this.m_EnemyAIData.distance > this.m_EnemyAIData.Data.AttackDistance || !this.m_Target || (this.MDirection == Enemy_Direction.enemy_dir_left && this.m_ColliderLeft) || (this.MDirection == Enemy_Direction.enemy_dir_right && this.m_ColliderRight) || (this.MDirection == Enemy_Direction.enemy_dir_left && !m_ColliderLeftBelow) || (this.MDirection == Enemy_Direction.enemy_dir_right && !m_ColliderRightBelow))
        {
            this.SetTargetState();
        }
        else if (this.attackStartTime == 0f || Time.time - this.attackStartTime >= this.m_EnemyAIData.Data.AttackSpeed)
        {
            GameAudioManager.PlayBGM(this.m_EnemyAIData.m_AttackAudio);
            this.isAttacking = true;
            this.MAnimator.SetTrigger(ani_Attack1);
            Transform t = LevelManager.Instance.enemySpawnPool.Spawn(this.m_EnemyAIData.m_Bullet);
            t.transform.position = this.transform.position;
            // The bullet keeps zero rotation when m_Direction is right and is turned 180 degrees
            // about Y otherwise.
            t.eulerAngles = (this.m_Direction == Enemy_Direction.enemy_dir_right) ? Vector3.zero : Vector3.up * 180f;
            this.attackStartTime = Time.time;
        }
    }

    public override void AttackCallBack()
    {
        // Range and invincibility are checked again when the animation event lands, so a player
        // who has left attack range by then takes no damage.
        if (this.m_Target != null && this.m_EnemyAIData.distance <= this.m_EnemyAIData.Data.AttackDistance && !PlayerController.curPlayer.invincible)
        {
            PlayerController.curPlayer.TakeDamage(this.m_EnemyAIData.Data.AttackDamage, DAMAGE_TYPE_ENUM.damage_type_normal);
            Transform t = LevelManager.Instance.enemySpawnPool.Spawn(this.m_EnemyAIData.m_Explosion);
            // The hit effect is jittered by up to 0.1 on X and Y around the player's center, so
            // repeated hits do not stack on one spot.
            t.position = PlayerController.curPlayer.center.position + new Vector3(UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-0.1f, 0.1f), 0f);
            t.eulerAngles = (this.m_Direction == Enemy_Direction.enemy_dir_right) ? Vector3.zero : Vector3.up * 180f;
        }
    }

    public override void AttackFinishCallBack()
    {
        this.isAttacking = false;
    }

    protected override void OnTakeDamage()
    {
        if (stateInfo.IsName("idle"))
        {
            this.MAnimator.SetTrigger(ani_IdleSpecial);
        }
        else if (stateInfo.IsName("move"))
        {
            this.MAnimator.SetTrigger(ani_MoveSpecial);
        }
    }

    protected override void SpecialAI1()
    {
        StartCoroutine(SpeicalAction1());
    }

    IEnumerator SpeicalAction1()
    {
        while (true)
        {
            // While a guide runs or the player is dead the loop only waits; it keeps ticking every
            // specialAttack1CDTime seconds until death or a turn-around breaks it.
            if (!GameGuideManager.isGuiding && !PlayerController.curPlayer.isDead)
            {
                if (this.m_EnemyAIData.isDead)
                {
                    break;
                }
                this.CheckDirection();
                // CheckDirection runs on every tick, so when the player crosses behind the enemy
                // MDirection changes and the check below returns it to the normal state machine
                // after one last attack check.
                if (this.m_EnemyAIData.distance <= this.m_EnemyAIData.Data.AttackDistance)
                {
                    this.RotateLookAtTarget();
                    this.MAnimator.SetTrigger(ani_Attack1);
                }
                if (originalDirection != MDirection)
                {
                    this.Idle();
                    this.SetNormalState();
                    break;
                }
            }
            yield return new WaitForSeconds(specialAttack1CDTime);
        }
    }
}
