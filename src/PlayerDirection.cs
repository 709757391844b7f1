/// <summary>
/// Left and right are -1 and 1, the facing sign on the x axis.
/// </summary>
public enum PlayerDirection
{
    left = -1,
    right = 1
}
