/// <summary>
/// Left and right are -1 and 1, so the value is negated to turn round and multiplied into a
/// speed as the sign on the x axis.
/// </summary>
public enum Enemy_Direction
{
    enemy_dir_none = 0,
    enemy_dir_left = -1,
    enemy_dir_right = 1
}
