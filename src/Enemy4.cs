/*
 * Drives a ground enemy that patrols, chases the player and blows itself up when its attack
 * animation fires. Update runs one branch per frame for the current enemyAI state. FindTarget both
 * picks the target and switches state, including into the jump state when a wall blocks the way.
 * The jump state waits out waitToJumpTime, calls Jump once, then keeps pushing sideways until
 * JumpFinishCallBack hands control back to the target state. AttackCallBack ends the enemy's life:
 * it spawns the blast, removes the enemy from the level and despawns it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Enemy4 : EnemyGroundAI
{
    /// <summary>
    /// Countdown in seconds before Jump fires in the jump state; FindTarget sets it to 0.25 each
    /// time it enters that state.
    /// </summary>
    private float waitToJumpTime = 0.5f;

    public override void Build()
    {
        base.Build();
        // Starting idle keeps the enemy standing until FindTarget sees the player and the idle
        // branch switches it to the target state.
        this.enemyAI = Enemy_GROUND_AI.enemy_ground_idle;
        this.Idle();
    }

    protected override void Update()
    {
        // Nothing moves before the game starts, after it ends, or while paused, reviving or
        // waiting; the isDead check below also stops the state machine once AttackCallBack has
        // run.
        if (!LevelManager.gameIsBegin || LevelManager.gameIsOver)
        {
            return;
        }
        if (LevelManager.Instance.GameState == Game_State_Enum.S_Pause || LevelManager.Instance.GameState == Game_State_Enum.S_Revice || LevelManager.Instance.GameState == Game_State_Enum.S_Waiting)
        {
            return;
        }
        if (this.m_EnemyAIData.isDead)
        {
            return;
        }
        base.Update();
        if (this.enemyAI == Enemy_GROUND_AI.enemy_ground_normal)
        {
            this.Patrol();
            this.FindTarget();
        }
        else if (this.enemyAI == Enemy_GROUND_AI.enemy_ground_target)
        {
            this.FindTarget();
            // FindTarget may have just dropped the target at a ledge; the enemy then falls back to
            // patrolling instead of following.
            if (this.m_Target == null || PlayerController.curPlayer.isDead)
            {
                this.SetNormalState();
            }
            else
            {
                this.Follow();
            }
        }
        else if (this.enemyAI == Enemy_GROUND_AI.enemy_ground_attack)
        {
            this.FindTarget();
            if (this.m_Target == null || PlayerController.curPlayer.isDead)
            {
                this.SetNormalState();
            }
            else
            {
                this.Attack();
            }
        }
        else if (this.enemyAI == Enemy_GROUND_AI.enemy_ground_idle)
        {
            this.FindTarget();
            if (this.m_Target != null && !PlayerController.curPlayer.isDead)
            {
                this.SetTargetState();
            }
        }
        else if (this.enemyAI == Enemy_GROUND_AI.enemy_ground_speical)
        {
        }
        else if (this.enemyAI == Enemy_GROUND_AI.enemy_ground_jump)
        {
            // The countdown crosses zero in exactly one frame, so Jump is called once; after that
            // the else branch keeps pushing in the facing direction until JumpFinishCallBack
            // leaves this state.
            if (waitToJumpTime > 0f)
            {
                waitToJumpTime -= Time.deltaTime;
                if (waitToJumpTime <= 0f)
                {
                    this.Jump();
                }
            }
            else
            {
                this.HorizonalForce(this.m_EnemyAIData.Data.MovementSpeed * (int)this.MDirection);
            }
        }
    }

    public override void AttackCallBack()
    {
        // isDead is set first so Update stops driving this enemy, and the hp bar is hidden because
        // the body is about to be despawned.
        this.m_EnemyAIData.isDead = true;
        this.m_EnemyAIData.hpBar.gameObject.SetActive(false);
        this.gameObject.layer = LayerMask.NameToLayer("Skip");
        // The bullet prefab serves as the blast: it is built with this enemy's attack damage and
        // placed half a unit above the enemy's position.
        Transform t = LevelManager.Instance.enemySpawnPool.Spawn(this.m_EnemyAIData.m_Bullet);
        t.GetComponent<ExplosionEffect>().Build(this.m_EnemyAIData.Data.AttackDamage, 1.15f, false, 0.4f, false);
        t.transform.position = this.transform.position + Vector3.up * 0.5f;
        Transform deadEffect = LevelManager.Instance.enemySpawnPool.Spawn(this.m_EnemyAIData.m_DeadEffect);
        deadEffect.transform.position = this.transform.position;
        LevelManager.Instance.enemies.Remove(this.m_EnemyAIData);
        // The index check keeps the lookup in range once every force battle trigger has been used
        // up.
        if (LevelManager.Instance.forceBattleTriggerIndex < LevelManager.Instance.forceBattleTriggers.Count)
        {
            LevelManager.Instance.forceBattleTriggers[LevelManager.Instance.forceBattleTriggerIndex].KillEnemy(this.transform);
        }
        if (LevelManager.Instance.forceMovingBattlerTrigger != null)
        {
            LevelManager.Instance.forceMovingBattlerTrigger.KillEnemy(this.transform);
        }
        this.MAnimator.enabled = false;
        LevelManager.Instance.enemySpawnPool.Despawn(this.transform);
        this.enabled = false;
    }

    protected override void Patrol()
    {
        this.HorizonalForce(this.m_EnemyAIData.Data.MovementSpeed * (int)this.MDirection);
        this.patrolTime -= Time.deltaTime;
        // Turns around when the 2 to 3 second timer runs out, when a collider is ahead, or when
        // there is no ground below on the side it is heading to, so patrolling does not walk into
        // walls or off ledges.
        if (this.patrolTime <= 0f || (this.MDirection == Enemy_Direction.enemy_dir_left && this.m_ColliderLeft) || (this.MDirection == Enemy_Direction.enemy_dir_right && this.m_ColliderRight) || (this.MDirection == Enemy_Direction.enemy_dir_left && !m_ColliderLeftBelow) || (this.MDirection == Enemy_Direction.enemy_dir_right && !m_ColliderRightBelow))
        {
            // The direction's integer value doubles as the sign of the force above, so negating it
            // turns the enemy around.
            this.MDirection = (Enemy_Direction)((int)this.MDirection * -1);
            this.RotateLookAtTarget();
            this.patrolTime = UnityEngine.Random.Range(2f, 3f);
        }
    }

    protected override void FindTarget()
    {
        // In force-moving levels and force battles the player is the target whatever the distance.
        if (LevelManager.Instance.GameType == Game_Type_Enum.ForceMoving || this.isForceBattle)
        {
            this.m_Target = PlayerController.curPlayer.gameObject;
            this.SetTargetState();
        }
        else
        {
            // The checks run in priority order: a missing floor ahead beats a wall, and a wall
            // beats the warning range.
            if ((this.MDirection == Enemy_Direction.enemy_dir_left && !m_ColliderLeftBelow) || (this.MDirection == Enemy_Direction.enemy_dir_right && !m_ColliderRightBelow))
            {
                this.m_Target = null;
                this.MDirection = (Enemy_Direction)((int)this.MDirection * -1);
                this.RotateLookAtTarget();
            }
            else if ((this.MDirection == Enemy_Direction.enemy_dir_left && m_ColliderLeft) || (this.MDirection == Enemy_Direction.enemy_dir_right && m_ColliderRight))
            {
                // jumpForce is the height from the enemy's y to the obstacle's y plus its box
                // height in world scale; e.g. an obstacle at y 1 with size.y 2 and lossyScale.y
                // 1.5 gives 4, so an enemy at y 0.5 gets 3.5.
                jumpForce = MDirection == Enemy_Direction.enemy_dir_left ? leftSceneObject.position.y + leftSceneObject.GetComponent<BoxCollider>().size.y * leftSceneObject.lossyScale.y - transform.position.y : rightSceneObject.position.y + rightSceneObject.GetComponent<BoxCollider>().size.y * rightSceneObject.lossyScale.y - transform.position.y;
                waitToJumpTime = 0.25f;
                this.enemyAI = Enemy_GROUND_AI.enemy_ground_jump;
                // The walk animation is stopped while it waits to jump; JumpFinishCallBack sets
                // the move speed back to 1.
                this.MAnimator.SetFloat(ani_MoveSpeed, 0f);
            }
            else if (this.m_EnemyAIData.distanceX <= this.m_EnemyAIData.Data.WarningDistanceX && this.m_EnemyAIData.distanceY <= this.m_EnemyAIData.Data.WarningDistanceY)
            {
                this.m_Target = PlayerController.curPlayer.gameObject;
                this.SetTargetState();
            }
            else
            {
                this.m_Target = null;
            }
        }
    }

    public override void JumpFinishCallBack()
    {
        this.MAnimator.SetFloat(ani_MoveSpeed, 1f);
        this.SetTargetState();
    }
}
