/// <summary>
/// Two values, Normal (0, the default of an unset field) and Large (1), used by
/// StEnemy.enemyDropType.
/// </summary>
public enum Enemy_Drop_Type
{
    Normal,
    Large
}
