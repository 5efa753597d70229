/// <summary>
/// Five choices of reference size for scaling, from the screen or another widget.
/// </summary>
public enum ScaleMode
{
    ScreenWidth,
    ScreenHeight,
    MinOfWidthAndHeight,
    MaxOfWidthAndHeight,
    BasedOnOtherWidgetKeepingRatio
}
