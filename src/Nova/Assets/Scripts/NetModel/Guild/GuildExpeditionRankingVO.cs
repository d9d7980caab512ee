/// <summary>
/// One guild's expedition ranking row: guild, points and position.
/// </summary>
public class GuildExpeditionRankingVO {
    public GuildInfoVO guild;
    public int points;
    public int ranking;
}
