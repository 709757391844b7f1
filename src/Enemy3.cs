/*
 * Runs a ground enemy through eight special types. Type 1 idles until it spots the player, and
 * type 2 patrols. Types 3 and 4 stand and loop attack triggers, type 4 shooting through m_Shoot.
 * Types 5 to 8 arrive on a pooled rope with physics switched off. When Spawn runs, it tweens the
 * enemy to spawnPoint over 1.5 seconds and restores physics, and the show-up callbacks add a
 * sideways swing and then reveal the hp bar before normal play. SetNormalState and SetTargetState
 * restore the warning and attack distances saved in Build.
 */
using UnityEngine;
using System.Collections;

public class Enemy3 : EnemyGroundAI
{

    [SerializeField]
    private Transform[] ropePos;

    private bool ropeDownDirectionIsRight;

    public override void Build()
    {
        base.Build();

        // The values are saved after base.Build so the later resets go back to what it left.
        originalWarningDistanceX = m_EnemyAIData.Data.WarningDistanceX;
        originalAttackDistance = m_EnemyAIData.Data.AttackDistance;

        switch (enemySpeicalAIType)
        {
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType1:
                enemyAI = Enemy_GROUND_AI.enemy_ground_idle;
                Idle();
                break;
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType2:
                enemyAI = Enemy_GROUND_AI.enemy_ground_normal;
                break;
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType3:
                enemyAI = Enemy_GROUND_AI.enemy_ground_speical;
                MAnimator.SetTrigger(ani_IdleShoot);
                SpecialAI1();
                break;
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType4:
                enemyAI = Enemy_GROUND_AI.enemy_ground_speical;
                MAnimator.SetTrigger(ani_IdleSpecial);
                SpecialAI2();
                break;
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType5:
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType6:
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType7:
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType8:
                isSpawn = true;
                m_EnemyAIData.hpBar.gameObject.SetActive(false);
                enemyAI = Enemy_GROUND_AI.enemy_ground_speical;
                MDirection = Enemy_Direction.enemy_dir_left;
                // With gravity off and the body kinematic, the enemy follows the rope and tweens
                // without falling. Spawn's tween restores physics when it finishes.
                MRigidbody.useGravity = false;
                MRigidbody.isKinematic = true;
                // Each ropePos child's localPosition is added to the world position as a plain
                // offset: index 0 for AIType5, 1 for AIType6 and AIType7, and 2 for AIType8.
                var rope = LevelManager.Instance.enemySpawnPool.Spawn("Rope");

                switch (enemySpeicalAIType)
                {
                    case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType5:
                        transform.eulerAngles = Vector3.up * -90;
                        rope.transform.position = transform.position + ropePos[0].localPosition;
                        rope.GetComponent<Rope>().Build(Rope.RopeDownType.RopeDownType1, this);
                        break;
                    case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType6:
                        transform.eulerAngles = spawnPoint.position.x > transform.position.x ? Vector3.up * 90 : Vector3.up * -90;
                        rope.transform.position = transform.position + ropePos[1].localPosition;
                        // Rope types are 2 or 3 for AIType6 and 4 or 5 for AIType7, the
                        // right side first.
                        rope.GetComponent<Rope>().Build(spawnPoint.position.x > transform.position.x ? Rope.RopeDownType.RopeDownType2 : Rope.RopeDownType.RopeDownType3, this);
                        // This records which way the rope swings for ShowUpBeginCallBack. It is
                        // not set for AIType5 and AIType8, and that callback skips those types.
                        ropeDownDirectionIsRight = spawnPoint.position.x > transform.position.x;
                        break;
                    case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType7:
                        transform.eulerAngles = spawnPoint.position.x > transform.position.x ? Vector3.up * 90 : Vector3.up * -90;
                        rope.transform.position = transform.position + ropePos[1].localPosition;
                        rope.GetComponent<Rope>().Build(spawnPoint.position.x > transform.position.x ? Rope.RopeDownType.RopeDownType4 : Rope.RopeDownType.RopeDownType5, this);
                        ropeDownDirectionIsRight = spawnPoint.position.x > transform.position.x;
                        break;
                    case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType8:
                        transform.eulerAngles = Vector3.up * 180;
                        rope.transform.position = transform.position + ropePos[2].localPosition;
                        rope.GetComponent<Rope>().Build(Rope.RopeDownType.RopeDownType6, this);
                        break;
                }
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
            Patrol();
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
            // The wait state here only zeroes movement speed, and this Update has no timer to
            // leave it.
            Wait();
        }
        else if (enemyAI == Enemy_GROUND_AI.enemy_ground_spawn)
        {
            Spawn();
        }
        else if (enemyAI == Enemy_GROUND_AI.enemy_ground_speical)
        {

        }
    }
    #region core
    protected override void Spawn()
    {
        // Switching to the special state first means the Update spawn branch calls this only once.
        enemyAI = Enemy_GROUND_AI.enemy_ground_speical;
        // Showup1 is used only for AIType5, the straight rope; every other type uses Showup2.
        MAnimator.SetTrigger(enemySpeicalAIType == Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType5 ? ani_Showup1 : ani_Showup2);

        // A 1.5 second tween runs from the current position to spawnPoint. When it finishes, it
        // triggers ShowupDone, restores gravity and physics, and removes the tween component.
        var tp = UITweener.Begin<TweenPosition>(gameObject, 1.5f, 0);
        tp.from = transform.position;
        tp.to = spawnPoint.transform.position;

        tp.onFinished.Add(new EventDelegate(delegate ()
        {
            MAnimator.SetTrigger(ani_ShowupDone);
            MRigidbody.useGravity = true;
            MRigidbody.isKinematic = false;
            Destroy(tp);
        }));
    }

    public override void ShowUpBeginCallBack()
    {
        if (enemySpeicalAIType != Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType5 && enemySpeicalAIType != Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType8)
        {
            // Every type except AIType5 and AIType8 slides 2 units over 0.6 seconds toward the
            // rope side. For example, x=10 moving right ends at 12.
            var tp = UITweener.Begin<TweenPosition>(gameObject, 0.6f, 0);
            tp.from = transform.position;
            tp.to = ropeDownDirectionIsRight ? transform.position + Vector3.right * 2f : transform.position - Vector3.right * 2f;
            tp.onFinished.Add(new EventDelegate(delegate ()
            {
                Destroy(tp);
            }));
        }
    }

    public override void ShowUpFinishCallBack()
    {
        // Ends spawn, shows the hp bar and hands over to SetNormalState.
        isSpawn = false;
        m_EnemyAIData.hpBar.gameObject.SetActive(true);
        SetNormalState();
    }

    protected override void SetNormalState()
    {

        m_Target = null;
        // The check compares WarningDistanceX with the saved warning distance, and when they differ
        // both values are reset to the saved originals.
        if (m_EnemyAIData.Data.WarningDistanceX != originalWarningDistanceX)
        {
            m_EnemyAIData.Data.WarningDistanceX = originalWarningDistanceX;
            m_EnemyAIData.Data.AttackDistance = originalAttackDistance;
        }

        // AIType1 goes back to idle with its animation; every other type enters the normal state,
        // which patrols in Update.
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
        // This applies the same restore on entering the target state, so tracking also starts from
        // the saved distances.
        if (m_EnemyAIData.Data.WarningDistanceX != originalWarningDistanceX)
        {
            m_EnemyAIData.Data.WarningDistanceX = originalWarningDistanceX;
            m_EnemyAIData.Data.AttackDistance = originalAttackDistance;
        }
    }
    #endregion

    #region 特殊AI
    protected override void SpecialAI1()
    {
        StartCoroutine(SpeicalAction1());
    }

    IEnumerator SpeicalAction1()
    {
        // The loop ends only when the enemy is dead, and that is checked only while no guide runs
        // and the player is alive. It compares distance, not distanceX, with WarningDistanceX.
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
                    MAnimator.SetTrigger(ani_Attack2);
                }
            }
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
                // Unlike SpeicalAction1, this does not turn toward the player before triggering
                // Attack3. It still paces itself with specialAttack1CDTime.
                if (m_EnemyAIData.distance <= m_EnemyAIData.Data.WarningDistanceX)
                {
                    MAnimator.SetTrigger(ani_Attack3);
                }
            }
            yield return new WaitForSeconds(specialAttack1CDTime);
        }
    }

    public override void SpecialAttack2CallBack()
    {
        // Fires from m_ShootPos with this enemy's bullet and explosion names.
        m_Shoot.Shoot(this, m_Shoot.m_ShootPos, m_EnemyAIData.m_Bullet, m_EnemyAIData.m_Explosion);
    }
    #endregion
}
