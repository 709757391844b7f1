/*
 * Drives a ground enemy through patrol, chase, attack and jump states each frame, using two
 * randomly chosen ranged attacks and a leap that lands on the player's X position. Update does
 * nothing until the level is running and unpaused, or while the enemy is dead, then dispatches on
 * enemyAI. Follow hands over to the attack state inside AttackDistance, and Attack falls back to
 * chasing when blocked. Attack picks the attack type, AttackCallBack fires the matching bullet,
 * and AttackFinishCallBack decides when isAttacking clears. JumpEvent and JumpEndEvent split the
 * leap into a rise, a fall and a landing blast.
 */
using UnityEngine;

public class Enemy14 : EnemyGroundAI
{
    /// <summary>
    /// Counts finished volleys of attack type 1. Attack resets it to 0 for each new attack, and
    /// AttackFinishCallBack checks it against 3.
    /// </summary>
    [SerializeField]
    private int attack1Count;

    /// <summary>
    /// Holds 1 or 2, chosen in Attack and read by both callbacks, so the shot and the finish logic
    /// match the triggered animation.
    /// </summary>
    private int attackType;

    [SerializeField]
    private Transform shoot2;

    [SerializeField]
    private float jumpRestoreTime;

    [SerializeField]
    private bool canJump = true;

    public override void Build()
    {
        base.Build();
        // Only AIType1 changes state here, to patrol; other types keep whatever state base.Build
        // left.
        switch (enemySpeicalAIType)
        {
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType1:
                //跳跃AI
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
        //跳
        else if (enemyAI == Enemy_GROUND_AI.enemy_ground_jump)
        {
            // The jumpend trigger is set again on every grounded frame in this state, so landing
            // is caught on the first frame the ground check holds.
            if (m_ColliderBelow)
            {
                MAnimator.SetTrigger("jumpend");
            }
        }
        //特殊AI
        else if (enemyAI == Enemy_GROUND_AI.enemy_ground_speical)
        {

        }


        // This is a 10 second cooldown with 0 meaning no stamp yet: a stamp at 42.0 restores
        // canJump on the first frame at or after 52.0 and clears the stamp.
        if (!canJump)
        {
            if (jumpRestoreTime == 0)
            {
                jumpRestoreTime = Time.time;
            }

            if (Time.time - jumpRestoreTime >= 10)
            {
                jumpRestoreTime = 0;
                canJump = true;
            }

        }

    }


    protected override void Follow()
    {
        CheckDirection();
        RotateLookAtTarget();

        // Outside attack range a patrol animation is first switched to idle, and walking force
        // applies only in the idle or move animation state.
        if (m_EnemyAIData.distance > m_EnemyAIData.Data.AttackDistance)
        {
            if (stateInfo.IsName("patrol"))
            {
                MAnimator.SetTrigger(ani_Idle);
            }
            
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

    protected void JumpEvent()
    {
        MRigidbody.useGravity = false;

        var tp = UITweener.Begin<TweenPosition>(this.gameObject, 0.25f, 0);
        tp.from = transform.position;
        tp.to = tp.from + Vector3.up * 10;
        tp.onFinished.Add(new EventDelegate(delegate ()
        {
            enemyAI = Enemy_GROUND_AI.enemy_ground_jump;
            // Only X snaps to the player, while Y keeps the apex height 10 units up, so the enemy
            // drops onto the player's column once gravity returns.
            transform.position = new Vector3(PlayerController.curPlayer.transform.position.x, transform.position.y, transform.position.z);
            MRigidbody.useGravity = true;
            MAnimator.SetTrigger("fall");
            Destroy(tp);
        }));
    }

    protected void JumpEndEvent()
    {
        SetAttackState();

        Transform projectile = LevelManager.Instance.enemySpawnPool.Spawn("Enemy14Bullet3");
        projectile.transform.position = this.transform.position;

        projectile.GetComponent<ExplosionEffect>().Build(m_EnemyAIData.Data.AttackDamage, 2.75f, true, 0.4f, false);

        LevelManager.Instance.sceneCamera.StartShake(0.25f, 0.1f);
    }


    protected override void Attack()
    {
        // Falls back to chasing when out of range, without a target, blocked by a wall on the
        // facing side, or with no ground ahead on that side.
        if (m_EnemyAIData.distance > m_EnemyAIData.Data.AttackDistance || !m_Target || (MDirection == Enemy_Direction.enemy_dir_left && m_ColliderLeft) || (MDirection == Enemy_Direction.enemy_dir_right && m_ColliderRight) ||
            (MDirection == Enemy_Direction.enemy_dir_left && !m_ColliderLeftBelow) || (MDirection == Enemy_Direction.enemy_dir_right && !m_ColliderRightBelow))
        {
            SetTargetState();
            return;
        }

        //攻击速度
        if (attackStartTime == 0 || Time.time - attackStartTime >= m_EnemyAIData.Data.AttackSpeed)
        {
            GameAudioManager.PlayBGM(m_EnemyAIData.m_AttackAudio);
            isAttacking = true;
            // The int overload of Random.Range excludes its upper bound, so the trigger is attack1
            // or attack2.
            attackType = Random.Range(1, 3);

            MAnimator.SetTrigger("attack" + attackType);

            attackStartTime = Time.time;
            attack1Count = 0;



        }
    }

    public override void AttackCallBack()
    {
        if (attackType == 1)
        {
             // Yaw is 0 when facing right and 180 when facing left. Type 1 fires bullet suffix 1
             // from m_ShootPos, and type 2 fires suffix 2 from shoot2.
             float angle = MDirection == Enemy_Direction.enemy_dir_right ? 0 : 180; 
            m_Shoot.Shoot(this, m_Shoot.m_ShootPos, Vector3.up * angle, m_EnemyAIData.m_Bullet + "1", m_EnemyAIData.m_Explosion);
        }
        else
        {
            float angle = MDirection == Enemy_Direction.enemy_dir_right ? 0 : 180; 
            m_Shoot.Shoot(this, shoot2, Vector3.up * angle, m_EnemyAIData.m_Bullet + "2", m_EnemyAIData.m_Explosion);
        }
    }

    public override void AttackFinishCallBack()
    {
        // Type 1 keeps isAttacking set until its third finish callback, so it runs three volleys
        // per attack; type 2 clears it after one.
        if (attackType == 1)
        {
            attack1Count++;
            if (attack1Count == 3)
            {
                isAttacking = false;
            }
        }
        else
        {
            isAttacking = false;
        }
    }
}
