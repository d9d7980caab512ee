/*
 * Formula row whose requirements count how many matrix rows list each material id; matrixs is
 * fetched from DataHelper by formula id on every read.
 */
using System.Collections.Generic;

/// <summary>
/// Table: mahjong_formula.
/// </summary>
public class MahjongFormula : CModel
{
    private Dictionary<int, int> _reqDict = new Dictionary<int, int>();

    public int id { get; set; }
    public int productId { get; set; }

    public Dictionary<int, int> requirements
    {
        get
        {
            // The count is cached once non-empty, so a formula with no matrix rows recounts and
            // returns empty on every call. Example: materials 5, 5, 7 give {5: 2, 7: 1}.
            if (!Utils.IsEmpty(_reqDict))
                return _reqDict;

            foreach (MahjongFormulaMatrix matrix in matrixs)
            {
                if (!_reqDict.ContainsKey(matrix.materialId))
                    _reqDict[matrix.materialId] = 0;
                _reqDict[matrix.materialId]++;
            }

            return _reqDict;
        }
    }

    public MahjongCard mahjongCard
    {
        get { return DataHelper.GetMahjongCard(productId); }
    }

    public List<MahjongFormulaMatrix> matrixs
    {
        get { return DataHelper.GetMahjongFormulaMatrices(id); }
    }
}
