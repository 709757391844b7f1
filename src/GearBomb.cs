/*
 * A harmful object that spawns an explosion effect at its position when it touches a
 * non-invincible player, then leaves the rest of the hit to the base class.
 */
using UnityEngine;

public class GearBomb : SceneHarmfulObject
{
    protected override void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.tag.Equals("Player") && !PlayerController.curPlayer.invincible)
        {
            Transform effect= LevelManager.Instance.enemySpawnPool.Spawn("Effect_Explosion");
            effect.position = transform.position;
        }
        
        base.OnTriggerEnter(collider);
    }
}
