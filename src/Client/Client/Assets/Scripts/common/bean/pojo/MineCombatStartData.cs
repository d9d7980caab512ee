/// <summary>
/// Combat start bundle of both sides, summary, site and init data; siteMap reads site.siteMap, so
/// site must be non-null.
/// </summary>
public class MineCombatStartData
{
    public ActorSegPvpStateVO attacker { get; set; }

    public ActorSegPvpStateVO defender { get; set; }

    public SegPvpGameSummaryVO summaryVo { get; set; }

    public Site site { get; set; }

    public CombatInitDataVO combatInitData { get; set; }

    public SiteMap siteMap
    {
        get { return this.site.siteMap; }
    }
}
