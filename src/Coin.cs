/*
 * A placed coin that, once the player touches it, flies toward the scene camera's coin point for
 * half a second. It then adds its value through the buff manager and destroys itself.
 */
using PathologicalGames;
using UnityEngine;

public class Coin : MonoBehaviour
{
    [SerializeField]
    private int coin;
    [SerializeField]
    private float speed;

    private bool needMove;
    private Vector3 dir;
    private float destroyTime = 0.5f;

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.tag.Equals("Player"))
        {
            // The direction is fixed at touch time; a later touch recomputes it but leaves the
            // remaining destroyTime as it is.
            dir = LevelManager.Instance.sceneCamera.coinPos.position - transform.position;
            dir.Normalize();
            needMove = true;
        }
    }

    void Update()
    {
        if (needMove)
        {
            transform.Translate(dir * Time.deltaTime * speed, Space.World);
            // The coin is credited on the first frame after the countdown reaches zero, so it
            // flies for at least 0.5 seconds.
            if (destroyTime <= 0f)
            {
                LevelManager.Instance.buffManager.AddCoin(coin);
                Destroy(gameObject);
            }
            else
            {
                destroyTime -= Time.deltaTime;
            }

        }
    }
}
