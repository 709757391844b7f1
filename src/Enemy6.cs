/*
 * Drives a ground enemy that can start idle, patrolling, as a fixed turret, or sliding down a rope
 * into the level. Build picks the mode from enemySpeicalAIType; the rope modes freeze physics and
 * spawn a Rope object, and once the state becomes spawn, Spawn tweens the body to spawnPoint and
 * turns physics back on. ShowUpFinishCallBack then shows the hp bar and joins the ordinary state
 * machine. SetNormalState and SetTargetState put WarningDistanceX and AttackDistance back to the
 * values saved in Build, and DieYield times the death sequence before returning the body to the
 * pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy6 : EnemyGroundAI
{
    [SerializeField]
    private Transform[] ropePos;

    public override void Build()
    {
        base.Build();

        // Saved before any mode runs, so later state changes can undo edits to these two ranges.
        originalWarningDistanceX = m_EnemyAIData.Data.WarningDistanceX;
        originalAttackDistance = m_EnemyAIData.Data.AttackDistance;

        switch (this.enemySpeicalAIType)
        {
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType1:
                this.enemyAI = Enemy_GROUND_AI.enemy_ground_idle;
                this.Idle();
                break;
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType2:
                this.enemyAI = Enemy_GROUND_AI.enemy_ground_normal;
                break;
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType3:
                this.enemyAI = Enemy_GROUND_AI.enemy_ground_speical;
                this.SpecialAI1();
                break;
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType4:
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType5:
            case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType6:
			case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType7:
                // isSpawn marks the enemy as still arriving; ShowUpFinishCallBack clears it and
                // shows the hp bar again.
                this.isSpawn = true;
                this.m_EnemyAIData.hpBar.gameObject.SetActive(false);

                this.enemyAI = Enemy_GROUND_AI.enemy_ground_speical;
                this.MDirection = Enemy_Direction.enemy_dir_left;
                // With gravity off and the body kinematic, the enemy hangs at the rope start until
                // Spawn moves it by tween.
                this.MRigidbody.useGravity = false;
                this.MRigidbody.isKinematic = true;
                Transform t = LevelManager.Instance.enemySpawnPool.Spawn("Rope");
                switch(this.enemySpeicalAIType)
                {
                    case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType4:
                        this.transform.eulerAngles = Vector3.up * -90f;
                        t.transform.position = this.transform.position + ropePos[0].localPosition;
                        t.GetComponent<Rope>().Build(Rope.RopeDownType.RopeDownType1, this);
                        break;
                    case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType5:
                        // Faces +90 degrees about Y if spawnPoint is to the right of the start,
                        // otherwise -90, and picks the rope type that goes with that side.
                        this.transform.eulerAngles = (this.spawnPoint.position.x > this.transform.position.x) ? Vector3.up * 90f : Vector3.up * -90f;
                        t.transform.position = this.transform.position + ropePos[1].localPosition;
                        t.GetComponent<Rope>().Build((this.spawnPoint.position.x > this.transform.position.x) ? Rope.RopeDownType.RopeDownType2 : Rope.RopeDownType.RopeDownType3, this);
                        break;
                    case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType6:
                        this.transform.eulerAngles = (this.spawnPoint.position.x > this.transform.position.x) ? Vector3.up * 90f : Vector3.up * -90f;
                        t.transform.position = this.transform.position + ropePos[1].localPosition;
                        t.GetComponent<Rope>().Build((this.spawnPoint.position.x > this.transform.position.x) ? Rope.RopeDownType.RopeDownType4 : Rope.RopeDownType.RopeDownType5, this);
                        break;
					case Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType7:
                        // Type 7 faces 180 degrees about Y and uses the third rope anchor.
                        this.transform.eulerAngles = Vector3.up * 180f;
						t.transform.position = this.transform.position + ropePos[2].localPosition;
						t.GetComponent<Rope>().Build(Rope.RopeDownType.RopeDownType6, this);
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
        if (this.m_EnemyAIData.isDead)
        {
            return;
        }
        base.Update();
        // Same dispatch as the other ground enemies, plus wait and spawn states; nothing in this
        // class sets the spawn state, and once it is set Spawn runs for a single frame because it
        // switches straight to the special state.
        if (this.enemyAI == Enemy_GROUND_AI.enemy_ground_normal)
        {
            this.Patrol();
            if (this.skipFindTargetTime > 0f)
            {
                this.skipFindTargetTime -= Time.deltaTime;
            }
            else
            {
                this.FindTarget();
            }
        }
        else if (this.enemyAI == Enemy_GROUND_AI.enemy_ground_target)
        {
            this.FindTarget();
            if (!this.skipTargetState)
            {
                if (this.m_Target == null || PlayerController.curPlayer.isDead)
                {
                    this.SetNormalState();
                }
                else
                {
                    this.Follow();
                }
            }
        }
        else if (this.enemyAI == Enemy_GROUND_AI.enemy_ground_attack)
        {
            this.FindTarget();
            if (!this.skipTargetState)
            {
                if (this.m_Target == null || PlayerController.curPlayer.isDead)
                {
                    this.SetNormalState();
                }
                else
                {
                    this.Attack();
                }
            }
        }
        else if (this.enemyAI == Enemy_GROUND_AI.enemy_ground_idle)
        {
            this.FindTarget();
            if (this.m_Target != null && !PlayerController.curPlayer.isDead)
            {
                // Seeing the player from idle starts patrolling rather than chasing.
                this.enemyAI = Enemy_GROUND_AI.enemy_ground_normal;
            }
        }
        else if (this.enemyAI == Enemy_GROUND_AI.enemy_ground_wait)
        {
            this.Wait();
        }
        else if (this.enemyAI == Enemy_GROUND_AI.enemy_ground_spawn)
        {
            this.Spawn();
        }
        else if (this.enemyAI == Enemy_GROUND_AI.enemy_ground_speical)
        {
        }
    }

    protected override void Spawn()
    {
        // Leaving the spawn state first keeps Update from starting a second tween on the next
        // frame.
        this.enemyAI = Enemy_GROUND_AI.enemy_ground_speical;
        this.MAnimator.SetTrigger(this.enemySpeicalAIType == Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType4 ? ani_Showup1 : ani_Showup2);
        // The body moves from where it hangs to spawnPoint over 1.5 seconds with no delay.
        TweenPosition tp = UITweener.Begin<TweenPosition>(this.gameObject, 1.5f, 0f);
        tp.from = this.transform.position;
        tp.to = this.spawnPoint.transform.position;
        tp.onFinished.Add(new EventDelegate(() =>
        {
            // When the slide ends, physics are turned back on and the tween component is destroyed
            // so it cannot run again.
            this.MAnimator.SetTrigger(ani_ShowupDone);
            MRigidbody.useGravity = true;
            MRigidbody.isKinematic = false;
            Destroy(tp);
        }));
    }

    public override void ShowUpFinishCallBack()
    {
        this.isSpawn = false;
        this.m_EnemyAIData.hpBar.gameObject.SetActive(true);
        // Faces the player before patrol starts.
        this.CheckDirection();
        this.RotateLookAtTarget();
        this.SetNormalState();
    }

    protected override void SetNormalState()
    {
        this.m_Target = null;
        // Both ranges are restored together, and only when WarningDistanceX differs from its saved
        // value.
        if (m_EnemyAIData.Data.WarningDistanceX != originalWarningDistanceX)
        {
            m_EnemyAIData.Data.WarningDistanceX = originalWarningDistanceX;
            m_EnemyAIData.Data.AttackDistance = originalAttackDistance;
        }
        // Type 1 enemies go back to standing idle; every other mode drops into patrol.
        if (enemySpeicalAIType == Enemy_Speical_AI_Type.Enemy_SpeicalAI_AIType1)
        {
            this.MAnimator.SetTrigger(ani_Idle);
            this.enemyAI = Enemy_GROUND_AI.enemy_ground_idle;
        }
        else
        {
            this.enemyAI = Enemy_GROUND_AI.enemy_ground_normal;
        }
    }

    protected override void SetTargetState()
    {
        base.SetTargetState();
        if (m_EnemyAIData.Data.WarningDistanceX != originalWarningDistanceX)
        {
            m_EnemyAIData.Data.WarningDistanceX = originalWarningDistanceX;
            m_EnemyAIData.Data.AttackDistance = originalAttackDistance;
        }
    }

    protected override IEnumerator DieYield()
    {
        // Everything that must happen at once runs before the first wait: isDead stops Update, the
        // target is released, the enemy leaves the enemies list, and the force battle triggers are
        // told of the kill.
        this.m_EnemyAIData.isDead = true;
        this.m_EnemyAIData.hpBar.gameObject.SetActive(false);
        this.m_EnemyAIData.OnTargetLost();
        // Range(0, 2) on integers yields 0 or 1, so each death clip has an even chance.
        this.MAnimator.SetTrigger(UnityEngine.Random.Range(0, 2) == 0 ? ani_Die : ani_DieHeadShot);
        this.gameObject.layer = LayerMask.NameToLayer("Skip");
        GameAudioManager.PlayBGM(this.m_EnemyAIData.m_DeadAudio);
        LevelManager.Instance.enemies.Remove(this.m_EnemyAIData);
        if (LevelManager.Instance.forceBattleTriggerIndex < LevelManager.Instance.forceBattleTriggers.Count)
        {
            LevelManager.Instance.forceBattleTriggers[LevelManager.Instance.forceBattleTriggerIndex].KillEnemy(this.transform);
        }
        if (LevelManager.Instance.forceMovingBattlerTrigger != null)
        {
            LevelManager.Instance.forceMovingBattlerTrigger.KillEnemy(this.transform);
        }
        // After DeadTime seconds OnDead runs; one second later the effect spawns, the drop is
        // placed and the body returns to the pool.
        yield return new WaitForSeconds(this.m_EnemyAIData.Data.DeadTime);
        this.m_EnemyAIData.OnDead();
        yield return new WaitForSeconds(1f);
        Transform t = LevelManager.Instance.enemySpawnPool.Spawn(this.m_EnemyAIData.m_DeadEffect);
        t.transform.position = this.transform.position;
        this.MAnimator.enabled = false;
        LevelManager.Instance.DropMaterial(this.m_EnemyAIData.Data.enemyDropType, this.transform.position);
        LevelManager.Instance.enemySpawnPool.Despawn(this.transform);
        this.enabled = false;
    }

    protected override void SpecialAI1()
    {
        StartCoroutine(SpeicalAction1());
    }

    IEnumerator SpeicalAction1()
    {
        while (true)
        {
            if (!GameGuideManager.isGuiding && !PlayerController.curPlayer.isDead)
            {
                if (this.m_EnemyAIData.isDead)
                {
                    break;
                }
                // The full distance is compared against the horizontal warning range; e.g. with
                // WarningDistanceX 6, a player at distance 5 triggers an attack on each tick.
                if (this.m_EnemyAIData.distance <= this.m_EnemyAIData.Data.WarningDistanceX)
                {
                    this.heroX = PlayerController.curPlayer.transform.position.x;
                    this.selfX = this.transform.position.x;
                    // Turns around when the player's x is on the other side of the facing, with
                    // equal x counting as behind a left-facing enemy.
                    if ((this.MDirection == Enemy_Direction.enemy_dir_left && heroX >= selfX) || (this.MDirection == Enemy_Direction.enemy_dir_right && heroX < selfX))
                    {
                        this.MDirection = (Enemy_Direction)((int)this.MDirection * -1);
                        this.RotateLookAtTarget();
                    }
                    this.MAnimator.SetTrigger(ani_Attack2);
                }
            }
            // Repeats every specialAttack1CDTime seconds; the loop's only exit is the enemy's
            // death.
            yield return new WaitForSeconds(specialAttack1CDTime);
        }
    }
}
