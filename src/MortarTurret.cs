/*
 * Runs a turret that fires volleys of three mortar bullets at the player and can be destroyed by
 * damage. Build reads the facing, the bullet targets, the cooldown and the blast radius from level
 * properties and sets the state to Idle. Each frame, while the player is within the trigger
 * distance, Update moves through Idle, Fire and CoolDown. Each bullet gets this turret, one
 * bulletPos entry and explosionRadius. TakeDamage lowers data.hp and, when it reaches zero, hides
 * the turret, disables its colliders and spawns an explosion effect; after that Update stops at
 * its first check.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class MortarTurret : SceneObjectBase, ITakeDamage
{
    /// <summary>
    /// Cycle of the turret: Idle starts a volley, Fire shoots one bullet per perBulletCDTime, and
    /// CoolDown waits CDTime before returning to Idle.
    /// </summary>
    private enum ActionState
    {
        None = 0,
        Idle = 1,
        Fire = 2,
        CoolDown = 3
    }

    [SerializeField]
    private GameObject shootPosition;
    /// <summary>
    /// Seconds between two bullets of the same volley.
    /// </summary>
    [SerializeField]
    private float perBulletCDTime = 0.25f;
    /// <summary>
    /// Seconds of rest after a volley; Build replaces the Inspector value with the one from the
    /// level data.
    /// </summary>
    [SerializeField]
    private float CDTime = 0.5f;
    /// <summary>
    /// Bullets still to fire in the current volley; after each decrement it is also the index into
    /// bulletPos.
    /// </summary>
    [SerializeField]
    private int bulletCount = 3;
    [SerializeField]
    private ActionState currentActionState;
    [SerializeField]
    private float damageStartTime;
    [SerializeField]
    private float cdStartTime;
    /// <summary>
    /// Always three entries after Build, one per bullet of a volley.
    /// </summary>
    [SerializeField]
    private List<int> bulletPos;
    [SerializeField]
    private float explosionRadius;
    public Animator turretAnimator;

	[SerializeField]
	private GameObject Turret;
	[SerializeField]
	private GameObject Shield;

    /// <summary>
    /// Properties: [0] "L" faces left and anything else faces right, [1] one to three
    /// comma-separated ints for bulletPos, [2] CDTime, [3] explosionRadius.
    /// </summary>
    public override void Build(params string[] properties)
    {
        curDirection = properties[0].Equals("L") ? SceneObject_Direction.Left : SceneObject_Direction.Right;
        string[] pos = properties[1].Split(',');
        // Short lists are padded to three entries: "5" gives [5,5,5] and "4,6" gives [4,6,4].
        // Entries after the third are ignored.
        if (pos.Length == 1)
        {
            bulletPos = new List<int>() { int.Parse(pos[0]), int.Parse(pos[0]), int.Parse(pos[0]) };
        }
        else if (pos.Length == 2)
        {
            bulletPos = new List<int>() { int.Parse(pos[0]), int.Parse(pos[1]), int.Parse(pos[0]) };
        }
        else
        {
            bulletPos = new List<int>() { int.Parse(pos[0]), int.Parse(pos[1]), int.Parse(pos[2]) };
        }

        // InvariantCulture makes "0.5" parse the same on every device locale.
        CDTime = float.Parse(properties[2], CultureInfo.InvariantCulture);
        explosionRadius = float.Parse(properties[3], CultureInfo.InvariantCulture);

        currentActionState = ActionState.Idle;
        // Left keeps the default rotation; right turns the turret 180 degrees around Y and the hp
        // display is turned the opposite way to match.
        transform.localEulerAngles = curDirection == SceneObject_Direction.Left ? Vector3.zero : Vector3.up * 180;
        hpPos.transform.localEulerAngles = (curDirection == SceneObject_Direction.Left ? Vector3.up * 90 : Vector3.up * -90);
    }

    protected override void Update()
    {
        // A destroyed turret has hp 0, so it stops acting for good.
        if (data.hp == 0) return;
        if (PlayerController.curPlayer != null)
        {
            base.Update();
            // distance is read only after base.Update has run this frame. Out of range the state
            // is simply frozen, so an unfinished volley resumes when the player returns.
            if (distance <= data.triggerEnterDistance)
            {
                switch (currentActionState)
                {
                    case ActionState.Idle:
                        currentActionState = ActionState.Fire;
                        // Zero marks "no shot yet", so the first bullet of the volley leaves on
                        // the next frame without waiting.
                        damageStartTime = 0;
                        bulletCount = 3;
                        turretAnimator.SetTrigger("attack");
                        break;
                    case ActionState.Fire:
                        if (damageStartTime == 0 || Time.time - damageStartTime >= perBulletCDTime)
                        {
                            damageStartTime = Time.time;
                            turretAnimator.SetTrigger("attack");
                            GameObject bullet = NGUITools.AddChild(shootPosition, Resources.Load<GameObject>("New/SceneObject/MortarBullet"));
                            MortarBullet mortarBullet = bullet.GetComponent<MortarBullet>();

                            // The counter is decremented before it is used as an index, so bullets
                            // go to bulletPos[2], [1] and then [0]. With "4,6" that is 4, 6, 4.
                            bulletCount--;
                            mortarBullet.Build(GetComponent<MortarTurret>(), bulletPos[bulletCount], explosionRadius);
                            if (bulletCount == 0)
                            {
                                // The third bullet ends the volley and starts the cooldown clock.
                                currentActionState = ActionState.CoolDown;
                                cdStartTime = Time.time;
                            }
                        }
                        break;
                    case ActionState.CoolDown:
                        
                        if (Time.time - cdStartTime >= CDTime)
                        {
                            currentActionState = ActionState.Idle;
                        }
                        break; 
                }
            }

        }
        else
        {
            // Without a player the volley counters are reset, but the current state is kept.
            damageStartTime = 0;
            bulletCount = 3;
        }
    }

    public void TakeDamage(float damage, DAMAGE_TYPE_ENUM damageType)
    {
        if (data.hp == 0) return;
        // Fractions are dropped, so 12.9 damage removes 12 hp.
        int damageValue = (int)damage;
        
        StartCoroutine(Hurt());

        FontCreate.Instance.ShowNumber(damageValue, FONT_TYPE_ENUM.font_type_playerNormalDamageNumber, this.gameObject);

        // Damage that would take hp below zero clamps it to exactly 0, which is the value Update
        // and TakeDamage test for.
        if (data.hp - damageValue <= 0)
        {
            if (data.hp != 0)
            {
                data.hp = 0;
            }
            else
            {
                data.hp -= damageValue;
            }

        }
        else
        {
            data.hp -= damageValue;
        }

        // The bar gets a 0 to 1 ratio, for example 30 of 120 hp shows 0.25.
        hpBar.UpdateHp((float)data.hp / (float)data.maxHp);

        if (data.hp <= 0)
        {
            data.hp = 0;
            hpBar.gameObject.SetActive(false);
            Turret.SetActive(false);
            Shield.SetActive(false);
            // Every BoxCollider on this object is disabled so the wreck stops colliding.
            BoxCollider[] colliders = this.GetComponents<BoxCollider>();

            foreach (var collider in colliders)
            {
                collider.enabled = false;
            }
            GameObject go = NGUITools.AddChild(gameObject, Resources.Load<GameObject>("New/Effect/InGame/Effect_TurretExplosion"));
            // The explosion effect sits 0.82 units above the turret's origin.
            go.transform.localPosition = Vector3.up * 0.82f;
            isDestroyed = true;
        }
    }
}
