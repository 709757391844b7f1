/// <summary>
/// Seven values from E_EnemyDestoryEffect (0) to E_UIEffect (6), in declared order.
/// </summary>
public enum Resource_Type_Enum
{
    E_EnemyDestoryEffect,
    E_Drop1,
    E_Drop2,
    E_Drop3,
    E_Drop4,
    E_Coin,
    E_UIEffect
}
