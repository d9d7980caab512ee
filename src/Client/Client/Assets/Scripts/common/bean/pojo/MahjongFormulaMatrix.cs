/// <summary>
/// Table: mahjong_formula_matrix.
/// </summary>
public class MahjongFormulaMatrix : CModel
{
    public int id { get; set; }
    public int sn { get; set; }
    public int materialId { get; set; }

    /// <summary>
    /// Looks up the card named by materialId, not by this row's own id.
    /// </summary>
    public MahjongCard mahjongCard
    {
        get { return DataHelper.GetMahjongCard(materialId); }
    }
}
