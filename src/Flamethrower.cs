/*
 * Runs a timed flame cycle while the player is within data.triggerEnterDistance. Idle moves to
 * Ready, which shows the warm-up particles for readyTime. Fire swaps to the fire particles and
 * arms the damage collider after triggerTime. After fireTime, CoolDown turns everything off, and
 * after cdTime the cycle returns to Ready rather than Idle. Each state change records Time.time in
 * the start field that the next state compares against. distance and data come from the base
 * class, and the whole update is skipped while there is no current player.
 */
using UnityEngine;

public class Flamethrower : SceneObjectBase
{
    [SerializeField] private Transform flamethrowerReady;
    [SerializeField] private Transform flamethrowerFire;

    [SerializeField] private BoxCollider flamethrowerFireTrigger;

    /// <summary>
    /// Particle systems under the ready and fire roots, cached in Start; their emission is switched
    /// on and off rather than the systems being stopped.
    /// </summary>
    private ParticleSystem[] flamethrowerReadys;
    private ParticleSystem[] flamethrowerFires;

    private enum ActionState
    {
        None,
        Idle,
        Ready,
        Fire,
        CoolDown
    }

    [SerializeField] private ActionState currentActionState;

    [SerializeField] private float readyStartTime;
    [SerializeField] private float triggerStartTime;
    [SerializeField] private float fireStartTime;
    [SerializeField] private float cdStartTime;

    /// <summary>
    /// With these defaults, flames start 1 s after the player comes in range and damage is armed
    /// 0.25 s later. Fire lasts 2 s and cooldown 2 s, so later cycles repeat every 5 s.
    /// </summary>
    [SerializeField] private float readyTime = 1;
    [SerializeField] private float triggerTime = 0.25f;
    [SerializeField] private float fireTime = 2;
    [SerializeField] private float cdTime = 2;

    private void Start()
    {
        currentActionState = ActionState.Idle;
        flamethrowerReadys = flamethrowerReady.GetComponentsInChildren<ParticleSystem>();
        flamethrowerFires = flamethrowerFire.GetComponentsInChildren<ParticleSystem>();
    }

    protected override void Update()
    {
        if (PlayerController.curPlayer != null)
        {
            base.Update();
            // At most one state change happens per frame, since each case only sets the next
            // state.
            if (distance <= data.triggerEnterDistance)
            {
                switch (currentActionState)
                {
                    case ActionState.Idle:
                        // Idle only moves to Ready, on the first in-range frame.
                        currentActionState = ActionState.Ready;
                        foreach (ParticleSystem ps in flamethrowerReadys)
                        {
                            var emission = ps.emission;
                            emission.enabled = true;
                        }

                        readyStartTime = Time.time;
                        break;

                    case ActionState.Ready:
                        if (Time.time - readyStartTime >= readyTime)
                        {
                            currentActionState = ActionState.Fire;
                            foreach (var ps in flamethrowerReadys)
                            {
                                var emission = ps.emission;
                                emission.enabled = false;
                            }

                            foreach (var ps in flamethrowerFires)
                            {
                                var emission = ps.emission;
                                emission.enabled = true;
                            }

                            // Both times are set together, so the damage delay and the fire
                            // duration both count from the start of the fire.
                            triggerStartTime = Time.time;
                            fireStartTime = Time.time;
                        }

                        break;

                    case ActionState.Fire:
                        if (Time.time - triggerStartTime >= triggerTime)
                        {
                            // The collider stays enabled for the rest of Fire; it is turned off
                            // only on CoolDown or when the player leaves range.
                            flamethrowerFireTrigger.enabled = true;
                        }

                        if (Time.time - fireStartTime >= fireTime)
                        {
                            currentActionState = ActionState.CoolDown;
                            foreach (var ps in flamethrowerFires)
                            {
                                var emission = ps.emission;
                                emission.enabled = false;
                            }

                            cdStartTime = Time.time;
                            flamethrowerFireTrigger.enabled = false;
                        }

                        break;

                    case ActionState.CoolDown:
                        if (Time.time - cdStartTime >= cdTime)
                        {
                            // Going back to Ready rather than Fire means every burst is preceded
                            // by readyTime of warm-up particles.
                            currentActionState = ActionState.Ready;
                            foreach (ParticleSystem ps in flamethrowerReadys)
                            {
                                var emission = ps.emission;
                                emission.enabled = true;
                            }

                            readyStartTime = Time.time;
                        }

                        break;
                }
            }
            else
            {
                // Leaving range stops the effects and the damage trigger.
                currentActionState = ActionState.Idle;
                flamethrowerFireTrigger.enabled = false;
                foreach (var ps in flamethrowerReadys)
                {
                    var emission = ps.emission;
                    emission.enabled = false;
                }

                foreach (var ps in flamethrowerFires)
                {
                    var emission = ps.emission;
                    emission.enabled = false;
                }
            }
        }
    }
}
