/*
 * Runs a ground enemy through patrol, target, attack, idle, wait, spawn and special states, ticked
 * by Update. FindTarget is the hub of this. It forces a chase in force-moving or force-battle
 * play, turns the enemy around at walls and ledges, picks up the player inside the warning box,
 * and can insert a one-second pause when the player pulls away after coming within 2 units. Types
 * 3 and 4 start in spawn, where SpecialAttack1CallBack tweens the enemy to spawnPoint and then
 * reveals the hp bar. In Follow, types 2, 4 and 6 throw at about 2 units, once per patrol cycle.
 */
using UnityEngine;

public class Enemy2 : EnemyGroundAI
{

    /// <summary>
    /// 需要减速，一般用于处理敌人接近玩家时需要增加一个指示追踪和减速，看上去和玩家非常近的特性
    /// </summary>
    [SerializeField]
    private bool needTrackDelay;
    /// <summary>
    /// 用于控制敌人特殊AI2，当正在投掷时不再执行
    /// </summary>
    [SerializeField]
    private bool isThrew;
    [SerializeField]
    private Transform mousePos;

    [SerializeField]
    protected float waitToTrackTime = 1f;

    public override void Build()
    {
        base.Build();

        // Both flags are cleared before the start state is chosen, so Follow may throw and
        // FindTarget starts unarmed.
        needTrackDelay = false;
        isThrew = false;
        switch (enemySpeicalAIType)
        {
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType1:
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType2:
                enemyAI = Enemy_GROUND_AI.enemy_ground_idle;
                Idle();
                break;
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType3:
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType4:
                // isSpawn hides the hp bar until the spawn tween in SpecialAttack1CallBack
                // finishes. It also makes AttackCallBack ignore any attack callbacks until then.
                isSpawn = true;
                m_EnemyAIData.hpBar.gameObject.SetActive(false);
                enemyAI = Enemy_GROUND_AI.enemy_ground_spawn;
                break;
        }
    }

    protected override void Update()
    {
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
            Move();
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
        else if (enemyAI == Enemy_GROUND_AI.enemy_ground_wait)
        {
            // FindTarget sets this timer to 1 second on entry. When it crosses zero, the enemy
            // returns to lastEnemyAI, and needTrackDelay is cleared so FindTarget does not
            // immediately re-enter the wait. Wait still runs on that last frame.
            if (waitToTrackTime > 0f)
            {
                waitToTrackTime -= Time.deltaTime;
                if (waitToTrackTime <= 0f)
                {
                    needTrackDelay = false;
                    enemyAI = lastEnemyAI;
                }
            }
            Wait();
        }
        else if (enemyAI == Enemy_GROUND_AI.enemy_ground_spawn)
        {
            // Spawn switches to the special state at once, so it runs for a single frame.
            Spawn();
        }
        else if (enemyAI == Enemy_GROUND_AI.enemy_ground_speical)
        {

        }
        else if (enemyAI == Enemy_GROUND_AI.enemy_ground_patrol)
        {
            // SetNormalState sends the enemy here. Unlike the normal state, FindTarget runs every
            // frame with no skip timer.
            Patrol();
            FindTarget();
        }
    }
    #region core
    protected override void Patrol()
    {
        CheckDirection();
        RotateLookAtTarget();

        // Re-entering the patrol animation clears isThrew, so the next approach can throw again.
        if (!stateInfo.IsName("patrol"))
        {
            MAnimator.SetFloat(ani_MoveSpeed, 0f);
            MAnimator.SetTrigger(ani_Patrol);
            isThrew = false;
        }

        // Patrol pushes at MovementSpeed / 7.5 scaled by (int)MDirection. For example, a
        // MovementSpeed of 3 gives 0.4 times the direction value.
        HorizonalForce(m_EnemyAIData.Data.MovementSpeed / 7.5f * (int)MDirection);
        patrolTime -= Time.deltaTime;

        // The enemy turns when patrolTime runs out, when a wall is ahead, or when there is no
        // ground ahead. It then draws a new patrol time between 2 and 3 seconds.
        if (patrolTime <= 0f || ((MDirection == Enemy_Direction.enemy_dir_left && m_ColliderLeft) || ((MDirection == Enemy_Direction.enemy_dir_right && m_ColliderRight)
            || ((MDirection == Enemy_Direction.enemy_dir_left && !m_ColliderLeftBelow) || (MDirection == Enemy_Direction.enemy_dir_right && !m_ColliderRightBelow)))))
        {
            MDirection = MDirection == Enemy_Direction.enemy_dir_left ? Enemy_Direction.enemy_dir_right : Enemy_Direction.enemy_dir_left;
            RotateLookAtTarget();
            patrolTime = UnityEngine.Random.Range(2f, 3f);
        }
    }

    protected override void Follow()
    {
        CheckDirection();
        RotateLookAtTarget();

        if (m_EnemyAIData.distance > m_EnemyAIData.Data.AttackDistance)
        {
            if (stateInfo.IsName("patrol"))
            {
                MAnimator.SetTrigger(ani_Idle);
            }
            // Force is applied only in the idle or move animation, so frames spent leaving patrol
            // do not push the enemy.
            if (stateInfo.IsName("idle") || stateInfo.IsName("move"))
            {
                MAnimator.SetFloat(ani_MoveSpeed, 1f);
                HorizonalForce(m_EnemyAIData.Data.MovementSpeed * (int)MDirection);
            }

            // A throw happens only while distanceX is between 1.9 and 2.1. For example, 2.0 throws
            // once for types 2, 4 and 6, and isThrew blocks repeats until patrol resets it.
            if (m_EnemyAIData.distanceX <= 2.1f && m_EnemyAIData.distanceX >= 1.9f)
            {
                if (enemySpeicalAIType == Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType2 ||
                    enemySpeicalAIType == Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType4 ||
                    enemySpeicalAIType == Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType6)
                {
                    if (!isThrew)
                    {
                        isThrew = true;
                        SpecialAI1();
                    }
                }
            }
        }
        else
        {
            // Inside AttackDistance, movement stops and the attack state takes over.
            MAnimator.SetFloat(ani_MoveSpeed, 0f);
            SetAttackState();
        }
    }

    protected override void Wait()
    {
        MAnimator.SetFloat(ani_MoveSpeed, 0f);
    }

    protected override void Spawn()
    {
        MAnimator.SetTrigger(ani_Attack2);
        enemyAI = Enemy_GROUND_AI.enemy_ground_speical;
        transform.eulerAngles = spawnPoint.localEulerAngles;
    }

    protected override void SetNormalState()
    {
        base.SetNormalState();
        needTrackDelay = false;
        // After losing the target, the enemy patrols instead of entering the normal state, and the
        // pending wait is disarmed.
        enemyAI = Enemy_GROUND_AI.enemy_ground_patrol;
    }

    protected override void FindTarget()
    {
        // In forced modes, the player is always the target and the wall and ledge checks are
        // skipped.
        if (LevelManager.Instance.GameType == Game_Type_Enum.ForceMoving
            || isForceBattle)
        {
            m_Target = PlayerController.curPlayer.gameObject;
            SetTargetState();
            skipTargetState = false;
            return;
        }

        // The distanceY test holds for both walls; the ledge checks apply at any height.
        if ((m_EnemyAIData.distanceY >= 0.25f && ((MDirection == Enemy_Direction.enemy_dir_left && m_ColliderLeft) || (MDirection == Enemy_Direction.enemy_dir_right && m_ColliderRight)))
            || (MDirection == Enemy_Direction.enemy_dir_left && !m_ColliderLeftBelow) || (MDirection == Enemy_Direction.enemy_dir_right && !m_ColliderRightBelow))
        {
            m_Target = null;
            MDirection = MDirection == Enemy_Direction.enemy_dir_left ? Enemy_Direction.enemy_dir_right : Enemy_Direction.enemy_dir_left;

            RotateLookAtTarget();
            enemyAI = Enemy_GROUND_AI.enemy_ground_normal;
            // After turning away, the enemy searches again only after 2 seconds in the normal
            // state. skipTargetState stops Update from following or resetting on this frame.
            skipFindTargetTime = 2f;
            skipTargetState = true;
            return;
        }

        // The player is spotted only inside both warning distances, checked on x and y separately.
        if (m_EnemyAIData.distanceX <= m_EnemyAIData.Data.WarningDistanceX
            && m_EnemyAIData.distanceY <= m_EnemyAIData.Data.WarningDistanceY)
        {
            // Coming within 2 units arms the delay. For example, distanceX 1.8 arms it; if it
            // later reaches 2.3 while the move animation plays, the enemy waits 1 second before
            // tracking again.
            if (m_EnemyAIData.distanceX <= 2f && !needTrackDelay)
            {
                needTrackDelay = true;
            }
            if (m_EnemyAIData.distanceX > 2f && needTrackDelay && stateInfo.IsName("move"))
            {
                waitToTrackTime = 1f;
                enemyAI = Enemy_GROUND_AI.enemy_ground_wait;
                lastEnemyAI = Enemy_GROUND_AI.enemy_ground_target;
                return;
            }

            m_Target = PlayerController.curPlayer.gameObject;
            SetTargetState();
            skipTargetState = false;
        }
        else
        {
            m_Target = null;
            skipTargetState = false;
        }
    }

    public override void AttackCallBack()
    {
        if (isSpawn) return;
        GameAudioManager.PlayBGM("attack_enemy2");
        // The bullet spawns at mousePos and faces right (0) or left (180 on y). Damage is applied
        // here directly whenever the target is within AttackDistance, separately from the bullet.
        Transform bullet = LevelManager.Instance.enemySpawnPool.Spawn(m_EnemyAIData.m_Bullet);
        bullet.transform.position = mousePos.position;
        bullet.eulerAngles = m_Direction == Enemy_Direction.enemy_dir_right ? Vector3.zero : Vector3.up * 180;

        if (m_Target != null && m_EnemyAIData.distance <= m_EnemyAIData.Data.AttackDistance && !PlayerController.curPlayer.invincible)
        {
            PlayerController.curPlayer.TakeDamage(m_EnemyAIData.Data.AttackDamage, DAMAGE_TYPE_ENUM.damage_type_normal);
            Transform explosion = LevelManager.Instance.enemySpawnPool.Spawn(m_EnemyAIData.m_Explosion);
            explosion.transform.position = PlayerController.curPlayer.center.position + new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), 0);
        }
    }

    public override void AttackFinishCallBack()
    {
        isAttacking = false;
    }
    #endregion

    #region 特殊AI
    protected override void SpecialAI1()
    {
        // Reaching 2.1 or more means the player left the throw window, so the enemy goes back to
        // tracking. Otherwise it stops and plays Attack2, and Update does nothing in the special
        // state until SpecialAttack1CallBack's tween ends.
        if (m_EnemyAIData.distanceX >= 2.1f)
        {
            SetTargetState();
            MAnimator.SetTrigger(ani_Idle);
        }
        else
        {
            MAnimator.SetFloat(ani_MoveSpeed, 0f);
            MAnimator.SetTrigger(ani_Attack2);
            enemyAI = Enemy_GROUND_AI.enemy_ground_speical;
        }
    }
    public override void SpecialAttack1CallBack()
    {
        // Starts a 0.4 second position tween on this object. Each branch destroys the component
        // when its tween finishes.
        var tp = UITweener.Begin<TweenPosition>(gameObject, 0.4f, 0);
        //Spawn
        if (isSpawn)
        {
            // During spawn, the enemy moves to spawnPoint, then ends spawn, shows the hp bar and
            // starts tracking.
            tp.from = transform.position;
            tp.to = spawnPoint.transform.position;
            tp.onFinished.Add(new EventDelegate(delegate ()
            {
                isSpawn = false;
                m_EnemyAIData.hpBar.gameObject.SetActive(true);
                SetTargetState();
                Destroy(tp);
            }));
        }
        else//Throw
        {
            tp.from = transform.position;
            // The throw lunges 1.5 units along x, scaled by (int)MDirection. For example, x=4 with
            // a value of 1 ends at 5.5.
            tp.to = transform.position + Vector3.right * 1.5f * (int)MDirection;
            tp.AddOnFinished(new EventDelegate(delegate ()
            {
                SetTargetState();
                Destroy(tp);
            }));
        }        
    }
    #endregion
}
