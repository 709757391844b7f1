/*
 * A continuous particle-stream attack that stays pinned to the player's shoot point at index 3
 * while the player keeps attacking. Initialize records or restores each emitter's rate. OnUpdate
 * follows the player's pose and aim angle and retunes the emitters for forward, backward or
 * neutral movement. OnTriggerStay damages each overlapped target at most once per damageCDTime.
 * Once the player stops attacking, Destory fades the stream out through DestroyDeley and then
 * returns the parent to the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bullet4 : BulletBase
{
    private float startTime;
    /// <summary>
    /// Emission rate of each entry in emissionList, by index. It is filled on an Initialize that
    /// finds it empty, and later Initialize calls use it to restore rates that DestroyDeley set to
    /// zero.
    /// </summary>
    [SerializeField] private List<float> emissionTime;
    [SerializeField] private List<ParticleSystem> emissionList;
    /// <summary>
    /// Last time each collider was damaged, keyed by collider, for the per-target cooldown in
    /// OnTriggerStay.
    /// </summary>
    private Dictionary<Collider, float> enemyList = new Dictionary<Collider, float>();
    private float damageCDTime = 0.25f;
    [SerializeField] private GameObject[] parLight;

    /// <summary>
    /// Seconds DestroyDeley waits after stopping emission before despawning. Initialize raises it
    /// to the longest particle start lifetime, so particles already in flight can finish.
    /// </summary>
    [SerializeField] private float time;

    /// <summary>
    /// Start speed and cone angle pairs for the three movement cases in OnUpdate: forward gives
    /// faster, narrower particles and backward gives slower, wider ones.
    /// </summary>
    private float forwardSpeed = 12.5f;
    private float normalSpeed = 10f;
    private float backwardSpeed = 7.5f;

    private float forwardAngle = 7.5f;
    private float normalAngle = 10.0f;
    private float backwardAngle = 12.5f;

    private AudioSource sound = null;
    public override void Initialize(float angle, string explosionName)
    {
        base.Initialize(angle, explosionName);
        startTime = Time.time;

        // With no recorded rates, each emitter's current rate becomes the value to restore later;
        // otherwise the rates were zeroed by DestroyDeley and are written back.
        if (emissionTime.Count == 0)
        {
            for (int i = 0; i < emissionList.Count; i++)
            {
                if (time <= emissionList[i].main.startLifetimeMultiplier)
                {
                    time = emissionList[i].main.startLifetimeMultiplier;
                }
                emissionTime.Add(emissionList[i].emission.rateOverTime.constant);
            }
        }
        else
        {
            for (int i = 0; i < emissionList.Count; i++)
            {
                var emission = emissionList[i].emission;
                emission.rateOverTimeMultiplier = emissionTime[i];
            }

        }

        for (int i = 0; i < parLight.Length; i++)
        {
            // DestroyDeley switches the lights off, so a reused stream must turn them on again.
            parLight[i].SetActive(true);
        }

        sound = GameAudioManager.PlayLoopBGM("attack4");
    }

    protected override void OnUpdate(float at)
    {
        // In any of the four jump states the stream attaches to the jumping shoot point, otherwise
        // to the normal one; the parent is moved so every child emitter follows.
        if (PlayerController.curPlayer.stateInfo.IsName(PlayerController.curPlayer.JumpStartState) || PlayerController.curPlayer.stateInfo.IsName(PlayerController.curPlayer.JumpLoopState) || PlayerController.curPlayer.stateInfo.IsName(PlayerController.curPlayer.JumpFallState) || PlayerController.curPlayer.stateInfo.IsName(PlayerController.curPlayer.DoubleJumpState))
        {
            transform.parent.position = PlayerController.curPlayer.jumpingShootPos[3].position;
        }
        else
        {
            transform.parent.position = PlayerController.curPlayer.normalShootPos[3].position;
        }

        transform.parent.eulerAngles = Vector3.forward * PlayerController.curPlayer.attackAngle;

        if (PlayerController.curPlayer.isForward)
        {
            // Only the first emitter's speed is checked, so the loop runs once per change of
            // movement mode rather than every frame. The loop stops before the last emitter, which
            // keeps its own speed and angle.
            if (emissionList[0].main.startSpeedMultiplier != forwardSpeed)
            {
                for (int i = 0; i < emissionList.Count - 1; i++)
                {
                    var targetMain = emissionList[i].main;
                    targetMain.startSpeedMultiplier = forwardSpeed;
                    var targetShape = emissionList[i].shape;
                    targetShape.angle = forwardAngle;
                }
            }
        }
        else if (PlayerController.curPlayer.isBackward)
        {
            if (emissionList[0].main.startSpeedMultiplier != backwardSpeed)
            {
                for (int i = 0; i < emissionList.Count - 1; i++)
                {
                    var targetMain = emissionList[i].main;
                    targetMain.startSpeedMultiplier = backwardSpeed;
                    var targetShape = emissionList[i].shape;
                    targetShape.angle = backwardAngle;
                }
            }
        }
        else
        {
            if (emissionList[0].main.startSpeedMultiplier != normalSpeed)
            {
                for (int i = 0; i < emissionList.Count - 1; i++)
                {
                    var targetMain = emissionList[i].main;
                    targetMain.startSpeedMultiplier = normalSpeed;
                    var targetShape = emissionList[i].shape;
                    targetShape.angle = normalAngle;
                }
            }
        }

        // The stream lives at least 0.5 seconds after Initialize: if the player stops attacking at
        // 0.2 s, the stream stays until Time.time - startTime reaches 0.5.
        if (!PlayerController.curPlayer.isAttacking)
        {
            if (Time.time - startTime >= 0.5f)
            {
                Destory();
            }
        }
    }

    /// <summary>
    /// Left empty so the base class's enter-time damage never fires; damage comes only from
    /// OnTriggerStay with its cooldown.
    /// </summary>
    protected override void OnTriggerEnter(Collider collider)
    {

    }

    private void OnTriggerStay(Collider collider)
    {
        if ((layerMask.value & (1 << collider.gameObject.layer)) == 0)
            return;

        if (enemyList.ContainsKey(collider))
        {
            //判断cd中还是cd外
            float time = 0f;
            enemyList.TryGetValue(collider, out time);
            // With damageCDTime 0.25, a target hit at 1.00 s is hit again at the first stay
            // callback at or after 1.25 s.
            if (Time.time - time >= damageCDTime)
            {
                ColliderTakeDamage(collider);
                enemyList[collider] = Time.time;
            }
        }
        else//投掷物第一次碰到受伤物体，在CD外
        {
            ColliderTakeDamage(collider);
            enemyList[collider] = Time.time;
        }
    }

    /// <summary>
    /// Same tag rules as BulletBase.ColliderTakeDamage; a hit never destroys the stream.
    /// </summary>
    protected override void ColliderTakeDamage(Collider collider)
    {
        if (collider.tag.Equals("Enemy"))
        {
            var data = collider.GetComponent<EnemyAIData>();

            bool isCritical = false;
            float damage = PlayerController.curPlayer.GetRealAttackDamage(DAMAGE_TYPE_ENUM.damage_type_normal, data.Data.Defense, data.Data.Dodge, out isCritical);
            collider.GetComponent<ITakeDamage>().TakeDamage(damage, isCritical ? DAMAGE_TYPE_ENUM.damage_type_critical : DAMAGE_TYPE_ENUM.damage_type_normal);
            //展示子弹爆炸
            ShowExplosion(collider);
        }
        else if (collider.tag.Equals("Wall"))
        {
            if (collider.name.StartsWith("Core") ||
                collider.name.StartsWith("MortarTurret") ||
                collider.name.StartsWith("LaserTurret") ||
                collider.name.StartsWith("CannonTurret") ||
                collider.name.StartsWith("SpreadTurret"))
            {
                bool isCritical = false;
                float damage = PlayerController.curPlayer.GetRealAttackDamage(DAMAGE_TYPE_ENUM.damage_type_normal, 0, 0, out isCritical);
                collider.GetComponent<ITakeDamage>().TakeDamage(damage, isCritical ? DAMAGE_TYPE_ENUM.damage_type_critical : DAMAGE_TYPE_ENUM.damage_type_normal);
            }

            ShowExplosion(collider);
        }
        else if (collider.tag.Equals("Target"))
        {
            var part = collider.GetComponent<BossHurtPart>();

            bool isCritical = false;
            float damage = PlayerController.curPlayer.GetRealAttackDamage(DAMAGE_TYPE_ENUM.damage_type_normal, part.bossAIData.Data.Defense, part.bossAIData.Data.Dodge, out isCritical);
            part.takeDamage.TakeDamage(damage, isCritical ? DAMAGE_TYPE_ENUM.damage_type_critical : DAMAGE_TYPE_ENUM.damage_type_normal);
            //展示子弹爆炸
            ShowExplosion(null);
        }
    }

    protected override void Destory()
    {
        StartCoroutine(DestroyDeley());
    }

    /// <summary>
    /// Emission is set to zero rather than stopping the systems, so live particles keep flying for
    /// time seconds before the pool takes the parent back.
    /// </summary>
    private System.Collections.IEnumerator DestroyDeley()
    {
        for (int i = 0; i < emissionList.Count; i++)
        {
            var emission = emissionList[i].emission;
            emission.rateOverTimeMultiplier = 0f;
        }

        for (int i = 0; i < parLight.Length; i++)
        {
            parLight[i].SetActive(false);
        }

        yield return new WaitForSeconds(time);

        PlayerController.playerSpawnPool.Despawn(this.transform.parent);
        GameObject.Destroy(sound);
    }

}
