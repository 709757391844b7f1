/// <summary>
/// Cast from st_material.materialQuality.
/// </summary>
public enum Material_Quality_Enum
{
    C = 1,
    B = 2,
    A = 3
}
