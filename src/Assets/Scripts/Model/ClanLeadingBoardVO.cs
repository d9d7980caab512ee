/*
 * Clan leaderboard payload: the top entries plus a separate myRank entry.
 */
using System.Collections.Generic;

public class ClanLeadingBoardVO : CModel
{
    public ClanLeadingBoardVO()
    {
    }

    public List<ClanBoardItem> topList
    {
        get;
        set;
    }

    public ClanBoardItem myRank
    {
        get;
        set;
    }
}
