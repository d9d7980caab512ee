/*
 * Weekly event combat history plus open conditions. WeeklyEventHistory wraps a response code,
 * message and list of combats. Each combat entry stores both racers and their teams, and its actor
 * and enemy properties decide which side is the local player by comparing ids with GameData.actor.
 * WeeklyEventOpenCondition holds a level and amount requirement.
 */
using System.Collections.Generic;

[JsonFx.Json.JsonOptIn]
public class WeeklyEventHistory
{
	public WeeklyEventHistory() {}
	public int code { get; set; }
	public string message { get; set; }
	public List<WeeklyEventHistoryVo> combats {	get; set; }
}

[JsonFx.Json.JsonOptIn]
public class WeeklyEventHistoryVo
{
	public WeeklyEventHistoryVo() {}
	public string gameId { get; set; }
	public long time { get; set; }
	public int subtype { get; set; }
	public string activityId { get; set; }
	public RaceActor attacker { get; set; }
	public RaceActor defender { get; set; }
	public CombatResultTeam attackerTeam { get; set; }
	public CombatResultTeam defenderTeam { get; set; }
	public string combatStatistic { get; set; }

	public long winnerId { get; set; }

	public RaceActor actor {
		get {
			// When the attacker's id matches the local actor, actor is the attacker and enemy is
			// the defender. Otherwise, including when neither side matches, actor is the defender
			// and enemy is the attacker.
			return attacker.id.CheckLong () == GameData.actor.id ? attacker : defender;
		}
	}

	public RaceActor enemy {
		get {
			return attacker.id.CheckLong () != GameData.actor.id ? attacker : defender;
		}
	}
}

[JsonFx.Json.JsonOptIn]
public class WeeklyEventOpenCondition : CModel
{
	public WeeklyEventOpenCondition() {}
	public int level { get; set; }
	public int amount { get; set; }
}
