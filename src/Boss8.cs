/*
 * Runs a four-attack boss: after 2.5 seconds of Idle, Update starts a random attack coroutine. The
 * coroutine sets Wait, raises an animator flag, waits a fixed time and calls AttackCallBack to
 * return to Idle. Attacks 1, 3 and 4 first turn the boss with a rotation tween when
 * TurnAroundForwardPlayer returns true. Projectiles come from the public AttackNCallBack methods,
 * which are not called in this class. Attack 4 also slides the boss to the player's X and starts a
 * hop that LateUpdate plays through the skill4 fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Boss8 : BossAIBase
{
    /// <summary>
    /// Two muzzles for attack 1; Attack1CallBack moves from the first to the second after three
    /// shots.
    /// </summary>
    public Transform[] shootPos1;
    private int shootIndex1;

    public Transform shootPos3;

    public TweenPosition bossTp;
    /// <summary>
    /// Hop state for attack 4: skill4Move gates LateUpdate, waitSkill4MoveTime delays the start,
    /// skill4MoveTime tracks progress through 0.75 s, and tempPosY holds the height restored at the
    /// end.
    /// </summary>
    private bool skill4Move = false;
    private float skill4MoveTime;
    public AnimationCurve skill4Curve;
    private float tempPosY;
    private float posY;

    public TweenRotation bossTr;

    private float waitSkill4MoveTime = 0.5f;

    protected override void OnInit()
    {
        attackTypeList = new List<int>() { 1, 2, 3, 4 };

        bossAIData.OnTarget();
    }

    void Update()
    {
        // As in Boss7, AI stops in these game states, but a running attack coroutine carries on.
        if (LevelManager.Instance.GameState == Game_State_Enum.S_Pause || LevelManager.Instance.GameState == Game_State_Enum.S_Revice
            || LevelManager.Instance.GameState == Game_State_Enum.S_Waiting)
        {
            return;
        }

        if (bossAIData.isDead)
        {
            return;
        }
     
        switch (currentAction)
        {
            case Boss_Action_Enum.Idle:
                if (Time.time - idleStartTime >= 2.5f)
                {
                    RandomAttackType();
                }
                break;
        }
    }


    /// <summary>
    /// LateUpdate runs after every Update, so the hop offset is applied on top of whatever moved
    /// the boss this frame.
    /// </summary>
    private void LateUpdate()
    {
        if (skill4Move)
        {
            if (waitSkill4MoveTime > 0)
            {
                waitSkill4MoveTime -= Time.deltaTime;
            }
            else
            {
                if (skill4MoveTime < 0.75f)
                {
                    skill4MoveTime += Time.deltaTime;

                    // posY is added to the position each frame rather than set. The height gained
                    // is therefore the running sum of 2.5 times the curve value per frame and
                    // depends on frame rate. The curve is evaluated at normalised time 0..1.
                    posY = 2.5f * skill4Curve.Evaluate(skill4MoveTime / 0.75f);
                    transform.position += Vector3.up * posY;

                    if (skill4MoveTime >= 0.75f)
                    {
                        skill4Move = false;
                        // Snaps back to the height recorded when attack 4 began, cancelling the
                        // accumulated offsets.
                        transform.position = new Vector3(transform.position.x, tempPosY, transform.position.z);
                    }
                }
            }
        }
    }

    #region 攻击1
    protected override IEnumerator Attack1Yield()
    {
        currentAction = Boss_Action_Enum.Wait;

        bossControll.MAnimator.SetFloat(bossControll.ani_MoveSpeed, 0);
        yield return new WaitForSeconds(0.5f);

        if (TurnAroundForwardPlayer())
        {
            // Turns from the old facing to the new one about Y, with the sign taken from
            // currentDirection's integer value.
            bossTr.from = Vector3.up * 90 * -(int)currentDirection;
            bossTr.to = Vector3.up * 90 * (int)currentDirection;
            bossTr.ResetToBeginning();
            bossTr.PlayForward();
            yield return new WaitForSeconds(0.25f);
        }

        currentAction = Boss_Action_Enum.Attack1;
        bossControll.MAnimator.SetBool(bossControll.ani_Attack1, true);
        // Reset so the next Attack1CallBack counts from 1.
        shootIndex1 = 0;
        yield return new WaitForSeconds(2.8f);

        AttackCallBack();
    }

    public void Attack1CallBack()
    {
        shootIndex1++;
        // Shots 1-3 use shootPos1[0] and later ones use shootPos1[1]; the projectile takes the
        // muzzle's X and Y but the player's Z.
        Vector3 pos = new Vector3(
            shootPos1[shootIndex1 <= 3 ? 0 : 1].position.x,
            shootPos1[shootIndex1 <= 3 ? 0 : 1].position.y,
            PlayerController.curPlayer.transform.position.z);
        GameObject shootPrefab = LevelManager.Instance.enemySpawnPool.Spawn("Boss8Skill1", pos, Quaternion.Euler(Vector3.up * -90)).gameObject;
        shootPrefab.GetComponent<Boss8Skill1>().Build(currentDirection);
    }
    #endregion

    #region 攻击2
    protected override IEnumerator Attack2Yield()
    {
        currentAction = Boss_Action_Enum.Wait;

        bossControll.MAnimator.SetFloat(bossControll.ani_MoveSpeed, 0);
        yield return new WaitForSeconds(0.5f);

        currentAction = Boss_Action_Enum.Attack2;
        bossControll.MAnimator.SetBool(bossControll.ani_Attack2, true);
        yield return new WaitForSeconds(1.25f);

        AttackCallBack();
    }

    public void Attack2CallBack()
    {
        LevelManager.Instance.enemySpawnPool.Spawn("Boss8Skill2", transform.position, Quaternion.identity);
    }
    #endregion

    #region 攻击3
    protected override IEnumerator Attack3Yield()
    {
        currentAction = Boss_Action_Enum.Wait;

        bossControll.MAnimator.SetFloat(bossControll.ani_MoveSpeed, 0);
        yield return new WaitForSeconds(0.5f);

        if (TurnAroundForwardPlayer())
        {
            bossTr.from = Vector3.up * 90 * -(int)currentDirection;
            bossTr.to = Vector3.up * 90 * (int)currentDirection;
            bossTr.ResetToBeginning();
            bossTr.PlayForward();
            yield return new WaitForSeconds(0.25f);
        }

        currentAction = Boss_Action_Enum.Attack3;
        bossControll.MAnimator.SetBool(bossControll.ani_Attack3, true);
        yield return new WaitForSeconds(2.5f);

        AttackCallBack();
    }

    public void Attack3CallBack()
    {
        GameObject shootPrefab = LevelManager.Instance.enemySpawnPool.Spawn("Boss8Skill3", shootPos3.position,
            Quaternion.Euler(currentDirection == Boss_Direction_Enum.Boss_Direction_Left ? Vector3.zero : Vector3.forward * 180)).gameObject;
        // Passing the muzzle lets the laser follow it while the boss moves.
        shootPrefab.GetComponent<Boss8Skill3>().Build(shootPos3);
    }
    #endregion

    #region 攻击4
    protected override IEnumerator Attack4Yield()
    {
        currentAction = Boss_Action_Enum.Wait;

        bossControll.MAnimator.SetFloat(bossControll.ani_MoveSpeed, 0);
        yield return new WaitForSeconds(0.5f);

        if (TurnAroundForwardPlayer())
        {
            bossTr.from = Vector3.up * 90 * -(int)currentDirection;
            bossTr.to = Vector3.up * 90 * (int)currentDirection;
            bossTr.ResetToBeginning();
            bossTr.PlayForward();
            yield return new WaitForSeconds(0.25f);
        }

        currentAction = Boss_Action_Enum.Attack4;
        bossControll.MAnimator.SetBool(bossControll.ani_Attack4, true);

        bossTp.from = transform.position;
        // Only X changes, lining the boss up with the player horizontally; LateUpdate adds the
        // vertical hop.
        bossTp.to = new Vector3(PlayerController.curPlayer.transform.position.x, transform.position.y, transform.position.z);
        bossTp.ResetToBeginning();
        bossTp.PlayForward();
        // Reset each time because LateUpdate consumes these; tempPosY is recorded before the hop
        // changes the height.
        waitSkill4MoveTime = 0.5f;
        skill4MoveTime = 0;
        skill4Move = true;
        tempPosY = transform.position.y;

        yield return new WaitForSeconds(2f);

        AttackCallBack();
    }

    public void Attack4CallBack()
    {
        LevelManager.Instance.enemySpawnPool.Spawn("Boss8Skill4", transform.position, Quaternion.identity);
    }
    #endregion

    /// <summary>
    /// Returns early once dead; otherwise restores Idle, restarts the idle clock and clears all
    /// four attack flags.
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
        bossControll.MAnimator.SetBool(bossControll.ani_Attack4, false);
    }

    private void RandomAttackType()
    {
        // Uniform pick; the int overload of Random.Range excludes Count, so every entry can be
        // drawn.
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
            case 4:
                StartCoroutine(Attack4Yield());
                break;
        }
    }
}
