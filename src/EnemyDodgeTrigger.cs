/*
 * Makes an enemy jump when a Bullet-tagged collider enters the trigger, at most once every 3
 * seconds. Update counts the cooldown down and clamps it to exactly 0.
 */
using UnityEngine;

public class EnemyDodgeTrigger : MonoBehaviour
{
    [SerializeField]
    private EnemyControll enemyControll;
    [SerializeField]
    private float jumpCd = 0f;
    [SerializeField]
    private float jumpForce = 0f;

    private void Update()
    {
        if (jumpCd > 0)
        {
            jumpCd -= Time.deltaTime;
            if (jumpCd <= 0)
            {
                // Clamping to exactly 0 is what lets the jumpCd != 0 check below allow the next
                // jump.
                jumpCd = 0;
            }
        }
    }

    private void OnTriggerEnter(Collider collider)
    {
        if(jumpCd != 0)
        {
            return;
        }

        if(collider.tag.Equals("Bullet"))
        {
            jumpCd = 3f;
            enemyControll.MAnimator.SetTrigger("jump");
            // Clearing the velocity first makes each jump the same height regardless of current
            // motion.
            enemyControll.MRigidbody.velocity = Vector3.zero;
            enemyControll.MRigidbody.AddForce(Vector3.up * jumpForce, ForceMode.Impulse);
        }
    }
}
