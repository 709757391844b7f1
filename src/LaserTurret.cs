using UnityEngine;

/// <summary>
/// Damageable laser turret. It turns its laser on when the player comes within triggerEnterDistance
/// and off beyond triggerExitDistance, using the distance that base.Update computes. Damage lowers
/// data.hp, updates the health bar and shows a number. At zero hp it hides the turret, shield,
/// laser and bar, disables its box colliders and spawns an explosion; after that, Update and
/// TakeDamage return at once.
/// </summary>
public class LaserTurret : SceneObjectBase, ITakeDamage
{
    [SerializeField]
    private GameObject laser;
    [SerializeField]
    private GameObject warning;

    public float direction;
    public Animator turretAnimator;

    [SerializeField]
    private GameObject Turret;
    [SerializeField]
    private GameObject Shield;

    void Start()
    {
        // Facing is 1 when the parent's y rotation is exactly 0 and -1 otherwise.
        direction = this.transform.parent.localEulerAngles.y == 0 ? 1 : -1;
    }

    protected override void Update()
    {
        if (data.hp == 0)
            return;
        if (PlayerController.curPlayer != null)
        {
            base.Update();
            // Entering and exiting use separate distances, and between them the laser keeps its
            // current state.
            if (distance <= data.triggerEnterDistance && !laser.activeSelf)
            {
                laser.SetActive(true);
                Warning();
            }
            else if (distance > data.triggerExitDistance && laser.activeSelf)
            {
                laser.SetActive(false);
            }
        }
    }

    private void Warning()
    {
        if (warning == null)
        {
            // The warning is spawned only while the field is null, so a second entry adds no new
            // warning.
            warning = NGUITools.AddChild(LevelManager.uiroot, Resources.Load<GameObject>("New/InGameUI/Warning"));
        }
    }


    public void TakeDamage(float damage, DAMAGE_TYPE_ENUM damageType)
    {
        if (data.hp == 0)
            return;

        // Damage is truncated, so 7.9 removes 7 hp.
        int _damage = (int)damage;

        StartCoroutine(Hurt());

        FontCreate.Instance.ShowNumber(_damage, FONT_TYPE_ENUM.font_type_playerNormalDamageNumber, this.gameObject);

        // A lethal hit clamps hp to 0 instead of letting it go negative.
        if (data.hp - damage <= 0)
        {
            if (data.hp != 0)
                data.hp = 0;
            else
                data.hp -= _damage;
        }
        else
        {
            data.hp -= _damage;
        }

        // The division is done in floating point: 30 hp of 120 gives 0.25.
        hpBar.UpdateHp(data.hp / (float)data.maxHp);

        if (data.hp <= 0)
        {
            data.hp = 0;
            hpBar.gameObject.SetActive(false);
            Turret.SetActive(false);
            Shield.SetActive(false);
            laser.SetActive(false);
            // Every BoxCollider on this object is disabled, so the wreck no longer collides.
            BoxCollider[] _bcs = this.GetComponents<BoxCollider>();
            for (int i = 0; i < _bcs.Length; i++)
            {
                _bcs[i].enabled = false;
            }

            GameObject explosiveEffect = NGUITools.AddChild(this.gameObject, Resources.Load<GameObject>("New/Effect/InGame/Effect_TurretExplosion"));
            explosiveEffect.transform.localPosition = Vector3.up * 0.82f;
            isDestroyed = true;
        }
    }
}
