/// <summary>
/// Kind of hit handed to ITakeDamage.TakeDamage; the receivers pick the number's colour from it.
/// </summary>
public enum DAMAGE_TYPE_ENUM
{
    damage_type_normal,
    damage_type_skill,
    damage_type_critical
}
