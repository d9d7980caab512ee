/// <summary>
/// Table: mercenary_origin.
/// </summary>
public class MercenaryOrigin : CModel
{
    public int mercenaryId { get; set; }
    public int sn { get; set; }
    public int originId { get; set; }

    /// <summary>
    /// Resolves the Origin row for originId through DataHelper on each read.
    /// </summary>
    public Origin origin
    {
        get { return DataHelper.GetOrigin(originId); }
    }
}
