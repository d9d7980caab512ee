/*
 * Summarizes a segment PvP game: both actors, winner, floors before and after, robbed resource and
 * random numbers. mine looks up the Mine for level on every read.
 */
using System.Collections.Generic;

public class SegPvpGameSummaryVO
{
    public string gameId { get; set; }
    public RaceActor attacker { get; set; }
    public RaceActor defender { get; set; }
    public string winnerId { get; set; }
    public long time { get; set; }
    public int level { get; set; }
    public int preFloor { get; set; }
    public int postFloor { get; set; }
    public int robResource { get; set; }
    public List<float> randomNumbers { get; set; }

    public Mine mine
    {
        get { return DataHelper.GetMine(level); }
    }
}
