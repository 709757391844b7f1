/// <summary>
/// A single value, Stage_Normal, which is also the default 0.
/// </summary>
public enum Boss_State_Enum
{
    Stage_Normal
}
