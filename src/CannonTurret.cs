/*
 * Runs a cannon turret that shoots at the player while the player is within trigger range and on
 * the side the turret faces. Build sets the facing, bullet speed and fire interval from text
 * properties. Update cycles between firing and waiting. Fire picks an aim band from the player's
 * angle and sets the matching animator trigger. FireCallBack then spawns a bullet at the muzzle
 * for the band Fire last chose. TakeDamage lowers hp and, at zero, hides the turret and disables
 * its colliders; hp 0 stops Update, FireCallBack and further damage.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class CannonTurret : SceneObjectBase, ITakeDamage
{
    /// <summary>
    /// Idle and Fire both fire on the next in-range frame; Idle differs only in having already sent
    /// the "idle" animator trigger.
    /// </summary>
    private enum ActionState
    {
        None = 0,
        Idle = 1,
        Fire = 2,
        Wait = 3,
    }

    /// <summary>
    /// Normal, Up and Down minus one index shootPos, so shootPos needs three entries in that order.
    /// </summary>
    private enum BulletDirection
    {
        Nothing = 0,
        Normal = 1,
        Up = 2,
        Down = 3
    }

    [SerializeField]
    private ActionState currentActionState;

    [SerializeField]
    private BulletDirection currentBulletDirection;

    [SerializeField]
    private Animator turretAnimator;

    [SerializeField]
    private List<GameObject> shootPos;

    [SerializeField]
    private GameObject fireEffect;
    /// <summary>
    /// Public because each CannonBullet reads it for both its speed and its lifetime.
    /// </summary>
    public float bulletSpeed;

    /// <summary>
    /// Time.time when the last Fire was issued; Wait compares against it.
    /// </summary>
    [SerializeField]
    private float fireStartTime;

    /// <summary>
    /// Minimum seconds between shots.
    /// </summary>
    [SerializeField]
    private float fireTime = 0.5f;

    [SerializeField]
    private GameObject Turret, Shield;


    public override void Build(params string[] properties)
    {
        // "L" faces Left; any other text faces Right.
        curDirection = properties[0].Equals("L") ? SceneObject_Direction.Left : SceneObject_Direction.Right;
        // Invariant culture makes "0.5" parse with a dot whatever the device locale.
        bulletSpeed = float.Parse(properties[1], CultureInfo.InvariantCulture);
        fireTime = float.Parse(properties[2], CultureInfo.InvariantCulture);
        // Starting in Fire makes the first in-range frame shoot at once.
        currentActionState = ActionState.Fire;
        currentBulletDirection = BulletDirection.Normal;
        // Left keeps zero yaw and Right turns 180; hpPos gets the opposite local yaw, so the two
        // always add up to 180.
        transform.localEulerAngles = curDirection == SceneObject_Direction.Left ? Vector3.zero : Vector3.up * 180;
        hpPos.transform.localEulerAngles = curDirection == SceneObject_Direction.Left ? Vector3.up * 180 : Vector3.zero;

    }

    protected override void Update()
    {
        if (data.hp == 0)
            return;

        if (PlayerController.curPlayer != null)
        {
            base.Update();

            // distance is a base-class field, read only after base.Update has run this frame.
            if (distance <= data.triggerEnterDistance)
            {
                // A Left turret needs the player at a smaller x, and a Right turret needs the
                // player at a greater x.
                if ((curDirection == SceneObject_Direction.Left && transform.position.x > PlayerController.curPlayer.transform.position.x) || (curDirection == SceneObject_Direction.Right && transform.position.x < PlayerController.curPlayer.transform.position.x))
                {
                    switch (currentActionState)
                    {
                        case ActionState.Idle:
                        case ActionState.Fire:
                            fireStartTime = Time.time;
                            Fire();
                            currentActionState = ActionState.Wait;
                            break;
                        case ActionState.Wait:
                            // With fireTime 0.5, a shot at t = 10.0 holds Wait until t ≥ 10.5; the
                            // next frame then fires, so shots are at least fireTime plus one frame
                            // apart.
                            if (Time.time - fireStartTime >= fireTime)
                            {
                                currentActionState = ActionState.Fire;
                            }
                            break;
                    }
                }
                else
                {
                    // The trigger is sent only on the change into Idle, so the animator is not
                    // retriggered every frame.
                    if (currentActionState != ActionState.Idle)
                    {
                        currentActionState = ActionState.Idle;
                        turretAnimator.SetTrigger("idle");
                    }
                }
            }
            else
            {
                if (currentActionState != ActionState.Idle)
                {
                    currentActionState = ActionState.Idle;
                    turretAnimator.SetTrigger("idle");
                }
            }
        }
    }

    public void Fire()
    {
        // Absolute offsets keep the angle between 0 and 90 degrees. Offsets dx 4, dy 1 give about
        // 14°, which is Normal. Offsets dx 1, dy 2 give about 63°, which is Up or Down by the sign
        // of dy.
        float angle = Mathf.Atan2(Mathf.Abs(PlayerController.curPlayer.transform.position.y - transform.position.y), Mathf.Abs(PlayerController.curPlayer.transform.position.x - transform.position.x)) * Mathf.Rad2Deg;
        if (angle >= 0 && angle <= 30)
        {
            currentBulletDirection = BulletDirection.Normal;
        }
        else if (angle > 30 && angle <= 90)
        {
            if (PlayerController.curPlayer.transform.position.y > transform.position.y)
            {
                currentBulletDirection = BulletDirection.Up;
            }
            else
            {
                currentBulletDirection = BulletDirection.Down;
            }
        }


        // Produces "attack1", "attack2" or "attack3".
        turretAnimator.SetTrigger("attack" + (int)currentBulletDirection);
    }

    public void FireCallBack()
    {
        if (data.hp == 0)
            return;

        GameObject bullet = Instantiate<GameObject>(Resources.Load<GameObject>("New/SceneObject/CannonBullet"));
        // Subtracting one maps Normal, Up and Down onto shootPos entries 0, 1 and 2.
        bullet.transform.position = shootPos[(int)currentBulletDirection - 1].transform.position;
        // Yaw is 90 degrees times the integer value of curDirection.
        bullet.transform.eulerAngles = Vector3.up * 90 * (int)curDirection;
        bullet.GetComponent<CannonBullet>().Build(this);

    }

    public void TakeDamage(float damage, DAMAGE_TYPE_ENUM damageType)
    {
        if (data.hp == 0)
            return;

        // Truncation toward zero: 12.8 becomes 12.
        int tempDamage = (int)damage;
        StartCoroutine(Hurt());
        FontCreate.Instance.ShowNumber(tempDamage, FONT_TYPE_ENUM.font_type_playerNormalDamageNumber, gameObject);
        // The test uses the untruncated damage: hp 12 and damage 12.5 give -0.5, so hp is set to 0
        // even though only 12 would be subtracted.
        if (data.hp - damage <= 0)
        {
            if (data.hp != 0)
            {
                data.hp = 0;
            }
            else
            {
                data.hp -= tempDamage;
            }
        }
        else
        {
            data.hp -= tempDamage;
        }
        // The bar takes a 0–1 fraction: hp 30 of 120 gives 0.25.
        hpBar.UpdateHp((float)data.hp / (float)data.maxHp);
        if (data.hp <= 0)
        {
            data.hp = 0;
            hpBar.gameObject.SetActive(false);
            this.Turret.SetActive(false);
            this.Shield.SetActive(false);
            fireEffect.SetActive(false);
            // Only box colliders on this object are disabled, not those on children.
            BoxCollider[] colliders = GetComponents<BoxCollider>();
            foreach (BoxCollider collider in colliders)
            {
                collider.enabled = false;
            }

            GameObject explosion = NGUITools.AddChild(gameObject, Resources.Load<GameObject>("New/Effect/InGame/Effect_TurretExplosion"));
            explosion.transform.localPosition = Vector3.up * .66f;
            // Base-class flag marking the turret as destroyed.
            isDestroyed = true;
        }
    }
}
