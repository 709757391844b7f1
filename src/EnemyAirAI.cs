/*
 * Drives a flying enemy that patrols, closes in on the player, hovers at a set height above them
 * and attacks, then takes damage and dies back into the spawn pool. Update refreshes the distances
 * to the player every frame. Patrol, Target and Attack read those distances and switch enemyAI
 * through the Set*State helpers. Attack sets isAttacking when a swing starts, AttackCallBack deals
 * the hit, and AttackFinishCallBack clears the flag; while the flag is set, facing and movement
 * are frozen. Build undoes what DeadYield turns off, so it must run each time a pooled instance is
 * reused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyAirAI : EnemyControll, ITakeDamage
{
    /// <summary>
    /// Build sets this to the current player's object. AttackCallBack only checks it for null
    /// before damaging PlayerController.curPlayer.
    /// </summary>
    [SerializeField]
    protected GameObject m_Target;
    public Enemy_AIR_AI enemyAI = Enemy_AIR_AI.enemy_air_idle;
    /// <summary>
    /// Seconds before a patrol turns around. After each turn it is replaced by a random value from
    /// 3 to 5.
    /// </summary>
    protected float patrolTime = 5f;
    protected float m_AttackTemp, m_IdleTemp;
    /// <summary>
    /// An attackStartTime of 0 means no swing has started yet, and Attack uses that to let the
    /// first swing go at once.
    /// </summary>
    protected float attackStartTime, idleStartTime, patrolStartTime;
    /// <summary>
    /// Hover offset added to the player's tempPosY. Vertical movement stops once the enemy is
    /// within 0.1 of that level.
    /// </summary>
    public float height;
    protected int hp;
    private EnemyShoot m_Shoot;
    /// <summary>
    /// True from the start of a swing until AttackFinishCallBack. CheckDirection,
    /// RotateLookAtTarget and Attack all return early while it is set.
    /// </summary>
    [SerializeField]
    protected bool isAttacking;
    public bool isForceBattle;

    void Awake()
    {
        m_Shoot = this.GetComponent<EnemyShoot>();
        // Filling the base m_Collider field here lets MCollider return this capsule without doing
        // its own GetComponent lookup.
        m_Collider = this.GetComponent<CapsuleCollider>();
    }

    /// <summary>
    /// Re-enables the animator, collider and component that DeadYield disables and moves the enemy
    /// off the "Skip" layer. It then starts directly in the target state, facing the player.
    /// </summary>
    public virtual void Build()
    {
        m_EnemyAIData.isDead = false;
        this.gameObject.layer = LayerMask.NameToLayer("Enemy");
        MAnimator.enabled = true;
        m_Collider.enabled = true;
        m_Collider.isTrigger = false;
        this.enabled = true;
        MAnimator.SetTrigger(ani_Idle);
        isAttacking = false;
        isForceBattle = false;
        m_Target = PlayerController.curPlayer.gameObject;
        enemyAI = Enemy_AIR_AI.enemy_air_target;
        // An exact tie in x faces left here, while CheckDirection treats a tie as right.
        MDirection = m_Target.transform.position.x > this.transform.position.x ? Enemy_Direction.enemy_dir_right : Enemy_Direction.enemy_dir_left;
        RotateLookAtTarget();
    }

    protected virtual void Update()
    {

        // Runs before the state methods read these values. distance is the full 3D gap, while
        // distanceX and distanceY are absolute gaps on a single axis.
        m_EnemyAIData.distance = Vector3.Distance(PlayerController.curPlayer.transform.position, transform.position);
        m_EnemyAIData.distanceX = Mathf.Abs(PlayerController.curPlayer.transform.position.x - transform.position.x);
        m_EnemyAIData.distanceY = Mathf.Abs(PlayerController.curPlayer.transform.position.y - transform.position.y);
    }

    protected void Patrol()
    {
        // Uses the 3D distance against WarningDistanceX, the same test Target and Attack use to
        // fall back to patrol.
        if (m_EnemyAIData.distance <= m_EnemyAIData.Data.WarningDistanceX)
        {
            enemyAI = Enemy_AIR_AI.enemy_air_target;
            return;
        }
        // Turns around when the timer expires or when a wall flag from EnemyControll is set on the
        // facing side. SetPatrolState does not reset patrolStartTime, so entering patrol long
        // after the last turn flips direction on the first call.
        if ((Time.time - patrolStartTime >= patrolTime) || ((MDirection == Enemy_Direction.enemy_dir_left && m_ColliderLeft) || (MDirection == Enemy_Direction.enemy_dir_right && m_ColliderRight)))
        {
            // Negating the underlying integer only flips direction if left and right have opposite
            // values.
            MDirection = (Enemy_Direction)(-(int)MDirection);
            patrolStartTime = Time.time;
            patrolTime = UnityEngine.Random.Range(3f, 5f);
        }
        int directionSign = MDirection == Enemy_Direction.enemy_dir_left ? -1 : 1;
        MAnimator.SetFloat(ani_MoveSpeed, 1f);
        // Patrol moves at a third of the normal speed. HorizonalForce moves by this amount on
        // every call, not per second.
        HorizonalForce((m_EnemyAIData.Data.MovementSpeed / 3f) * directionSign);
        RotateLookAtTarget();
    }

    /// <summary>
    /// Chases the player. Beyond AttackDistance it moves on both axes; inside AttackDistance it
    /// only corrects height, and it switches to attack once level. Example: tempPosY 2, height 3
    /// and y 4.5 give a gap of 0.5, so the enemy rises; at y 4.95 it attacks.
    /// </summary>
    protected virtual void Target()
    {
        CheckDirection();
        RotateLookAtTarget();

        if (m_EnemyAIData.distance > (m_EnemyAIData.Data.WarningDistanceX))
        {
            SetPatrolState();
            return;
        }

        MAnimator.SetFloat(ani_MoveSpeed, 1f);

        if (m_EnemyAIData.distance > m_EnemyAIData.Data.AttackDistance)
        {
            // Uses the direction's integer value as the sign of the move, so CheckDirection must
            // run first, as it does above.
            HorizonalForce(m_EnemyAIData.Data.MovementSpeed * (int)MDirection);


            if (Mathf.Abs((PlayerController.curPlayer.tempPosY + height) - this.transform.position.y) >= 0.1f)
            {
                VerticalForce(m_EnemyAIData.Data.MovementSpeed * Mathf.Sign((PlayerController.curPlayer.tempPosY + height) - this.transform.position.y));
            }
        }
        else
        {
            if (Mathf.Abs((PlayerController.curPlayer.tempPosY + height) - this.transform.position.y) >= 0.1f)
            {
                VerticalForce(m_EnemyAIData.Data.MovementSpeed * Mathf.Sign((PlayerController.curPlayer.tempPosY + height) - this.transform.position.y));
            }
            else
            {
                SetAttackState();
            }
        }
    }

    /// <summary>
    /// Keeps the enemy level and within AttackDistance on x, then starts a swing when the cooldown
    /// allows. It does nothing further while a swing is playing.
    /// </summary>
    protected virtual void Attack()
    {
        CheckDirection();
        RotateLookAtTarget();

        if (m_EnemyAIData.distance > (m_EnemyAIData.Data.WarningDistanceX))
        {
            SetPatrolState();
            return;
        }

        if (isAttacking)
        {
            return;
        }


        // Uses only the horizontal gap, unlike Target's 3D distance, so vertical separation does
        // not stop the approach.
        if (m_EnemyAIData.distanceX >= m_EnemyAIData.Data.AttackDistance)
        {
            HorizonalForce(m_EnemyAIData.Data.MovementSpeed * (int)MDirection);
        }

        if (Mathf.Abs((PlayerController.curPlayer.tempPosY + height) - this.transform.position.y) >= 0.1f)
        {
            VerticalForce(m_EnemyAIData.Data.MovementSpeed * Mathf.Sign((PlayerController.curPlayer.tempPosY + height) - this.transform.position.y));
        }

        if (m_EnemyAIData.distanceX < m_EnemyAIData.Data.AttackDistance)
        {
            // Example: AttackSpeed 2 with the last hit at 10.4 means the next swing can start at
            // 12.4 or later.
            if (attackStartTime == 0 || Time.time - attackStartTime >= m_EnemyAIData.Data.AttackSpeed)
            {
                GameAudioManager.PlayBGM(m_EnemyAIData.m_AttackAudio);
                MAnimator.SetTrigger(ani_Attack1);
                attackStartTime = Time.time;
                isAttacking = true;
            }
        }
    }

    /// <summary>
    /// Melee damages the current player directly with no range check. Remote hands the shot to the
    /// EnemyShoot component found in Awake.
    /// </summary>
    public virtual void AttackCallBack()
    {
        if (m_EnemyAIData.attackType == Enemy_AttackType_Enum.enemy_attacktype_melee)
        {
            if (this.m_Target != null)
            {
                PlayerController.curPlayer.TakeDamage(m_EnemyAIData.Data.AttackDamage, DAMAGE_TYPE_ENUM.damage_type_normal);
            }
        }
        else if (m_EnemyAIData.attackType == Enemy_AttackType_Enum.enemy_attacktype_remote)
        {
            m_Shoot.Shoot(this, m_EnemyAIData.m_Bullet, m_EnemyAIData.m_Explosion);
        }
        
        // Resetting the time here makes the cooldown count from the hit rather than from the start
        // of the swing.
        attackStartTime = Time.time;
    }

    /// <summary>
    /// The only place in this class that clears isAttacking. Until it runs, the enemy stays frozen
    /// in Attack.
    /// </summary>
    public virtual void AttackFinishCallBack()
    {
        isAttacking = false;
    }

    /// <summary>
    /// Empty virtual hook for subclasses to override.
    /// </summary>
    public virtual void ShowUpBeginCallBack()
    {

    }

    public virtual void ShowUpFinishCallBack()
    {

    }

    protected void SetAttackState()
    {
        MAnimator.SetFloat(ani_MoveSpeed, 0f);
        enemyAI = Enemy_AIR_AI.enemy_air_attack;
        m_AttackTemp = 0;
    }

    protected void SetTargetState()
    {
        enemyAI = Enemy_AIR_AI.enemy_air_target;
        m_IdleTemp = 0f;
        m_AttackTemp = 0f;
    }

    protected void SetIdleState()
    {
        MAnimator.SetFloat(ani_MoveSpeed, 0f);
        enemyAI = Enemy_AIR_AI.enemy_air_idle;
        // SetIdleState is the only setter here that gives m_IdleTemp a non-zero value.
        m_IdleTemp = 2f;
    }

    protected void SetPatrolState()
    {
        enemyAI = Enemy_AIR_AI.enemy_air_patrol;
        m_IdleTemp = 0f;
        m_AttackTemp = 0f;
    }

    public void TakeDamage(float damage, DAMAGE_TYPE_ENUM damageType)
    {
        // Stops repeat hits and repeat deaths once the enemy is dead or out of HP.
        if (m_EnemyAIData.isDead || m_EnemyAIData.Data.Hp <= 0)
        {
            return;
        }

        // A damage value of 0 marks a miss: it shows "miss" and leaves HP unchanged.
        if (damage != 0)
        {
            // Damage is truncated to an int, so 12.7 deals 12.
            m_EnemyAIData.Damage((int)damage);

            // Damage types not listed below still reduce HP but show no number.
            if (damageType == DAMAGE_TYPE_ENUM.damage_type_normal)
            {
                FontCreate.Instance.ShowNumber((int)damage, FONT_TYPE_ENUM.font_type_playerNormalDamageNumber, this.gameObject);
            }
            else if (damageType == DAMAGE_TYPE_ENUM.damage_type_skill)
            {
                FontCreate.Instance.ShowNumber((int)damage, FONT_TYPE_ENUM.font_type_playerSkillDamageNumber, this.gameObject);
            }
            else if (damageType == DAMAGE_TYPE_ENUM.damage_type_critical)
            {
                FontCreate.Instance.ShowNumber((int)damage, FONT_TYPE_ENUM.font_type_playerCriticalDamageNumber, this.gameObject);
            }

            if(isPowerfulEnemy && powerfulEnemySpawnTrigger != null)
            {
                // Passes the remaining HP as a percentage after this hit. Example: Hp 30 of MaxHp
                // 120 gives 25.
                StartCoroutine(powerfulEnemySpawnTrigger.SpawnEnemyChild((float)m_EnemyAIData.Data.Hp / (float)m_EnemyAIData.Data.MaxHp * 100f));
            }
            
            if(isLoopEnemy && enemyLoopSpawnTrigger != null)
            {
                enemyLoopSpawnTrigger.SpawnEnemy((float)m_EnemyAIData.Data.Hp / (float)m_EnemyAIData.Data.MaxHp * 100f, this);
            }

            StartCoroutine(m_EnemyAIData.OnHurt());

            // Checked after the hurt coroutine has started. The guard at the top keeps Dead from
            // running twice.
            if (m_EnemyAIData.Data.Hp <= 0)
            {
                Dead();
            }
        }
        else
        {
            FontCreate.Instance.ShowMiss(this.gameObject);
        }
    }

    protected virtual void CheckDirection()
    {
        if (isAttacking)
        {
            return;
        }

        // A tie in x counts as the player being on the right.
        heroX = PlayerController.curPlayer.transform.position.x;
        selfX = this.transform.position.x;
        if (MDirection == Enemy_Direction.enemy_dir_left && heroX >= selfX)
        {
            MDirection = Enemy_Direction.enemy_dir_right;
        }
        else if (MDirection == Enemy_Direction.enemy_dir_right && heroX < selfX)
        {
            MDirection = Enemy_Direction.enemy_dir_left;
        }
    }

    /// <summary>
    /// Turns the model to -90 or 90 degrees of yaw and sets hpPos to 180 or 0 degrees to match the
    /// facing.
    /// </summary>
    protected virtual void RotateLookAtTarget()
    {
        if (isAttacking)
        {
            return;
        }


        if (MDirection == Enemy_Direction.enemy_dir_left)
        {
            MTransform.localEulerAngles = new Vector3(0, -90, 0);
            m_EnemyAIData.hpPos.transform.localEulerAngles = new Vector3(0, 180, 0);
        }
        else
        {
            MTransform.localEulerAngles = new Vector3(0, 90, 0);
            m_EnemyAIData.hpPos.transform.localEulerAngles = new Vector3(0, 0, 0);
        }
    }

    /// <summary>
    /// Marks the enemy dead and moves it to the "Skip" layer like DeadYield does. It stays active,
    /// stays in LevelManager.enemies and drops nothing, and TakeDamage ignores it from then on.
    /// </summary>
    public void OnWrap()
    {
        enemyAI = Enemy_AIR_AI.enemy_air_speical;
        m_EnemyAIData.isDead = true;
        m_EnemyAIData.hpBar.gameObject.SetActive(false);
        MAnimator.SetTrigger(ani_Idle);
        this.gameObject.layer = LayerMask.NameToLayer("Skip");
    }

    public void Dead()
    {
        StartCoroutine(DeadYield());
    }

    /// <summary>
    /// Steps, in order: mark dead, notify, remove from the level and its battle triggers, wait
    /// DeadTime, spawn the death effect, freeze the animator, wait 0.1 s, drop loot, then return to
    /// the pool.
    /// </summary>
    public IEnumerator DeadYield()
    {
        m_EnemyAIData.isDead = true;
        m_EnemyAIData.hpBar.gameObject.SetActive(false);
        m_EnemyAIData.OnTargetLost();
        MAnimator.SetTrigger(ani_Die);
        this.gameObject.layer = LayerMask.NameToLayer("Skip");
        GameAudioManager.PlayBGM(m_EnemyAIData.m_DeadAudio);

        // The enemy is removed before any waiting, so the level stops tracking it at the moment of
        // death.
        LevelManager.Instance.enemies.Remove(m_EnemyAIData);

        // The bounds check skips notification once the trigger index has passed the last trigger.
        if (LevelManager.Instance.forceBattleTriggerIndex < LevelManager.Instance.forceBattleTriggers.Count)
        {
            LevelManager.Instance.forceBattleTriggers[LevelManager.Instance.forceBattleTriggerIndex].KillEnemy(this.transform);
        }

        if(LevelManager.Instance.forceMovingBattlerTrigger != null)
        {
            LevelManager.Instance.forceMovingBattlerTrigger.KillEnemy(this.transform);
        }


        yield return new WaitForSeconds(m_EnemyAIData.Data.DeadTime);

        Transform t = LevelManager.Instance.enemySpawnPool.Spawn(m_EnemyAIData.m_DeadEffect);
        t.transform.position = this.transform.position;
        // Disabling the animator freezes the death pose while the effect plays.
        MAnimator.enabled = false;

        yield return new WaitForSeconds(0.1f);

        LevelManager.Instance.DropMaterial(m_EnemyAIData.Data.enemyDropType, this.transform.position);
        LevelManager.Instance.enemySpawnPool.Despawn(this.transform);
        // The component stays disabled in the pool until Build turns it back on.
        this.enabled = false;
    }

    /// <summary>
    /// Empty virtual hooks for subclasses.
    /// </summary>
    public virtual void SpeicalAI1()
    {

    }

    public virtual void SpeicalAI2()
    {

    }

    public virtual void SpeicalAI3()
    {

    }
}
