/// <summary>
/// Reply carrying the opened chest plus its season, score and ranking.
/// </summary>
public class OpenPvpLadderSeasonChestResult
{
    public ActorChest chest { get; set; }

    public PvpSeason season { get; set; }

    public double score { get; set; }

    public int ranking { get; set; }
}
