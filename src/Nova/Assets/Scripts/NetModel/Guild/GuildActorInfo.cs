/*
 * Member profile for guild lists. Its custom converter turns ids in the payload into config
 * objects: faceId and titleId are read as 64-bit ints, passed through Utils.CheckInt and looked up
 * via DataHelper, and the country code is resolved via DataHelper.GetCountry. Every other
 * property, including level and online status, goes to the base ModelConverter.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using FullSerializer;

[fsObject(Converter = typeof(JsonConverter))]
public class GuildActorInfo : IdName
{
	public GuildActorInfo ()
	{
	}

	public Face face {
		get;
		set;
	}

	public Title title {
		get;
		set;
	}

	public int level {
		get;
		set;
	}

	public IdName guild {
		get;
		set;
	}

	public Country country {
		get;
		set;
	}

	public int mercenaryLevels {
		get;
		set;
	}

	public int pvpDualVictories {
		get;
		set;
	}

	public double pvpLadderScores {
		get;
		set;
	}
	public long lastLoginTime { get; set; }

	public bool online { get; set; }
	public class JsonConverter : ModelConverter<GuildActorInfo>
	{
		protected override fsResult DeSerializeProperty(Dictionary<string, fsData> data, ref GuildActorInfo model, string propName)
		{
			fsResult result = fsResult.Success;
			fsData propData = null;
			if (!data.TryGetValue(propName, out propData)) {
				return result;
			}
			switch (propName) {
			case "faceId":
				model.face = DataHelper.GetFace(Utils.CheckInt(propData.AsInt64));
				break;
			case "titleId":
				model.title = DataHelper.GetTitle(Utils.CheckInt(propData.AsInt64));
				break;
			case "country":
				// A JSON-null country is passed on as an empty string instead of being read with
				// AsString.
				model.country = DataHelper.GetCountry(propData.IsNull ? "" : propData.AsString);
				break;
			default:
				result += base.DeSerializeProperty(data, ref model, propName);
				break;
			}
			return fsResult.Success;
		}
	}
}
