/// <summary>
/// Eight values from S_Playing (0) to S_Win (7), in declared order.
/// </summary>
public enum Game_State_Enum
{
    S_Playing,
    S_Pause,
    S_Talking,
    S_Waiting,
    S_Revice,
    S_Over,
    S_RealOver,
    S_Win
}
