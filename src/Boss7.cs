/*
 * Runs a three-attack boss. Update waits until the boss has idled for 1.5 seconds, then
 * RandomAttackType starts one of three coroutines. Each coroutine first sets currentAction to
 * Wait, so the Idle branch cannot fire again mid-attack. Each ends with AttackCallBack, which
 * restores Idle, restarts the idle clock and clears the attack animator flags. Attacks 1 and 3
 * only raise an animator flag, and their public spawn methods are not called in this class; attack
 * 2 moves the boss itself with position and rotation tweens and fires from inside its coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Boss7 : BossAIBase
{
    public Transform shootPos1;
    private int direction1;
    /// <summary>
    /// Candidate fan directions for attack 1; Attack1CallBack shows how each value shifts the fan.
    /// </summary>
    private int[] shootDrection1 = { -1, 0, 1 };
    public Transform shootPos2;
    private int direction2;
    private int[] shootDrection2 = { -1, 1 };
    /// <summary>
    /// World position captured in OnInit; attack 2 tweens the boss back here once its sweep ends.
    /// </summary>
    private Vector3 originalPos;

    public TweenPosition bossTp;
    public TweenRotation bossTr;

    protected override void OnInit()
    {
        attackTypeList = new List<int>() { 1, 2, 3 };

        bossAIData.OnTarget();

        originalPos = transform.position;
    }

    void Update()
    {
        // Skips all AI while the game is paused, reviving or waiting; an attack coroutine that is
        // already running is not stopped by this check.
        if (LevelManager.Instance.GameState == Game_State_Enum.S_Pause || LevelManager.Instance.GameState == Game_State_Enum.S_Revice
            || LevelManager.Instance.GameState == Game_State_Enum.S_Waiting)
        {
            return;
        }

        if (bossAIData.isDead)
        {
            return;
        }

        stateInfo = bossControll.MAnimator.GetCurrentAnimatorStateInfo(0);

        switch (currentAction)
        {
            case Boss_Action_Enum.Idle:
                // Only Idle triggers anything here; Wait and the AttackN states are left to the
                // running coroutine.
                if (Time.time - idleStartTime >= 1.5f)
                {
                    RandomAttackType();
                }
                break;
        }
    }

    #region 攻击1
    protected override IEnumerator Attack1Yield()
    {
        // Leaving Idle at once keeps Update from starting a second attack during the 0.5 s windup.
        currentAction = Boss_Action_Enum.Wait;

        bossControll.MAnimator.SetFloat(bossControll.ani_MoveSpeed, 0);
        yield return new WaitForSeconds(0.5f);

        currentAction = Boss_Action_Enum.Attack1;
        bossControll.MAnimator.SetBool(bossControll.ani_Attack1, true);
        yield return new WaitForSeconds(1f);

        AttackCallBack();
    }

    public void Attack1CallBack()
    {
        // Example: direction1 = 0 gives angles -30, -15, 0, 15, 30; direction1 = 1 shifts the fan
        // to -60..0, and -1 shifts it to 0..60.
        direction1 = shootDrection1[Random.Range(0, shootDrection1.Length)];

        // All five projectiles spawn at one point; Build turns each one by its index, so they
        // spread 15 degrees apart.
        for (int i = 0; i < 5; i++)
        {
            GameObject shootPrefab = LevelManager.Instance.enemySpawnPool.Spawn("Boss7Skill1", shootPos1.position, Quaternion.identity).gameObject;
            shootPrefab.GetComponent<Boss7Skill1>().Build(i, direction1);
        }

    }
    #endregion

    #region 攻击2
    protected override IEnumerator Attack2Yield()
    {
        currentAction = Boss_Action_Enum.Wait;

        yield return new WaitForSeconds(0.5f);
        bossControll.MAnimator.SetFloat(bossControll.ani_MoveSpeed, 1.0f);
        currentAction = Boss_Action_Enum.Attack2;

        direction2 = shootDrection2[Random.Range(0, shootDrection2.Length)];

        direction2 = -1;

        // Turns the boss about Y from 180 to 180 - 65 * direction2; with direction2 = -1 that is
        // 245.
        bossTr.from = Vector3.up * 180;
        bossTr.to = Vector3.up * (180 + -65 * direction2);
        bossTr.ResetToBeginning();
        bossTr.PlayForward();
        yield return new WaitForSeconds(0.35f);


        bossTp.from = transform.position;
        // Slides 7 units sideways in X and lines up with the player's current Z over 0.75 s; the
        // 0.7 s wait lets the next turn start just before this tween ends.
        bossTp.to = new Vector3(transform.position.x + direction2 * 7, transform.position.y, PlayerController.curPlayer.transform.position.z);
        bossTp.duration = 0.75f;
        bossTp.ResetToBeginning();
        bossTp.PlayForward();
        yield return new WaitForSeconds(0.7f);

        bossTr.from = direction2 == -1 ? Vector3.up * 245 : Vector3.up * -245f;
        bossTr.to = Vector3.up * -90 * direction2;
        bossTr.ResetToBeginning();
        bossTr.PlayForward();
        yield return new WaitForSeconds(0.2f);

        bossTp.from = transform.position;
        // Sweeps back 14 units over 2.5 s while firing, which ends 7 units past the start on the
        // other side.
        bossTp.to = new Vector3(transform.position.x + direction2 * -14, transform.position.y, transform.position.z);
        bossTp.duration = 2.5f;
        bossTp.ResetToBeginning();
        bossTp.PlayForward();

        // Three shots at random 0.5-0.8 s gaps use 1.5-2.4 s, and the remaining 0.35-1.25 s is
        // waited out after the last shot. The firing phase therefore always lasts 2.75 s, a little
        // longer than the 2.5 s sweep.
        float totalTime = 2.75f;

        float randomTime = Random.Range(0.5f, 0.8f);
        totalTime -= randomTime;
        yield return new WaitForSeconds(randomTime);
        Attack2CallBack();

        randomTime = Random.Range(0.5f, 0.8f);
        totalTime -= randomTime;
        yield return new WaitForSeconds(randomTime);
        Attack2CallBack();

        randomTime = Random.Range(0.5f, 0.8f);
        totalTime -= randomTime;
        yield return new WaitForSeconds(randomTime);
        Attack2CallBack();
        yield return new WaitForSeconds(totalTime);


        bossTr.from = Vector3.up * -90 * direction2;
        bossTr.to = Vector3.up * (65 * direction2);
        bossTr.ResetToBeginning();
        bossTr.PlayForward();
        yield return new WaitForSeconds(0.2f);

        bossTp.from = transform.position;
        // Returns to the position stored in OnInit, whatever the player's position.
        bossTp.to = originalPos;
        bossTp.duration = 0.75f;
        bossTp.ResetToBeginning();
        bossTp.PlayForward();
        yield return new WaitForSeconds(0.7f);

        bossTr.from = direction2 == -1 ? Vector3.up * -65 : Vector3.up * 65f;
        // Final turn to 180 * direction2; for -1 that is -180, the same facing as the 180 the
        // attack started from.
        bossTr.to = Vector3.up * 180 * direction2;
        bossTr.ResetToBeginning();
        bossTr.PlayForward();
        yield return new WaitForSeconds(0.5f);

        AttackCallBack();
    }

    public void Attack2CallBack()
    {
        GameObject shootPrefab = LevelManager.Instance.enemySpawnPool.Spawn("Boss7Skill2", shootPos2.position, Quaternion.identity).gameObject;
        shootPrefab.GetComponent<Boss7Skill2>().Build();
    }
    #endregion

    #region 攻击3
    protected override IEnumerator Attack3Yield()
    {
        currentAction = Boss_Action_Enum.Wait;

        bossControll.MAnimator.SetFloat(bossControll.ani_MoveSpeed, 0);
        yield return new WaitForSeconds(0.5f);

        currentAction = Boss_Action_Enum.Attack3;
        bossControll.MAnimator.SetBool(bossControll.ani_Attack3, true);
        yield return new WaitForSeconds(1f);

        AttackCallBack();
    }

    public void Attack3CallBack()
    {
        GameObject shootPrefab = LevelManager.Instance.enemySpawnPool.Spawn("Boss7Skill3", shootPos1.position, Quaternion.identity).gameObject;
        shootPrefab.GetComponent<Boss7Skill3>().Build();
    }
    #endregion
   

    /// <summary>
    /// Ends every attack. Once the boss is dead it returns early, leaving the state and animator
    /// flags as they are.
    /// </summary>
    public void AttackCallBack()
    {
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
        // Picks uniformly from attackTypeList; the int overload of Random.Range excludes Count, so
        // every entry can be drawn. A value with no case starts nothing and leaves the boss Idle,
        // so it tries again next frame.
        int type = attackTypeList[Random.Range(0, attackTypeList.Count)];

        switch (type)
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
