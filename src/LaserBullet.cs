/*
 * Laser beam that damages the player inside a timing window. OnEnable stamps startTime. Between
 * the turret's damageDelayTime and damageTotalTime after that, Update casts a ray from
 * rayCastPoint along the beam's local up, against the Player layer only. Each hit deals damage at
 * most once per damageCDTime. A miss, or leaving the window, clears the cooldown and the effect
 * through Reset.
 */
using UnityEngine;

public class LaserBullet : MonoBehaviour
{
    [SerializeField]
    private LaserTurret laserTurret;
    [SerializeField]
    private GameObject rayCastPoint;
    private float distance;
    private LayerMask mask;
    private Vector3 origin;
    private RaycastHit castHit;
    [SerializeField]
    private float damageStartTime;
    [SerializeField]
    private float startTime;
    [SerializeField]
    private GameObject effect;
    private ParticleAutoDestroy pad;

    void Start()
    {
        // Beam length scales with the object's y scale: at a scale of 2 the ray reaches 9 units.
        distance = 4.5f * this.transform.localScale.y; ;
        int layer = LayerMask.NameToLayer("Player");
        // The mask has only the Player layer set, so the ray ignores everything else.
        mask = 1 << layer;
        // The origin is captured once, so later movement of rayCastPoint does not move the ray.
        origin = rayCastPoint.transform.position;

        GameAudioManager.PlayBGM("turret_laser");
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time - startTime >= laserTurret.data.damageDelayTime && Time.time - startTime <= laserTurret.data.damageTotalTime)
        {
            if (Physics.Raycast(origin, this.transform.up, out castHit, distance, mask.value))
            {
                if (effect != null)
                {
                    effect.transform.localPosition = castHit.point;
                }
                // A damageStartTime of 0 means no hit yet in this streak, so the first hit damages
                // at once.
                if (damageStartTime == 0 || Time.time - damageStartTime >= laserTurret.data.damageCDTime)
                {
                    if (effect == null)
                    {
                        effect = NGUITools.AddChild(LevelManager.effectroot, Resources.Load<GameObject>("New/Effect/InGame/Effect_LaserAttack"));
                        pad = effect.GetComponent<ParticleAutoDestroy>();
                    }
                    PlayerController.curPlayer.TakeDamage(laserTurret.data.damage, DAMAGE_TYPE_ENUM.damage_type_normal);

                    damageStartTime = Time.time;
                }
            }
            else
            {
                Reset();
            }
        }
        else
        {
            Reset();
        }
    }

    void OnEnable()
    {
        // Set only when zero, which OnDisable restores, so each re-enable restarts the timing
        // window.
        if (startTime == 0)
        {
            startTime = Time.time;
        }
    }
    void OnDisable()
    {
        startTime = 0;
        Reset();
    }
    void Reset()
    {
        damageStartTime = 0;
        effect = null;
        if (pad != null)
        {
            pad.DestroyParticle();
            pad = null;
        }
    }
}
