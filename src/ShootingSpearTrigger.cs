/*
 * One-shot trap. The first Player collision plays this trigger's own tween and fires a spear
 * prefab 10 units right of and 1 unit above the player. The spear slides 20 units left through the
 * player's path and is destroyed when its tween ends. The trigger disables its collider and
 * destroys itself half a second after its own tween finishes.
 */
using UnityEngine;

public class ShootingSpearTrigger : MonoBehaviour
{
    /// <summary>
    /// 动画
    /// </summary>
    [SerializeField] TweenPosition tp;

    /// <summary>
    /// 碰撞体
    /// </summary>
    [SerializeField] BoxCollider curCollider;

    private bool triggerIsDone;

    protected virtual void OnCollisionEnter(Collision collider)
    {
        if (collider.gameObject.tag.Equals("Player"))
        {
            // Guards against re-firing while the tween plays, because the collider stays on until
            // the tween finishes.
            if (!triggerIsDone)
            {
                tp.SetOnFinished(() =>
                {
                    curCollider.enabled = false;
                    Destroy(gameObject, 0.5f);
                });
                tp.PlayForward();

                triggerIsDone = true;
                Fire();
            }
        }
    }

    private void Fire()
    {
        GameObject ShootingSpear = Instantiate(Resources.Load<GameObject>("New/SceneObject/ShootingSpear"));

        // z is pinned to 0 whatever the player's depth.
        ShootingSpear.transform.position = new Vector3(PlayerController.curPlayer.transform.position.x + 10f, PlayerController.curPlayer.transform.position.y + 1.0f, 0);

        TweenPosition tween = ShootingSpear.GetComponent<TweenPosition>();
        tween.from = ShootingSpear.transform.position;
        tween.to = ShootingSpear.transform.position + Vector3.right * (-20f);
        tween.PlayForward();

        // Registered after PlayForward; it still runs when the tween completes.
        tween.SetOnFinished(() =>
        {
            Destroy(ShootingSpear);
        });
    }
}
