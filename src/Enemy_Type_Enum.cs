/// <summary>
/// E_EnemyN is N, the enemy id in st_enemy and in the map's enemyType list.
/// </summary>
public enum Enemy_Type_Enum
{
    E_Enemy1 = 1,
    E_Enemy2 = 2,
    E_Enemy3 = 3,
    E_Enemy4 = 4,
    E_Enemy5 = 5,
    E_Enemy6 = 6,
    E_Enemy7 = 7,
    E_Enemy8 = 8,
    E_Enemy9 = 9,
    E_Enemy10 = 10,
    E_Enemy11 = 11,
    E_Enemy12 = 12,
    E_Enemy13 = 13,
    E_Enemy14 = 14,
    E_Enemy15 = 15,
    E_Enemy16 = 16,
    E_Enemy17 = 17,
    E_Enemy18 = 18,
    E_Enemy19 = 19
}
