/*
 * Builds the runtime combat stats of a player and of one or two weapons from table records: static
 * gun data (StGun) and dynamic gun and bullet data (DyGun, DyBullet). GameDataPlayer copies hp,
 * defense and dodge and decides which guns become the primary and assistant weapons.
 * GameDataWeapon turns raw table numbers into game units through fixed scale factors and offsets.
 * Every weapon field falls to zero when no dynamic gun record is given.
 */
using UnityEngine;

[System.Serializable]
public class GameDataPlayer
{
    /// <summary>
    /// After construction this is set to a new weapon in every case. AssistantWeapon is null when
    /// only one gun is given.
    /// </summary>
    public GameDataWeapon PrimaryWeapon;
    public GameDataWeapon AssistantWeapon;
    /// <summary>
    /// 生命值
    /// </summary>
    public int Hp;
    /// <summary>
    /// 最大生命值
    /// </summary>
    public int MaxHp;
    /// <summary>
    /// 防御值
    /// </summary>
    public float Defense;
    /// <summary>
    /// 闪避
    /// </summary>
    public float Dodge;

    public GameDataPlayer(int hp, float defense, float dodge, int bullet, StGun primaryStGun, DyGun primaryDyGun, StGun assistantStGun, DyGun assistantDyGun, DyBullet dyBullet_primary, DyBullet dyBullet_assistant)
    {
        Hp = hp;
        MaxHp = hp;
        Defense = defense;
        Dodge = dodge;

        // With no primary gun, the assistant gun moves into the primary slot and the assistant
        // slot stays empty.
        if (primaryStGun == null)
        {
            // The same extra ammo value, bullet, goes to each weapon that is built.
            PrimaryWeapon = new GameDataWeapon(assistantStGun, assistantDyGun, bullet, dyBullet_assistant);
            AssistantWeapon = null;
        }
        else if (assistantStGun == null)
        {
            PrimaryWeapon = new GameDataWeapon(primaryStGun, primaryDyGun, bullet, dyBullet_primary);
            AssistantWeapon = null;
        }
        else
        {
            PrimaryWeapon = new GameDataWeapon(primaryStGun, primaryDyGun, bullet, dyBullet_primary);
            AssistantWeapon = new GameDataWeapon(assistantStGun, assistantDyGun, bullet, dyBullet_assistant);
        }
    }
}

[System.Serializable]
public class GameDataWeapon
{
    public int ID;

    /// <summary>
    /// 攻击力
    /// </summary>
    public float AttackDamage;

    /// <summary>
    /// 命中率
    /// </summary>
    public float HitRating;

    /// <summary>
    /// 致死率   
    /// </summary>
    public float Lethality;

    /// <summary>
    /// 暴击率
    /// </summary>
    public float CrticalStrike;

    /// <summary>
    /// 暴击伤害
    /// </summary>
    public float CrticalStrikeDamage;

    /// <summary>
    /// 每匣子弹数量
    /// </summary>
    public int BulletCount;

    /// <summary>
    /// 最大子弹数量
    /// </summary>
    public int MaxBulletCount;

    /// <summary>
    /// 每匣子弹弹出数量
    /// </summary>
    public int PerBulletCount { get; set; }

    /// <summary>
    /// 装弹速率
    /// </summary>
    public float ReloadTime;

    /// <summary>
    /// 稳定性
    /// </summary>
    public float Stability;

    /// <summary>
    /// 军力值
    /// </summary>
    public float Power;

    /// <summary>
    /// 体积
    /// </summary>
    public float ColliderSize;

    /// <summary>
    /// 远程武器移动速度
    /// </summary>
    public float MovementSpeed;

    /// <summary>
    /// 近战武器移动速度
    /// </summary>
    public float AttackingMovementSpeed;

    /// <summary>
    /// 攻击速速
    /// </summary>
    public float AttackSpeed;

    /// <summary>
    /// 射程
    /// </summary>
    public float Range;

    /// <summary>
    /// 正常攻击方式概率
    /// </summary>
    public float AttackDamageBonus_Normal;

    /// <summary>
    /// 前方打击概率
    /// </summary>
    public float AttackDamageBonus_Forward;

    /// <summary>
    /// 后方打击概率
    /// </summary>
    public float AttackDamageBonus_Backward;

    /// <summary>
    /// 跳跃打击概率
    /// </summary>
    public float AttackDamageBonus_Jump;

    /// <summary>
    /// 蹲下打击概率
    /// </summary>
    public float AttackDamageBonus_Squat;

    /// <summary>
    /// 正常攻击暴击率
    /// </summary>
    public float CrticalStrikeBonus_Normal;

    /// <summary>
    /// 前方打击暴击率
    /// </summary>
    public float CrticalStrikeBonus_Forward;

    /// <summary>
    /// 后方打击暴击率
    /// </summary>
    public float CrticalStrikeBonus_Backward;

    /// <summary>
    /// 跳跃打击暴击率
    /// </summary>
    public float CrticalStrikeBonus_Jump;

    /// <summary>
    /// 蹲下打击暴击率
    /// </summary>
    public float CrticalStrikeBonus_Squat;

    /// <summary>
    /// Every field is guarded by dyGun != null, and stGun and dyBullet are read only when dyGun
    /// exists; without it the weapon is all zeros.
    /// </summary>
    public GameDataWeapon(StGun stGun, DyGun dyGun, int bullet, DyBullet dyBullet)
    {
        ID = dyGun != null ? stGun.id : 0;
        AttackDamage = dyGun != null ? dyGun.attackdamage : 0;
        HitRating = dyGun != null ? dyGun.hitrating : 0;
        Lethality = dyGun != null ? dyGun.lethality : 0;
        CrticalStrike = dyGun != null ? dyGun.criticalstrike : 0;
        CrticalStrikeDamage = dyGun != null ? dyGun.criticalstrikedamage : 0;
        // The loaded count is capped at MaxBulletCount. Example: bulletcount 30 and bullet 5 give
        // a cap of 30/2 + 5 = 20, so a stored count of 25 loads 20 and a count of 12 loads 12.
        BulletCount = dyGun != null ? (dyBullet.count <= (dyGun.bulletcount / 2 + bullet) ? dyBullet.count : (dyGun.bulletcount / 2 + bullet)) : 0;
        MaxBulletCount = dyGun != null ? (dyGun.bulletcount / 2 + bullet) : 0;
        // Inverse of the table value: reloadtime 45 gives 90/45 = 2, so a larger table number
        // means a faster reload. Float division makes a table value of 0 give infinity.
        ReloadTime = dyGun != null ? (90f / dyGun.reloadtime) : 0;
        Stability = dyGun != null ? dyGun.stability : 0;
        Power = dyGun != null ? stGun.power : 0;
        // An offset of 80 then a division by 100: a collidersize of 20 gives 1.0.
        ColliderSize = dyGun != null ? (stGun.collidersize + 80f) / 100 : 0;
        MovementSpeed = dyGun != null ? stGun.movementspeed / 100 : 0;
        AttackingMovementSpeed = dyGun != null ? stGun.attackingmovementspeed / 100 : 0;
        // Inverse again: an attackspeed of 5 gives 15/5 = 3.
        AttackSpeed = dyGun != null ? (15 / dyGun.attackspeed) : 0;
        // Scaled down by ten, so a table range of 80 becomes 8.
        Range = dyGun != null ? dyGun.range / 10f : 0;
        AttackDamageBonus_Normal = dyGun != null ? stGun.attackdamagebonus_normal : 0;
        AttackDamageBonus_Forward = dyGun != null ? stGun.attackdamagebonus_forward : 0;
        AttackDamageBonus_Backward = dyGun != null ? stGun.attackdamagebonus_backward : 0;
        AttackDamageBonus_Jump = dyGun != null ? stGun.attackdamagebonus_jump : 0;
        AttackDamageBonus_Squat = dyGun != null ? stGun.attackdamagebonus_squat : 0;
        CrticalStrikeBonus_Normal = dyGun != null ? stGun.criticalstrikebonus_normal : 0;
        CrticalStrikeBonus_Forward = dyGun != null ? stGun.criticalstrikebonus_forward : 0;
        CrticalStrikeBonus_Backward = dyGun != null ? stGun.criticalstrikebonus_backward : 0;
        CrticalStrikeBonus_Jump = dyGun != null ? stGun.criticalstrikebonus_jump : 0;
        CrticalStrikeBonus_Squat = dyGun != null ? stGun.criticalstrikebonus_squat : 0;
        PerBulletCount = dyGun != null ? stGun.perbulletcount : 0;
    }
}
