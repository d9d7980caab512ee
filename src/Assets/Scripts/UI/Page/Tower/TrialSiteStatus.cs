/// <summary>
/// ActorTrialSiteVO.status: 0 the site still to beat (the next challenge), 1 beaten.
/// </summary>
public enum TrialSiteStatus
{
    NOT_FINISHED,
    FINISHED
}
