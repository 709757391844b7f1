/// <summary>
/// Its value is the st_talking.position of the lines played at the level's terminal.
/// </summary>
public enum TALKING_TRIGGER_POSITION_ENUM
{
    Talking_Trigger_Position_Finish = 5
}
