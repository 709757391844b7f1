/*
 * Drives a ground enemy by switching enemyAI between normal, target, attack and special values,
 * walking it with HorizonalForce and animator parameters. Update refreshes the cached animator
 * state and player distances each frame, and the state methods such as FindTarget, Follow and
 * Attack read those cached values. The public callbacks apply damage at the hit moment, start a
 * short retreat after each attack through HitAndRun, and move the body during jumps. TakeDamage
 * applies hits, shows numbers and feeds spawn triggers. DieYield runs the timed death, drop and
 * despawn to the pool, and Build resets an instance so it can be reused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyGroundAI : EnemyControll, ITakeDamage
{
    /// <summary>
    /// Time of the last attack start or finish. A value of 0 means no attack has happened yet, so
    /// the first Attack fires at once. HitAndRun also times its retreat from this value.
    /// </summary>
    protected float attackStartTime;
    /// <summary>
    /// Start of the current stay in the "idle" animator state, used by SpecialIdle; 0 means the
    /// timer is not running.
    /// </summary>
    protected float idleStartTime;

    /// <summary>
    /// Current ground AI state, written by the Set...State methods, HitAndRun and OnWrap.
    /// </summary>
    public Enemy_GROUND_AI enemyAI;
    public Enemy_GROUND_AI lastEnemyAI;

    protected Vector2 m_Speed;
    [SerializeField]
    protected GameObject m_Target;
    protected AnimatorStateInfo stateInfo;
    public EnemyShoot m_Shoot;

    protected float jumpForce;

    /// <summary>
    /// Seconds left before Move or Patrol turn around; after each turn it is refilled with a random
    /// 2 to 3 seconds.
    /// </summary>
    [SerializeField]
    protected float patrolTime = 2;
    [SerializeField]
    protected bool isSpawn;
    public bool isForceBattle;

    [SerializeField]
    protected bool isAttacking;

    [SerializeField]
    protected float skipFindTargetTime;
    /// <summary>
    /// Set only when FindTarget turns back at an obstacle; every other FindTarget branch clears it.
    /// </summary>
    protected bool skipTargetState;

    /// <summary>
    /// Seconds spent in idle before the special idle plays; starts at 3 and is re-rolled to 3 to 5
    /// each time it fires.
    /// </summary>
    private float idleTotalTime = 3f;

    protected bool lookAtTarget;

    [SerializeField]
    protected float specialAttack1CDTime = 3f;

    [SerializeField]
    protected float specialAttack2CDTime = 3f;

    [SerializeField]
    protected float waitToTurnAroundTime = 2f;

    [SerializeField]
    protected float turnAroundSpeed = 1f;

    protected float originalWarningDistanceX;
    protected float originalAttackDistance;


    /// <summary>
    /// Caches the shooter used by AttackCallBack and the capsule collider that Build re-enables.
    /// </summary>
    void Awake()
    {
        m_Shoot = GetComponent<EnemyShoot>();

        m_Collider = GetComponent<CapsuleCollider>();
    }


    /// <summary>
    /// Resets an enemy for reuse, undoing what DieYield and OnWrap switch off: the alive flag, the
    /// Enemy layer, the animator, the collider, gravity and this component.
    /// </summary>
    public virtual void Build()
    {
        this.m_EnemyAIData.isDead = false;

        gameObject.layer = LayerMask.NameToLayer("Enemy");
        MAnimator.enabled = true;
        m_Collider.enabled = true;
        MRigidbody.useGravity = true;

        // A huge placeholder distance keeps range checks from passing until the next Update
        // measures the real one.
        m_EnemyAIData.distance = 99999;
        isForceBattle = false;
        this.enabled = true;
        isAttacking = false;

        // Faces the player, with a tie going right, and sets the matching yaw: 90 for right and
        // -90 for left, as RotateLookAtTarget does.
        this.MDirection = PlayerController.curPlayer.transform.position.x >= transform.position.x ? Enemy_Direction.enemy_dir_right : Enemy_Direction.enemy_dir_left;
        this.transform.eulerAngles = this.MDirection == Enemy_Direction.enemy_dir_right ? Vector3.up * 90 : Vector3.up * -90;
    }

    protected virtual void Update()
    {
        // Caches the base-layer animator state and the player distances once per frame; later
        // methods read these values instead of measuring again.
        this.stateInfo = this.MAnimator.GetCurrentAnimatorStateInfo(0);

        m_EnemyAIData.distance = Vector3.Distance(PlayerController.curPlayer.transform.position, transform.position);
        m_EnemyAIData.distanceX = Mathf.Abs(PlayerController.curPlayer.transform.position.x - transform.position.x);
        m_EnemyAIData.distanceY = Mathf.Abs(PlayerController.curPlayer.transform.position.y - transform.position.y);
    }

    /// <summary>
    /// Walks in the facing direction and turns on a timer or at an obstacle; unlike Patrol, it does
    /// not re-rotate the model when it turns.
    /// </summary>
    protected virtual void Move()
    {
        this.MAnimator.SetFloat(this.ani_MoveSpeed, 1);

        HorizonalForce(m_EnemyAIData.Data.MovementSpeed * (int)this.MDirection);

        patrolTime -= Time.deltaTime;
        // Because && binds before ||, this turns when the timer runs out, when m_ColliderLeft or
        // m_ColliderRight is set on the facing side, or when m_ColliderLeftBelow or
        // m_ColliderRightBelow is unset on that side.
        if (patrolTime <= 0 || 
            (this.MDirection == Enemy_Direction.enemy_dir_left && m_ColliderLeft || 
             (this.MDirection == Enemy_Direction.enemy_dir_right && m_ColliderRight) ||
            (MDirection == Enemy_Direction.enemy_dir_left && !m_ColliderLeftBelow ||
            MDirection == Enemy_Direction.enemy_dir_right && !m_ColliderRightBelow)))
        {
            // Negating the integer value swaps left and right, which relies on the same -1 and 1
            // encoding that HitAndRun picks from.
            this.MDirection = (Enemy_Direction)(-(int)this.MDirection);
            patrolTime = Random.Range(2f, 3f);
        }
    }

    protected virtual void Patrol()
    {
        this.MAnimator.SetFloat(this.ani_MoveSpeed, 1);

        HorizonalForce(m_EnemyAIData.Data.MovementSpeed * (int)this.MDirection);

        patrolTime -= Time.deltaTime;
        if (patrolTime <= 0 || 
            (this.MDirection == Enemy_Direction.enemy_dir_left && m_ColliderLeft || 
             (this.MDirection == Enemy_Direction.enemy_dir_right && m_ColliderRight) ||
            (MDirection == Enemy_Direction.enemy_dir_left && !m_ColliderLeftBelow ||
            MDirection == Enemy_Direction.enemy_dir_right && !m_ColliderRightBelow)))
        {
            this.MDirection = (Enemy_Direction)(-(int)this.MDirection);
            // Patrol also rotates the model so that it visibly faces the new direction.
            RotateLookAtTarget();
            patrolTime = Random.Range(2f, 3f);
        }
    }

    /// <summary>
    /// Chases the player: re-faces them, walks while beyond AttackDistance, and hands over to the
    /// attack state once within it.
    /// </summary>
    protected virtual void Follow()
    {
        CheckDirection();

        RotateLookAtTarget();

        if (m_EnemyAIData.distance > m_EnemyAIData.Data.AttackDistance)
        {
            // A patrol animation is first switched to idle so that the walking branch below can
            // apply.
            if (stateInfo.IsName("patrol"))
            {
                MAnimator.SetTrigger(ani_Idle);
            }

            // Force is pushed only in the idle or move animator states; in any other state the
            // enemy does not advance.
            if (stateInfo.IsName("idle") || stateInfo.IsName("move"))
            {
                this.MAnimator.SetFloat(this.ani_MoveSpeed, 1);
                HorizonalForce(m_EnemyAIData.Data.MovementSpeed * (int)this.MDirection);
            }
        }

        else
        {
            // Once within range, the enemy stops walking so that Attack can take over.
            this.MAnimator.SetFloat(this.ani_MoveSpeed, 0);
            SetAttackState();
        }
        
    }

    protected virtual void Attack()
    {
        CheckDirection();

        RotateLookAtTarget();

        // Falls back to the target state when the player is out of range, no target is held, or
        // the facing side is blocked or has no ground below.
        if (m_EnemyAIData.distance > m_EnemyAIData.Data.AttackDistance || m_Target == null 
            || (this.MDirection == Enemy_Direction.enemy_dir_left && m_ColliderLeft ||
               (MDirection == Enemy_Direction.enemy_dir_right && m_ColliderRight) ||
               (MDirection == Enemy_Direction.enemy_dir_left && !m_ColliderLeftBelow ||
               MDirection == Enemy_Direction.enemy_dir_right && !m_ColliderRightBelow)))
        {
            SetTargetState();
        }

        else
        {
            // AttackSpeed acts as a cooldown in seconds from attackStartTime. For example, with
            // AttackSpeed 2 and the last attack finishing at t=10, the next swing is allowed at
            // t=12.
            if(attackStartTime == 0 || Time.time - attackStartTime >= m_EnemyAIData.Data.AttackSpeed)
            {
                GameAudioManager.PlayBGM(m_EnemyAIData.m_AttackAudio);
                // isAttacking freezes CheckDirection until AttackFinishCallBack clears it.
                isAttacking = true;
                MAnimator.SetTrigger(ani_Attack1);
                attackStartTime = Time.time;

                // Also plays a clip named from the enemy index; for example, index 3 gives
                // "attack_enemy3".
                GameAudioManager.PlayBGM("attack_enemy" + (int)m_EnemyAIData.enemyIndex);
            }
        }
    }

    protected virtual void Idle()
    {
        this.MAnimator.SetTrigger(this.ani_Idle);
    }

    /// <summary>
    /// Counts the time spent in the "idle" state and fires the special idle trigger once
    /// idleTotalTime has passed; leaving idle resets the count.
    /// </summary>
    protected virtual void SpecialIdle()
    {
        if (stateInfo.IsName("idle"))
        {
            if (idleStartTime == 0)
            {
                idleStartTime = Time.time;
            }
            // For example, with idleTotalTime 3 and idle entered at t=20, the trigger fires on the
            // first frame at or after t=23.
            if(Time.time - idleStartTime >= idleTotalTime)
            {
                this.MAnimator.SetTrigger(this.ani_IdleSpecial);
                idleStartTime = 0;
                idleTotalTime = Random.Range(3.0f, 5.0f);
            }
        }
        else
        {
            idleStartTime = 0;
        }
    }

    protected virtual void Jump()
    {
        this.MAnimator.SetTrigger(ani_Jump);
    }

    protected virtual void Wait()
    {
        this.MAnimator.SetFloat(this.ani_MoveSpeed, 0);
    }

    /// <summary>
    /// Decides whether to pursue the player; the forced cases skip every range and obstacle check.
    /// </summary>
    protected virtual void FindTarget()
    {
        if(LevelManager.Instance.GameType == Game_Type_Enum.ForceMoving || isForceBattle)
        {
            m_Target = PlayerController.curPlayer.gameObject;
            SetTargetState();

            skipTargetState = false;
            return;
        }

        // An obstacle or missing ground on the facing side makes the enemy drop its target and
        // turn back instead of pursuing.
        if (MDirection == Enemy_Direction.enemy_dir_left && m_ColliderLeft ||
               (MDirection == Enemy_Direction.enemy_dir_right && m_ColliderRight) ||
               (MDirection == Enemy_Direction.enemy_dir_left && !m_ColliderLeftBelow ||
               MDirection == Enemy_Direction.enemy_dir_right && !m_ColliderRightBelow))
        {
            m_Target = null;
            //转向
            MDirection = (Enemy_Direction)(-(int)MDirection);
            RotateLookAtTarget();
            skipFindTargetTime = 2;
            skipTargetState = true;
            SetNormalState();
            return;
        }

        // The player is noticed only inside a box, where the horizontal and vertical gaps are each
        // within their warning limits. For example, WarningDistanceX 5 and WarningDistanceY 2
        // accept a player 4 across and 1 up.
        if (m_EnemyAIData.distanceX <= m_EnemyAIData.Data.WarningDistanceX && m_EnemyAIData.distanceY <= m_EnemyAIData.Data.WarningDistanceY)
        {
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

    protected virtual void SetNormalState()
    {
        this.m_Target = null;
        enemyAI = Enemy_GROUND_AI.enemy_ground_normal;
    }
    protected virtual void SetAttackState()
    {
        enemyAI = Enemy_GROUND_AI.enemy_ground_attack;
    }

    protected virtual void SetTargetState()
    {
        enemyAI = Enemy_GROUND_AI.enemy_ground_target;
    }

    public virtual void SetSpawnState()
    {
        this.enemyAI = Enemy_GROUND_AI.enemy_ground_spawn;
    }

    /// <summary>
    /// Applies the attack at the hit moment. Melee damage lands only if the target is still within
    /// AttackDistance at that point; remote attacks always fire a bullet through EnemyShoot.
    /// </summary>
    public virtual void AttackCallBack()
    {
        if (m_EnemyAIData.attackType == Enemy_AttackType_Enum.enemy_attacktype_melee)
        {
            if (m_Target != null && m_EnemyAIData.distance <= m_EnemyAIData.Data.AttackDistance)
            {
                m_Target.GetComponent<PlayerController>().TakeDamage(m_EnemyAIData.Data.AttackDamage, DAMAGE_TYPE_ENUM.damage_type_normal);
            }
        }
        else if (m_EnemyAIData.attackType == Enemy_AttackType_Enum.enemy_attacktype_remote)
        {
            m_Shoot.Shoot(this, m_EnemyAIData.m_Bullet, m_EnemyAIData.m_Explosion);
        }
    }

    /// <summary>
    /// Ends the swing: clears isAttacking, restarts the cooldown from now, and starts the short
    /// retreat.
    /// </summary>
    public virtual void AttackFinishCallBack()
    {

        isAttacking = false;
        // HitAndRun's 0.35-second move loop is measured from this timestamp, so it must be set
        // before the coroutine starts.
        attackStartTime = Time.time;
        StartCoroutine(HitAndRun());


    }

	protected virtual IEnumerator HitAndRun() {
		// Widens the warning and attack ranges by 1.2 only while the warning range equals
		// originalWarningDistanceX, so repeated calls do not keep growing them.
		if (m_EnemyAIData.Data.WarningDistanceX == originalWarningDistanceX) {
            m_EnemyAIData.Data.WarningDistanceX *= 1.2f;
            m_EnemyAIData.Data.AttackDistance *= 1.2f;
        }

        float heroX = PlayerController.curPlayer.transform.position.x;
        float selfX = transform.position.x;

		enemyAI = Enemy_GROUND_AI.enemy_ground_speical;

        // Moves right if the left side is blocked or has no ground, or if the player is just to
        // the left within 1 unit (for example, selfX 5 and heroX 4.5). The mirrored test moves
        // left; otherwise a side is picked at random.
        if (m_ColliderLeft || !m_ColliderLeftBelow || (selfX > heroX && selfX - heroX <= 1f))
        {
            MDirection = Enemy_Direction.enemy_dir_right;
        }
        else if (m_ColliderRight || !m_ColliderRightBelow || (selfX < heroX && heroX - selfX <= 1f))
        {
            MDirection = Enemy_Direction.enemy_dir_left;
        }
        else
        {
            List<int> randomNum = new List<int>() {-1, 1};
            MDirection = (Enemy_Direction)randomNum[UnityEngine.Random.Range(0, randomNum.Count)];
        }

        RotateLookAtTarget();
		MAnimator.SetFloat(ani_MoveSpeed, 1);
		// Pushes once per frame until 0.35 seconds after attackStartTime, then returns to the
		// attack state.
		while(Time.time - attackStartTime < 0.35f) {
			HorizonalForce(m_EnemyAIData.Data.MovementSpeed * (int)MDirection);
            yield return new WaitForEndOfFrame();
		}
		enemyAI = Enemy_GROUND_AI.enemy_ground_attack;
	}

    public virtual void JumpCallBack()
    {
        // Tweens the body over 0.35 seconds to a point 0.75 ahead in the facing direction and
        // jumpForce + 0.15 higher, then removes the tween component when it finishes.
        TweenPosition tp = UITweener.Begin<TweenPosition>(gameObject, 0.35f, 0);
        tp.from = transform.position;
        tp.to = transform.position + new Vector3(this.MDirection == Enemy_Direction.enemy_dir_left ? -0.75f : 0.75f, jumpForce + 0.15f, 0);
        tp.onFinished.Add(new EventDelegate(() => 
        {
            Destroy(tp);
        }));
    }

    public virtual void JumpFinishCallBack()
    {
    }

    public virtual void WarningFinishCallBack()
    {
    }

    public virtual void ShowUpBeginCallBack()
    {

    }

    public virtual void ShowUpFinishCallBack()
    {
    }

    /// <summary>
    /// The guards run in this order: dead or empty HP, then spawning, then invincible. The
    /// invincible case shows a 0 without changing HP.
    /// </summary>
    public void TakeDamage(float damage, DAMAGE_TYPE_ENUM damageType)
    {
        if (m_EnemyAIData.isDead || m_EnemyAIData.Data.Hp <= 0) return;

        if (isSpawn) return;

        if (m_EnemyAIData.invincible)
        {
            FontCreate.Instance.ShowNumber(0, FONT_TYPE_ENUM.font_type_playerNormalDamageNumber, gameObject);
            return;
        }

        // A damage of 0 marks a miss and shows "miss" in place of a number.
        if(damage != 0)
        {
            // Fractional damage is truncated; for example, 12.7 deals 12.
            m_EnemyAIData.Damage((int)damage);

            if (damageType == DAMAGE_TYPE_ENUM.damage_type_normal)
            {
                FontCreate.Instance.ShowNumber((int)damage, FONT_TYPE_ENUM.font_type_playerNormalDamageNumber, gameObject);
            }
            else if (damageType == DAMAGE_TYPE_ENUM.damage_type_skill)
            {
                FontCreate.Instance.ShowNumber((int)damage, FONT_TYPE_ENUM.font_type_playerSkillDamageNumber, gameObject);
            }
            else if (damageType == DAMAGE_TYPE_ENUM.damage_type_critical)
            {
                FontCreate.Instance.ShowNumber((int)damage, FONT_TYPE_ENUM.font_type_playerCriticalDamageNumber, gameObject);
            }

            if(isPowerfulEnemy && powerfulEnemySpawnTrigger != null)
            {
                // Spawn triggers receive remaining HP as a percentage computed in floats; for
                // example, 30 of 120 gives 25.
                StartCoroutine(powerfulEnemySpawnTrigger.SpawnEnemyChild((float)m_EnemyAIData.Data.Hp / (float)m_EnemyAIData.Data.MaxHp * 100));
            }

            if (isLoopEnemy && enemyLoopSpawnTrigger != null)
            {
                enemyLoopSpawnTrigger.SpawnEnemy((float)m_EnemyAIData.Data.Hp / (float)m_EnemyAIData.Data.MaxHp * 100, this);
            }

            StartCoroutine(m_EnemyAIData.OnHurt());

            OnTakeDamage();

            // Death is checked after the hurt effects, so the killing hit still shows its number
            // and feeds the triggers.
            if (m_EnemyAIData.Data.Hp <= 0)
            {
                Die();
            }

        }
        else
        {
            FontCreate.Instance.ShowMiss(gameObject);
        }
    }

    public void TakeDamage(GameObject obj, float damage, DAMAGE_TYPE_ENUM damageType, float critical, bool canDodge)
    {

    }

    protected virtual void OnTakeDamage()
    {

    }

    protected virtual void Spawn()
    {

    }

    /// <summary>
    /// Turns to face the player unless mid-attack; a player at exactly the same x counts as right,
    /// matching Build.
    /// </summary>
    protected virtual void CheckDirection()
    {
        if(!isAttacking)
        {
            float heroX = PlayerController.curPlayer.transform.position.x;
            float selfX = transform.position.x;

            if (MDirection == Enemy_Direction.enemy_dir_left && heroX >= selfX)
                MDirection = Enemy_Direction.enemy_dir_right;
            else if (MDirection == Enemy_Direction.enemy_dir_right && heroX < selfX)
                MDirection = Enemy_Direction.enemy_dir_left;
        }
    }

    /// <summary>
    /// Sets the body yaw to -90 for left or 90 for right, and gives the hp anchor a matching local
    /// yaw of 180 or 0.
    /// </summary>
    protected virtual void RotateLookAtTarget()
    {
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
    /// Freezes the enemy in place: physics stops moving it, the dead flag makes TakeDamage ignore
    /// it, its hp bar hides, and it moves to the Skip layer.
    /// </summary>
    public void OnWrap()
    {
        this.enemyAI = Enemy_GROUND_AI.enemy_ground_speical;
        this.MRigidbody.useGravity = false;
        this.MRigidbody.isKinematic = true;
        m_EnemyAIData.isDead = true;

        m_EnemyAIData.hpBar.gameObject.SetActive(false);
        MAnimator.SetTrigger(ani_Idle);

        gameObject.layer = LayerMask.NameToLayer("Skip");
    }

    public virtual void Die()
    {
        StartCoroutine(DieYield());
    }

	protected virtual IEnumerator DieYield() {
        // The dead flag is set first so that TakeDamage ignores hits during the delays below.
        m_EnemyAIData.isDead = true;

        m_EnemyAIData.hpBar.gameObject.SetActive(false);
        m_EnemyAIData.OnTargetLost();
        MAnimator.SetTrigger(ani_Die);
        this.gameObject.layer = LayerMask.NameToLayer("Skip");

        GameAudioManager.PlayBGM(m_EnemyAIData.m_DeadAudio);

        // Unregisters from the level, then notifies the current forced-battle trigger (if the
        // index is in range) and the forced-moving trigger (if one exists).
        LevelManager.Instance.enemies.Remove(m_EnemyAIData);

        //杀死敌人后的触发器
        if (LevelManager.Instance.forceBattleTriggerIndex < LevelManager.Instance.forceBattleTriggers.Count)
            LevelManager.Instance.forceBattleTriggers[LevelManager.Instance.forceBattleTriggerIndex].KillEnemy(this.transform);

        if (LevelManager.Instance.forceMovingBattlerTrigger != null)
            LevelManager.Instance.forceMovingBattlerTrigger.KillEnemy(this.transform);

        // Waits DeadTime, runs OnDead, then waits one more second before the effect, the drop and
        // the despawn.
        yield return new WaitForSeconds(m_EnemyAIData.Data.DeadTime);
        m_EnemyAIData.OnDead();
        yield return new WaitForSeconds(1f);

        var effect = LevelManager.Instance.enemySpawnPool.Spawn(m_EnemyAIData.m_DeadEffect);
        effect.transform.position = transform.position;
        //掉落碎片
        MAnimator.enabled = false;
        LevelManager.Instance.DropMaterial(m_EnemyAIData.Data.enemyDropType, transform.position);
        LevelManager.Instance.enemySpawnPool.Despawn(this.transform);
        this.enabled = false;
    }

    /// <summary>
    /// Empty virtual hooks that subclasses override to add special behaviours and their callbacks.
    /// </summary>
    protected virtual void SpecialAI1() { }

    public virtual void SpecialAttack1CallBack()
    {

    }

    protected virtual void SpecialAI2() { }

    public virtual void SpecialAttack2CallBack()
    {

    }

    protected virtual void SpecialAI3() { }

}
