
/// <summary>
/// A rank list cell that refreshes the base cell with a default RankDataStruct.
/// </summary>
public class AutoRankItem : RankItemBase
{
    public void RefreshCell()
    {
        base.RefreshCell(default(RankItemBase.RankDataStruct));
    }

    protected override void OnClickCell(UnityEngine.GameObject go)
    {
        
    }
}
