/*
 * Runs the AI for boss 9 on top of BossAIBase. The boss starts in Wait and only becomes Idle when
 * ShowUpCallBack runs. While Idle, Update picks a random attack after 1.5 s. Each attack coroutine
 * stops movement, faces the player, sets its animator flag, waits, and then calls AttackCallBack
 * to go back to Idle and clear the flags. The callback methods spawn the projectiles from the
 * enemy pool, and skill 3 carries the boss along with the object it spawns.
 */
using System.Collections.Generic;
using UnityEngine;

public class Boss9 : BossAIBase
{
    public Transform shootPos1;
    public Transform shootPos2;
    private Transform skill3;
    private bool isSkilling3;
    private Vector3 dir;
    public TweenPosition bossTp;

    protected override void OnInit()
    {
        // These values must match the cases in RandomAttackType. A value with no case starts
        // nothing, so the boss stays Idle and picks again on the next frame.
        attackTypeList = new List<int>() { 1, 2, 3 };
        bossAIData.OnTarget();
        // This overrides the Idle state set by Build. Update does nothing in Wait, so the boss
        // stays still until ShowUpCallBack runs.
        currentAction = Boss_Action_Enum.Wait;
    }

    private void Update()
    {
        //死亡就不做更动
        if (LevelManager.Instance.GameState == Game_State_Enum.S_Pause ||
            LevelManager.Instance.GameState == Game_State_Enum.S_Revice ||
            LevelManager.Instance.GameState == Game_State_Enum.S_Waiting)
        {
            return;
        }
        if (bossAIData.isDead) {
            return;
        }
        // Only Idle is handled here; Wait and the attack states are driven by the coroutines.
        switch (currentAction)
        {
            case Boss_Action_Enum.Idle:
                // StartCoroutine runs the chosen coroutine up to its first yield in this same
                // call, and that part sets Wait at once. So an attack starts only once per idle
                // period.
                if (Time.time - idleStartTime >= 1.5f)
                {
                    RandomAttackType();
                }
                break;
        }

        // While skill 3 is active, the boss is pinned each frame to the bouncing Skill3 object,
        // with gravity off.
        if (isSkilling3)
        {
            transform.position = skill3.position;
        }
    }

    public void ShowUpEvent()
    {
        LevelManager.Instance.sceneCamera.StartShake(1f, 0.1f);
        LevelManager.Instance.enemySpawnPool.Spawn("Boss9ShowUp", transform.position, Quaternion.identity);
    }

    public void ShowUpCallBack()
    {
        idleStartTime = Time.time;
        currentAction = Boss_Action_Enum.Idle;
    }

    /// <summary>
    /// Timeline: a 0.5 s pause, then turn to the player and start the attack animation, then Idle
    /// again 1.5 s later. The projectile is not spawned in this coroutine; it comes from
    /// Attack1CallBack.
    /// </summary>
    protected override System.Collections.IEnumerator Attack1Yield()
    {
        currentAction = Boss_Action_Enum.Wait;
        // Setting the move speed parameter to 0 stops the running animation before the attack.
        bossControll.MAnimator.SetFloat(bossControll.ani_MoveSpeed, 0f);
        yield return new WaitForSeconds(0.5f);
        TurnAroundForwardPlayer();

        currentAction = Boss_Action_Enum.Attack1;
        bossControll.MAnimator.SetBool(bossControll.ani_Attack1, true);

        yield return new WaitForSeconds(1.5f);
        AttackCallBack();
    }

    //boss9技能1
    public void Attack1CallBack()
    {
        // currentDirection was set by TurnAroundForwardPlayer in Attack1Yield, so the projectile
        // is launched toward the side the boss turned to.
        LevelManager.Instance.enemySpawnPool.Spawn("Boss9Skill1", shootPos1.position, Quaternion.identity).GetComponent<Boss9Skill1>().Build(currentDirection);
    }

    protected override System.Collections.IEnumerator Attack2Yield()
    {
        currentAction = Boss_Action_Enum.Wait;
        bossControll.MAnimator.SetFloat(bossControll.ani_MoveSpeed, 0f);
        yield return new WaitForSeconds(0.5f);
        TurnAroundForwardPlayer();

        currentAction = Boss_Action_Enum.Attack2;
        bossControll.MAnimator.SetBool(bossControll.ani_Attack2, true);
        // Gravity is switched off so the tween alone lifts the boss 2.5 units. JumpFallCallBack
        // turns gravity back on.
        bossControll.MRigidbody.useGravity = false;

        bossTp.from = this.transform.position;
        bossTp.to = this.transform.position + Vector3.up * 2.5f;
        // Resetting first makes the tween replay from the new from position on every use.
        bossTp.ResetToBeginning();
        bossTp.PlayForward();

        yield return new WaitForSeconds(3f);
        AttackCallBack();
    }

    public void Attack2CallBack()
    {
        // Boss9Skill2 moves along -transform.right. A z rotation of 45° therefore sends it
        // down-left at about (-0.71, -0.71), and 135° sends it down-right at about (0.71, -0.71).
        LevelManager.Instance.enemySpawnPool.Spawn("Boss9Skill2", shootPos1.position, Quaternion.Euler(currentDirection == Boss_Direction_Enum.Boss_Direction_Left ? Vector3.forward * 45f : Vector3.forward * 135f));
    }

    public void JumpFallCallBack()
    {
        bossControll.MRigidbody.useGravity = true;
    }

    public void JumpEndCallBack()
    {
        LevelManager.Instance.sceneCamera.StartShake(1f, 0.1f);
    }

    protected override System.Collections.IEnumerator Attack3Yield()
    {
        currentAction = Boss_Action_Enum.Wait;
        bossControll.MAnimator.SetFloat(bossControll.ani_MoveSpeed, 0f);
        yield return new WaitForSeconds(0.5f);
        TurnAroundForwardPlayer();

        currentAction = Boss_Action_Enum.Attack3;
        bossControll.MAnimator.SetBool(bossControll.ani_Attack3, true);
        // There is no yield between this line and Attack3CallBack, so skill3 is assigned before
        // Update next reads isSkilling3.
        isSkilling3 = true;
        bossControll.MRigidbody.useGravity = false;

        Attack3CallBack();
        // The 5 s wait matches Boss9Skill4's releaseTime of 5.
        yield return new WaitForSeconds(5f);

        isSkilling3 = false;
        bossControll.MRigidbody.useGravity = true;
        AttackCallBack();
    }

    public void Attack3CallBack()
    {
        // The boss follows the Skill3 object, while Build makes the Skill4 object a child of the
        // boss.
        skill3 = LevelManager.Instance.enemySpawnPool.Spawn("Boss9Skill3", transform.position, Quaternion.identity);
        LevelManager.Instance.enemySpawnPool.Spawn("Boss9Skill4", transform.position, Quaternion.identity).GetComponent<Boss9Skill4>().Build(transform, currentDirection);
    }

    /// <summary>
    /// Returning early after death stops an attack that finishes late from putting the boss back
    /// into Idle. All three attack flags are cleared, whichever attack ran.
    /// </summary>
    public void AttackCallBack()
    {
        //死亡则不调用
        if (bossAIData.isDead)
        {
            return;
        }
        idleStartTime = Time.time;
        currentAction = Boss_Action_Enum.Idle;
        bossControll.MAnimator.SetBool(bossControll.ani_Attack1, false);
        bossControll.MAnimator.SetBool(bossControll.ani_Attack2, false);
        bossControll.MAnimator.SetBool(bossControll.ani_Attack3, false);
    }

    private void RandomAttackType()
    {
        // Random.Range with integers excludes the upper bound, so each list entry has an equal
        // chance of being picked.
        switch (attackTypeList[Random.Range(0, attackTypeList.Count)])
        {
            case 1:
                StartCoroutine(Attack1Yield());
                break;
            case 2:
                StartCoroutine(Attack2Yield());
                break;
            case 3:
                StartCoroutine(Attack3Yield());
                break;
        }
    }
}
