/*
 * Shared base for boss AI. Build fetches BossControll and BossAIData, sets the starting state and
 * facing, and then calls the OnInit hook for the subclass. TakeDamage applies hits through
 * BossAIData, shows damage numbers, flashes the boss, and calls OnDie when Hp reaches 0. Patrol,
 * RunEvent and TurnAround walk the boss between walls using the side distances BossControll
 * writes. TurnAroundForwardPlayer makes the boss face the player before an attack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossAIBase : MonoBehaviour, ITakeDamage
{
    [SerializeField]
    protected Boss_State_Enum currentState;
    [SerializeField]
    protected Boss_Phase_Enum currentPhase;
    [SerializeField]
    protected Boss_Action_Enum currentAction;
    [SerializeField]
    protected Boss_Direction_Enum currentDirection;
    protected BossControll bossControll;
    protected BossAIData bossAIData;
    protected PlayerController target;
    protected AnimatorStateInfo stateInfo;
    protected float attackStartTime;
    protected float idleStartTime;
    public List<Transform> canBeAttackedPositions;
    protected float idleTime = 2.5f;
    [SerializeField]
    protected List<int> attackTypeList = new List<int>();
    [SerializeField]
    protected float movementSpeed = 0.05f;

    /// <summary>
    /// Build must run before any AI logic, because bossControll and bossAIData stay null until
    /// then. OnInit runs last so a subclass can override what is set here.
    /// </summary>
    public void Build(Boss_Phase_Enum phase, Boss_Direction_Enum direction)
    {
        bossControll = GetComponent<BossControll>();
        bossAIData = GetComponent<BossAIData>();
        target = PlayerController.curPlayer;
        currentState = Boss_State_Enum.Stage_Normal;
        currentPhase = phase;
        currentDirection = direction;
        currentAction = Boss_Action_Enum.Idle;
        idleStartTime = Time.time;
        RotateBoss();
        OnInit();
    }

    protected virtual void OnInit()
    {
    }

    protected virtual void Attack1()
    {

    }

    /// <summary>
    /// The default attack hooks yield once and do nothing. A subclass overrides the ones it uses.
    /// </summary>
    protected virtual IEnumerator Attack1Yield()
    {
        yield return null;
    }

    protected virtual void Attack2()
    {

    }

    protected virtual IEnumerator Attack2Yield()
    {
        yield return null;
    }

    protected virtual void Attack3()
    {

    }

    protected virtual IEnumerator Attack3Yield()
    {
        yield return null;
    }

    protected virtual void Attack4()
    {

    }

    protected virtual IEnumerator Attack4Yield()
    {
        yield return null;
    }

    protected virtual void Attack5()
    {

    }

    protected virtual IEnumerator Attack5Yield()
    {
        yield return null;
    }

    /// <summary>
    /// Once Hp is 0 or below, every further hit is ignored. Damage is cut to an int, so 12.7
    /// becomes 12. The number appears at canBeAttackedPositions[0], so the list needs at least one
    /// entry. A damage type not listed below shows no number but still changes Hp.
    /// </summary>
    public void TakeDamage(float damage, DAMAGE_TYPE_ENUM damageType)
    {
        if (bossAIData.Data.Hp <= 0) {
            return;
        }
        // A damage value of 0 (a miss) is ignored entirely.
        if (damage != 0) {
            // A negative value here heals, through the healing branch of BossAIData.Damage.
            bossAIData.Damage((int)damage);
            if (damageType == DAMAGE_TYPE_ENUM.damage_type_normal)
            {
                FontCreate.Instance.ShowNumber((int)damage, FONT_TYPE_ENUM.font_type_playerNormalDamageNumber, canBeAttackedPositions[0].gameObject);
            }
            else if (damageType == DAMAGE_TYPE_ENUM.damage_type_skill)
            {
                FontCreate.Instance.ShowNumber((int)damage, FONT_TYPE_ENUM.font_type_playerSkillDamageNumber, canBeAttackedPositions[0].gameObject);
            }
            else if (damageType == DAMAGE_TYPE_ENUM.damage_type_critical)
            {
                FontCreate.Instance.ShowNumber((int)damage, FONT_TYPE_ENUM.font_type_playerCriticalDamageNumber, canBeAttackedPositions[0].gameObject);
            }
            MainGameUIManager.Instance.UpdateBossHp();
            StartCoroutine(bossAIData.OnHurt());

            // The check comes after the damage is applied, so only the hit that brings Hp to 0
            // calls OnDie, and later hits return at the top.
            if (bossAIData.Data.Hp <= 0)
            {
                //Dead
                OnDie();
            }
        }
    }

    protected virtual void OnDie()
    {
        Dead();
    }

    /// <summary>
    /// Removes the Rigidbody and disables the collider, marks the boss dead, and switches the level
    /// to the win state after a 0.5 s wait.
    /// </summary>
    protected virtual void Dead()
    {
        LevelManager.Instance.sceneCamera.isBossTime = false;
        bossAIData.isDead = true;
        bossControll.MAnimator.SetTrigger(bossControll.ani_Die);
        Destroy(GetComponent<Rigidbody>());
        bossControll.MCollider.enabled = false;
        LevelManager.gameIsOver = true;
        LevelManager.Instance.WaitTimeWin = 0.5f;
        LevelManager.Instance.GameState = Game_State_Enum.S_Win;
        PlayerController.curPlayer.GameFinish();
    }

    //進入巡邏模式
    protected virtual void Patrol(float movementRate = 1)
    {
        // The move speed parameter is set only when entering Patrol. RunEvent runs on every call.
        if (currentAction != Boss_Action_Enum.Patrol)
        {
            currentAction = Boss_Action_Enum.Patrol;
            bossControll.MAnimator.SetFloat(bossControll.ani_MoveSpeed, 1f);
        }
        RunEvent(movementRate);
    }

    /// <summary>
    /// Moves movementSpeed × movementRate along local x per call, without deltaTime. For example,
    /// 0.05 × 1 per call adds up to 3 units over 60 calls. The boss turns when it is within 0.5 of
    /// a wall on the side it faces. BossControll sets the distance to 9999 when no wall is
    /// detected.
    /// </summary>
    protected virtual void RunEvent(float movementRate = 1)
    {
        if (currentDirection == Boss_Direction_Enum.Boss_Direction_Left)
        {
            if (bossAIData.leftDistance <= 0.5f)
            {
                TurnAround();
            }
            else
            {
                transform.localPosition += new Vector3(-movementSpeed * movementRate, 0f, 0f);
            }
        }
        // This is a separate if, not an else. If the Left branch has just turned the boss Right,
        // this block runs in the same call and can move it right at once.
        if (currentDirection == Boss_Direction_Enum.Boss_Direction_Right)
        {
            if (bossAIData.rightDistance <= 0.5f)
            {
                TurnAround();
            }
            else
            {
                transform.localPosition += new Vector3(movementSpeed * movementRate, 0f, 0f);
            }
        }
    }

    /// <summary>
    /// Left maps to a y rotation of -90, Right to 90, and any other direction value to 180.
    /// </summary>
    protected virtual void RotateBoss()
    {
        if (currentDirection == Boss_Direction_Enum.Boss_Direction_Left)
        {
            transform.localEulerAngles = Vector3.up * -90;
        }
        else if(currentDirection == Boss_Direction_Enum.Boss_Direction_Right)
        {
            transform.localEulerAngles = Vector3.up * 90;
        }
        else{
            transform.localEulerAngles = Vector3.up * 180;
        }
    }

    protected virtual void TurnAround()
    {
        // The boss turns only if BossControll's ray found a wall on that side during the last
        // physics step.
        if (currentDirection == Boss_Direction_Enum.Boss_Direction_Left && bossControll.m_ColliderLeft)
        {
            currentDirection = Boss_Direction_Enum.Boss_Direction_Right;
            RotateBoss();
        }
        else if (currentDirection == Boss_Direction_Enum.Boss_Direction_Right && bossControll.m_ColliderRight)
        {
            currentDirection = Boss_Direction_Enum.Boss_Direction_Left;
            RotateBoss();
        }
    }

    //若成功转向返回true反之返回false
    protected virtual bool TurnAroundForwardPlayer()
    {
        bool isSuccess = false;
        if (transform.position.x <= PlayerController.curPlayer.transform.position.x)
        {
            isSuccess = currentDirection == Boss_Direction_Enum.Boss_Direction_Left;
            currentDirection = Boss_Direction_Enum.Boss_Direction_Right;
            transform.localEulerAngles = Vector3.up * 90;
        }
        else
        {
            isSuccess = currentDirection == Boss_Direction_Enum.Boss_Direction_Right;
            currentDirection = Boss_Direction_Enum.Boss_Direction_Left;
            transform.localEulerAngles = Vector3.up * -90;
        }
        return isSuccess;
    }
}
