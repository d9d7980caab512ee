/// <summary>
/// Packages a combat result: the site fought, the star count from the result value, and the actor
/// changes.
/// </summary>
public class CombatResultVO
{
	public CombatResultVO ()
	{
	}

	public Site site { get; set; }
	public int star { get; set; }
	public ActorChanges changes { get; set; }

	public static CombatResultVO Initialize (Result<int> res, Site site)
	{
		var self = new CombatResultVO ();
		self.site = site;
		self.star = res.result;
		self.changes = res.changes;
		return self;
	}
}
