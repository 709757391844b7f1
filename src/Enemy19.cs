/*
 * Drives a ground enemy through the shared state machine, where special type 1 turns it into a
 * stationary attacker instead. Build puts that type into the special state, which Update leaves
 * idle, and starts a coroutine that repeatedly faces the player and fires the Attack1 animation
 * trigger whenever the player is within range. SpecialAttack1CallBack then plays a TweenPosition
 * that lifts the enemy 2.5 units. Other types keep the state left by base.Build and are ticked
 * each frame through patrol, target, attack and idle.
 */
using UnityEngine;
using System.Collections;

public class Enemy19 : EnemyGroundAI
{
    [SerializeField]
    private TweenPosition specialTP;

    /// <summary>
    /// base.Build runs first, so the special type overrides the state it leaves; types other than
    /// AIType1 keep that state unchanged.
    /// </summary>
    public override void Build()
    {
        base.Build();

        switch (enemySpeicalAIType)
        {
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType1:
                enemyAI = Enemy_GROUND_AI.enemy_ground_speical;
                SpecialAI1();
                break;
        }
    }

    protected override void Update()
    {
        // No state logic runs before the game begins, after it ends, or while it is paused,
        // reviving or waiting; a dead enemy also skips base.Update.
        if (!LevelManager.gameIsBegin || LevelManager.gameIsOver) return;
        if (LevelManager.Instance.GameState == Game_State_Enum.S_Pause
            || LevelManager.Instance.GameState == Game_State_Enum.S_Revice
            || LevelManager.Instance.GameState == Game_State_Enum.S_Waiting) return;
        if (m_EnemyAIData.isDead)
        {
            return;
        }

        base.Update();

        if (enemyAI == Enemy_GROUND_AI.enemy_ground_normal)
        {
            Patrol();
            // While skipFindTargetTime is above zero, FindTarget is held off and the timer counts
            // down by frame time.
            if (skipFindTargetTime > 0f)
            {
                skipFindTargetTime -= Time.deltaTime;
            }
            else
            {
                FindTarget();
            }

        }
        else if (enemyAI == Enemy_GROUND_AI.enemy_ground_target)
        {
            FindTarget();
            // skipTargetState lets FindTarget veto this frame's follow or reset decision, for
            // example right after it turned the enemy around.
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
        else if (enemyAI == Enemy_GROUND_AI.enemy_ground_idle)
        {
            FindTarget();
            if (m_Target != null && !PlayerController.curPlayer.isDead)
            {
                enemyAI = Enemy_GROUND_AI.enemy_ground_normal;
            }
        }
        else if (enemyAI == Enemy_GROUND_AI.enemy_ground_speical)
        {

        }
    }
    #region 特殊AI

    protected override void SpecialAI1()
    {
        StartCoroutine(SpeicalAction1());
    }

    /// <summary>
    /// The loop only ends through the isDead check, and that check is reached only when no guide is
    /// running and the player is alive; otherwise it just keeps waiting.
    /// </summary>
    IEnumerator SpeicalAction1()
    {
        while (true)
        {
            if (!GameGuideManager.isGuiding && !PlayerController.curPlayer.isDead)
            {
                if (m_EnemyAIData.isDead)
                {
                    break;
                }
                if (m_EnemyAIData.distance <= m_EnemyAIData.Data.WarningDistanceX)
                {
                    CheckDirection();
                    RotateLookAtTarget();
                    MAnimator.SetTrigger(ani_Attack1);
                }
            }
            // The wait runs whether or not an attack fired, so triggers are at least
            // specialAttack1CDTime seconds apart.
            yield return new WaitForSeconds(specialAttack1CDTime);
        }
    }

    public override void SpecialAttack1CallBack()
    {
        // A zero from value is treated as unset. The first call captures the current position, and
        // later calls replay that same rise. For example, starting at (3,1,0), the tween runs to
        // (3,3.5,0).
        if (specialTP.from == Vector3.zero)
        {
            specialTP.from = transform.position;
            specialTP.to = transform.position + Vector3.up * 2.5f;
        }
        specialTP.ResetToBeginning();
        specialTP.PlayForward();
    }
    #endregion
}
