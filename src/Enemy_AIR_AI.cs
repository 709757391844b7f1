/// <summary>
/// Six values from enemy_air_spawn (0) to enemy_air_speical (5), in declared order.
/// </summary>
public enum Enemy_AIR_AI
{
    enemy_air_spawn,
    enemy_air_idle,
    enemy_air_patrol,
    enemy_air_target,
    enemy_air_attack,
    enemy_air_speical
}
