/*
 * Carries a player's public profile. It is either decoded from JSON, where face, title and country
 * arrive as keys resolved through DataHelper, or built from a RaceActor by Initialize.
 */
using System.Collections.Generic;

using FullSerializer;

[fsObject(Converter = typeof(JsonConverter))]
public class ActorInfo
{
	public long id { get; set; }
	public string name { get; set; }
	public Face face { get; set; }
	public Title title { get; set; }
	public int level { get; set; }
	public string locale { get; set; }

	public GuildInfoVO guild { get; set; }
	public Country country { get; set; }

	public static ActorInfo Initialize (RaceActor raceActor){
        ActorInfo actorInfo = new ActorInfo ();
        // long.Parse throws if the race actor's id is not a plain integer string.
        actorInfo.id = long.Parse(raceActor.id);
        actorInfo.name = raceActor.name;
		actorInfo.face = raceActor.actorFace;
		actorInfo.title = raceActor.actorTitle;
        actorInfo.level = raceActor.level;
		actorInfo.country = raceActor.actorCountry;
		// A guild is created only for a non-empty guild name, with guild id 0 and the icon parsed
		// by Utils.CheckInt; otherwise guild stays null.
		if (!string.IsNullOrEmpty(raceActor.guildName)) {
			actorInfo.guild = new GuildInfoVO(0,raceActor.guildName,Utils.CheckInt(raceActor.guildIcon));
		}
        return actorInfo;
	}
	
	
	class JsonConverter : ModelConverter<ActorInfo> {
		protected override fsResult DeSerializeProperty(Dictionary<string, fsData> data, ref ActorInfo model, string propName) {
			var result = fsResult.Success;
			fsData v = null;
			if (!data.TryGetValue(propName, out v)) {
				return result;
			}
			switch (propName) {
				case "face":
					model.face = DataHelper.GetFace (Utils.CheckInt (v.AsInt64));
					break;
				case "title":
					model.title = DataHelper.GetTitle (Utils.CheckInt (v.AsInt64));
					break;
				case "country":
					// Country arrives as a string code, unlike face and title, which are numeric
					// ids.
					model.country = DataHelper.GetCountry(v.AsString);
					break;
				default:
					result += base.DeSerializeProperty(data, ref model, propName);
					break;
			}
			return fsResult.Success;
		}
	}
}
