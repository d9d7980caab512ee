/*
 * Task definition whose awards property chooses between two award codes according to the player's
 * membership.
 */
using System.Collections.Generic;

[JsonFx.Json.JsonOptIn]
public class Task : IdName
{
	public Task() {}
	public int type { get; set; }
	public int sn { get; set; }
	public string icon { get; set; }
	public string description { get; set; }
	public int minLevel { get; set; }
	public string path { get; set; }
	public string awardCode { get; set; }
	public string alternativeAwardCode { get; set; }
	public string credit { get; set; }
	public string progressTemplate { get; set; }
	public int progressRequirement { get; set; }

	public List<Award> awards {
		get {
			// Members get the alternative award list when it is non-empty; otherwise, and for
			// everyone else, the regular awardCode list is returned.
			if (GameData.actor.CheckMembership ()) {
				if (!DataHelper.GetAwards (alternativeAwardCode).IsEmpty ()) {
					return DataHelper.GetAwards (alternativeAwardCode);
				}
			}

			return DataHelper.GetAwards (awardCode);
		}
	}
}
