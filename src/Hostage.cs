/*
 * Plays a hostage's release: Move fires the animator trigger, OnStandUp hides the rope, and OnMove
 * turns the hostage around and slides it 5 local units along -Z.
 */
using UnityEngine;

public class Hostage : MonoBehaviour
{
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private GameObject rope;
    [SerializeField]
    private TweenPosition tp;

    public void Move()
    {
        animator.SetTrigger("move");
    }

    public void OnStandUp()
    {
        rope.SetActive(false);
    }

    public void OnMove()
    {
        this.transform.localEulerAngles = Vector3.up * 180;
        tp.from = this.transform.localPosition;
        tp.to = this.transform.localPosition - Vector3.forward * 5;
        tp.ResetToBeginning();
        tp.PlayForward();
    }
}
