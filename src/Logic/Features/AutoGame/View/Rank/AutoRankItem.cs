using Cyrivan;
using Cyrivan.Backend;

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
