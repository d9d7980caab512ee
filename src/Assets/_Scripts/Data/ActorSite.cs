/// <summary>
/// Tracks the player's progress on a site. Status -1 means locked, 0 open, and positive values
/// passed. Site data comes from DataHelper by siteId, and neighbours map the site's next or
/// previous to the actor's entries. Type 2 sites are navigable regardless of status and combatable
/// unless status is negative. TransformFromSite builds a locked entry.
/// </summary>
public class ActorSite
{	
	
	public long actorId { get; set; }
	
	public int siteId { get; set; }
	
	public int status { get; set; }
	
	public int dailyCount { get; set; }
	
	public int dailyResetCount { get; set; }
	
	public Site site {
		get {
			return DataHelper.GetSite (siteId);
		}
	}

	public ActorSite GetNext ()
	{
		Site next = site.GetNext ();
		return next == null ? null : GameData.actor.GetActorSite (next.id);
	}

	public ActorSite GetPrevious ()
	{
		Site previous = site.GetPrevious ();
		return previous == null ? null : GameData.actor.GetActorSite (previous.id);
	}

	public bool IsNavigable ()
	{
		return site.type == 2 || status == GameConstant.SITE_STATUS_OPEN;
	}

	public int fitnessCost {
			get {
				return 0;
			}
	}

	public static ActorSite TransformFromSite (Site site)
	{
		ActorSite actorSite = new ActorSite ();
		actorSite.siteId = site.id;
		actorSite.status = -1;
		return actorSite;
	}

	public bool IsCombatable() {
		return status >= 0 && site.type == 2;
	}

	public bool IsPassed () {
		return status > 0;
	}

	public bool IsOpened () {
		return status == 0;
	}

	public bool IsLocked () {
		return status == -1;
	}

}
