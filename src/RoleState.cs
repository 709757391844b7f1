/// <summary>
/// Seven values from idle (0) to stunning (6), in declared order.
/// </summary>
public enum RoleState
{
    idle,
    running,
    jumping,
    lying,
    reloading,
    skilling,
    stunning
}
