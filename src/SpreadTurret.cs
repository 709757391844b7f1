/*
 * Turret that fires volleys from up to five mount points. Build parses six marker arguments:
 * direction, bullets per wave, volleys per burst, bullet flight time, gap between volleys and
 * burst cooldown. While the player is within triggerEnterDistance, Update cycles Idle to Fire to
 * CoolDown and back to Idle; out of range the state simply holds. TakeDamage flashes, shows the
 * number and lowers hp. At zero it hides the turret, disables its colliders and spawns an
 * explosion, and zero hp also halts Update.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class SpreadTurret : SceneObjectBase, ITakeDamage
{
    enum ActionState
    {
        None,
        Idle,
        Fire,
        CoolDown,
    };

    /// <summary>
    /// 当前的动作状态
    /// </summary>
    [SerializeField] ActionState currentActionState;

    /// <summary>
    /// 子弹移动动画与射速
    /// </summary>
    [SerializeField] float bulletSpeed;

    /// <summary>
    /// 每波子弹的间隔
    /// </summary>
    [SerializeField] float perBulletCDTime = 0.25f;

    /// <summary>
    /// 发射全部子弹后的cd
    /// </summary>
    [SerializeField] float CDTime = 0.5f;

    /// <summary>
    /// 攻击开始时间
    /// </summary>
    [SerializeField] float damageStartTime;

    /// <summary>
    /// cd开始时间
    /// </summary>
    [SerializeField] float cdStartTime;

    /// <summary>
    /// 可发射子弹的最大数量
    /// </summary>
    [SerializeField] int maxBulletCount = 3;

    /// <summary>
    /// 可使用的子弹数量
    /// </summary>
    int bulletCount = 3;

    /// <summary>
    /// 每波子弹的总数量，根据配置读取
    /// </summary>
    [SerializeField] int perWaveBulletCount = 3;

    [SerializeField] Animator turretAnimator;

    [SerializeField] GameObject Turret;

    [SerializeField] GameObject Shield;

    /// <summary>
    /// 可发射子弹的挂点，共5个
    /// </summary>
    [SerializeField] List<GameObject> bulletsRoot;

    public override void Build(params string[] properties)
    {
        /** Properties **/
        // L or R
        curDirection = properties[0].Equals("L") ? SceneObject_Direction.Left : SceneObject_Direction.Right;

        // For example, arguments R-5-2-1-0.3-2 give Right, five mounts firing, two volleys per
        // burst, 1-second bullets, 0.3 seconds between volleys and a 2-second cooldown.
        perWaveBulletCount = int.Parse(properties[1]);

        maxBulletCount = int.Parse(properties[2]);

        bulletSpeed = float.Parse(properties[3], CultureInfo.InvariantCulture);

        perBulletCDTime = float.Parse(properties[4], CultureInfo.InvariantCulture);

        CDTime = float.Parse(properties[5], CultureInfo.InvariantCulture);
        /** Properties **/

        currentActionState = ActionState.Idle;
        // The hp anchor gets the opposite yaw, so its world yaw is 180 either way: Left is 0 plus
        // 180, Right is 180 plus 0.
        transform.localEulerAngles = curDirection == SceneObject_Direction.Left ? Vector3.zero : Vector3.up * 180;
        hpPos.transform.localEulerAngles = curDirection == SceneObject_Direction.Left ? Vector3.up * 180 : Vector3.zero;
    }

    protected override void Update()
    {
        // 血量为0则返回
        if (data.hp == 0)
        {
            // A destroyed turret stops everything, including distance updates.
            return;
        }

        if (PlayerController.curPlayer != null)
        {
            // Base Update is called only here because it dereferences curPlayer. It refreshes
            // distance before the range test.
            base.Update();

            if (distance <= data.triggerEnterDistance)
            {
                switch (currentActionState)
                {
                    case ActionState.Idle:
                        {
                            // Entering Fire costs one frame. Zeroing damageStartTime makes the
                            // first volley fire on the next frame, and the volley count is
                            // refilled.
                            currentActionState = ActionState.Fire;

                            damageStartTime = 0;

                            bulletCount = maxBulletCount;

                            break;
                        }

                    case ActionState.Fire:
                        {
                            if (damageStartTime == 0 || Time.time - damageStartTime >= perBulletCDTime)
                            {
                                damageStartTime = Time.time;

                                // Expects five entries in bulletsRoot. When the wave size is 3,
                                // the outer mounts 0 and 4 are skipped; any other value fires all
                                // five.
                                for (int i = 0; i < 5; i++)
                                {
                                    // 所需要发射的子弹数量如果为3，则跳过双头子弹
                                    if (perWaveBulletCount == 3 && (i == 0 || i == 4))
                                    {
                                        continue;
                                    }

                                    turretAnimator.SetTrigger("attack");

                                    GameObject bullet =
                                        NGUITools.AddChild(
                                            bulletsRoot[i], Resources.Load<GameObject>(
                                                "New/SceneObject/SpreadBullet"));

                                    SpreadBullet spreadBullet = bullet.GetComponent<SpreadBullet>();
                                    // The bullet keeps a reference to this turret and reads
                                    // data.damage when it hits, not when it is fired.
                                    spreadBullet.Build(GetComponent<SpreadTurret>(), bulletSpeed);
                                }

                                // Counts volleys, not bullets. With three volleys and a
                                // 0.25-second gap, volleys fire at t, t+0.25 and t+0.5, and
                                // cooldown starts at t+0.5. Gaps round up to whole frames.
                                bulletCount--;

                                if (bulletCount == 0)
                                {
                                    currentActionState = ActionState.CoolDown;

                                    cdStartTime = Time.time;
                                }
                            }

                            break;
                        }

                    case ActionState.CoolDown:
                        {
                            if (Time.time - cdStartTime >= CDTime)
                            {
                                // Once back in Idle, Fire restarts on the next frame if the player
                                // is still in range.
                                currentActionState = ActionState.Idle;
                            }

                            break;
                        }
                }
            }
        }
        else
        {
            // With no player, the volley timer and count reset, but the state itself is left as it
            // was.
            damageStartTime = 0;
            bulletCount = maxBulletCount;
        }
    }

    /// <summary>
    /// 扣血
    /// </summary>
    /// <param name="damage">伤害值</param>
    public void TakeDamage(float damage, DAMAGE_TYPE_ENUM damageType)
    {
        // 血量为0则返回
        if (data.hp == 0)
        {
            return;
        }

        // The float is truncated for display and subtraction, so 12.7 becomes 12.
        int intDamage = (int)damage;
        StartCoroutine(Hurt());

        FontCreate.Instance.ShowNumber(intDamage, FONT_TYPE_ENUM.font_type_playerNormalDamageNumber, gameObject);

        // For example, hp 10 hit by 12.7 is set to 0, while hp 50 hit by 12.7 becomes 38.
        if (data.hp - damage <= 0)
        {
            if (data.hp != 0)
            {
                data.hp = 0;
            }
            else
            {
                data.hp -= intDamage;
            }
        }
        else
        {
            data.hp -= intDamage;
        }

        // Needs the hp bar, so needHpBar must be set for this prefab. At 38 of 50 the bar shows
        // 0.76.
        hpBar.UpdateHp((float)data.hp / (float)data.maxHp);

        // 如果血量为0，摧毁自身
        if (data.hp <= 0)
        {
            data.hp = 0;
            hpBar.gameObject.SetActive(false);
            Turret.SetActive(false);
            Shield.SetActive(false);

            // GetComponents covers only colliders on this object, not on its children.
            BoxCollider[] boxColliders = GetComponents<BoxCollider>();
            foreach (BoxCollider boxCollider in boxColliders)
            {
                boxCollider.enabled = false;
            }

            GameObject effect =
                NGUITools.AddChild(
                    gameObject, Resources.Load<GameObject>("New/Effect/InGame/Effect_TurretExplosion"));

            effect.transform.localPosition = Vector3.up * 0.82f;

            // Zero hp, not this flag, is what stops Update and further damage here.
            isDestroyed = true;
        }
    }
}
