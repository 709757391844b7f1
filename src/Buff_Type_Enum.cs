/// <summary>
/// Six values from E_Damage (0) to E_Reward (5), in declared order.
/// </summary>
public enum Buff_Type_Enum
{
    E_Damage,
    E_Dodge,
    E_Reload,
    E_Coin,
    E_Exp,
    E_Reward
}
