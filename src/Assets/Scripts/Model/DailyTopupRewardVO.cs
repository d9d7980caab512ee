/// <summary>
/// Daily top-up reward tier: a sequence number, an amount and the reward group attached.
/// </summary>
public class DailyTopupRewardVO : Model
{
    public DailyTopupRewardVO()
    {
    }

    public int sn
    {
        get;
        set;
    }

    public int amount
    {
        get;
        set;
    }

    public DailyTopupRewardGroupVO reward
    {
        get;
        set;
    }
}
