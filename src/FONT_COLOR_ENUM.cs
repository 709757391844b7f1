/// <summary>
/// Picks the digit sprites in FontShow.GetTextName.
/// </summary>
public enum FONT_COLOR_ENUM
{
    font_color_Y,
    font_color_red,
    font_color_darkred,
    font_color_gray,
    font_color_purple
}
