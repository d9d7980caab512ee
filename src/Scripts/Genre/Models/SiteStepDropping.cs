
/// <summary>
/// Links a site to a mercenary id, resolving the Mercenary through DataHelper on every read.
/// </summary>
[JsonFx.Json.JsonOptIn]
public class SiteStepDropping : CModel
{
	public SiteStepDropping() {}
	public int siteId { get; set; }
	public int mercenaryId { get; set; }

	public Mercenary mercenary {
		get { return DataHelper.GetMercenary (mercenaryId); }
	}
}
