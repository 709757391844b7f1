/*
 * Moves a lobbed enemy projectile along an arc from its launch point to a point xOffest away, then
 * explodes it on ground or player contact. Initialze places pointB and solves for a launch
 * velocity that lands there after time seconds under gravity g. Update integrates that velocity
 * plus the growing gravity term. Explosion spawns the pooled effect and shakes the camera.
 */
using UnityEngine;

public class Enemy8Bullet : EnemyBullet
{
    [SerializeField]
    private float time;
    [SerializeField]
    private Transform pointA;
    [SerializeField]
    private Transform pointB;
    [SerializeField]
    private float xOffest;
    [SerializeField]
    private float g;

    protected Vector3 origin = new Vector3();
    private Vector3 speed = new Vector3();
    private Vector3 Gravity = new Vector3();
    /// <summary>
    /// Seconds since Initialze. Update uses it to grow the vertical gravity velocity.
    /// </summary>
    private float tempTime = 0;
    protected RaycastHit castHit;
    protected float distance = 0.4f;

    //初始化显示效果
    public override void Initialze(Enemy_Direction direction, float damage, Vector3 eulerAngles, string _explosion)
    {
        m_Direction = direction;
        m_Damage = damage;
        explosion = _explosion;

        float rayX = 0;
        // enemy_dir_none and enemy_dir_left both give -xOffest. Only right gives +xOffest. For
        // none the offset is applied along z instead of x.
        rayX = m_Direction == Enemy_Direction.enemy_dir_none ? -xOffest : (m_Direction == Enemy_Direction.enemy_dir_left ? -xOffest : xOffest);

        pointA.position = transform.position;
        pointB.position = (m_Direction == Enemy_Direction.enemy_dir_none ? transform.position + Vector3.forward * rayX : transform.position + Vector3.right * rayX);

        // Chosen so that the vertical drop after time seconds equals pointB minus pointA. With
        // dy=0, time=1 and g=-10, speed.y is 5, the arc peaks 1.25 above the start at 0.5 s, and
        // it returns to the start height at 1 s.
        speed = new Vector3((pointB.position.x - pointA.position.x) / time, (pointB.position.y - pointA.position.y) / time - 0.5f * g * time, (pointB.position.z - pointA.position.z) / time);
        Gravity = Vector3.zero;
        tempTime = 0;
    }

    //移动
    private void Update()
    {
        // Adds g·t of vertical velocity each frame, giving roughly g·t²/2 of displacement. Both
        // Translate calls move in the bullet's local axes.
        Gravity.y = g * (tempTime += Time.deltaTime);
        transform.Translate(speed * Time.deltaTime);
        transform.Translate(Gravity * Time.deltaTime);

        //击中地形射线检测
        if (Physics.Raycast(transform.position, Vector3.down, out castHit, distance, m_LayerMask.value))
        {          
            // A hit within distance (0.4) straight down on the masked layers counts as landing.
            Explosion();
            DestorySelf();
        }
    }

    //触发检测
    protected override void OnTriggerEnter(Collider collider)
    {
        // Only colliders tagged Player set it off. Other triggers are ignored.
        if (collider.tag.Equals("Player"))
        {
            Explosion();
            DestorySelf();
        }
    }

    //爆炸效果
    protected override void Explosion()
    {
        Transform ex = LevelManager.Instance.enemySpawnPool.Spawn(explosion);
        ex.GetComponent<ExplosionEffect>().Build(m_Damage, 1, false, 0.4f, false);
        ex.transform.position = transform.position + Vector3.up * 0.25f;
        // The effect ends up at the bullet's position, jittered by up to 0.1 in x and y.
        ex.position = transform.position + new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), 0);       

        LevelManager.Instance.sceneCamera.StartShake(0.25f, 0.1f);
    }
}
