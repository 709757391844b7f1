/*
 * Trap that calls down lightning on the player while they stay within triggerEnterDistance. It
 * cycles through Idle, Ready, Fire and CoolDown. Ready shows the lighting object for readyTime,
 * then spawns a Lighting strike whose finish callback moves to CoolDown. After cdTime the trap
 * returns to Ready.
 */
using UnityEngine;

public class LightingMaker : SceneObjectBase
{
    enum ActionState
    {
        None,
        Idle,
        Ready,
        Fire,
        CoolDown,
    }

    [SerializeField]
    private ActionState currentActionState;
    [SerializeField]
    private GameObject lighting;

    [SerializeField]
    private float readyStartTime;
    [SerializeField]
    private float fireStartTime;
    [SerializeField]
    private float cdStartTime;

    [SerializeField]
    private float readyTime = 1f;
    [SerializeField]
    private float cdTime = 2f;

    protected override void Update()
    {
        if (PlayerController.curPlayer != null)
        {
            // distance comes from base.Update, so it must be called before this check. The state
            // machine runs only while in range. Leaving range resets to Idle.
            base.Update();
            if (distance <= data.triggerEnterDistance)
            {
                switch (currentActionState)
                {
                    // None matches no case, so the cycle begins from Idle, which leaving range
                    // sets.
                    case ActionState.Idle:
                        currentActionState = ActionState.Ready;
                        readyStartTime = Time.time;
                        break;
                    case ActionState.Ready:
                        // Called every frame while Ready, which keeps the object visible for the
                        // whole wait.
                        NGUITools.SetActive(lighting, true);
                        if (Time.time - readyStartTime >= readyTime)
                        {
                            currentActionState = ActionState.Fire;
                            NGUITools.SetActive(lighting, false);
                            fireStartTime = Time.time;
                            // The maker's y is passed as the base height, so the strike charges
                            // 3.3 units above the trap.
                            Lighting.ShowLighting(data.damage, fireStartTime, delegate () {
                                currentActionState = ActionState.CoolDown;
                                cdStartTime = Time.time;
                            }, this.transform.position.y);
                        }
                        break;
                    // Fire waits for the strike's callback. If the player leaves range mid-strike
                    // the state drops to Idle, but the callback still sets CoolDown when the
                    // strike ends.
                    case ActionState.Fire:

                        break;
                    case ActionState.CoolDown:
                        if (Time.time - cdStartTime >= cdTime)
                        {
                            // Returns to Ready rather than Idle, so the next strike's wait starts
                            // right after the cooldown.
                            currentActionState = ActionState.Ready;
                            readyStartTime = Time.time;
                        }
                        break;
                }
            }
            else
            {
                currentActionState = ActionState.Idle;
            }
           
        }
    }
}
