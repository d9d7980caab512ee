/// <summary>
/// Table: property.
/// </summary>
public class Property : Article
{
    public int subType { get; set; }
    /// <summary>
    /// parameters is kept as an unparsed string on this row.
    /// </summary>
    public string parameters { get; set; }
}
