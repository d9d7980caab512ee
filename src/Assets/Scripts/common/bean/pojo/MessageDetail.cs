/// <summary>
/// Holds a message with a numeric type and a raw string payload; each accessor reads the payload
/// one way only when type matches its own value, and otherwise returns null, 0 or an empty string.
/// </summary>
public class MessageDetail
{
    public int type { get; set; }

    public string data { get; set; }

    public string sender { get; set; }

    public long sendTime { get; set; }

    public GuildFriendlyBattleMatch GetFriendlyBattleMatch()
    {
        if (type != 4)
        {
            return null;
        }
        return JSON.Decode<GuildFriendlyBattleMatch>(data);
    }


    public GuildFriendlyBattleMatchResult GetFriendlyBattleMatchResult()
    {
        if (type != 6)
        {
            return null;
        }
        return JSON.Decode<GuildFriendlyBattleMatchResult>(data);
    }


    /// <summary>
    /// For any type other than 5 the result is 0 and data is never read.
    /// </summary>
    public long GetFriendlyBattleCancellData()
    {
        if (type != 5)
        {
            return 0;
        }
        return  Utils.CheckLong(data);
    }

    public string GetFriendlyBattleFinishedData()
    {
        if (type != 7)
        {
            return string.Empty;
        }
        return data;
    }
}
