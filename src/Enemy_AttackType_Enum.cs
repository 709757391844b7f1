/// <summary>
/// Two values: enemy_attacktype_melee is 0 and the default, and enemy_attacktype_remote is 1.
/// </summary>
public enum Enemy_AttackType_Enum
{
    enemy_attacktype_melee,
    enemy_attacktype_remote
}
