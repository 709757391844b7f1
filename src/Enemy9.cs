/*
 * Runs a ground enemy that always targets the player, enters the level by jumping in or sliding
 * down a rope, then walks toward the player, hops obstacles and attacks. Build picks the entry
 * from the special AI type. Update dispatches on enemyAI. Animation and tween callbacks move it
 * out of the special, jump and wait states. waitToJumpTime is shared by the jump delay and the
 * post-entry wait. jumpForce set in Follow is consumed by JumpCallBack.
 */
using UnityEngine;

public class Enemy9 : EnemyGroundAI
{
    /// <summary>
    /// True only during the Type2 jump-in. It makes JumpCallBack tween to spawnPoint, and
    /// JumpFinishCallBack then routes into the wait state instead of normal.
    /// </summary>
    private bool specialType2Spawn;
    [SerializeField]
    private Transform[] ropePos;
    /// <summary>
    /// Set for the two sideways rope types. ShowUpBeginCallBack uses it to pick the slide
    /// direction.
    /// </summary>
    private bool ropeDownDirectionIsRight;
    /// <summary>
    /// Counts down in both the jump and wait states. The first one to reach zero or below triggers
    /// its action.
    /// </summary>
    private float waitToJumpTime = 0.5f;
    [SerializeField]
    private bool attackIsDone;
    /// <summary>
    /// The last ceiling object that lost the jump roll, so the same object is not rolled again
    /// every frame.
    /// </summary>
    private Transform lastTopTransform = null;
    public override void Build()
    {
        base.Build();
        // The player is set as the target up front instead of being searched for.
        m_Target = PlayerController.curPlayer.gameObject;
        specialType2Spawn = false;
        attackIsDone = false;
        switch (enemySpeicalAIType)
        {
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType1:
                enemyAI = Enemy_GROUND_AI.enemy_ground_normal;
                break;
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType2:
                // Entry types hide the hp bar and flag isSpawn until their entry finishes. Entry
                // callbacks show the bar again.
                isSpawn = true;
                m_EnemyAIData.hpBar.gameObject.SetActive(false);
                enemyAI = Enemy_GROUND_AI.enemy_ground_speical;
                specialType2Spawn = true;
                transform.eulerAngles = Vector3.up * 180;
                Jump();

                break;
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType3:
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType4:
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType5:
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType6:
                isSpawn = true;
                m_EnemyAIData.hpBar.gameObject.SetActive(false);
                enemyAI = Enemy_GROUND_AI.enemy_ground_speical;
                MDirection = Enemy_Direction.enemy_dir_left;
                // The enemy hangs on the rope with physics off. Spawn turns gravity back on when
                // its tween ends.
                MRigidbody.useGravity = false;
                MRigidbody.isKinematic = true;
                Transform rope = LevelManager.Instance.enemySpawnPool.Spawn("Rope");
                switch (enemySpeicalAIType)
                {
                    case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType3:
                        transform.eulerAngles = Vector3.up * -90;
                        rope.transform.position = transform.position + ropePos[0].localPosition;
                        rope.GetComponent<Rope>().Build(Rope.RopeDownType.RopeDownType1, this);
                        break;
                    case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType4:
                        // Types 4 and 5 face and pick a rope variant by whether spawnPoint lies to
                        // the right of the start position.
                        transform.eulerAngles = spawnPoint.position.x > transform.position.x ? Vector3.up * 90 : Vector3.up * -90;
                        rope.transform.position = transform.position + ropePos[1].localPosition;
                        rope.GetComponent<Rope>().Build(spawnPoint.position.x > transform.position.x ? Rope.RopeDownType.RopeDownType2 : Rope.RopeDownType.RopeDownType3, this);
                        ropeDownDirectionIsRight = spawnPoint.position.x > transform.position.x ? true : false;
                        break;
                    case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType5:
                        transform.eulerAngles = spawnPoint.position.x > transform.position.x ? Vector3.up * 90 : Vector3.up * -90;
                        rope.transform.position = transform.position + ropePos[1].localPosition;
                        rope.GetComponent<Rope>().Build(spawnPoint.position.x > transform.position.x ? Rope.RopeDownType.RopeDownType4 : Rope.RopeDownType.RopeDownType5, this);
                        ropeDownDirectionIsRight = spawnPoint.position.x > transform.position.x ? true : false;
                        break;
                    case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType6:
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
        switch (enemyAI)
        {
            case Enemy_GROUND_AI.enemy_ground_normal:
                Follow();
                break;
            case Enemy_GROUND_AI.enemy_ground_attack:
                Attack();
                break;
            case Enemy_GROUND_AI.enemy_ground_spawn:
                Spawn();
                break;
            case Enemy_GROUND_AI.enemy_ground_wait:
                {
                    // Used after the Type2 jump-in. Once the 0.15 s wait elapses the hp bar is
                    // shown, the enemy faces the player and walking starts.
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
                break;
            case Enemy_GROUND_AI.enemy_ground_speical:
                break;
            case Enemy_GROUND_AI.enemy_ground_jump:
                {
                    // Follow sets a 0.1 s delay before the jump. Jump is called once when the
                    // delay runs out.
                    if (waitToJumpTime > 0)
                    {
                        waitToJumpTime -= Time.deltaTime;
                        if (waitToJumpTime <= 0)
                        {
                            Jump();
                        }
                    }
                }
             
                break;
        }
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        // Probes overhead on each physics step.
        CheckRayToAbove();
    }

    protected override void Follow()
    {
        // Both the full distance and the x distance must be within AttackDistance, so a player
        // straight above or below does not trigger an attack.
        if (m_EnemyAIData.distance <= m_EnemyAIData.Data.AttackDistance && m_EnemyAIData.distanceX <= m_EnemyAIData.Data.AttackDistance && !attackIsDone)
        {
            SetAttackState();
        }
        else
        {
            // Speed times the integer of MDirection gives the signed horizontal force.
            HorizonalForce(m_EnemyAIData.Data.MovementSpeed * (int)MDirection);
            // Only obstacles with a BoxCollider on the facing side start a jump.
            if ((MDirection == Enemy_Direction.enemy_dir_left && m_ColliderLeft && leftSceneObject.GetComponent<BoxCollider>()) ||
              (MDirection == Enemy_Direction.enemy_dir_right && m_ColliderRight && rightSceneObject.GetComponent<BoxCollider>()))
                {
                // The height from the enemy's y to the obstacle's y plus its bounds height. For an
                // obstacle at y=0 with height 1.2 and the enemy at y=0, this gives 1.2, and
                // JumpCallBack then rises 1.3 and moves 0.75 sideways.
                jumpForce = MDirection == Enemy_Direction.enemy_dir_left ? (leftSceneObject.position.y + leftSceneObject.GetComponent<BoxCollider>().bounds.size.y - transform.position.y) :
                    (rightSceneObject.position.y + rightSceneObject.GetComponent<BoxCollider>().bounds.size.y - transform.position.y);
                waitToJumpTime = 0.1f;
                enemyAI = Enemy_GROUND_AI.enemy_ground_jump;             
            }
            else if(m_ColliderAbove && tempTop.Contains("budingtou") && lastTopTransform != tempTopTransform)
            {
                // Random.Range with integers returns 1 to 10, so the jump onto a new ceiling
                // object is taken 4 times in 10.
                if(Random.Range(1,11) <= 4)
                {
                    // Height from the collider's local size scaled by lossyScale.y, measured from
                    // the object's position.
                    jumpForce = tempTopTransform.position.y + tempTopTransform.GetComponent<BoxCollider>().size.y * tempTopTransform.lossyScale.y - transform.position.y;

                    waitToJumpTime = 0.1f;
                    enemyAI = Enemy_GROUND_AI.enemy_ground_jump;
                }
                else
                {
                    // A lost roll is remembered, so the same ceiling object gets no new roll until
                    // JumpCallBack clears it.
                    lastTopTransform = tempTopTransform;
                }
            }                 
        }
    }

    protected override void Attack()
    {
        GameAudioManager.PlayBGM(m_EnemyAIData.m_AttackAudio);
        MAnimator.SetTrigger(ani_Attack1);
        Transform bullet = LevelManager.Instance.enemySpawnPool.Spawn(m_EnemyAIData.m_Bullet);
        bullet.transform.position = transform.position;
        // Switching to special makes Attack run for a single frame. AttackFinishCallBack resumes
        // walking.
        enemyAI = Enemy_GROUND_AI.enemy_ground_speical;
    }

    public override void AttackFinishCallBack()
    {
        // Marks the one attack as done before returning to walking.
        attackIsDone = true;
        SetNormalState();
    }

    public override void AttackCallBack()
    {
        // Damage lands only if the player is still in range and not invincible when the callback
        // fires.
        if (m_Target != null && m_EnemyAIData.distance <= m_EnemyAIData.Data.AttackDistance && !PlayerController.curPlayer.invincible)
        {
            PlayerController.curPlayer.TakeDamage(m_EnemyAIData.Data.AttackDamage, DAMAGE_TYPE_ENUM.damage_type_normal);
            Transform explosion = LevelManager.Instance.enemySpawnPool.Spawn(m_EnemyAIData.m_Explosion);
            explosion.position = PlayerController.curPlayer.center.position + new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), 0);
        }
    }

    protected override void Spawn()
    {      
        // Switching state first makes Update call Spawn only once.
        enemyAI = Enemy_GROUND_AI.enemy_ground_speical;
        MAnimator.SetTrigger(enemySpeicalAIType == Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType3 ? ani_Showup1 : ani_Showup2);
        TweenPosition tr = UITweener.Begin<TweenPosition>(gameObject, 1.5f, 0);
        tr.from = transform.position;
        tr.to = spawnPoint.transform.position;
        // When the 1.5 s descent tween finishes, physics is restored and the tween component is
        // destroyed.
        tr.onFinished.Add(new EventDelegate(() =>
        {
            MAnimator.SetTrigger(ani_ShowupDone);
            MRigidbody.useGravity = true;
            MRigidbody.isKinematic = false;           
            Destroy(tr);
        }));
    }

    public override void ShowUpBeginCallBack()
    {
        // Types 3 and 6 skip the 2-unit sideways slide at the start of the show-up.
        if(enemySpeicalAIType != Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType3 && enemySpeicalAIType != Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType6)
        {
            TweenPosition tr = UITweener.Begin<TweenPosition>(gameObject, 0.6f, 0);
            tr.from = transform.position;
            // Slides 2 units toward the side the rope came down on, over 0.6 s.
            tr.to = ropeDownDirectionIsRight ? transform.position + Vector3.right * 2f : transform.position - Vector3.right * 2f;
            tr.onFinished.Add(new EventDelegate(() =>
            {
                Destroy(tr);
            }));
        }     
    }

    public override void ShowUpFinishCallBack()
    {
        isSpawn = false;
        m_EnemyAIData.hpBar.gameObject.SetActive(true);
        CheckDirection();
        RotateLookAtTarget();
        SetNormalState();
    }

    public override void JumpCallBack()
    {
        TweenPosition tr;
        // The Type2 entry jump flies to spawnPoint over 1 s. A normal hop moves 0.75 toward the
        // facing side and jumpForce+0.1 up in 0.325 s.
        if (specialType2Spawn)
        {
            tr = UITweener.Begin<TweenPosition>(gameObject, 1f, 0);
            tr.from = transform.position;
            tr.to = spawnPoint.transform.position;
        }
        else
        {
            tr = UITweener.Begin<TweenPosition>(gameObject, 0.325f, 0);
            tr.from = transform.position;
            tr.to = transform.position + new Vector3(MDirection == Enemy_Direction.enemy_dir_left ? -0.75f : 0.75f, jumpForce + 0.1f, 0);     
        }
        tr.onFinished.Add(new EventDelegate(() =>
        {
            Destroy(tr);
        }));
        // Clearing it lets any ceiling object be rolled again after this jump.
        lastTopTransform = null;
    }

    public override void JumpFinishCallBack()
    {
        // Ends the Type2 entry with a 0.15 s pause in the wait state before reveal.
        if (specialType2Spawn == true)
        {
            specialType2Spawn = false;
            waitToJumpTime = 0.15f;
            enemyAI = Enemy_GROUND_AI.enemy_ground_wait;
        }      
        else
        {
            SetNormalState();
        }
    }

    protected override void SetNormalState()
    {
        // Only switches back to walking. The target stays set.
        enemyAI = Enemy_GROUND_AI.enemy_ground_normal;
    }
}
