/*
 * Base for destructible scene objects such as turrets. In Awake it scales the map's turret hp and
 * attack by per-type rates, writes them into the attached SceneObjectData, and optionally shows an
 * enemy hp bar. Each Update measures distance to the player and runs down the target-ignore timer.
 * Subclasses override Build to read marker arguments, call base Update, and start Hurt for a hit
 * flash. OnTarget and OnTargetLost show and hide the aim tween; losing a target opens a
 * half-second ignore window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneObjectBase : MonoBehaviour
{
    public enum TurretType
    {
        Nothing = 0,
        Base = 1,
        Core = 2,
        CannonTurret = 3,
        Flamethrower = 4,
        LaserTurret = 5,
        LightingMaker = 6,
        MortarTurret = 7,
        RadarTurret = 8,
        SpreadTurret = 9
    }

    public enum SceneObject_Direction
    {
        Nothing = 0,
        Left = -1,
        Right = 1
    }

    // ********** Basic Properties START ********** //

    public TurretType curTurretType = TurretType.Nothing;
    /// <summary>
    /// Defaults to Left; subclasses such as SpreadTurret set it in Build.
    /// </summary>
    public SceneObject_Direction curDirection = SceneObject_Direction.Left; // corresponds to the direction it's facing.

    /// <summary>
    /// Must be assigned in the inspector, since SetData writes to it in Awake.
    /// </summary>
    public SceneObjectData data;

    [SerializeField] protected List<MeshRenderer> meshs = null;
    [SerializeField] protected List<SkinnedMeshRenderer> skinMeshs = null;

    [SerializeField] protected float force = 0;

    /// <summary>
    /// Multipliers on the map's turret stats; a type that does not set a rate keeps the serialized
    /// value.
    /// </summary>
    [SerializeField] protected float dataAttackRate = 1;
    [SerializeField] protected float dataHpRate = 1;

    [SerializeField] protected bool needHpBar;

    [SerializeField] protected GameObject hpPos;

    protected Color hurtColor = new Color(0.9764706f, 0.36862746f, 0.36862746f);

    public Transform center;
    // distance to player
    public float distance;
    public float distanceX;
    public float distanceY;

    public bool isDestroyed;
    /// <summary>
    /// Stays true for 0.5 seconds after OnTargetLost and is cleared by OnIngoreTarget.
    /// </summary>
    public bool isIngoreTarget = false;
    public TweenScale aimTs;
    float ingoreTargetTime = 0.5f;

    // hp bar
    protected HpBar hpBar;

    // ********** Basic Properties END ********** //

    void Awake()
    {
        // Awake runs when the object is instantiated, before SceneManager calls Build. So the
        // stats depend only on the serialized turret type, not on marker arguments.
        SetData();

        if (needHpBar)
        {
            hpBar = HpBar.ShowHpBar(hpPos, HpBar.HpBar_Type.Enemy);
        }
    }

    protected virtual void Update()
    {
        // get distance to player
        distance = Vector3.Distance(PlayerController.curPlayer.transform.position, transform.position);
        // Needs PlayerController.curPlayer to be set; SpreadTurret checks this before calling
        // base.
        distanceX = Mathf.Abs(PlayerController.curPlayer.transform.position.x - transform.position.x);
        distanceY = Mathf.Abs(PlayerController.curPlayer.transform.position.y - transform.position.y);

        // A subclass that overrides Update without calling base stops this countdown.
        OnIngoreTarget();
    }

    void SetData()
    {
        GetDataRateByTurretType();
        // For example, turretHp 100 and turretAttack 40 for a SpreadTurret (hp rate 1.5, attack
        // rate 0.5) give hp 150 and damage 20. maxHp is copied after, so the bar starts full.
        data.hp = (int)(LevelManager.Instance.stMap.turretHp * dataHpRate);
        data.damage = (int)(LevelManager.Instance.stMap.turretAttack * dataAttackRate);
        data.maxHp = data.hp;
    }

    #region Turret Datas

    protected void GetDataRateByTurretType()
    {
        // Nothing and unlisted types keep both serialized rates. Base, Core, Flamethrower,
        // LightingMaker and RadarTurret set only the attack rate. CannonTurret and MortarTurret
        // also register in LevelManager's turret list.
        switch (curTurretType)
        {
            case TurretType.Base:
                {
                    dataAttackRate = 1;
                    break;
                }
            case TurretType.Core:
                {
                    dataAttackRate = 1;
                    break;
                }
            case TurretType.CannonTurret:
                {
                    dataAttackRate = 1;
                    dataHpRate = 1;

                    LevelManager.Instance.turrets.Add(this);
                    break;
                }
            case TurretType.Flamethrower:
                {
                    dataAttackRate = 1;
                    break;
                }
            case TurretType.LaserTurret:
                {
                    dataAttackRate = 0.3f;
                    dataHpRate = 2;
                    break;
                }
            case TurretType.LightingMaker:
                {
                    dataAttackRate = 0.5f;
                    break;
                }
            case TurretType.MortarTurret:
                {
                    dataAttackRate = 1.5f;
                    dataHpRate = 1.5f;

                    LevelManager.Instance.turrets.Add(this);
                    break;
                }
            case TurretType.RadarTurret:
                {
                    dataAttackRate = 0.7f;
                    break;
                }
            case TurretType.SpreadTurret:
                {
                    dataAttackRate = 0.5f;
                    dataHpRate = 1.5f;
                    break;
                }
        }
    }

    #endregion

    public virtual void Build(params string[] properties)
    {

    }

    /// <summary>
    /// Renderer.material gives each renderer its own material instance, so the flash does not tint
    /// shared materials. After 0.1 seconds the colour is set to white, not to whatever it was
    /// before.
    /// </summary>
    protected IEnumerator Hurt()
    {
        if (meshs != null && meshs.Count > 0)
        {
            foreach (var m in meshs)
            {
                m.material.color = hurtColor;
            }
        }

        if (skinMeshs != null && skinMeshs.Count > 0)
        {
            foreach (var m in skinMeshs)
            {
                m.material.color = hurtColor;
            }
        }

        yield return new WaitForSeconds(0.1f);

        if (meshs != null && meshs.Count > 0)
        {
            foreach (var m in meshs)
            {
                m.material.color = Color.white;
            }
        }

        if (skinMeshs != null && skinMeshs.Count > 0)
        {
            foreach (var m in skinMeshs)
            {
                m.material.color = Color.white;
            }
        }
    }

    public void OnTarget()
    {
        aimTs.gameObject.SetActive(true);
        // Restarting from the beginning replays the pop-in each time a target is acquired.
        aimTs.ResetToBeginning();
        aimTs.PlayForward();
    }

    public void OnTargetLost()
    {
        aimTs.gameObject.SetActive(false);
        // The scale is reset while hidden, so the next OnTarget starts from the same size.
        aimTs.transform.localScale = Vector3.one * 1.5f;
        isIngoreTarget = true;
        ingoreTargetTime = 0.5f;
    }

    protected void OnIngoreTarget()
    {
        if (isIngoreTarget)
        {
            ingoreTargetTime -= Time.deltaTime;
            if (ingoreTargetTime <= 0)
            {
                isIngoreTarget = false;
            }
        }
    }
}
