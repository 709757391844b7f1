/// <summary>
/// Thirteen values from enemy_ground_none_normal (0) to enemy_ground_dead (12), numbered by
/// declared order, so inserting one shifts every later number.
/// </summary>
public enum Enemy_GROUND_AI
{
    enemy_ground_none_normal,
    enemy_ground_normal,
    enemy_ground_spawn,
    enemy_ground_idle,
    enemy_ground_patrol,
    enemy_ground_wait,
    enemy_ground_target,
    enemy_ground_attack,
    enemy_ground_jump,
    enemy_ground_turnAround,
    enemy_ground_hitandrun,
    enemy_ground_speical,
    enemy_ground_dead
}
