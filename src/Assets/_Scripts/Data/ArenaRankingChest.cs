/// <summary>
/// A configuration row linking an arena ranking to a chest code. The chest is looked up through
/// DataHelper on every read.
/// </summary>
public class ArenaRankingChest : CModel
{
    public int ranking {
        get;
        set;
    }
    
    public string chestCode {
        get;
        set;
    }
    
    public Chest chest {
        get{
            return DataHelper.GetChest(this.chestCode);
        }
    }
}
