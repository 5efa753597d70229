/// <summary>
/// Names four corners, pairing left or right with top or bottom.
/// </summary>
public enum Position
{
    LeftTop,
    RightTop,
    LeftBottom,
    RightBottom
}
