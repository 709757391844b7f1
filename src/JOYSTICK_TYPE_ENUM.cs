/// <summary>
/// Two values: joystick_type_simple (0, the default) and joystick_type_follow (1).
/// </summary>
public enum JOYSTICK_TYPE_ENUM
{
    joystick_type_simple,
    joystick_type_follow
}
