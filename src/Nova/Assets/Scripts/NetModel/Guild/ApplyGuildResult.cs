/*
 * Reply to a guild application: a status, the actor's guild and the actor's guild record. The
 * custom converter skips missing or JSON-null properties and decodes actorGuild from a nested JSON
 * string. It passes status, guildRecord and any other property to the base ModelConverter.
 */
using System;
using System.Collections.Generic;
using FullSerializer;

[fsObject(Converter = typeof(JsonConverter))]
public class ApplyGuildResult
{
	public ApplyGuildResult()
	{
	}

	public int status { get; set; }

	public ActorGuild actorGuild { get; set; }

	public ActorGuildRecord guildRecord { get; set; }

	private class JsonConverter : ModelConverter<ApplyGuildResult>
	{
		protected override fsResult DeSerializeProperty(Dictionary<string, fsData> data, ref ApplyGuildResult model, string propName)
		{
			fsResult result = fsResult.Success;
			fsData propData = null;
			if (!data.TryGetValue(propName, out propData) || propData == null || propData.IsNull) {
				return result;
			}
			switch (propName) {
			case "actorGuild":
				model.actorGuild = JSON.Decode<ActorGuild>(propData.AsString);
				break;
			default:
				result += base.DeSerializeProperty(data, ref model, propName);
				break;
			}
			return fsResult.Success;
		}
	}
}
