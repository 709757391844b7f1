/*
 * Runs a turret that marks the player's position and then strikes it. Idle spawns a warning effect
 * and plays the attack animation. After fireTime seconds a RadarBullet is spawned at the player's
 * current x and tempPosY. The turret then cools down for cdTime before it can aim again.
 */
using UnityEngine;

public class RadarTurret : SceneObjectBase 
{
    private enum ActionState
    {
        None = 0,
        Idle = 1,
        Fire = 2,
        CoolDown = 3
    }
    [SerializeField]
    private float fireTime = 0.5f;
    [SerializeField]
    private float cdTime = 2f;
    [SerializeField]
    private ActionState currentActionState;
    [SerializeField]
    private float fireStartTime;
    [SerializeField]
    private float cdStartTime;

    [SerializeField]
    private Animator turretAnimator;

    /// <summary>
    /// Builds nothing; the firing timings come from the Inspector.
    /// </summary>
    public override void Build(params string[] properties)
    {
    }

    protected override void Update()
    {
        if (PlayerController.curPlayer != null)
        {
            base.Update();
            if (distance <= data.triggerEnterDistance)
            {
                // A state of None matches no case; it only becomes Idle once the player leaves
                // range.
                switch (currentActionState)
                {
                    case ActionState.Idle:
                        currentActionState = ActionState.Fire;
                        fireStartTime = Time.time;
                        NGUITools.AddChild(this.gameObject, Resources.Load<GameObject>("New/SceneObject/RadarTurretFire"));
                        turretAnimator.SetTrigger("attack");
                        break;
                    case ActionState.Fire:
                        // The bullet appears at where the player is after the delay, not where
                        // they were when the warning began.
                        if (Time.time - fireStartTime >= fireTime)
                        {
                            GameAudioManager.PlayBGM("turret_radar");    
                            GameObject bullet = GameObject.Instantiate(Resources.Load<GameObject>("New/SceneObject/RadarBullet"), new Vector3(PlayerController.curPlayer.transform.position.x, PlayerController.curPlayer.tempPosY, 0), Quaternion.identity);
                            bullet.GetComponent<RadarBullet>().Fire(GetComponent<RadarTurret>());
                            // With the default values a full cycle takes at least 0.5 + 2 seconds.
                            currentActionState = ActionState.CoolDown;
                            cdStartTime = Time.time;
                        }
                        break;
                    case ActionState.CoolDown:
                        if (Time.time - cdStartTime >= cdTime)
                        {
                            currentActionState = ActionState.Idle;
                        }
                        break; 
                }
            }
            else
            {
                // Leaving range drops any pending shot or cooldown, so returning starts a new
                // warning at once.
                currentActionState = ActionState.Idle;
            }

        }
    }
}
