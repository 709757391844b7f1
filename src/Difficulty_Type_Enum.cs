/// <summary>
/// Three values, E_Normal, E_Hard and E_Hell, numbered 0 to 2.
/// </summary>
public enum Difficulty_Type_Enum
{
    E_Normal,
    E_Hard,
    E_Hell
}
