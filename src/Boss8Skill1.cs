/*
 * Projectile for Boss8's attack 1 that flies a ballistic arc. Build picks a random flight time,
 * distance and negative gravity, then solves for the start velocity that reaches pointB. Update
 * moves by that velocity plus growing gravity each frame and tilts the bullet child to match its
 * direction of travel.
 */
using UnityEngine;

public class Boss8Skill1 : MonoBehaviour
{
    public Transform pointA;

    public Transform pointB;

    public Transform bullet;

    private float time;
    private float xOffest;
    private float g;
    public Vector3 speed;
    public Vector3 Gravity;
    private float tempTime;

    private Vector3 lastPos = Vector3.zero;
    private Vector3 dir;
    private float attackAngle;

    public void Build(Boss_Direction_Enum direction)
    {   
        time = Random.Range(0.75f, 1f);
        xOffest = Random.Range(4f, 5f);
        g = Random.Range(-2.5f, -3.5f);

        pointA.position = transform.position;
        // The target is 4-5 units along world Z at the same height, with the sign taken from the
        // boss's direction.
        pointB.position = transform.position + Vector3.forward * xOffest * -(int)direction;

        // Vertical speed is dy / time - 0.5 * g * time, so gravity cancels it by the end of the
        // flight. Example: dy = 0, g = -3, time = 1 gives vy = 1.5 and a height change of 1.5 -
        // 1.5 = 0.
        speed = new Vector3((pointB.position.x - pointA.position.x) / time,(pointB.position.y - pointA.position.y) / time
            - 0.5f * g * time, (pointB.position.z - pointA.position.z) / time);
        //运动方向 x轴方向不变 z轴方向均匀减小
        Gravity = Vector3.zero;
        tempTime = 0;
    }

    void Update()
    {
        // Gravity holds the velocity gained so far, g times elapsed time; Translate here uses the
        // object's local space by default.
        Gravity.y = g * (tempTime += Time.deltaTime);
        transform.Translate(speed * Time.deltaTime);
        //平抛运动只在y方向做匀加速运动 Gavity是一个匀加速度
        transform.Translate(Gravity * Time.deltaTime);

        // Vector3.zero stands for "no previous position", so the tilt is skipped on the first
        // frame.
        if (lastPos != Vector3.zero)
        {
            dir = (transform.position - lastPos).normalized;
            // Angle of the last step above horizontal, 0-90 degrees, from the absolute X and Y
            // changes; the branches below choose the sign and quadrant.
            attackAngle = Mathf.Atan2(Mathf.Abs(transform.position.y - lastPos.y), Mathf.Abs(transform.position.x - lastPos.x)) * Mathf.Rad2Deg;

            bullet.localEulerAngles = dir.x >= 0 ? new Vector3(attackAngle * (dir.y >= 0 ? 1 : -1) + 180, 0)
                : new Vector3(-(180 - attackAngle) * (dir.y >= 0 ? -1 : 1) + 180, 0);
        }

        lastPos = transform.position;
    }
}
