/*
 * Holds the arena dashboard. While deserializing, it links each unit of the player's record combat
 * form to a stage mercenary built from the actor's own mercenary data. Only the record needs
 * custom handling; other properties go to the base converter, and missing or null ones are left
 * unset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FullSerializer;

[fsObject(Converter = typeof(JsonConverter))]
public class ActorArenaDashboard : Model {
	public const string ARENA_DASHBOARD_CHANGED = "arena_dashboard_changed";
	public const string ARENA_DEFENSE_FORM_CHANGED = "arena_defense_form_changed";
	public const string ARENA_COMBAT_REPORT_CLOSED = "arena_combat_report_closed";
	public int siteId { get; set; }
	public ActorArenaRecord record { get; set; }
	public List<ActorArenaInfo> rivals { get; set; }
	public ArenaDailyRankingChest chest { get; set; }
	/// <summary>
	/// Looked up from siteId on every access rather than stored.
	/// </summary>
	public Site site { get { return DataHelper.GetSite(siteId); } }
	class JsonConverter : ModelConverter<ActorArenaDashboard> {
		protected override fsResult DeSerializeProperty(Dictionary<string, fsData> data, ref ActorArenaDashboard model, string propName) {
			var result = fsResult.Success;
			fsData v = null;
			// A missing or JSON-null property returns success early, so the model keeps its
			// default for it.
			if (!data.TryGetValue(propName, out v) || v == null || v.IsNull) {
				return result;
			}
			switch (propName) {
				case "record":
					model.record = JSON.Decode<ActorArenaRecord>(v);
					if (model.record.combatForm.form != null) {
						// Units reference mercenaries by id only, and each is resolved through
						// GameData.actor, so that actor data must be loaded before the record is
						// decoded.
						foreach (CombatFormUnit unit in model.record.combatForm.form) {
							ActorMercenary actorMercenary = GameData.actor.GetActorMercenary(unit.mercenaryId);
							unit.mercenary = StageActorMercenary.TransformFromActorMercenary(actorMercenary);
						}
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

public class ActorArenaInfo {
	public ActorCombatForm combatForm { get; set; }
	public int currentRanking { get; set; }
	public int totalWinCount { get; set; }
}

public class ActorArenaRecord : ActorArenaInfo {
	public int highestRanking { get; set; }
	public int todayChallengeCount { get; set; }
	public int todayCDResetCount { get; set; }
	public long cdTime { get; set; }
}
