/// <summary>
/// Cast from st_map.bossID, so BossN is N; the number names the prefab "New/Boss/Boss" + N.
/// </summary>
public enum Boss_Type_Enum
{
    Boss1 = 1,
    Boss2 = 2,
    Boss3 = 3,
    Boss4 = 4,
    Boss5 = 5,
    Boss6 = 6,
    Boss7 = 7,
    Boss8 = 8,
    Boss9 = 9
}
