/// <summary>
/// Registered as check_advance_monster_base but does the same work as the site-status checker: site
/// args[0], symbol args[1], target args[2].
/// </summary>
class CheckAdvanceBase : Checker
{
    public static string name = "check_advance_monster_base";

    public override bool Check(string[] args, object data)
    {
        int siteId = int.Parse(args[0]);
        string CompareSymbol = args[1];
        int status = int.Parse(args[2]);
        int actorStatus = GameData.actor.GetActorSiteStatus(siteId);
        return Compare(actorStatus, status, CompareSymbol);
    }
}
