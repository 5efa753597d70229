/// <summary>
/// How far a widget's collider grows beyond its visible bounds.
/// </summary>
public enum BoxColliderExtension
{
    None,
    Equally,
    FillCorner,
    EquallyAndFillCorner // evenly extends collider size on all sides and then fills text corner
}
