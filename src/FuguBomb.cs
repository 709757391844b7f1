/*
 * A harmful object that circles a fixed center in its local x/y plane. Build records its current
 * local position as the center, turns it 180 degrees about y, and after delayTime lets Update
 * start advancing the angle. Touching a non-invincible player spawns an explosion effect before
 * the base class handles the hit.
 */
using System.Collections;
using UnityEngine;

public class FuguBomb : SceneHarmfulObject
{
    [SerializeField] private float radius;
    [SerializeField] private float speed;
    [SerializeField] private float delayTime;
    [SerializeField] private float tempAngle;
    private Vector3 posNew;
    private Vector3 center;
    private bool isStart;

    public IEnumerator Build(float _radius, float _speed, float _delayTime)
    {
        radius = _radius;
        speed = _speed;
        delayTime = _delayTime;
        transform.localEulerAngles = Vector3.up * 180;
        center = transform.localPosition;
        yield return new WaitForSeconds(delayTime);
        isStart = true;
    }
    
    void Update()
    {
        if (!isStart)
        {
            return;
        }
        
        // speed is in degrees per second and is converted to radians; for example, speed 90 gives
        // a full circle every 4 s.
        tempAngle += (speed / Mathf.Rad2Deg) * Time.deltaTime;
        // The angle starts at 0, so on the first moving frame the bomb jumps from the center to
        // radius units along x.
        posNew.x = center.x + Mathf.Cos(tempAngle) * radius;
        posNew.y = center.y + Mathf.Sin(tempAngle) * radius;
        posNew.z = transform.localPosition.z;

        transform.localPosition = posNew;
    }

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
