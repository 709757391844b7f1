using UnityEngine;

/// <summary>
/// Hurts the player on trigger entry, on collision entry and on every physics step of a lasting
/// collision. Each hit is MaxHp / damageRate, for example 50 when MaxHp is 200 and damageRate is 4.
/// With needDestroy the object removes itself after its first hit. An invincible player takes no
/// damage from any of these paths.
/// </summary>
public class SceneHarmfulObject : MonoBehaviour
{
    [SerializeField]
    private float damageRate;
    [SerializeField]
    private PlayerController.DebuffType debuffType;
    [SerializeField]
    private bool callHurtMethod;
    [SerializeField]
    private bool needDestroy;

    protected virtual void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.tag.Equals("Player") && !PlayerController.curPlayer.invincible)
        {
            PlayerController.curPlayer.TakeDamage(PlayerController.curPlayer.Data.MaxHp / damageRate, DAMAGE_TYPE_ENUM.damage_type_normal);
            if (needDestroy)
            {
                GameObject.Destroy(this.gameObject);
            }
        }
    }

    protected virtual void OnCollisionEnter(Collision collider)
    {
        if (collider.gameObject.tag.Equals("Player") && !PlayerController.curPlayer.invincible)
        {
            PlayerController.curPlayer.TakeDamage(PlayerController.curPlayer.Data.MaxHp / damageRate, DAMAGE_TYPE_ENUM.damage_type_normal);
            if (needDestroy)
            {
                GameObject.Destroy(this.gameObject);
            }
        }
    }

    /// <summary>
    /// Unlike the enter events, this one repeats while contact lasts, so resting against the object
    /// keeps draining hp.
    /// </summary>
    protected virtual void OnCollisionStay(Collision collider)
    {
        if (collider.gameObject.tag.Equals("Player") && !PlayerController.curPlayer.invincible)
        {
            PlayerController.curPlayer.TakeDamage(PlayerController.curPlayer.Data.MaxHp / damageRate, DAMAGE_TYPE_ENUM.damage_type_normal);
            if (needDestroy)
            {
                GameObject.Destroy(this.gameObject);
            }
        }
    }
}
