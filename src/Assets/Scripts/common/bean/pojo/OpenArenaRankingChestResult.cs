/// <summary>
/// Server reply pairing the chest just opened with the next ranking chest.
/// </summary>
public class OpenArenaRankingChestResult
{
    public ActorChest openedChest { get; set; }

    public ArenaDailyRankingChest nextChest { get; set; }
}
