/*
 * Runs a ground enemy that strikes, then charges toward the player for up to a second before
 * chasing again. Its FindTarget ignores the player during the charge, targets the player outright
 * in forced-moving levels or forced battle, and otherwise uses a box of WarningDistanceX by
 * WarningDistanceY. Update has no branch for the hit-and-run state, so during a charge only
 * base.Update runs and the coroutine does the moving. Build keeps the original ranges for the base
 * class to use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy18 : EnemyGroundAI
{
    [SerializeField]
    private float attack1MoveDistance = 1.5f;

    public override void Build()
    {
        base.Build();

        originalWarningDistanceX = m_EnemyAIData.Data.WarningDistanceX;
        originalAttackDistance = m_EnemyAIData.Data.AttackDistance;

        switch (enemySpeicalAIType)
        {
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType1:
                //正常AI
                enemyAI = Enemy_GROUND_AI.enemy_ground_normal;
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

    /// <summary>
    /// Every path through this method ends with skipTargetState false, so the caller's chase or
    /// attack step runs in the same frame.
    /// </summary>
    protected override void FindTarget()
    {
        //不受境界影响不追击
        if (enemyAI == Enemy_GROUND_AI.enemy_ground_hitandrun)
        {
            return;
        }

        //必杀一击 无视距离
        if (LevelManager.Instance.GameType == Game_Type_Enum.ForceMoving || isForceBattle)
        {
            m_Target = PlayerController.curPlayer.gameObject;
            SetTargetState();
            skipTargetState = false;
            return;
        }

        bool _chase = false;
        // Both axes must be inside the warning box. For example, with WarningDistanceX 6 and
        // WarningDistanceY 2, a player 5 across and 3 up is not chased.
        if (m_EnemyAIData.distanceX <= m_EnemyAIData.Data.WarningDistanceX && m_EnemyAIData.distanceY <= m_EnemyAIData.Data.WarningDistanceY)
        {
            m_Target = PlayerController.curPlayer.gameObject;
            _chase = true;
            SetTargetState();
            skipTargetState = false;
        }

        // Out of range clears the target without changing state; Update's null check then calls
        // SetNormalState in chase or attack.
        if (!_chase)
        {
            m_Target = null;
            skipTargetState = false;
        }

    }


    /// <summary>
    /// Unlike the other ground enemies, Follow does not rotate toward the target or switch a patrol
    /// animation to idle.
    /// </summary>
    protected override void Follow()
    {
        CheckDirection();

        if (m_EnemyAIData.distance > m_EnemyAIData.Data.AttackDistance)
        {
            if (stateInfo.IsName("idle") || stateInfo.IsName("move"))
            {
                MAnimator.SetFloat(ani_MoveSpeed, 1);
                HorizonalForce(m_EnemyAIData.Data.MovementSpeed * (int)MDirection);
            }
        }
        else
        {

            MAnimator.SetFloat(ani_MoveSpeed, 0);
            SetAttackState();

        }
    }

    public override void AttackFinishCallBack()
    {
        // Stamping the finish time makes the AttackSpeed cooldown count from the end of the
        // strike, not its start.
        attackStartTime = Time.time;
        isAttacking = false;
        // Set before the coroutine starts, since a charge that cannot start (a wall or ledge)
        // goes back to chasing at once, in its first step.
        enemyAI = Enemy_GROUND_AI.enemy_ground_hitandrun;
        StartCoroutine(AttackChargeAndMove());
    }

    private IEnumerator AttackChargeAndMove()
    {
        var tempStartTime = Time.time;
        // The charge lasts at most 1 second and stops as soon as a wall is hit on either side or
        // ground is missing below either side.
        while ((Time.time - tempStartTime < 1) && (!m_ColliderLeft && !m_ColliderRight && m_ColliderLeftBelow && m_ColliderRightBelow))
        {
            // The push is half MovementSpeed in the current facing, applied only while at least
            // attack1MoveDistance away horizontally; frames closer than that just wait.
            if (m_EnemyAIData.distanceX >= attack1MoveDistance)
            {
                MAnimator.SetFloat(ani_MoveSpeed, 1);
                HorizonalForce(m_EnemyAIData.Data.MovementSpeed * 0.5f * (int)MDirection);
            }
            yield return new WaitForEndOfFrame();
        }

        // Handing back to the chase state here is the only way out of hit-and-run, since
        // FindTarget returns early in that state.
        enemyAI = Enemy_GROUND_AI.enemy_ground_target;
    }

}
