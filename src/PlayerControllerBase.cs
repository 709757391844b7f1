/*
 * Declares shared fields for a player controller and has no behaviour of its own. The fields cover
 * jump count, death flag, animator and tween references, facing, movement tuning, explosion names,
 * and shoot and grenade anchor points. Two blocks of readonly strings name animation states and
 * animator parameters. Serialized fields take their values from the inspector when set there.
 */
using UnityEngine;

public class PlayerControllerBase : MonoBehaviour
{
    protected int curJumpCount;

    public bool isDead;

    public RoleState roleState;
    /// <summary>
    /// AnimatorStateInfo is a struct, so this holds a copy as of its last assignment, not a live
    /// view of the animator.
    /// </summary>
    public AnimatorStateInfo stateInfo;

    public Animator playerAnimator;

    public TweenPosition playerTP;

    /// <summary>
    /// Readonly instance strings, not constants; each can be set only here or in a constructor.
    /// Because they are plain text, a misspelling is not caught by the compiler.
    /// </summary>
    protected readonly string IdleState = "Idle";
    protected readonly string RunState = "Run";
    public readonly string JumpStartState = "Jump_Start";
    public readonly string JumpLoopState = "Jump_Loop";
    public readonly string JumpFallState = "Jump_Fall";
    public readonly string JumpEndState = "Jump_End";
    public readonly string DoubleJumpState = "DoubleJump";
    protected readonly string LyingState = "Lying";
    protected readonly string SpecialIdleState = "SpecialIdle";
    protected readonly string SkillState = "Skill";
    protected readonly string GrenadeState = "Grenade";
    protected readonly string ReloadState = "Reload";
    protected readonly string TalkState = "Talk";
    protected readonly string IntercomState = "Intercom";

    protected readonly string GunType = "GunType";
    protected readonly string Running = "IsRunning";
    protected readonly string Jumping = "IsJumping";
    protected readonly string OpenningJumpStart = "OpenningJumpStart";
    protected readonly string OpenningJumpEnd = "OpenningJumpEnd";
    protected readonly string JumpingEnd = "IsJumpingEnd";
    protected readonly string DoubleJumping = "IsDoubleJumping";
    protected readonly string DoubleJumpingEnd = "IsDoubleJumpingEnd";
    protected readonly string Lying = "IsLying";
    protected readonly string Dying = "IsDying";
    protected readonly string Reviceing = "Revice";
    protected readonly string Recover = "Recover";
    protected readonly string Grenading = "IsGrenade";
    protected readonly string AttackingNormal = "IsAttackNormal";
    protected readonly string AttackingAbove = "IsAttackAbove";
    protected readonly string AttackingBelow = "IsAttackBelow";
    protected readonly string AttackingUp = "IsAttackUp";
    protected readonly string AttackingLying = "IsAttackLying";
    protected readonly string AttackingBack = "IsAttackBack";
    protected readonly string AttackingRunning = "IsAttackRunning";

    /// <summary>
    /// Serialized, so a value saved on a prefab or in a scene replaces this 0.09 default.
    /// </summary>
    [SerializeField]
    protected float movementSpeed = 0.09f;
    [SerializeField]
    protected float attackingMovementSpeed;
    [SerializeField]
    protected float noAttackingMovementSpeed;
    [SerializeField]
    protected float movementDrag;

    /// <summary>
    /// Static, so one value is shared by every instance and lasts until it is reassigned; it starts
    /// true.
    /// </summary>
    public static bool isShowByUI = true;

    public PlayerDirection curDirection;

    public string normalBulletExplosionName;
    public string specialBulletExplosionName;
    public string skillBulletExplosionName;

    public Transform weapons;
    /// <summary>
    /// Separate anchor arrays for standing and jumping shots, alongside single grenade anchors for
    /// each case.
    /// </summary>
    public Transform[] normalShootPos;
    public Transform[] jumpingShootPos;
    public Transform normalGrenadePos;
    public Transform jumpingGrenadePos;
}
