/*
 * Runs a flying enemy whose start depends on its special AI type: type 1 starts idle, and type 2
 * hides its meshes and health bar and plays a show-up animation in the spawn state.
 * ShowUpBeginCallBack reveals the meshes, and ShowUpFinishCallBack shows the health bar and moves
 * to idle. Update then steps the idle, target, attack and patrol states, but only while m_Target
 * is set, which this class never does itself.
 */
using UnityEngine;

public class Enemy12 : EnemyAirAI
{
    public override void Build()
    {
        base.Build();


        // Other types keep whatever state base.Build set.
        switch (enemySpeicalAIType)
        {
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType1:
                {
                    enemyAI = Enemy_AIR_AI.enemy_air_idle;
                }
                break;
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType2:
                {
                    foreach(SkinnedMeshRenderer sr in m_EnemyAIData.skinnedMeshRenderers)
                    {
                        sr.enabled = false;
                    }
                    m_EnemyAIData.hpBar.gameObject.SetActive(false);


                    enemyAI = Enemy_AIR_AI.enemy_air_spawn;
                    MAnimator.SetTrigger(ani_Showup1);
                }
                break;
            default:
                break;
        }
    }

    protected override void Update()
    {
        if (!LevelManager.gameIsBegin || LevelManager.gameIsOver)
            return;
        if (LevelManager.Instance.GameState == Game_State_Enum.S_Pause ||
            LevelManager.Instance.GameState == Game_State_Enum.S_Revice ||
            LevelManager.Instance.GameState == Game_State_Enum.S_Waiting)
            return;

        if (m_EnemyAIData.isDead)
            return;

        base.Update();
		
        // Without a target every state stands still, including idle's countdown.
        if (m_Target != null)
        {
            if (enemyAI == Enemy_AIR_AI.enemy_air_idle)
            {
                // Idle lasts until m_IdleTemp counts down to zero, and then the enemy moves to the
                // target state.
                m_IdleTemp -= Time.deltaTime;
                if (m_IdleTemp <= 0)
                {
                    SetTargetState();
                }
            }
            else if (enemyAI == Enemy_AIR_AI.enemy_air_target)
            {
                // A dead player sends both the target and the attack state back to idle.
                if (PlayerController.curPlayer.isDead)
                {
                    SetIdleState();
                }
                else
                {
                    Target();
                }
            }
            else if (enemyAI == Enemy_AIR_AI.enemy_air_attack)
            {
                if (PlayerController.curPlayer.isDead)
                {
                    SetIdleState();

                }
                else
                {
                    Attack();

                }
            }
            else if (enemyAI == Enemy_AIR_AI.enemy_air_patrol)
            {
                Patrol();
            }
            else if (enemyAI == Enemy_AIR_AI.enemy_air_speical)
            {

            }
        }
    }

    public override void ShowUpBeginCallBack()
    {
        foreach (SkinnedMeshRenderer sr in m_EnemyAIData.skinnedMeshRenderers)
        {
            sr.enabled = true;
        }
    }

    public override void ShowUpFinishCallBack()
    {
        m_EnemyAIData.hpBar.gameObject.SetActive(true);

        enemyAI = Enemy_AIR_AI.enemy_air_idle;
    }
}
