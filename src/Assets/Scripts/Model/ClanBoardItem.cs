/// <summary>
/// One clan leaderboard row: the guild, its rank and its score.
/// </summary>
public class ClanBoardItem : CModel
{
    public ClanBoardItem()
    {
    }

    public GuildVO guild
    {
        get;
        set;
    }

    public int rank
    {
        get;
        set;
    }

    public double score
    {
        get;
        set;
    }
}
