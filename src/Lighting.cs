/*
 * Lightning strike created by ShowLighting, which sets the damage, start time, finish callback and
 * base height, then starts in Charging. While charging, Update keeps the strike 3.3 above posY at
 * the player's x and z and shows the charge effect. After chargeTime it switches on the bolt and
 * its collider. After lightingTime it calls onFinished and destroys itself on the next frame. If
 * the player is gone, it destroys itself at once, and OnTriggerEnter damages the player at most
 * once per strike.
 */
using UnityEngine;
using System;

public class Lighting : MonoBehaviour
{
    enum ActionState
    {
        None,
        Charging,
        Lighting,
        Destroy,
    }

    [SerializeField]
    private ActionState currentActionState;

    [SerializeField]
    private GameObject charging;
    [SerializeField]
    private GameObject lighting;
    [SerializeField]
    private BoxCollider curCollider;

    [SerializeField]
    private float chargeTime = 2f;
    [SerializeField]
    private float lightingTime = 3f;

    private int damage;

    private float startTime;

    [SerializeField]
    private float posY;
    private Action onFinished;

    private bool damageIsDone;

    public static GameObject ShowLighting(int _damage,float _startTime,Action _onFinished,float _posY)
    {
        GameObject go = NGUITools.AddChild(LevelManager.effectroot, Resources.Load<GameObject>("New/SceneObject/Lighting"));
        go.name = "Lighting";

        Lighting mono = go.GetComponent<Lighting>();
        mono.damage = _damage;
        mono.startTime = _startTime;
        mono.onFinished = _onFinished;
        mono.posY = _posY;
        mono.currentActionState = ActionState.Charging;

        return go;
    }

    void Update()
    {
        if (PlayerController.curPlayer != null)
        {
            switch (currentActionState)
            {
                case ActionState.Charging:
                    // Only Charging follows the player, so the bolt lands where the player was
                    // when charging ended.
                    this.transform.localPosition = new Vector3(PlayerController.curPlayer.transform.position.x, posY + 3.3f, PlayerController.curPlayer.transform.position.z);
                    if (!charging.activeSelf)
                    {
                        charging.SetActive(true);
                    }
                    if (Time.time - startTime >= chargeTime)
                    {
                        currentActionState = ActionState.Lighting;
                    }    
                    break;
                case ActionState.Lighting:
                    if (!lighting.activeSelf)
                    {
                        lighting.SetActive(true);
                        curCollider.enabled = true;
                    }
                    // Both durations count from the same startTime: with the defaults the bolt is
                    // live from 2 to 3 seconds.
                    if (Time.time - startTime >= lightingTime)
                    {
                        // onFinished is called without a null check, so callers must pass a
                        // callback.
                        onFinished();
                        currentActionState = ActionState.Destroy;
                    }
                    break;
                case ActionState.Destroy:
                    Destroy(this.gameObject);
                    break;
             
            }
        }
        else
        {
            currentActionState = ActionState.Destroy;
            Destroy(this.gameObject);
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.tag.Equals("Player")&&!damageIsDone)
        {
            // Damage is dealt once: the flag and the disabled collider both stop repeats.
            curCollider.enabled = false;
            damageIsDone = true;
            PlayerController.curPlayer.TakeDamage(damage, DAMAGE_TYPE_ENUM.damage_type_normal);
        }
    }
}
