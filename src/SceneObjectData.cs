using UnityEngine;

/// <summary>
/// Per-object tuning values; hp, maxHp and damage are overwritten at runtime by
/// SceneObjectBase.SetData.
/// </summary>
public class SceneObjectData : MonoBehaviour
{
    /// <summary>
    /// 伤害冷却时间
    /// </summary>
    public float damageCDTime;

    /// <summary>
    /// 触发伤害的时间
    /// </summary>
    public float damageDelayTime;
    /// <summary>
    /// 伤害的整体时间
    /// </summary>
    public float damageTotalTime;

    /// <summary>
    /// 触发的距离
    /// </summary>
    public float triggerEnterDistance;

    /// <summary>
    /// 触发后结束的距离
    /// </summary>
    public float triggerExitDistance;

    /// <summary>
    /// 血量
    /// </summary>
    public int hp;

    /// <summary>
    /// 最大血量
    /// </summary>
    public int maxHp;

    /// <summary>
    /// 伤害值
    /// </summary>
    public int damage;
}
