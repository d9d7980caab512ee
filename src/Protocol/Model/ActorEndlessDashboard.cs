/*
 * Holds the endless-mode dashboard: reset time, chapters, reward chest, status, active combat, a
 * bonus flag and predefined chests by string key. Its converter customizes only chapters, whose
 * JSON object keys are strings parsed to int by Utils.CheckInt; each value is decoded as an
 * ActorEndlessChapter. Other properties go to the base converter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FullSerializer;

[fsObject(Converter = typeof(JsonConverter))]
public class ActorEndlessDashboard : Model
{
	public const string ACTOR_ENDLESS_WAR_COMBAT_START = "ACTOR_ENDLESS_WAR_COMBAT_START";
	public const string ACTOR_ENDLESS_DASHBOARD_CHANGED = "ACTOR_ENDLESS_DASHBOARD_CHANGED";
	public const string ACTOR_ENDLESS_WAR_COMBAT_REPORT_CHANGED = "ACTOR_ENDLESS_WAR_COMBAT_REPORT_CHANGED";
	public const string ACTOR_ENDLESS_WAR_COMBAT_REPORT_CLOSED = "ACTOR_ENDLESS_WAR_COMBAT_REPORT_CLOSED";

	public long lastResetTime { get; set; }
	public Dictionary<int, ActorEndlessChapter> chapters { get; set; }
	public ActorChest chest { get; set; }
	public int status { get; set; }
	public ActorEndlessCombat combat { get; set; }
	public bool bonusChance { get; set; }
	public Dictionary<string, ActorPredefinedChestVO> predefinedChests { get; set; }
	class JsonConverter : ModelConverter<ActorEndlessDashboard> {
		protected override fsResult DeSerializeProperty(Dictionary<string, fsData> data, ref ActorEndlessDashboard model, string propName) {
			var result = fsResult.Success;
			fsData v = null;
			// Missing or JSON-null properties return success without touching the model, so
			// chapters stays null when absent.
			if (!data.TryGetValue(propName, out v) || v == null || v.IsNull) {
				return result;
			}
			switch (propName) {
				case "chapters":
					model.chapters = JSON.Map(v.AsDictionary, Utils.CheckInt<string>, JSON.Decode<ActorEndlessChapter>);
					break;
				default:
					result += base.DeSerializeProperty(data, ref model, propName);
					break;
			}
			return result;
		}
	}
}
