/*
 * A pooled coin dropped into the scene. Build turns physics on, launches the coin upward with a
 * random sideways push and disables its collider. Update re-enables the collider after the base
 * delay and freezes physics at three seconds. At that point, or earlier if the player touches the
 * coin, it flies toward the camera's coin point for half a second. It then credits its value and
 * goes back to the enemy spawn pool.
 */
using PathologicalGames;
using UnityEngine;

public class DropCoin : SceneDropBase
{
    [SerializeField]
    private int coin;
    [SerializeField]
    private float speed;
    [SerializeField]
    private float WaitTime;
    [SerializeField]
    private float destroyTime;

    private bool needMove;
    private Vector3 dir;

    public void Build()
    {
        curCollider.enabled = false;
        rigid.useGravity = true;
        rigid.isKinematic = false;
        WaitTime = 3f;
        needMove = false;
        WaitToEnableColliderStartTime = Time.time;
        // Sideways force is random in -150 to 150, with a fixed 300 upward.
        rigid.AddForce(new Vector3(Random.Range(-150f, 150f), 300, 0));
    }

    public override void OnTrigger(Collider other)
    {
        if (other.gameObject.tag.Equals("Player"))
        {
            dir = LevelManager.Instance.sceneCamera.coinPos.position - transform.position;
            dir.Normalize();
            destroyTime = 0.5f;
            needMove = true;
        }
    }

    void Update()
    {
        if (Time.time - WaitToEnableColliderStartTime >= WaitToEnableColliderTime && !curCollider.enabled)
        {
            curCollider.enabled = true;
        }

        // A coin already sent flying by a touch skips this and only keeps counting down WaitTime
        // below.
        if (WaitTime <= 0f && !needMove)
        {
            dir = LevelManager.Instance.sceneCamera.coinPos.position - transform.position;
            dir.Normalize();
            destroyTime = 0.5f;
            needMove = true;
        }
        else
        {
            WaitTime -= Time.deltaTime;
            if (WaitTime <= 0f)
            {
                rigid.isKinematic = true;
            }
        }
        if (needMove)
        {
            transform.Translate(dir * Time.deltaTime * speed, Space.World);
            // The coin is credited before Despawn so its value is counted when it returns to the
            // pool.
            if (destroyTime <= 0f)
            {
                LevelManager.Instance.buffManager.AddCoin(coin);
                LevelManager.Instance.enemySpawnPool.Despawn(transform);
            }
            else
            {
                destroyTime -= Time.deltaTime;
            }
        }
    }
}
