/// <summary>
/// Holds a trial site's state: serial number, status, monster formation units and mercenary ints.
/// </summary>
public class ActorTrialSiteVO
{
    public int siteId { get; set; }

    public int sn { get; set; }

    public int status { get; set; }

    public TrialFormationUnitVO[] monsters { get; set; }

    public int[] mercenaries { get; set; }
}
