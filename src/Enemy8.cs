/*
 * Runs a ground enemy that picks between an idle ambusher, a walking melee-or-ranged attacker, and
 * two stationary variants that throw on a fixed timer. Build caches the data's warning and attack
 * distances, then selects the starting state from the special AI type. Update drives a state
 * machine on enemyAI each frame. The two coroutines run on their own while the enemy sits in the
 * special state, which Update ignores. Attack picks melee or ranged by distance and records the
 * choice in isMeleeAttack for AttackCallBack to read later. SetNormalState and SetTargetState put
 * the cached distances back.
 */
using UnityEngine;
using System.Collections;

public class Enemy8 : EnemyGroundAI
{
    /// <summary>
    /// Set in Attack when the player is within 1.5 on x. AttackCallBack reads it later to choose
    /// between a direct hit and a shot.
    /// </summary>
    private bool isMeleeAttack;//移动攻击距离标识

    public override void Build()
    {
        base.Build();
        // Cached before anything else touches Data, so the state setters have baseline values to
        // restore.
        originalWarningDistanceX = m_EnemyAIData.Data.WarningDistanceX;
        originalAttackDistance = m_EnemyAIData.Data.AttackDistance;

        // Type1 waits in idle. Type2 and Type3 park in the special state, where Update does
        // nothing and a timed coroutine acts instead.
        switch (enemySpeicalAIType)
        {
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType1:
                enemyAI = Enemy_GROUND_AI.enemy_ground_idle;
                Idle();
                break;
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType2:
                enemyAI = Enemy_GROUND_AI.enemy_ground_speical;
                SpecialAI1();
                break;
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType3:
                enemyAI = Enemy_GROUND_AI.enemy_ground_speical;
                transform.eulerAngles = Vector3.up * 180;
                // The enemy itself is turned 180 degrees, so the hp bar gets its own local yaw of
                // -90 to keep its own orientation.
                m_EnemyAIData.hpBar.transform.localEulerAngles = Vector3.up * -90;
                SpecialAI2();
                break;
        }
    }

    protected override void Update()
    {
        // Nothing below runs before the level starts, after it ends, while paused, reviving or
        // waiting, or once this enemy is dead. base.Update is also skipped in those cases.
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
        switch (enemyAI)
        {
            case Enemy_GROUND_AI.enemy_ground_normal:
                Patrol();
                // FindTarget is held back until skipFindTargetTime has counted down to zero. Until
                // then the enemy only patrols.
                if (skipFindTargetTime > 0)
                {
                    skipFindTargetTime -= Time.deltaTime;
                }
                else
                {
                    FindTarget();
                }
                break;
            case Enemy_GROUND_AI.enemy_ground_target:
                FindTarget();
                // While skipTargetState is set, the target and attack states still call FindTarget
                // but neither fall back nor act.
                if (!skipTargetState)
                {
                    if (m_Target == null || PlayerController.curPlayer.isDead)
                    {
                        SetNormalState();
                    }
                    else
                    {
                        Follow();
                    }
                }
                break;
            case Enemy_GROUND_AI.enemy_ground_attack:
                FindTarget();
                if (!skipTargetState)
                {
                    if (m_Target == null || PlayerController.curPlayer.isDead)
                    {
                        SetNormalState();
                    }
                    else
                    {
                        Attack();
                    }
                }
                break;
            case Enemy_GROUND_AI.enemy_ground_idle:
                FindTarget();
                // A target seen from idle switches to normal. From the next frame the normal
                // branch patrols and calls FindTarget again.
                if (m_Target != null && !PlayerController.curPlayer.isDead)
                {
                    enemyAI = Enemy_GROUND_AI.enemy_ground_normal;
                }
                else
                {
                    SpecialIdle();
                }
                break;
            case Enemy_GROUND_AI.enemy_ground_wait:
                Wait();
                break;
            case Enemy_GROUND_AI.enemy_ground_spawn:
                Spawn();
                break;
            // Left empty: in this state the coroutines and animation callbacks move the enemy on.
            case Enemy_GROUND_AI.enemy_ground_speical:
                break;
        }
    }

    protected override void Attack()
    {
        CheckDirection();
        RotateLookAtTarget();
        // Falls back to chasing when the player is out of attack range, there is no target,
        // something blocks the facing side, or there is no ground below on the facing side.
        if (m_EnemyAIData.distance > m_EnemyAIData.Data.AttackDistance || !m_Target || (MDirection == Enemy_Direction.enemy_dir_left && m_ColliderLeft) || (MDirection == Enemy_Direction.enemy_dir_right && m_ColliderRight) ||
            (MDirection == Enemy_Direction.enemy_dir_left && !m_ColliderLeftBelow) || (MDirection == Enemy_Direction.enemy_dir_right && !m_ColliderRightBelow))
        {
            SetTargetState();
        }
        else
        {
            // A zero attackStartTime lets the first attack fire at once. After that, with
            // AttackSpeed 2 and a last attack at t=10, the next one fires at t>=12.
            if (attackStartTime == 0 || Time.time - attackStartTime >= m_EnemyAIData.Data.AttackSpeed)
            {      
                GameAudioManager.PlayBGM(m_EnemyAIData.m_AttackAudio);
                isAttacking = true;
                // Within 1.5 on x the melee trigger is used, otherwise the ranged one. The same
                // test sets isMeleeAttack so the callback matches the animation.
                MAnimator.SetTrigger(m_EnemyAIData.distanceX <= 1.5f ? ani_Attack2 : ani_Attack1);
                isMeleeAttack = m_EnemyAIData.distanceX <= 1.5f;
                attackStartTime = Time.time;
            }
        }
    }

    public override void AttackCallBack()
    {
        CheckDirection();
        RotateLookAtTarget();
        if (isMeleeAttack)
        {
            // The melee effect comes from the pool under the bullet name with "2" appended. Its
            // facing follows m_Direction.
            Transform bullet = LevelManager.Instance.enemySpawnPool.Spawn(m_EnemyAIData.m_Bullet + "2");
            bullet.position = transform.position;
            bullet.eulerAngles = m_Direction == Enemy_Direction.enemy_dir_right ? Vector3.zero : Vector3.up * 180;

            // Range and invincibility are checked again at the moment of the hit, so a player who
            // moved out during the swing takes no damage.
            if (m_Target != null && m_EnemyAIData.distance <= m_EnemyAIData.Data.AttackDistance && !PlayerController.curPlayer.invincible)
            {
                PlayerController.curPlayer.TakeDamage(m_EnemyAIData.Data.AttackDamage, DAMAGE_TYPE_ENUM.damage_type_normal);
                Transform explosion = LevelManager.Instance.enemySpawnPool.Spawn(m_EnemyAIData.m_Explosion + "2");
                explosion.position = PlayerController.curPlayer.center.position + new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), 0);
            }
        }
        else
        {
            // Ranged shots use bullet and explosion names suffixed with the numeric value of the
            // special AI type.
            m_Shoot.Shoot(this, m_EnemyAIData.m_Bullet + (int)enemySpeicalAIType, m_EnemyAIData.m_Explosion + (int)enemySpeicalAIType);
        }      
    }

    protected override void SetNormalState()
    {
        m_Target = null;

        // The values are restored only when the current warning distance differs from the cached
        // warning distance.
        if (m_EnemyAIData.Data.WarningDistanceX != originalWarningDistanceX)
        {
            m_EnemyAIData.Data.WarningDistanceX = originalWarningDistanceX;
            m_EnemyAIData.Data.AttackDistance = originalAttackDistance;
        }

        // Only Type1 goes back to idle and replays the idle trigger. Other types resume
        // patrolling.
        if (enemySpeicalAIType == Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType1)
        {
            MAnimator.SetTrigger(ani_Idle);
            enemyAI = Enemy_GROUND_AI.enemy_ground_idle;
        }
        else
        {
            enemyAI = Enemy_GROUND_AI.enemy_ground_normal;
        }

    }

    protected override void SetTargetState()
    {
        base.SetTargetState();

        // The cached distances are restored here too, after the base state change.
        if (m_EnemyAIData.Data.WarningDistanceX != originalWarningDistanceX)
        {
            m_EnemyAIData.Data.WarningDistanceX = originalWarningDistanceX;
            m_EnemyAIData.Data.AttackDistance = originalAttackDistance;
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
            // During a guide, or while the player is dead, the loop only waits. A dead enemy ends
            // the coroutine.
            if (!GameGuideManager.isGuiding && !PlayerController.curPlayer.isDead)
            {

                if (m_EnemyAIData.isDead)
                {
                    break;
                }
                if (m_EnemyAIData.distanceX <= m_EnemyAIData.Data.WarningDistanceX)
                {
                    heroX = PlayerController.curPlayer.transform.position.x;
                    selfX = transform.position.x;
                    // Facing left with the player at or to the right, or facing right with the
                    // player to the left, means the player is behind, so the enemy turns first.
                    if ((MDirection == Enemy_Direction.enemy_dir_left && heroX >= selfX) || (MDirection == Enemy_Direction.enemy_dir_right && heroX < selfX))
                    {
                        // Turns the enemy by negating the integer value of MDirection.
                        MDirection = (Enemy_Direction)(-(int)MDirection);
                        RotateLookAtTarget();
                    }
                    MAnimator.SetTrigger(ani_Attack3);
                }
            }
            // The check runs once per specialAttack1CDTime seconds, not every frame.
            yield return new WaitForSeconds(specialAttack1CDTime);
        }
    }

    protected override void SpecialAI2()
    {
        StartCoroutine(SpeicalAction2());
    }

    IEnumerator SpeicalAction2()
    {
        while (true)
        {
            if (!GameGuideManager.isGuiding && !PlayerController.curPlayer.isDead)
            {
                if (m_EnemyAIData.isDead)
                {
                    break;
                }

                // Unlike SpeicalAction1, this loop never turns, so the fixed facing set in Build
                // is kept.
                if (m_EnemyAIData.distanceX <= m_EnemyAIData.Data.WarningDistanceX)
                {
                    MAnimator.SetTrigger(ani_Attack3);
                }
                
            }
            yield return new WaitForSeconds(specialAttack2CDTime);
        }
    }

    public override void SpecialAttack2CallBack()
    {
        // Type2 shoots along its facing. The other special type passes enemy_dir_none, which
        // Enemy8Bullet turns into a throw along the z axis.
        m_Shoot.Shoot(this, enemySpeicalAIType == Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType2 ? MDirection : Enemy_Direction.enemy_dir_none, m_EnemyAIData.m_Bullet + "3", m_EnemyAIData.m_Explosion + "3");
    }
}
