/*
 * Drives a ground enemy that patrols, chases the current player and attacks with either a close
 * strike or a shot, picked by distance. Each Update runs one branch of a state machine keyed on
 * enemyAI. Patrol, FindTarget and CheckDirection switch into the turnAround state, and
 * RotateLookAtTarget then turns the body and hands control back through
 * OnRotateLookAtTargetFinished to whatever lastEnemyAI holds. Because all these methods share
 * enemyAI, lastEnemyAI, MDirection and the turn fields, anything that enters turnAround must set
 * lastEnemyAI first. The four callbacks at the end toggle the strike object and the held weapon,
 * and fire the shot.
 */
using UnityEngine;

public class Enemy11 : EnemyGroundAI
{
    [SerializeField]
    private GameObject attack1;
    [SerializeField]
    private GameObject weapon;

    /// <summary>
    /// While true, FindTarget skips its wall and ledge turn-back check; it starts true in Build and
    /// is cleared when an attack starts or a spawn turn finishes.
    /// </summary>
    private bool isBlockRotate; //攻击时锁定方向

    public override void Build()
    {
        base.Build();

        isBlockRotate = true;

        // Starts in the target state facing the player; the Idle call below may change the state
        // again. The first attack's turn hands back to lastEnemyAI, so it starts as the chase too.
        enemyAI = Enemy_GROUND_AI.enemy_ground_target;
        lastEnemyAI = Enemy_GROUND_AI.enemy_ground_target;
        // Snaps the initial facing to the player's side without a turn: y 90 faces right and y -90
        // faces left, and the health bar anchor gets the matching y of 0 or 180.
        heroX = PlayerController.curPlayer.transform.position.x;
        selfX = this.transform.position.x;
        if (heroX >= selfX)
        {
            MDirection = Enemy_Direction.enemy_dir_right;
            transform.localEulerAngles = Vector3.up * 90;
            m_EnemyAIData.hpPos.transform.localEulerAngles = new Vector3(0, 0, 0);
        }
        else
        {
            MDirection = Enemy_Direction.enemy_dir_left;
            transform.localEulerAngles = Vector3.up * -90;
            m_EnemyAIData.hpPos.transform.localEulerAngles = new Vector3(0, 180, 0);
        }

        Idle();
    }

    protected override void Update()
    {
        // Nothing updates before the game starts, after it ends, while paused, reviving or
        // waiting, or once this enemy is dead.
        if (!LevelManager.gameIsBegin || LevelManager.gameIsOver)
            return;
        if (LevelManager.Instance.GameState == Game_State_Enum.S_Pause ||
            LevelManager.Instance.GameState == Game_State_Enum.S_Revice ||
            LevelManager.Instance.GameState == Game_State_Enum.S_Waiting)
            return;

        if (m_EnemyAIData.isDead)
            return;

        base.Update ();


        // While patrolling, target search is held off until skipFindTargetTime runs out; a
        // turn-back in FindTarget sets it to 2 s.
        if (enemyAI == Enemy_GROUND_AI.enemy_ground_normal)
        {
            Patrol();
            if(skipFindTargetTime > 0)
            {
                skipFindTargetTime -= Time.deltaTime;
            }
            else
            {
                FindTarget();
            }
            
        }
        else if(enemyAI == Enemy_GROUND_AI.enemy_ground_target)
        {
            // FindTarget runs first and may change state or set skipTargetState; when that flag is
            // set, this frame's chase or attack is skipped because a turn-back has just begun.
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
        else if(enemyAI == Enemy_GROUND_AI.enemy_ground_idle)
        {
            // Once FindTarget finds a live player, the idle enemy goes to the normal state, not
            // straight to the chase.
            FindTarget();
            if (m_Target != null && !PlayerController.curPlayer.isDead)
            {
                enemyAI = Enemy_GROUND_AI.enemy_ground_normal;
            }
        }
        else if(enemyAI == Enemy_GROUND_AI.enemy_ground_turnAround)
        {
            // The turn waits out waitToTurnAroundTime, then RotateLookAtTarget advances the
            // rotation each frame until it finishes.
            waitToTurnAroundTime -= Time.deltaTime;
            if (waitToTurnAroundTime <= 0)
            {
                RotateLookAtTarget();
            }
        }
        else if(enemyAI == Enemy_GROUND_AI.enemy_ground_speical)
        {

        }
    }

    protected override void Patrol(){
        MAnimator.SetFloat(ani_MoveSpeed, 1);
        // The direction's integer value acts as the sign of the horizontal force.
        HorizonalForce (m_EnemyAIData.Data.MovementSpeed * (int)MDirection);

        patrolTime -= Time.deltaTime;
        // Turns back when the patrol timer ends, a wall is ahead or there is no ground ahead.
        // MDirection flips at once, the body turns after 1 s, and lastEnemyAI normal sends it back
        // to patrolling; the next leg lasts 2 to 3 s.
        if (patrolTime <= 0 || (MDirection == Enemy_Direction.enemy_dir_left && m_ColliderLeft || MDirection == Enemy_Direction.enemy_dir_right && m_ColliderRight || (MDirection == Enemy_Direction.enemy_dir_left && !m_ColliderLeftBelow || MDirection == Enemy_Direction.enemy_dir_right && !m_ColliderRightBelow)))
        {
            waitToTurnAroundTime = 1f;
            turnAroundSpeed = 1;
            lookAtTarget = false;

            MDirection = (Enemy_Direction)(-(int)MDirection);
            enemyAI = Enemy_GROUND_AI.enemy_ground_turnAround;
            lastEnemyAI = Enemy_GROUND_AI.enemy_ground_normal;

            patrolTime = Random.Range(2f, 3f);
        }
    }

    protected override void Follow()
    {
        CheckDirection();
        if(m_EnemyAIData.distance > m_EnemyAIData.Data.AttackDistance)
        {
            // Walking force applies only while the animator is in the idle or move state, so any
            // other playing animation holds the enemy in place.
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

    protected override void Attack()
    {
        // Falls back to the chase when out of range, without a target, or facing a wall or ledge.
        if (m_EnemyAIData.distance > m_EnemyAIData.Data.AttackDistance || !m_Target ||
           (MDirection == Enemy_Direction.enemy_dir_left && m_ColliderLeft || MDirection == Enemy_Direction.enemy_dir_right && m_ColliderRight || 
            (MDirection == Enemy_Direction.enemy_dir_left && !m_ColliderLeftBelow || MDirection == Enemy_Direction.enemy_dir_right && !m_ColliderRightBelow)
        ))
        {
            SetTargetState();
            return;
        }

        // attackStartTime 0 means no attack yet, so the first one fires at once; later ones wait
        // AttackSpeed seconds, e.g. with AttackSpeed 2 an attack at t=10 allows the next at t=12.
        if (attackStartTime == 0 || Time.time - attackStartTime >= m_EnemyAIData.Data.AttackSpeed)
        {
            MAnimator.SetFloat(ani_MoveSpeed, 0);

            isBlockRotate = false;

            GameAudioManager.PlayBGM(m_EnemyAIData.m_AttackAudio);

            heroX = m_Target.transform.position.x;
            selfX = this.transform.position.x;
            // Flips MDirection if the player has moved to the other side, then applies one frame's
            // rotation step toward it.
            if (MDirection == Enemy_Direction.enemy_dir_left && heroX >= selfX || (MDirection == Enemy_Direction.enemy_dir_right && heroX < selfX))
            {
                MDirection = (Enemy_Direction)(-(int)MDirection);
            }

            // When the enemy already faces that way, the step overshoots the 270 or 90 limit and
            // snaps back, so OnRotateLookAtTargetFinished runs in this same frame and sets enemyAI
            // from lastEnemyAI before lastEnemyAI is set to attack below.
            if (MDirection == Enemy_Direction.enemy_dir_left)
            {
                
                transform.localEulerAngles += Vector3.up * 180 * Time.deltaTime * turnAroundSpeed;
                if(transform.localEulerAngles.y >= 270)
                {
                    transform.localEulerAngles = Vector3.up * 270;
                    m_EnemyAIData.hpPos.transform.localEulerAngles = new Vector3(0, 180, 0);
                    OnRotateLookAtTargetFinished();
                }
            }
            else
            {
                transform.localEulerAngles -= Vector3.up * 180 * Time.deltaTime * turnAroundSpeed;
                if (transform.localEulerAngles.y <= 90)
                {
                    transform.localEulerAngles = Vector3.up * 90;
                    m_EnemyAIData.hpPos.transform.localEulerAngles = new Vector3(0, 0, 0);
                    OnRotateLookAtTargetFinished();
                }
            }
            
            // Distance 3 or less uses the close strike (e.g. 2.5); anything beyond that uses the
            // shot (e.g. 4, if that is within AttackDistance).
            if (m_EnemyAIData.distance <= 3)
            {
                MAnimator.SetTrigger(ani_Attack1);
            }
            else
            {
                MAnimator.SetTrigger(ani_Attack2);
            }


            attackStartTime = Time.time;
            lastEnemyAI = Enemy_GROUND_AI.enemy_ground_attack;
        }
    }

    protected override void FindTarget()
    {
        // Turn-back on a wall or ledge ahead, only while isBlockRotate is false. It drops the
        // target, blocks target search for 2 s of patrol, turns after 0.5 s and returns to
        // patrolling; skipTargetState stops Update from chasing or attacking this frame.
        if (!isBlockRotate && (MDirection == Enemy_Direction.enemy_dir_left && m_ColliderLeft || MDirection == Enemy_Direction.enemy_dir_right && m_ColliderRight || (MDirection == Enemy_Direction.enemy_dir_left && !m_ColliderLeftBelow || MDirection == Enemy_Direction.enemy_dir_right && !m_ColliderRightBelow)))
        {
            m_Target = null;
            skipFindTargetTime = 2f;
            waitToTurnAroundTime = 0.5f;
            turnAroundSpeed = 1;
            lookAtTarget = false;
            MDirection = (Enemy_Direction)(-(int)MDirection);
            enemyAI = Enemy_GROUND_AI.enemy_ground_turnAround;
            lastEnemyAI = Enemy_GROUND_AI.enemy_ground_normal;

            skipTargetState = true;
            return;
        }

        bool isFind = false;

        // Detection is a box, not a radius: both the X and the Y gap must be within their warning
        // limits, e.g. with limits 8 and 3 a player 5 across and 4 up is not found.
        if (m_EnemyAIData.distanceX <= m_EnemyAIData.Data.WarningDistanceX &&
            m_EnemyAIData.distanceY <= m_EnemyAIData.Data.WarningDistanceY)
        {
            isFind = true;
            m_Target = PlayerController.curPlayer.gameObject;
            SetTargetState();
            skipTargetState = false;
        }

        if (!isFind)
        {
            m_Target = null;
            skipTargetState = false;
        }
    }

    protected override void CheckDirection()
    {
        // A player behind starts a turn after a 2 s wait. MDirection is not flipped here, so
        // lookAtTarget makes RotateLookAtTarget recheck the side when the turn starts, and the
        // enemy then resumes the chase.
        if (m_Target)
        {
            heroX = m_Target.transform.position.x;
            selfX = this.transform.position.x; ;
            if (MDirection == Enemy_Direction.enemy_dir_left && heroX >= selfX || (MDirection == Enemy_Direction.enemy_dir_right && heroX < selfX))
            {
                waitToTurnAroundTime = 2f;
                turnAroundSpeed = 1;
                lookAtTarget = true;
                enemyAI = Enemy_GROUND_AI.enemy_ground_turnAround;
                lastEnemyAI = Enemy_GROUND_AI.enemy_ground_target;
            }
        }
    }

    /// <summary>
    /// 转身看向目标
    /// </summary>
    protected override void RotateLookAtTarget()
    {
        // lookAtTarget is consumed once per turn: the side is read again, and MDirection flips
        // only if the player is still behind.
        if (lookAtTarget)
        {
            lookAtTarget = false;
            heroX = m_Target.transform.position.x;
            selfX = this.transform.position.x; ;
            if (MDirection == Enemy_Direction.enemy_dir_left && heroX >= selfX || (MDirection == Enemy_Direction.enemy_dir_right && heroX < selfX))
            {
                MDirection = (Enemy_Direction)(-(int)MDirection);
            }
        }

        // The angle moves 180 degrees per second times turnAroundSpeed and is clamped at 270 for
        // left or 90 for right; at speed 1 the half-turn takes 1 s, about 3 degrees per frame at
        // 60 fps.
        if (MDirection == Enemy_Direction.enemy_dir_left)
        {
            transform.localEulerAngles += Vector3.up * 180 * Time.deltaTime * turnAroundSpeed;
            if (transform.localEulerAngles.y >= 270)
            {
                transform.localEulerAngles = Vector3.up * 270;
                m_EnemyAIData.hpPos.transform.localEulerAngles = new Vector3(0, 180, 0);
                OnRotateLookAtTargetFinished();
            }
        }
        else
        {
            transform.localEulerAngles -= Vector3.up * 180 * Time.deltaTime * turnAroundSpeed;
            if (transform.localEulerAngles.y <= 90)
            {
                transform.localEulerAngles = Vector3.up * 90;
                m_EnemyAIData.hpPos.transform.localEulerAngles = new Vector3(0, 0, 0);
                OnRotateLookAtTargetFinished();
            }

        }
    }

    public void OnRotateLookAtTargetFinished()
    {
        // After a spawn turn, this enables the wall and ledge check, shows the health bar and
        // continues into the chase; otherwise the state saved in lastEnemyAI is restored.
        if (lastEnemyAI == Enemy_GROUND_AI.enemy_ground_spawn)
        {
            isBlockRotate = false;

            m_EnemyAIData.hpBar.gameObject.SetActive(true);

            lastEnemyAI = Enemy_GROUND_AI.enemy_ground_target;
        }

        enemyAI = lastEnemyAI;
    }


    /// <summary>
    /// Plays the attack sound and shows the close-strike object; Attack1EndCallBack hides it again.
    /// </summary>
    public void Attack1StartCallBack()
    {
        GameAudioManager.PlayAudio("attack_enemy11");

        attack1.SetActive(true);
    }

    public void Attack1EndCallBack()
    {
        attack1.SetActive(false);
    }

    /// <summary>
    /// Hides the held weapon while the shot is out and fires it through m_Shoot with m_Direction
    /// and the configured bullet and explosion; Attack2EndCallBack shows the weapon again.
    /// </summary>
    public void Attack2StartCallBack()
    {
        GameAudioManager.PlayAudio("attack_enemy11");

        weapon.SetActive(false);
        m_Shoot.Shoot(this, m_Direction, m_EnemyAIData.m_Bullet, m_EnemyAIData.m_Explosion);
    }

    public void Attack2EndCallBack()
    {
        weapon.SetActive(true);
    }
}
