/*
 * Runs a ground enemy whose starting behaviour depends on its special AI type: waiting in place
 * until the player comes near, normal patrol, or standing still and casting on a timer. Build
 * records the warning and attack ranges so that SetNormalState and SetTargetState can put them
 * back whenever WarningDistanceX has drifted. Update skips all work until the level runs, while
 * paused, and once dead, then dispatches on enemyAI. Idle hands over to patrol, and from there the
 * chase and attack states take over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy15 : EnemyGroundAI
{

    public override void Build()
    {
        base.Build();

        // Taken after base.Build, so they hold the values in force once the base setup has run.
        originalWarningDistanceX = m_EnemyAIData.Data.WarningDistanceX;
        originalAttackDistance = m_EnemyAIData.Data.AttackDistance;

        switch (enemySpeicalAIType)
        {
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType1:
                //静止吟唱 射击子弹
                enemyAI = Enemy_GROUND_AI.enemy_ground_idle;
                // AIType1 stays in the idle state until FindTarget reports the player.
                Idle();
                break;
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType2:
                //正常AI
                enemyAI = Enemy_GROUND_AI.enemy_ground_normal;
                break;
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType3:
                //静止吟唱 放技能
                enemyAI = Enemy_GROUND_AI.enemy_ground_speical;
                // Update does nothing in the special state, so AIType3 acts only through the
                // coroutine that SpecialAI1 starts.
                MAnimator.SetTrigger(ani_IdleShoot);
                SpecialAI1();
                break;
            default:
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

        if (m_EnemyAIData.isDead)
        {
            return;
        }

        base.Update();

        //巡逻
        if (enemyAI == Enemy_GROUND_AI.enemy_ground_normal)
        {
            Patrol();

            if (skipFindTargetTime > 0)
            {
                skipFindTargetTime -= Time.deltaTime;
            }
            else
            {
                FindTarget();
            }
        }
        //追击
        else if (enemyAI == Enemy_GROUND_AI.enemy_ground_target)
        {
            FindTarget();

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
        }
        //攻击
        else if (enemyAI == Enemy_GROUND_AI.enemy_ground_attack)
        {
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
        }
        //静止
        else if (enemyAI == Enemy_GROUND_AI.enemy_ground_idle)
        {
            FindTarget();
            // A found, living player moves the enemy to patrol, where Patrol and FindTarget run
            // from the next frame.
            if (m_Target != null && !PlayerController.curPlayer.isDead)
            {
                enemyAI = Enemy_GROUND_AI.enemy_ground_normal;
            }
        }

        //等待
        else if (enemyAI == Enemy_GROUND_AI.enemy_ground_wait)
        {
            Wait();
        }
        //出生AI
        else if (enemyAI == Enemy_GROUND_AI.enemy_ground_spawn)
        {
            Spawn();
        }
        //特殊AI
        else if (enemyAI == Enemy_GROUND_AI.enemy_ground_speical)
        {

        }
    }

    protected override void SetNormalState()
    {
        m_Target = null;

        // This compares the warning range with the original warning range; when the two differ,
        // both ranges are reset to their stored values.
        if (m_EnemyAIData.Data.WarningDistanceX != originalWarningDistanceX)
        {
            m_EnemyAIData.Data.WarningDistanceX = originalWarningDistanceX;
            m_EnemyAIData.Data.AttackDistance = originalAttackDistance;
        }

        // AIType1 goes back to waiting in place, rather than patrolling, when it loses the player.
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

        // Restoring after the base call means the chase that base.SetTargetState begins uses the
        // stored ranges.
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

    private IEnumerator SpeicalAction1()
    {
        // Ticks once per specialAttack1CDTime seconds. While no guide runs and the player lives,
        // it turns toward the player and triggers Attack2 when the player is within
        // WarningDistanceX.
        while (true)
        {
            if (!GameGuideManager.isGuiding && !PlayerController.curPlayer.isDead)
            {
                // This death check sits inside the guide and player-alive test, so the loop ends
                // only on a tick where that test passes.
                if (m_EnemyAIData.isDead)
                {
                    break;
                }

                if (m_EnemyAIData.distance <= m_EnemyAIData.Data.WarningDistanceX)
                {
                    CheckDirection();
                    RotateLookAtTarget();
                    MAnimator.SetTrigger(ani_Attack2);
                }
            }
            yield return new WaitForSeconds(specialAttack1CDTime);
        }
    }
}
