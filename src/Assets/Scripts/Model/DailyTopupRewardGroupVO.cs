/// <summary>
/// Daily top-up reward group, ordered by sn and typed by rewardType and rewardCode, carrying a
/// chest, an award group or a random card award.
/// </summary>
public class DailyTopupRewardGroupVO : Model
{
    public DailyTopupRewardGroupVO()
    {
    }

    public int sn
    {
        get;
        set;
    }

    public string rewardType
    {
        get;
        set;
    }

    public string rewardCode
    {
        get;
        set;
    }

    public Chest chest
    {
        get;
        set;
    }

    public AwardGroupVO awards
    {
        get;
        set;
    }

    public RandomCardAwardVO cards
    {
        get;
        set;
    }
}
