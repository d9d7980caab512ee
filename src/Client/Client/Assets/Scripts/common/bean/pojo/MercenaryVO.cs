/// <summary>
/// Mercenary summary.
/// </summary>
public class MercenaryVO : Model
{
    /// <summary>
    /// Mercenary.mercenaryHidden prefers this hidden value over the table row's value.
    /// </summary>
    public int id { get; set; }
    public int hidden { get; set; }
}
