/// <summary>
/// One value, player_type_EZ, which is also the default 0.
/// </summary>
public enum Player_Type_Enum
{
    player_type_EZ
}
