using System.Collections.Generic;


/// <summary>可组合查询结果</summary>
public class CombinableInfo
{
    /// <summary>可以组合的牌</summary>
    public List<int> combinable = new List<int>();
    /// <summary>可以组合的万能牌</summary>
    public List<int> combinableJoker = new List<int>();
    /// <summary>可以完成的组合</summary>
    public List<MahjongFormula> completedFormulas = new List<MahjongFormula>();
}
