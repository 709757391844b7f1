/*
 * Runs a ground enemy that either waits in place until the player comes near or stands in a
 * special state that attacks on a timer and rises 2.5 units on each special attack. Build records
 * the warning and attack ranges, and both SetNormalState and SetTargetState restore them if
 * WarningDistanceX has changed. Update returns early before the level starts, while paused,
 * reviving or waiting, and once dead, then dispatches on enemyAI. The special state is driven only
 * by the coroutine and by SpecialAttack1CallBack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy16 : EnemyGroundAI
{

    [SerializeField]
    private TweenPosition specialTP;


    public override void Build()
    {
        base.Build();

        // Stored after base.Build so the reset checks compare against the values the base setup
        // left.
        originalWarningDistanceX = m_EnemyAIData.Data.WarningDistanceX;
        originalAttackDistance = m_EnemyAIData.Data.AttackDistance;

        switch (enemySpeicalAIType)
        {
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType1:
                //静止AI
                enemyAI = Enemy_GROUND_AI.enemy_ground_idle;
                // AIType1 waits in the idle state; any other type except AIType2 keeps the state
                // base.Build chose.
                Idle();
                break;
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType2:
                //特殊AI
                enemyAI = Enemy_GROUND_AI.enemy_ground_speical;
                // AIType2 keeps the empty special branch of Update and acts only through
                // SpeicalAction1.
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
            // A living target found from idle moves the enemy to patrol, and the patrol branch
            // runs from the next frame.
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

        // Same check as in the patrol reset: the warning range is compared with the original
        // warning range.
        if (m_EnemyAIData.Data.WarningDistanceX != originalWarningDistanceX)
        {
            m_EnemyAIData.Data.WarningDistanceX = originalWarningDistanceX;
            m_EnemyAIData.Data.AttackDistance = originalAttackDistance;
        }

        // AIType1 returns to idle on losing the player, so it waits in place again instead of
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

        // Runs after base.SetTargetState, so the chase starts with the stored ranges.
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
        // Repeats every specialAttack1CDTime seconds. During a guide, or while the player is dead,
        // it only waits; otherwise it faces the player and triggers Attack2 when within
        // WarningDistanceX.
        while (true)
        {
            if (!GameGuideManager.isGuiding && !PlayerController.curPlayer.isDead)
            {
                // Because this check is nested, a dead enemy's loop ends only on a tick where the
                // guide and player tests pass.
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

    public override void SpecialAttack1CallBack()
    {
        // A from value equal to Vector3.zero marks a tween not yet set up. The first call fixes
        // the path from the current position to 2.5 units above it, and later calls replay that
        // same path from its start.
        if (specialTP.from == Vector3.zero)
        {
            specialTP.from = this.transform.position;
            specialTP.to = this.transform.position + Vector3.up * 2.5f;
        }
        specialTP.ResetToBeginning();
        specialTP.PlayForward();
    }
}
