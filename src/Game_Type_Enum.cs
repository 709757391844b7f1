/// <summary>
/// StMap parses st_map.type into this, so the names must equal the stored text. Normal is the
/// side-scrolling level that the camera follows; the others use the scene's fixed camera anchor.
/// </summary>
public enum Game_Type_Enum
{
    Normal,
    ForceMoving,
    Vertical,
    VerticalBoss
}
