/// <summary>
/// A daily arena ranking chest. Its chest is looked up by code through DataHelper on every read.
/// </summary>
public class ArenaDailyRankingChest
{
    public long availableTime { get; set; }

    public string chestCode { get; set; }

    public Chest chest
    {
        get
        {
            return DataHelper.GetChest(this.chestCode);
        }
    }
}
