/// <summary>
/// Two values: play_mode_customs (0, the default) and play_mode_endless (1).
/// </summary>
public enum PLAY_MODE_ENUM
{
    play_mode_customs,
    play_mode_endless
}
