/*
 * Fires its animator's "idle" or "talk" trigger on request.
 */
using UnityEngine;

public class DrLinjane : MonoBehaviour
{
    [SerializeField]
    private Animator animator;

    public void Idle()
    {
        animator.SetTrigger("idle");
    }

    public void Talk()
    {
        animator.SetTrigger("talk");
    }

}
