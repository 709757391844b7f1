/// <summary>
/// Cast from the phase number in a BossSpawnTrigger's properties, so PhaseN is N.
/// </summary>
public enum Boss_Phase_Enum
{
    Phase1 = 1,
    Phase2 = 2,
    Phase3 = 3
}
