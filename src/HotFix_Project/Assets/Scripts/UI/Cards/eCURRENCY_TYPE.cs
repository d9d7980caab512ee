/// <summary>
/// The currency of a money card (its id).
/// </summary>
public enum eCURRENCY_TYPE
{
    Gold = 91,
    Diamond = 92
}
