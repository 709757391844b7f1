using UnityEngine;

[System.Serializable]
public class GameDataEnemy
{
    /// <summary>
    /// 攻击力
    /// </summary>
    public float AttackDamage;

    /// <summary>
    /// 生命值
    /// </summary>
    public int Hp;

    /// <summary>
    /// 最大生命值
    /// </summary>
    public int MaxHp;

    /// <summary>
    /// 防御力
    /// </summary>
    public float Defense;

    /// <summary>
    /// 闪避
    /// </summary>
    public float Dodge;

    /// <summary>
    /// 攻击速度
    /// </summary>
    public float AttackSpeed;

    /// <summary>
    /// 移动速度    
    /// </summary>
    public float MovementSpeed;

    /// <summary>
    /// X警戒范围
    /// </summary>
    public float WarningDistanceX;

    /// <summary>
    /// Y警戒范围
    /// </summary>
    public float WarningDistanceY;

    /// <summary>
    /// 攻击范围
    /// </summary>
    public float AttackDistance;

    /// <summary>
    /// 死亡时间
    /// </summary>
    public float DeadTime;

    /// <summary>
    /// 塑形值
    /// </summary>
    public int Build;

    /// <summary>
    /// 敌人掉落框掉落类型
    /// </summary>
    public Enemy_Drop_Type enemyDropType;

    public GameDataEnemy()
    {

    }

    /// <summary>
    /// Full stats are filled only while AttackDamage is still 0; after that, later calls only reset
    /// Hp and MaxHp.
    /// </summary>
    public void SetEnemyData(StEnemy stEnemy, float bossRate = 1)
    {

        if (AttackDamage == 0)
        {
            AttackDamage = stEnemy.attackdamage * LevelManager.Instance.stMap.enemyAttackRatio;
            // The boss rate scales Hp on every fill, so hp 100, ratio 1.5 and bossRate 2 give 300.
            Hp = (int)(stEnemy.hp * LevelManager.Instance.stMap.enemyHpRatio * bossRate);
            MaxHp = Hp;
            Defense = stEnemy.defense * LevelManager.Instance.stMap.enemyDefenseRatio;
            Dodge = stEnemy.dodge * LevelManager.Instance.stMap.enemyDodgeRatio;
            AttackSpeed = stEnemy.attackspeed;
            MovementSpeed = stEnemy.movementspeed;
            WarningDistanceX = stEnemy.warningdistanceX;
            WarningDistanceY = stEnemy.warningdistanceY;
            AttackDistance = stEnemy.attackdistance;
            DeadTime = stEnemy.deadtime;
            Build = stEnemy.build;
            enemyDropType = stEnemy.enemyDropType;
        }
        else
        {
            Hp = (int)((stEnemy.hp) * LevelManager.Instance.stMap.enemyHpRatio * bossRate);
            MaxHp = Hp;
        }
    }
}
