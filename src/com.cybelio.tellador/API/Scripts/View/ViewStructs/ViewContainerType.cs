/// <summary>
/// The canvas a view is put under.
/// </summary>
public enum ViewContainerType
{
    FRONTUICANVAS
}
