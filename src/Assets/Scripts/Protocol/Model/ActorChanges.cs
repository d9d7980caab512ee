/*
 * Describes a batch of actor changes and decodes its integer-keyed maps from JSON objects whose
 * keys are strings. Attributes are two levels deep, and the type of each inner value depends on
 * its attribute key; mercenaries and money are single-level maps. ActorChapter and its converter
 * also live here, and TransformFromChapter builds a default chapter record from static chapter
 * data.
 */
using System;
using System.Collections.Generic;
using FullSerializer;

[fsObject(Converter = typeof(JsonConverter))]
public class ActorChanges {
	public List<Acquisition> acquisitions { get; set; }
	public Dictionary<int, Dictionary<int, object>> attributes { get; set; }
	public Dictionary<string, ActorTimeAttribute> timeAttributes { get; set; }
	public Dictionary<int, ActorMercenary> mercenaries { get; set; }
	public List<ActorChapter> chapters { get; set; }
	public Dictionary<int, long> money { get; set; }

	public ActorGuildRecord guildRecord { get; set; }
	public ActorStatefulChestVO statefulChest { get; set; }
	public ActorDailyLuckyChestRecordVO dailyLuckyChestRecord { get; set; }
	class JsonConverter : ModelConverter<ActorChanges> {
		protected override fsResult DeSerializeProperty(Dictionary<string, fsData> data, ref ActorChanges model, string propName) {
			var result = fsResult.Success;
			fsData v = null;
			if (!data.TryGetValue(propName, out v) || v == null || v.IsNull) {
				return result;
			}
			switch (propName) {
				case "attributes":
					// Outer and inner keys are parsed to int with Utils.CheckInt, and the inner
					// switch picks the value type per attribute key. For example, key 8 yields a
					// string, key 1 a boxed long and key 3 null.
					model.attributes = JSON.Map(v.AsDictionary, Utils.CheckInt<string>, (int key, fsData val) => {
						return JSON.Map<int, object>(val.AsDictionary, Utils.CheckInt<string>, (int attrKey, fsData attrValue) => {
							switch (attrKey) {
								case 8:
								case 10:
									return attrValue.AsString;
								case 1:
								case 2:
								case 6:
								case 7:
								case 9:
								case 11:
									return attrValue.AsInt64;
								// Unlisted attribute keys map to null, so a new attribute only
								// gets a value once its key is placed in one of the cases above.
								default:
									return null;
							}
						});
					});
					break;
				case "mercenaries":
					model.mercenaries = JSON.Map(v.AsDictionary, Utils.CheckInt<string>, JSON.Decode<ActorMercenary>);
					break;
				case "money":
					model.money = JSON.Map(v.AsDictionary, Utils.CheckInt<string>, val => {
						return val.AsInt64;
					});
					break;
				default:
					result += base.DeSerializeProperty(data, ref model, propName);
					break;
			}
			return result;
		}
	}
}

[fsObject(Converter = typeof(ActorChapterConverter))]
public class ActorChapter {
	public long actorId { get; set; }
	public int chapterId { get; set; }
	public int status { get; set; }
	public Dictionary<int, ActorSite> sites { get; set; }
	public int dailyCount { get; set; }
	public int rewardedCampaignSn { get; set; }
	public IntJsonMap<string> campaignChests { get; set; }

    /// <summary>
    /// True only when campaignChests exists and holds the given index as a key; the stored string
    /// is not checked.
    /// </summary>
    public bool GetChestIsOpen(int _index)
    {
        return campaignChests != null && campaignChests.ContainsKey(_index);
    }
    
	public Chapter chapter { get { return DataHelper.GetChapter(chapterId); } }
	/// <summary>
	/// Builds a placeholder record with status -1 and one site record per static site under the
	/// same key. actorId and the counters keep their defaults, and a chapter with no sites gets an
	/// empty map.
	/// </summary>
	public static ActorChapter TransformFromChapter(Chapter chapter){
		var actorSites = new Dictionary<int, ActorSite>();
		if(chapter.sites != null){
			foreach(var kv in chapter.sites){
				actorSites[kv.Key] = ActorSite.TransformFromSite(kv.Value);
			}
		}
		return new ActorChapter(){
			chapterId = chapter.id,
			status = -1,
			sites = actorSites
		};
	}
}
class ActorChapterConverter : ModelConverter<ActorChapter> {
	protected override fsResult DeSerializeProperty(Dictionary<string, fsData> data, ref ActorChapter model, string propName) {
		var result = fsResult.Success;
		fsData v = null;
		if (!data.TryGetValue(propName, out v)) {
			return result;
		}
		switch (propName) {
			case "sites":
				model.sites = JSON.Map(v.AsDictionary, Utils.CheckInt<string>, JSON.Decode<ActorSite>);
				break;
			default:
				result += base.DeSerializeProperty(data, ref model, propName);
				break;
		}
		return fsResult.Success;
	}
}
