/*
 * Builds the team description that seeds a combat, with one static factory per kind of battle.
 * Each factory maps units to CombatInitRoleVO entries and sets their positions, either from each
 * unit or from a formation string. It also turns the site's attacker or defender base Vector2
 * tiles into integer ICoord values for formationArea. Team ids come from the attack or defense
 * constants, except in CreateCombatTeam, which uses the actor id. The trial and mine factories
 * look mercenaries up by id and level. The pvp factory also applies the weekly activity level
 * rules to both members and reserves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CombatInitTeamVO
{
		public int id {get;set;}
		public string displayName {get;set;}
		public bool useAIDecider {get;set;}
		public List<CombatInitRoleVO> members {get;set;}
		public List<CombatInitReserveRoleVO> reserveMembers {get;set;}
		public int maxMember {get;set;}
		public List<ICoord> formationArea {get;set;}

		/// <summary>
		/// Fills only members. id, displayName, formationArea, reserves and maxMember keep their
		/// default values.
		/// </summary>
		public static CombatInitTeamVO TransformFromCombatTeamMembers(List<CombatTeamMember> teamMembers)
		{
				CombatInitTeamVO vo = new CombatInitTeamVO();
				vo.members = teamMembers.Map(m =>
				{
						return new CombatInitRoleVO().TransformFromCombatTeamMember(m);
				});
				return vo;
		}

		/// <summary>
		/// When useSelfMercenary is true, the mercenary is taken from the current actor's own
		/// roster by unit.mercenaryId; otherwise the one carried on the unit is used. A null
		/// displayName falls back to the actor's name.
		/// </summary>
		public static CombatInitTeamVO CreateAttackTeam(List<CombatFormUnit> units, Site site, bool useSelfMercenary = true, string displayName = null, bool useAIDecider = false)
		{
				CombatInitTeamVO vo = new CombatInitTeamVO();
				vo.id = CombatConstant.COMBAT_TEAM_TYPE_ATTACK;
				vo.displayName = displayName != null ? displayName : GameData.actor.name;
				vo.useAIDecider = useAIDecider;
				vo.members = units.Map((CombatFormUnit unit) =>
				{
						ActorMercenary mercenary = useSelfMercenary ? GameData.actor.GetActorMercenary(unit.mercenaryId) : unit.mercenary;
						CombatInitRoleVO role = new CombatInitRoleVO().TransformFromActorMercenary(mercenary) as CombatInitRoleVO;
						role.x = unit.x;
						role.y = unit.y;
						return role;
				});
				vo.formationArea = site.siteMap.attackerBase.Map((Vector2 val) => new ICoord(Utils.CheckInt(val.x),Utils.CheckInt(val.y)));
				return vo;
		}

		public static CombatInitTeamVO CreateTrialAttackTeam(List<CombatFormUnit> units, Site site)
		{
				CombatInitTeamVO vo = new CombatInitTeamVO();
				vo.id = CombatConstant.COMBAT_TEAM_TYPE_ATTACK;
				vo.useAIDecider = false;
				vo.members = units.Map((CombatFormUnit unit) =>
				{
						// The third argument is true in the attack-side factories and false in the
						// defense-side ones.
						CombatInitRoleVO role = new CombatInitRoleVO().TransformFromMercenary(DataHelper.GetMercenary(unit.mercenaryId), DataHelper.GetMercenaryLevel(unit.mercenaryId, unit.level),true) as CombatInitRoleVO;
						role.x = unit.x;
						role.y = unit.y;
						return role;

				});
				vo.formationArea = site.siteMap.attackerBase.Map((Vector2 val) => new ICoord(Utils.CheckInt(val.x),Utils.CheckInt(val.y)));
				return vo;
		}

		public static CombatInitTeamVO CreateTrialDefenseTeam(List<CombatFormUnit> units, Site site)
		{
				CombatInitTeamVO vo = new CombatInitTeamVO();
				vo.id = CombatConstant.COMBAT_TEAM_TYPE_DEFENSE;
				vo.useAIDecider = true;
				vo.members = units.Map((CombatFormUnit unit) =>
				{
						CombatInitRoleVO role = new CombatInitRoleVO().TransformFromMercenary(DataHelper.GetMercenary(unit.mercenaryId), DataHelper.GetMercenaryLevel(unit.mercenaryId, unit.level),false) as CombatInitRoleVO;
						role.x = unit.x;
						role.y = unit.y;
						return role;
				});
				vo.formationArea = site.siteMap.defenderBase.Map((Vector2 val) => new ICoord(Utils.CheckInt(val.x),Utils.CheckInt(val.y)));
				return vo;
		}

		public static CombatInitTeamVO CreateMineAttackTeam(List<CombatFormUnit> units, Site site)
		{
				CombatInitTeamVO vo = new CombatInitTeamVO();
				vo.id = CombatConstant.COMBAT_TEAM_TYPE_ATTACK;
				vo.useAIDecider = false;
				vo.members = units.Map((CombatFormUnit unit) =>
				{
						CombatInitRoleVO role = new CombatInitRoleVO().TransformFromMercenary(DataHelper.GetMercenary(unit.mercenaryId), DataHelper.GetMercenaryLevel(unit.mercenaryId, unit.level),true) as CombatInitRoleVO;
						role.x = unit.x;
						role.y = unit.y;
						return role;
				});
				// Only the two mine factories set maxMember, each from the site's limit for its
				// side. The other factories leave it at 0.
				vo.maxMember = site.attackerMemberLimit;
				vo.formationArea = site.siteMap.attackerBase.Map((Vector2 val) => new ICoord(Utils.CheckInt(val.x),Utils.CheckInt(val.y)));
				return vo;
		}

		public static CombatInitTeamVO CreateMineDefenseTeam(List<CombatFormUnit> units, Site site)
		{
				CombatInitTeamVO vo = new CombatInitTeamVO();
				vo.id = CombatConstant.COMBAT_TEAM_TYPE_DEFENSE;
				vo.useAIDecider = true;
				vo.members = units.Map((CombatFormUnit unit) =>
				{
						CombatInitRoleVO role = new CombatInitRoleVO().TransformFromMercenary(DataHelper.GetMercenary(unit.mercenaryId), DataHelper.GetMercenaryLevel(unit.mercenaryId, unit.level),false) as CombatInitRoleVO;
						role.x = unit.x;
						role.y = unit.y;
						return role;
				});
				vo.maxMember = site.defenderMemberLimit;
				vo.formationArea = site.siteMap.defenderBase.Map((Vector2 val) => new ICoord(Utils.CheckInt(val.x),Utils.CheckInt(val.y)));
				return vo;
		}

		public static CombatInitTeamVO CreateCombatTeam(CombatInitPvpTeamVO pvpTeamVO, Site site, bool isAttacker,bool useAIDecider = false)
		{
				CombatInitTeamVO vo = new CombatInitTeamVO();
				// Convert.ToInt32 throws OverflowException if the long actor id is outside the int
				// range.
				vo.id = Convert.ToInt32(pvpTeamVO.actorId);
				vo.displayName = pvpTeamVO.displayName;
				vo.useAIDecider = useAIDecider;
				vo.members = pvpTeamVO.members.Map((unit) => 
				{
						Mercenary mercenary = DataHelper.GetMercenary(unit.prototypeId);
						// PRETEST forces level 15 before the activity rules run.
						int level = LadderUtils.PRETEST ? 15 :unit.level;
						//-----------活动武将处理
						if (ActivityWeekly.activity && ActivityWeekly.activityMode is ModeCap) {
							var activityCap = ActivityWeekly.activityMode as ModeCap;
							var origLevel = activityCap.cap;
							if(activityCap.@fixed != 0){
								origLevel = activityCap.@fixed;
								if(level != activityCap.@fixed)
									level = activityCap.@fixed;
							}else if(level > activityCap.cap){
								level = activityCap.cap;
							}
							if(activityCap.monsterIds != null){
								foreach(var monsterId in activityCap.monsterIds){
									if(unit.prototypeId == monsterId){
										level = origLevel;
									}
								}
							}
							if(activityCap.fixedMonsterIds != null){
								foreach(var monsterId in activityCap.fixedMonsterIds){
									if(unit.prototypeId == monsterId){
										level = origLevel;
									}
								}
							}
						}
						Log.Warn("ActivityWeekly",ActivityWeekly.activity,level);
						MercenaryLevel mercenaryLevel = DataHelper.GetMercenaryLevel(unit.prototypeId, level);
						CombatInitRoleVO role = new CombatInitRoleVO().TransformFromMercenary(mercenary,mercenaryLevel,isAttacker) as CombatInitRoleVO;
						return role;
				});
				// formation holds "prototypeId|x|y" entries joined by ';'. Each entry positions
				// the first member whose prototypeId matches, and entries with no match are
				// ignored. Members without an entry keep their default x and y. Fields are parsed
				// with Convert.ToInt32, which throws on non-numeric text.
				var formationArray = pvpTeamVO.formation.Split(';');
				foreach(var pxy in formationArray)
				{
						var p = pxy.Split('|');
						CombatInitRoleVO role = vo.members.Find((CombatInitRoleVO member) => { return member.prototypeId == Convert.ToInt32(p[0]);});
						if(role != null)
						{
								role.x = Convert.ToInt32(p[1]);
								role.y = Convert.ToInt32(p[2]);
						}
				}
				// Reserves go through the same level rules but become CombatInitReserveRoleVO
				// entries and are given no position.
				vo.reserveMembers = pvpTeamVO.reserveMembers.Map((unit) => 
				{
						Mercenary mercenary = DataHelper.GetMercenary(unit.prototypeId);
						int level = LadderUtils.PRETEST ? 15 :unit.level;
						//-----------活动武将处理
						if (ActivityWeekly.activity && ActivityWeekly.activityMode is ModeCap) {
							var activityCap = ActivityWeekly.activityMode as ModeCap;
							var origLevel = activityCap.cap;
							if(activityCap.@fixed != 0){
								origLevel = activityCap.@fixed;
								if(level != activityCap.@fixed)
									level = activityCap.@fixed;
							}else if(level > activityCap.cap){
								level = activityCap.cap;
							}
							if(activityCap.monsterIds != null){
								foreach(var monsterId in activityCap.monsterIds){
									if(unit.prototypeId == monsterId){
										level = origLevel;
									}
								}
							}
							if(activityCap.fixedMonsterIds != null){
								foreach(var monsterId in activityCap.fixedMonsterIds){
									if(unit.prototypeId == monsterId){
										level = origLevel;
									}
								}
							}
						}
						Log.Warn("ActivityWeekly",ActivityWeekly.activity,level);
						MercenaryLevel mercenaryLevel = DataHelper.GetMercenaryLevel(unit.prototypeId, level);
						CombatInitReserveRoleVO role = new CombatInitReserveRoleVO().TransformFromMercenary(mercenary,mercenaryLevel,isAttacker);
						return role;
				});
				// isAttacker decides which base of the site map becomes the formation area.
				if(isAttacker)
						vo.formationArea = site.siteMap.attackerBase.Map((Vector2 val) => new ICoord(Utils.CheckInt(val.x),Utils.CheckInt(val.y)));
				else
						vo.formationArea = site.siteMap.defenderBase.Map((Vector2 val) => new ICoord(Utils.CheckInt(val.x),Utils.CheckInt(val.y)));
				return vo;
		}
}
