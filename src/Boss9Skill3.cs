/*
 * A bouncing object that starts moving upward in a random direction at enable time. Boss9 pins the
 * boss to it during skill 3. It reflects its direction off Wall or Terrain, both when the forward
 * ray hits and when a trigger is entered.
 */
using UnityEngine;

/// <summary>
/// boss9技能3
/// </summary>
public class Boss9Skill3 : MonoBehaviour
{
    //要偵測的圖層
    public LayerMask layerMask;
    Vector3 origin;
    RaycastHit castHit;
    Vector3 dir;
    float moveSpeed = 12f;
    float distance = 0.4f;

    public void OnEnable()
    {
        // x is random in [-1, 1] and y is 1. The vector is not normalized, so the starting speed
        // is between 12 and about 17 units per second.
        dir = new Vector3(Random.Range(-1f, 1f), 1);
    }

    private void Update()
    {
        // After a bounce, dir comes from a reflected unit vector, so the speed is then exactly 12.
        transform.Translate(dir * Time.deltaTime * moveSpeed, Space.World);

        if (Physics.Raycast(transform.position, dir, out castHit, distance, layerMask.value))
        {
            TouchWallOrTerrain(castHit.collider.gameObject);
        }
    }

    private void TouchWallOrTerrain(GameObject gameObject)
    {
        if (gameObject.tag.Equals("Wall") || gameObject.tag.Equals("Terrain"))
        {
            ChangeDirection();
        }
    }

    private void OnTriggerEnter(Collider collider)
    {
        // This checks the tag of the collider it entered.
        if (collider.tag.Equals("Wall") || collider.tag.Equals("Terrain"))
        {
            // The reflection uses castHit from the most recent ray hit, not anything from the
            // trigger collider.
            ChangeDirection();
        }
    }

    private void ChangeDirection()
    {
        // The new direction is the direction to the last hit point, reflected about that hit's
        // normal.
        dir = Vector3.Reflect((castHit.point - transform.position).normalized, castHit.normal);
    }
}
