/*
 * Holds the current endless combat's site, status and final boss statuses. Bosses arrive as a JSON
 * string nested inside the JSON, so the converter decodes that string a second time. An empty
 * string leaves bosses unset.
 */
using System;
using System.Collections.Generic;
using FullSerializer;

[fsObject(Converter = typeof(JsonConverter))]
public class ActorEndlessCombat
{
	 public int siteId { get; set; }
	 public string combatStatus { get; set; }
	 public CombatRoleFinalStatusVO[] bosses { get; set; }

	 public Chapter GetChapter(){
		Site site = DataHelper.GetSite(siteId);
		Chapter chapter = DataHelper.GetChapter(site.chapterId);
		return chapter;
	 }

	 /// <summary>
	 /// A linear search by prototype id that returns the first match, or null when nothing matches.
	 /// </summary>
	 public CombatRoleFinalStatusVO GetRoleFinalStatus(int monsterId){
		 foreach(CombatRoleFinalStatusVO r in bosses){
			 if(r.prototypeId == monsterId){
				 return r;
			 }
		 }
		 return null;
	 }

	 /// <summary>
	 /// Recomputed from siteId on each access.
	 /// </summary>
	 public Site site { get { return DataHelper.GetSite(siteId); } }
	class JsonConverter : ModelConverter<ActorEndlessCombat> {
		protected override fsResult DeSerializeProperty(Dictionary<string, fsData> data, ref ActorEndlessCombat model, string propName) {
			var result = fsResult.Success;
			fsData v = null;
			if (!data.TryGetValue(propName, out v) || v == null || v.IsNull) {
				return result;
			}
			switch (propName) {
				case "bosses":
					string bosses = v.AsString;
					if (!string.IsNullOrEmpty(bosses))
					{ 
						model.bosses = JSON.Decode<CombatRoleFinalStatusVO[]> (bosses);
					}
					break;
				default:
					result += base.DeSerializeProperty(data, ref model, propName);
					break;
			}
			return result;
		}
	}
}
