/*
 * Runs every physics step: clears the contact flags, then casts a ray down and rays to the left
 * and right through GeneralFunction.DrawDebugRay, which returns a HitBox or null. The side results
 * set the wall flags and write the wall distances into BossAIData, which RunEvent and TurnAround
 * read. The force helpers move the local position directly, scaled by timeScale.
 */
using UnityEngine;

public class BossControll : EnemyComponent
{
    public bool m_ColliderBelow;
    public bool m_ColliderLeft;
    public bool m_ColliderRight;
    public LayerMask layer;
    [SerializeField]
    private float m_RayOffSet = 0.5f;
    private BossAIData bossAIData;

    /// <summary>
    /// The component is looked up on first use and then cached.
    /// </summary>
    public BossAIData m_BossAIDat
    {
        get
        {
            if (bossAIData == null)
            {
                bossAIData = GetComponent<BossAIData>();
            }
            return bossAIData;
        }
        set
        {
            bossAIData = value;
        }
    }

    protected virtual void FixedUpdate()
    {
        // Clearing first makes the flags show only this step's hits. m_ColliderBelow is never set
        // to false anywhere else.
        Reset();
        CheckRayToBelow();
        CheckRayToSide();
    }

    protected void CheckRayToBelow()
    {
        float height = MCollider.bounds.size.y;
        Vector3 origin = GetColliderCenter();
        // The ray length is half the collider height plus the offset. For example, height 2 with
        // an offset of 0.5 gives 1.5. It starts 10% of the height above the transform position.
        HitBox hitBox = GeneralFunction.DrawDebugRay(origin, -Vector3.up, height * 0.5f + m_RayOffSet, layer, true, Color.white);
        if (hitBox != null)
        {
            m_ColliderBelow = true;
        }
    }

    protected void CheckRayToSide()
    {
        float length = MCollider.bounds.size.x / 2;
        Vector3 origin = GetColliderCenter();
        // The ray length is half the collider width plus 20. For example, a width of 3 gives 21.5.
        HitBox hitBox1 = GeneralFunction.DrawDebugRay(origin, Vector3.left, length + 20f, layer, true, Color.white);
        if (hitBox1 != null)
        {
            // && binds tighter than ||, so a wall counts as Terrain layer with the Wall tag, or
            // the Wall layer, or the AirWall layer. Any other hit is treated as no wall, with
            // distance 9999.
            if (hitBox1.layer.Equals("Terrain") && hitBox1.tag.Equals("Wall") || hitBox1.layer.Equals("Wall") || hitBox1.layer.Equals("AirWall"))
            {
                m_ColliderLeft = true;
                m_BossAIDat.leftDistance = hitBox1.distance;
            }
            else
            {
                m_ColliderLeft = false;
                m_BossAIDat.leftDistance = 9999;
            }
        }
        else
        {
            m_ColliderLeft = false;
            m_BossAIDat.leftDistance = 9999;
        }
        HitBox hitBox2 = GeneralFunction.DrawDebugRay(origin, Vector3.right, length + 20f, layer, true, Color.white);
        if (hitBox2 != null)
        {
            if (hitBox2.layer.Equals("Terrain") && hitBox2.tag.Equals("Wall") || hitBox2.layer.Equals("Wall") || hitBox2.layer.Equals("AirWall"))
            {
                m_ColliderRight = true;
                m_BossAIDat.rightDistance = hitBox2.distance;
            }
            else
            {
                m_ColliderRight = false;
                m_BossAIDat.rightDistance = 9999;
            }
        }
        else
        {
            m_ColliderRight = false;
            m_BossAIDat.rightDistance = 9999;
        }
    }

    public Vector3 GetColliderCenter()
    {
        Vector3 origin = MTransform.position;
        float height = MCollider.bounds.size.y;
        origin.y += height * 0.1f;
        return origin;
    }

    protected virtual void Reset()
    {
        m_ColliderBelow = false;
        m_ColliderLeft = false;
        m_ColliderRight = false;
    }

    public void VerticalForce(float force)
    {
        // The step is scaled by timeScale, not deltaTime, so it is a fixed amount per call and 0
        // when the time scale is 0.
        transform.localPosition += new Vector3(0, force, 0) * Time.timeScale;
    }

    public void HorizonalForce(float force)
    {
        transform.localPosition += new Vector3(force, 0, 0) * Time.timeScale;
    }

    public void ExternalForce(Vector3 velocity)
    {
        transform.localPosition += velocity * Time.timeScale;
    }

    public void ClearForce()
    {
        MRigidbody.velocity = Vector3.zero;
    }
}
