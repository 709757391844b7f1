/*
 * Runs an axe-carrying ground enemy whose first attack throws the axe from a shorter 5 unit range,
 * after which it uses close-range strikes. AIType1 waits in place until the player is near.
 * AIType2 starts hidden below the screen with no HP bar, jumps to spawnPoint, waits briefly, then
 * faces the player and turns on normal behaviour. The jump runs through JumpCallBack, which tweens
 * to spawnPoint, and JumpFinishCallBack, which arms the short wait Update counts down. Update
 * overrides AttackDistance every frame based on firstAttack, then dispatches on enemyAI like the
 * other ground enemies.
 */
using UnityEngine;

public class Enemy17 : EnemyGroundAI
{

    /// <summary>
    /// 斧头
    /// </summary>
    [SerializeField]
    private GameObject axe;

    /// <summary>
    /// The AttackDistance read at Build, restored by Update once the axe has been thrown.
    /// </summary>
    private float orignalAttackDistance;

    /// <summary>
    /// Reset to true in each Build, shown again with the axe, and cleared by the first
    /// AttackCallBack.
    /// </summary>
    private bool firstAttack = true;

    /// <summary>
    /// 出生时等待跳跃到原先位置的时间
    /// </summary>
    private float waitToJumpTime = 0.5f;

    public override void Build()
    {
        base.Build();

        // Re-enabling the axe here brings it back each time Build runs after an earlier throw hid
        // it.
        axe.SetActive(true);
        firstAttack = true;
        orignalAttackDistance = m_EnemyAIData.Data.AttackDistance;

        switch (enemySpeicalAIType)
        {
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType1:
                //静止AI
                enemyAI = Enemy_GROUND_AI.enemy_ground_idle;
                Idle();
                break;
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType2:
                //一开始在屏幕下 跳到指定位置 并转面对角色
                isSpawn = true;
                m_EnemyAIData.hpBar.gameObject.SetActive(false);
                enemyAI = Enemy_GROUND_AI.enemy_ground_speical;
                transform.eulerAngles = Vector3.up * 180;
                Jump();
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

        //第一次攻击距离小于第二次攻击距离
        m_EnemyAIData.Data.AttackDistance = firstAttack ? 5 : orignalAttackDistance;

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
            // Only the frame that crosses zero runs the hand-over; with the timer already at or
            // below 0 this state does nothing.
            if (waitToJumpTime > 0)
            {
                waitToJumpTime -= Time.deltaTime;
                if (waitToJumpTime <= 0)
                {
                    isSpawn = false;
                    CheckDirection();
                    RotateLookAtTarget();
                    m_EnemyAIData.hpBar.gameObject.SetActive(true);
                    SetNormalState();
                }
            }
        }
        else if (enemyAI == Enemy_GROUND_AI.enemy_ground_speical)
        {

        }
    }


    protected override void Attack()
    {

        CheckDirection();
        RotateLookAtTarget();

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
            // The first attack plays the Attack2 throw animation, and later attacks play Attack1.
            MAnimator.SetTrigger(firstAttack ? ani_Attack2 : ani_Attack1);
            attackStartTime = Time.time;

        }
    }

    public override void AttackCallBack()
    {
        CheckDirection();
        RotateLookAtTarget();
        // The throw uses bullet and explosion names with suffix 2, and clearing firstAttack here
        // is what makes Update restore the normal range.
        if (firstAttack)
        {
            firstAttack = false;
            axe.SetActive(false);
            m_Shoot.Shoot(this, m_EnemyAIData.m_Bullet + 2, m_EnemyAIData.m_Explosion + 2);
        }
        else
        {
            //发射子弹1
            Transform projectile = LevelManager.Instance.enemySpawnPool.Spawn(m_EnemyAIData.m_Bullet + "1");
            projectile.transform.position = this.transform.position;
            projectile.eulerAngles = m_Direction == Enemy_Direction.enemy_dir_right ? Vector3.zero : Vector3.up * 180;

            //伤害
            if (m_Target != null && m_EnemyAIData.distance <= m_EnemyAIData.Data.AttackDistance && !PlayerController.curPlayer.invincible)
            {
                PlayerController.curPlayer.TakeDamage(m_EnemyAIData.Data.AttackDamage, DAMAGE_TYPE_ENUM.damage_type_normal);
                Transform explosion = LevelManager.Instance.enemySpawnPool.Spawn(m_EnemyAIData.m_Explosion + "1");
                explosion.position = PlayerController.curPlayer.center.position + new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), 0);
                explosion.eulerAngles = m_Direction == Enemy_Direction.enemy_dir_right ? Vector3.zero : Vector3.up * 180;
            }
        }
    }

    public override void JumpCallBack()
    {
        // Tweens from the current position to spawnPoint over 0.35 s, and the tween component
        // removes itself when done.
        var tp = UITweener.Begin<TweenPosition>(this.gameObject, 0.35f, 0);
        tp.from = this.transform.position;
        tp.to = spawnPoint.transform.position;
        tp.onFinished.Add(new EventDelegate(delegate ()
        {
            Destroy(tp);
        }));
    }

    public override void JumpFinishCallBack()
    {
        // Overwrites the 0.5 default with 0.15 s, so the wait branch in Update finishes the spawn
        // sequence shortly after landing.
        waitToJumpTime = 0.15f;
        enemyAI = Enemy_GROUND_AI.enemy_ground_wait;
    }
}
