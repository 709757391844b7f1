/*
 * Sets and clears the turret animator's attack flag. FireEffect spawns a laser effect under
 * effectPos, and Idle destroys the most recently spawned effect, if any.
 */
using UnityEngine;

public class LaserAnimation : MonoBehaviour
{
    [SerializeField]
    private Animator turretAnimator;
    [SerializeField]
    private GameObject effectPos;
    private GameObject effect;

    public void Fire()
    {
        turretAnimator.SetBool("attack", true);
    }

    public void FireEffect()
    {
        effect = NGUITools.AddChild(effectPos, Resources.Load<GameObject>("New/Effect/InGame/Effect_LaserAttack"));
    }

    public void Idle()
    {
        turretAnimator.SetBool("attack", false);
        if (effect)
        {
            Destroy(effect);
        }
    }
}
