/// <summary>
/// Seven values: Idle, Patrol, Wait, then Attack1 to Attack4, numbered 0 to 6.
/// </summary>
public enum Boss_Action_Enum
{
    Idle,
    Patrol,
    Wait,
    Attack1,
    Attack2,
    Attack3,
    Attack4
}
