/// <summary>
/// Left and right are -1 and 1; BossSpawnTrigger casts "L" to -1, "R" to 1 and anything else to 0.
/// </summary>
public enum Boss_Direction_Enum
{
    Boss_Direction_Left = -1,
    Boss_Direction_Right = 1
}
