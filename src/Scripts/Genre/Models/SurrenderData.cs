/*
 * Builds a surrender record from a combat report. InitData stores who surrendered, the current
 * time in milliseconds, the round and the mode type. It then adds one SurrendActor for each side,
 * keyed by the attacker and defender ids taken from LadderUtils. Each SurrendActor copies the
 * actor's score and turns every final role status into a card entry holding the prototype, level
 * and whether it is alive.
 */
using System.Collections.Generic;

public class SurrenderData
{
	public int surrender_actor;
	public long start_time;
	public long surrender_time;
	public int surrender_round;
	public int type; // 0-激斗，1-排位赛
	public Dictionary<string, SurrendActor> actors;

	public static SurrenderData InitData(int actorId, CombatReportVO reportVO, int type)
	{
		SurrenderData data = new SurrenderData {
			surrender_actor = actorId,
			surrender_time = TimeUtil.Milliseconds,
			surrender_round = reportVO.combatStatus.roundUsed,
			type = type,
			actors = new Dictionary<string, SurrendActor>()
		};
		// Dictionary.Add throws if the attacker and defender ids are equal.
		data.actors.Add (LadderUtils.attacker.id, SurrendActor.IniActor (
			LadderUtils.attacker,
			reportVO.CombatInitDataVo.initTeamAttack,
			reportVO.combatStatus.attackTeam
		));
		data.actors.Add (LadderUtils.defender.id, SurrendActor.IniActor (
			LadderUtils.defender,
			reportVO.CombatInitDataVo.initTeamDefense,
			reportVO.combatStatus.defenseTeam
		));
		return data;
	}
}

public class SurrendActor
{
	public int score;
	public List<SurrendStatus> cards;

	public static SurrendActor IniActor(RaceActor actor, CombatInitTeamVO initTeamVo, List<CombatRoleFinalStatusVO> statusVos)
	{
		SurrendActor surrendActor = new SurrendActor {
			score = actor.score,
			cards = new List<SurrendStatus>()
		};

		foreach (CombatRoleFinalStatusVO statusVo in statusVos) {
			SurrendStatus card = new SurrendStatus {
				card = statusVo.prototypeId,
			};
			// The level comes from the initial team member with the same role id; when none
			// matches, level stays 0.
			CombatInitRoleVO roleData = initTeamVo.members.Find (x => x.id == statusVo.id);
			if (roleData != null) {
				card.level = roleData.level;
			}
			// Any hp other than exactly 0 counts as alive.
			card.alive = (statusVo.hp == 0) ? false : true;
			surrendActor.cards.Add (card);
		}
		return surrendActor;
	}
}

public class SurrendStatus
{
	public int card;
	public int level;
	public bool alive;
}
