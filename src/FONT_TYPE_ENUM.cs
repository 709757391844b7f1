/// <summary>
/// What a number shown by FontCreate stands for; each kind has its own colour.
/// </summary>
public enum FONT_TYPE_ENUM
{
    font_type_playerNormalDamageNumber,
    font_type_playerSkillDamageNumber,
    font_type_playerCriticalDamageNumber,
    font_type_playerTakeDamageNumber
}
