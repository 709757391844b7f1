/*
 * Adds sensing and movement to enemies. Every physics step FixedUpdate clears the contact flags
 * and casts rays down and to each side, and the AI reads those flags afterward. Movement changes
 * the transform directly rather than through physics. Init finds the ground or air AI, builds the
 * enemy's data from the level table and registers it in LevelManager.enemies, which DeadYield
 * later removes it from.
 */
using UnityEngine;

public class EnemyControll : EnemyComponent
{
    public bool m_ColliderBelow;
    public bool m_ColliderLeftBelow;
    public bool m_ColliderRightBelow;
    public bool m_ColliderLeft;
    public Transform leftSceneObject;
    public bool m_ColliderRight;
    public Transform rightSceneObject;
    public bool m_ColliderAbove;
    public float terrainHeight;
    /// <summary>
    /// tempRoad and tempTop hold the name of the hit transform's grandparent.
    /// </summary>
    public string tempRoad;
    public Transform tempRoadTransform;
    public string tempTop;
    public Transform tempTopTransform;
    public LayerMask layer;
    [SerializeField]
    private float m_RayOffSet = 0.5f;

    private EnemyAIData enemyAIData;
    public EnemyAIData m_EnemyAIData
    {
        get
        {
            if (enemyAIData == null)
            {
                enemyAIData = GetComponent<EnemyAIData>();
            }
            return enemyAIData;
        }
        set
        {
            enemyAIData = value;
        }
    }

    public EnemyGroundAI enemyGroundAI;
    public EnemyAirAI enemyFlyAI;
    public Enemy_Speical_AI enemySpeicalAI;
    public Enemy_Speical_AI_Type enemySpeicalAIType;
    protected Transform spawnPoint;
    protected float heroX;
    protected float selfX;

    public bool isPowerfulEnemy = false;
    public PowerfulEnemySpawnTrigger powerfulEnemySpawnTrigger;
    public bool isLoopEnemy = false;
    public EnemyLoopSpawnTrigger enemyLoopSpawnTrigger;

    protected virtual void FixedUpdate()
    {
        // The flags are cleared first, so they only show contacts from the current step.
        Reset();
        CheckRayToBelow();
        CheckRayToSide();
    }

    #region 设置射线
    protected void CheckRayToAbove()
    {
        // Same pattern as the downward rays: a hit sets m_ColliderAbove and records what was hit.
        // This ray reaches 2.5 beyond half the collider height.
        float offSetY = this.MCollider.bounds.size.y;
        Vector3 start = GetColliderCenter();

        Vector3 pos = start;
        HitBox m_HitBox = GeneralFunction.DrawDebugRay(pos, Vector3.up, (offSetY * 0.5f + 2.5f), layer, true, Color.white);
        if (m_HitBox != null)
        {
            m_ColliderAbove = true;
            tempTop = m_HitBox.value.parent.parent.name;
            tempTopTransform = m_HitBox.value;
        }
    }

    protected void CheckRayToBelow()
    {
        float offSetY = this.MCollider.bounds.size.y;
        Vector3 start = GetColliderCenter();

        Vector3 pos = start;
        // The side probes start half the collider width to the left and right, so three rays cover
        // the center and both edges.
        Vector3 leftPos = start - new Vector3(this.MCollider.bounds.size.x / 2, 0, 0);
        Vector3 rightPos = start + new Vector3(this.MCollider.bounds.size.x / 2, 0, 0);

        // Example: a collider 2 high starts the ray 0.2 above the pivot, and the ray runs 1.5, so
        // it reaches 1.3 below the pivot.
        HitBox m_HitBox = GeneralFunction.DrawDebugRay(pos, -Vector3.up, (offSetY * 0.5f + m_RayOffSet), layer, true, Color.white);
        if (m_HitBox != null)
        {
            m_ColliderBelow = true;
            // Records the hit transform's own y, not the exact point where the ray hit.
            terrainHeight = m_HitBox.value.position.y;
            tempRoad = m_HitBox.value.parent.parent.name;
            tempRoadTransform = m_HitBox.value;
        }

        HitBox m_HitBoxLeft = GeneralFunction.DrawDebugRay(leftPos, -Vector3.up, (offSetY * 0.5f + m_RayOffSet), layer, true, Color.white);
        if(m_HitBoxLeft != null)
        {
            m_ColliderLeftBelow = true;
        }

        HitBox m_HitBoxRight = GeneralFunction.DrawDebugRay(rightPos, -Vector3.up, (offSetY * 0.5f + m_RayOffSet), layer, true, Color.white);
        if(m_HitBoxRight != null)
        {
            m_ColliderRightBelow = true;
        }
    }

    protected void CheckRayToSide()
    {
        float offSetX = this.MCollider.bounds.size.x / 2;
        Vector3 start = GetColliderCenter();

        Vector3 pos = start;
        // Only the Wall and Terrain layers are cast against.
        LayerMask checkLayer = (1 << LayerMask.NameToLayer("Wall")) | (1 << LayerMask.NameToLayer("Terrain"));
        HitBox hitBoxL = GeneralFunction.DrawDebugRay(pos, -Vector3.right, (offSetX + 0.15f), checkLayer, true, Color.white);
        // Counts as a wall if it is on the Wall layer, or on the Terrain layer and tagged Wall;
        // ordinary terrain does not block.
        m_ColliderLeft = hitBoxL != null && ((hitBoxL.layer.Equals("Terrain") && hitBoxL.tag.Equals("Wall")) || hitBoxL.layer.Equals("Wall"));
        leftSceneObject = m_ColliderLeft ? hitBoxL.value : null;

        HitBox hitBoxR = GeneralFunction.DrawDebugRay(pos, Vector3.right, (offSetX + 0.15f), checkLayer, true, Color.white);
        m_ColliderRight = hitBoxR != null && ((hitBoxR.layer.Equals("Terrain") && hitBoxR.tag.Equals("Wall")) || hitBoxR.layer.Equals("Wall"));
        rightSceneObject = m_ColliderRight ? hitBoxR.value : null;
    }
    #endregion

    public Vector3 GetColliderCenter()
    {
        Vector3 start = MTransform.position;
        float offSetY = this.MCollider.bounds.size.y;
        // Not the true center: the point sits 10% of the collider height above the pivot, so a
        // height of 2 gives 0.2.
        start.y += offSetY * 0.1f;

        return start;
    }

    /// <summary>
    /// Does not clear terrainHeight, tempRoad or tempTop, so they keep their last hit values.
    /// </summary>
    protected virtual void Reset()
    {
        m_ColliderBelow = false;
        m_ColliderLeft = false;
        m_ColliderRight = false;
        m_ColliderAbove = false;
        m_ColliderLeftBelow = false;
        m_ColliderRightBelow = false;
    }

    public void VerticalForce(float force)
    {
        // Moves by the full amount on every call, scaled by timeScale rather than deltaTime.
        // Movement speed therefore depends on how often this is called, and a timeScale of 0 stops
        // it.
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
        // Only clears the Rigidbody's velocity; movement done through localPosition is unaffected.
        MRigidbody.velocity = Vector3.zero;
    }


    public void ShowDeathEffect()
    {
        // Loads and instantiates a new object rather than taking one from the spawn pool, then
        // places it 0.5 above the enemy.
        GameObject deathEffect = Singleton<ResourceManager>.ShareInstance.LoadSyncAndInstantiate(PathTool.GetPathByResType(Resource_Type_Enum.E_EnemyDestoryEffect, string.Empty)) as GameObject;
        deathEffect.transform.position = this.transform.position + new Vector3(0, 0.5f, 0);
    }

    /// <summary>
    /// Clears the spawn-trigger settings so a reused instance starts fresh. It then builds the data
    /// from LevelManager.enemyData at enemyIndex and registers the enemy for whichever AI component
    /// is present.
    /// </summary>
    public void Init(Enemy_Speical_AI _enemySpeicalAI, Enemy_Speical_AI_Type _enemySpeicalAIType)
    {
        enemyGroundAI = GetComponent<EnemyGroundAI>();
        enemyFlyAI = GetComponent<EnemyAirAI>();
        isPowerfulEnemy = false;
        powerfulEnemySpawnTrigger = null;
        isLoopEnemy = false;
        enemyLoopSpawnTrigger = null;
        enemySpeicalAIType = _enemySpeicalAIType;

        if (enemyGroundAI != null)
        {

            InitGroundEnemy(_enemySpeicalAI);

        }

        if (enemyFlyAI != null)
        {

            InitFlyEnemy(_enemySpeicalAI);

        }
    }

    private void InitGroundEnemy(Enemy_Speical_AI _enemySpeicalAI)
    {
            
        this.enemySpeicalAI = _enemySpeicalAI;
        m_EnemyAIData.Build(LevelManager.enemyData[m_EnemyAIData.enemyIndex]);
        LevelManager.Instance.enemies.Add(m_EnemyAIData);
    }

    public void SetSpawnPoint(Transform _spawnPoint)
    {
        spawnPoint = _spawnPoint;
    }

    private void InitFlyEnemy(Enemy_Speical_AI _enemySpeicalAI = Enemy_Speical_AI.Enemy_SpeicalAI_AIAction1)
    {

        this.enemySpeicalAI = _enemySpeicalAI;
        m_EnemyAIData.Build(LevelManager.enemyData[m_EnemyAIData.enemyIndex]);
        LevelManager.Instance.enemies.Add(m_EnemyAIData);

    }

    public void CameraShake(float shakeTime)
    {
        // The second argument is fixed at 0.25 for every shake.
        LevelManager.Instance.sceneCamera.StartShake(shakeTime, 0.25f);
    }
}
