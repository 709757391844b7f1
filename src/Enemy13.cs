/*
 * Runs a ground enemy with three ranged attacks chosen by distance to the player, plus an optional
 * show-up entry for special AI type 1. That entry hides the meshes until ShowUpBeginCallBack and
 * starts patrolling after ShowUpFinishCallBack. Update steps patrol, chase and attack states, and
 * turning toward the player is driven from Attack itself. Attack stores its pick in attackType and
 * fires the matching animator trigger; AttackCallBack reads that number to spawn the matching
 * bullet, so the two must run in that order.
 */
using UnityEngine;

public class Enemy13 : EnemyGroundAI
{
    /// <summary>
    /// Last chosen attack, 1 to 3; while it is still 0, AttackCallBack falls to the default case
    /// and fires nothing.
    /// </summary>
    private int attackType;

    [SerializeField]
    private Transform shoot2;

    [SerializeField]
    private Transform shoot3;

    public override void Build()
    {
        base.Build();

        switch (enemySpeicalAIType)
        {
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType1:
                {
                    foreach (SkinnedMeshRenderer sr in m_EnemyAIData.skinnedMeshRenderers)
                    {
                        sr.enabled = false;
                    }

                    enemyAI = Enemy_GROUND_AI.enemy_ground_spawn;
                    MAnimator.SetTrigger(ani_Showup1);
                }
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
        else if(enemyAI == Enemy_GROUND_AI.enemy_ground_attack)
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
            // Unlike the other states, idle just hands each frame to Idle.
            Idle();
        }
        else if (enemyAI == Enemy_GROUND_AI.enemy_ground_speical)
        {

        }
    }

    protected override void Attack()
    {
        // The facing check and turn step run on every attack frame, before the range test.
        CheckDirection();
        RotateLookAtTarget();
        
        if (m_EnemyAIData.distance > m_EnemyAIData.Data.AttackDistance || !m_Target ||
               (MDirection == Enemy_Direction.enemy_dir_left && m_ColliderLeft || MDirection == Enemy_Direction.enemy_dir_right && m_ColliderRight ||
                (MDirection == Enemy_Direction.enemy_dir_left && !m_ColliderLeftBelow || MDirection == Enemy_Direction.enemy_dir_right && !m_ColliderRightBelow)
            ))
        {
            SetTargetState();
            return;
        }

        if (attackStartTime == 0 || Time.time - attackStartTime >= m_EnemyAIData.Data.AttackSpeed)
        {
            GameAudioManager.PlayBGM(m_EnemyAIData.m_AttackAudio);
            isAttacking = true;

            // Attack 3 within 2.5, attack 2 above 2.5 up to 5.5, attack 1 beyond that; e.g. a
            // distance of 4 sets the trigger "attack2".
            if (m_EnemyAIData.distance <= 2.5f)
            {
                attackType = 3;
            }
            else if (m_EnemyAIData.distance > 2.5f && m_EnemyAIData.distance <= 5.5f)
            {
                attackType = 2;
            }
            else
            {
                attackType = 1;
            }
            

            MAnimator.SetTrigger("attack" + attackType);

            attackStartTime = Time.time;
        }
    }

    public override void AttackCallBack()
    {
        switch (attackType)
        {
            case 1:
                {
                    // Attack 1 is aimed by a z rotation of 90 minus the shoot point's X angle,
                    // e.g. 30 gives 60 degrees; the sign flips when the shoot point's Y angle is
                    // above 180, and again by facing. The attack number is appended to the
                    // configured bullet and explosion names.
                    if(m_Shoot.m_ShootPos.eulerAngles.y > 180)
                    {
                        m_Shoot.Shoot(this, Vector3.forward * -(90 - m_Shoot.m_ShootPos.eulerAngles.x) * -(int)MDirection, m_EnemyAIData.m_Bullet + "1", m_EnemyAIData.m_Explosion + "1");
                    }
                    else
                    {
                        m_Shoot.Shoot(this, Vector3.forward * (90 - m_Shoot.m_ShootPos.eulerAngles.x) * -(int)MDirection, m_EnemyAIData.m_Bullet + "1", m_EnemyAIData.m_Explosion + "1");
                    }
                    
                }
                break;
            case 2:
                {
                    // Attacks 2 and 3 fire from their own shoot points and pass the facing and
                    // this enemy's data.
                    m_Shoot.Shoot(this, MDirection, shoot2, m_EnemyAIData.m_Bullet + "2", m_EnemyAIData.m_Explosion + "2", m_EnemyAIData);
                }
                break;
            case 3:
                {
                    m_Shoot.Shoot(this, MDirection, shoot3, m_EnemyAIData.m_Bullet + "3", m_EnemyAIData.m_Explosion + "3", m_EnemyAIData);
                }
                break;
            default:
                break;
        }
    }

    public override void AttackFinishCallBack()
    {
        // Clears the flag that was raised when the attack was triggered.
        isAttacking = false;
    }

    public override void ShowUpBeginCallBack()
    {
        foreach (SkinnedMeshRenderer sr in m_EnemyAIData.skinnedMeshRenderers)
        {
            sr.enabled = true;
        }

        GameAudioManager.PlayBGM("showup_enemy13");
    }
    
    public override void ShowUpFinishCallBack()
    {
        // Returns to the normal state, where Update patrols.
        isSpawn = false;
        enemyAI = Enemy_GROUND_AI.enemy_ground_normal;
    }
}
