/// <summary>
/// Table: mine_layer.
/// </summary>
public class MineLayer : CModel
{
    /// <summary>
    /// One row per level and layer pair; production is a rate per minute.
    /// </summary>
    public int level;
    public int layer;
    public int productionPerMinute;
}
