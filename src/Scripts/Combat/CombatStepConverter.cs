/*
 * Decodes a combat step from JSON and turns its mixed action array into typed action objects. The
 * fsObject attribute routes CombatStepVO through CombatStepConverter. actions is handled here,
 * while randomIndex, statusHash and any other property go to the ModelConverter base. Each
 * action's numeric type field selects the concrete action subclass, and JSON.Decode then fills it
 * from the same item. The resulting list keeps the order of the JSON array.
 */
using System;
using System.Collections.Generic;
using FullSerializer;

[fsObject(Converter = typeof(CombatStepConverter))]
public class CombatStepVO
{
		public CombatStepVO ()
		{

		}

		public List<CombatActionVO> actions { get; set; }
		public int randomIndex { get; set; }
		public string statusHash { get; set; }
}

public class CombatStepConverter : ModelConverter<CombatStepVO>
{
		protected override fsResult DeSerializeProperty (Dictionary<string, fsData> data, ref CombatStepVO model, string propName)
		{
				fsResult result = fsResult.Success;
				fsData value = null;

				// A missing, null or JSON-null property is skipped and reports success, leaving
				// the model value untouched, so actions can remain null.
				if (!data.TryGetValue (propName, out value) || value == null || value.IsNull)
						return result;
				
				switch (propName) {
				case "actions":
						{
								// A new list is created on each call, so earlier contents are
								// replaced rather than appended to.
								model.actions = new List<CombatActionVO> ();
								foreach (var item in value.AsList) {
										// Each item is read as an object; the indexer throws
										// KeyNotFoundException when it has no type key.
										Dictionary<string,fsData> jsonObject = item.AsDictionary;
										// The 64-bit JSON number is narrowed to int before it is
										// compared with the action constants.
										int actionType = (int)jsonObject["type"].AsInt64;
										// The branches are tested top to bottom and the first
										// matching constant wins. A type that matches no constant
										// adds nothing and raises no error, so the step simply
										// ends up with fewer actions. Example: an item whose type
										// equals COMBAT_ACTION_MOVE becomes a CombatActionMoveVO.
										// A new action kind needs its own branch here.
										if (actionType == CombatConstant.COMBAT_ACTION_COMBAT_START)
												model.actions.Add (JSON.Decode<CombatActionCombatStartVO> (item));
										else if (actionType == CombatConstant.COMBAT_ACTION_COMBAT_OVER)
												model.actions.Add (JSON.Decode<CombatActionCombatOverVO> (item));
										else if (actionType == CombatConstant.COMBAT_ACTION_NEW_ROUND)
												model.actions.Add (JSON.Decode<CombatActionNewRoundVO> (item));
										else if (actionType == CombatConstant.COMBAT_ACTION_ROLE_JOIN)
												model.actions.Add (JSON.Decode<CombatActionRoleJoinVO> (item));
										else if (actionType == CombatConstant.COMBAT_ACTION_NEXT_EXECUTOR)
												model.actions.Add (JSON.Decode<CombatActionNextExecutorVO> (item));
										else if (actionType == CombatConstant.COMBAT_ACTION_SYNC_ROLE)
												model.actions.Add (JSON.Decode<CombatActionSyncVO> (item));
										else if (actionType == CombatConstant.COMBAT_ACTION_CLEAN_UP)
												model.actions.Add (JSON.Decode<CombatActionCleanUpVO> (item));
										else if (actionType == CombatConstant.COMBAT_ACTION_GOD)
												model.actions.Add (JSON.Decode<CombatActionGodVO> (item));
										else if (actionType == CombatConstant.COMBAT_ACTION_SERIAL)
												model.actions.Add (JSON.Decode<CombatActionSerialVO> (item));
										else if (actionType == CombatConstant.COMBAT_ACTION_TRAP_JOIN)
												model.actions.Add (JSON.Decode<CombatActionTrapJoinVO> (item));
										else if (actionType == CombatConstant.COMBAT_ACTION_TRAP_REMOVE)
												model.actions.Add (JSON.Decode<CombatActionTrapRemoveVO> (item));
										else if (actionType == CombatConstant.COMBAT_ACTION_SUMMON_RESERVE)
												model.actions.Add (JSON.Decode<CombatActionSummonReserveVO> (item));
										else if (actionType == CombatConstant.COMBAT_ACTION_SYNC_TRAP)
												model.actions.Add (JSON.Decode<CombatActionSyncTrapVO> (item));
										else if (actionType == CombatConstant.COMBAT_ACTION_SIMPLE)
												model.actions.Add (JSON.Decode<CombatActionSimpleVO> (item));
										else if (actionType == CombatConstant.COMBAT_ACTION_LOAD_RESOURCE)
												model.actions.Add (JSON.Decode<CombatActionLoadResourceVO> (item));
										else if (actionType == CombatConstant.COMBAT_ACTION_SURRENDER)
												model.actions.Add (JSON.Decode<CombatActionSurrenderVO> (item));
										else if (actionType == CombatConstant.COMBAT_ACTION_TIMEOUT)
												model.actions.Add (JSON.Decode<CombatActionTimeoutVO> (item));
										else if (actionType == CombatConstant.COMBAT_ACTION_DEFENSE)
												model.actions.Add (JSON.Decode<CombatActionDefenseVO> (item));
										else if (actionType == CombatConstant.COMBAT_ACTION_MOVE)
												model.actions.Add (JSON.Decode<CombatActionMoveVO> (item));
										else if (actionType == CombatConstant.COMBAT_ACTION_WAIT)
												model.actions.Add (JSON.Decode<CombatActionWaitVO> (item));
										else if (actionType == CombatConstant.COMBAT_ACTION_SKILL)
												model.actions.Add (JSON.Decode<CombatActionSkillVO> (item));
										else if (actionType == CombatConstant.COMBAT_ACTION_HINT)
												model.actions.Add (JSON.Decode<CombatActionHintVO> (item));
										else if (actionType == CombatConstant.COMBAT_ACTION_COATTACK)
												model.actions.Add (JSON.Decode<CombatActionCoattackVO> (item));
										else if (actionType == CombatConstant.COMBAT_ACTION_BUFF)
												model.actions.Add (JSON.Decode<CombatActionBuffVO> (item));
										else if (actionType == CombatConstant.COMBAT_ACTION_TRAP)
												model.actions.Add (JSON.Decode<CombatActionTrapVO> (item));
										else if (actionType == CombatConstant.COMBAT_ACTION_EVENT)
												model.actions.Add (JSON.Decode<CombatActionEventVO> (item));
								}
								break;
						}
				default:
						// The base result is merged into result with +=, so its messages reach the
						// caller.
						result += base.DeSerializeProperty (data, ref model, propName);
						break;
				}
				return result;
		}
}
