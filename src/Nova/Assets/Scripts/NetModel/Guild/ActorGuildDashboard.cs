/*
 * Guild dashboard decoded from JSON through a custom FullSerializer converter, with two event-name
 * constants and a lookup of the current actor's own member record. The converter handles record,
 * actorGuild and guilds itself and passes every other property to the base ModelConverter.
 * actorGuild and guilds arrive as JSON text inside a string and are decoded a second time, while
 * record is decoded straight from the structured data.
 */
using System;
using System.Collections.Generic;
using FullSerializer;

[fsObject(Converter = typeof(JsonConverter))]
public class ActorGuildDashboard : Model
{
	public const string GUILD_DASHBOARD_CHANGED = "GUILD_DASHBOARD_CHANGED";
	public const string MAIN_GUILD_DASHBOARD_CHANGED = "MAIN_GUILD_DASHBOARD_CHANGED";

	public ActorGuildDashboard()
	{
	}

	public ActorGuildRecord record { get; set; }

	public GuildSearchResult guilds { get; set; }

	public ActorGuild actorGuild { get; set; }

	public List<ActorGuildMercenaryRecord> mercenaries { get; set; }

	public IntJsonMap<GuildDonationConfig> configs { get; set; }

	public List<int> appliedGuildIds { get; set; }

	public PvpCombatGame combatGame { get; set; }

	public GuildFriendlyBattleDashboard friendlyBattleDashboard { get; set; }

	/// <summary>
	/// Returns null when actorGuild or its members are missing, or when the actor is not a member.
	/// The actor's long id is cast to int before the lookup.
	/// </summary>
	public ActorGuildRecord actorGuildRecord {
		get {
			ActorGuildRecord actorGuildRecord = null;
			if (actorGuild != null && actorGuild.members != null) {
				actorGuild.members.TryGetValue ((int)GameData.actor.id, out actorGuildRecord);
			}
			return actorGuildRecord;
		}
	}

	private class JsonConverter : ModelConverter<ActorGuildDashboard>
	{
		protected override fsResult DeSerializeProperty(Dictionary<string, fsData> data, ref ActorGuildDashboard model, string propName)
		{
			fsResult result = fsResult.Success;
			fsData propData = null;
			// Absent or JSON-null properties are skipped, so the model keeps its current value for
			// them.
			if (!data.TryGetValue(propName, out propData) || propData == null || propData.IsNull) {
				return result;
			}
			switch (propName) {
			case "record":
				model.record = JSON.Decode<ActorGuildRecord>(propData);
				break;
			case "actorGuild":
				model.actorGuild = JSON.Decode<ActorGuild>(propData.AsString);
				break;
			case "guilds":
				model.guilds = JSON.Decode<GuildSearchResult>(propData.AsString);
				break;
			default:
				result += base.DeSerializeProperty(data, ref model, propName);
				break;
			}
			return result;
		}
	}
}
