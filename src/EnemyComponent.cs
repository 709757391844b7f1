/*
 * Base for enemy scripts. It caches the Transform, Collider, Rigidbody and Animator on first
 * access and holds the animator parameter names and the facing direction that subclasses share.
 */
using UnityEngine;

public class EnemyComponent : MonoBehaviour
{
    protected Transform m_Transform;
    /// <summary>
    /// This field is public, so it can be set in the inspector or by a subclass, as
    /// EnemyAirAI.Awake does. MCollider then uses that value instead of looking one up.
    /// </summary>
    public Collider m_Collider;
    protected Rigidbody m_Rigidbody;
    protected Animator m_Animator;

    public Transform MTransform
    {
        get
        {
            // Unity's overloaded null check also treats a destroyed component as null, so these
            // getters fetch the component again in that case.
            if (m_Transform == null)
            {
                m_Transform = this.transform;
            }

            return m_Transform;
        }
    }

    public Collider MCollider
    {
        get
        {
            if (m_Collider == null)
            {
                m_Collider = this.GetComponent<Collider>();
            }

            return m_Collider;
        }
    }

    public Rigidbody MRigidbody
    {
        get
        {
            if (m_Rigidbody == null)
            {
                m_Rigidbody = this.GetComponent<Rigidbody>();
            }

            return m_Rigidbody;
        }
    }

    /// <summary>
    /// Animator trigger and parameter names. The names must match the parameters in the Animator
    /// Controller, or the calls that use them will have no effect.
    /// </summary>
    public readonly string ani_Idle = "idle";
    public readonly string ani_IdleShoot = "idle_shoot";
    public readonly string ani_IdleSpecial = "idle_special";
    public readonly string ani_Showup = "showup";
    public readonly string ani_MoveSpeed = "speed";
    public readonly string ani_MoveSpecial = "move_special";
    public readonly string ani_Jump = "jump";
    public readonly string ani_Patrol = "patrol";
    public readonly string ani_Attack1 = "attack1";
    public readonly string ani_Attack2 = "attack2";
    public readonly string ani_Attack3 = "attack3";
    public readonly string ani_Attack4 = "attack4";
    public readonly string ani_Attack5 = "attack5";
    public readonly string ani_Hurt = "hurt";
    public readonly string ani_Die = "die";
    public readonly string ani_DieHeadShot = "die_headshot";
    public readonly string ani_Explosion = "explosion";
    public readonly string ani_Showup1 = "showup1";
    public readonly string ani_Showup2 = "showup2";
    public readonly string ani_ShowupDone = "showup_done";
    [SerializeField]
    protected Enemy_Direction m_Direction = Enemy_Direction.enemy_dir_left;
    public Enemy_Direction MDirection
    {
        get { return m_Direction; }
        set { m_Direction = value; }
    }
    public Animator MAnimator
    {
        get
        {
            if (m_Animator == null)
            {
                m_Animator = this.GetComponent<Animator>();
            }

            return m_Animator;
        }
    }

}
