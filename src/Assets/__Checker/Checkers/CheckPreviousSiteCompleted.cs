/// <summary>
/// Expects a Site as data and passes only when the site before it has a status above
/// GameConstant.SITE_STATUS_OPEN; having no previous site fails.
/// </summary>
class CheckPreviousSiteCompleted : Checker
{
    public static string name = "prev_site_completed";

    public override bool Check(string[] args, object data)
    {
        var site = data as Site;
        var prevSite = site.GetPrevious();
        if (prevSite != null)
        {
            var status = GameData.actor.GetActorSiteStatus(prevSite.id);
            return status > GameConstant.SITE_STATUS_OPEN;
        }
        return false;
    }
}
