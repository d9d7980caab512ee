/*
 * Stored combat report: operations, final status, and the setup and step data as strings.
 * CombatInitDataVo decodes the setup JSON again on every read.
 */
using System.Collections.Generic;

public class CombatReportVO
{
		public string logicVersion = "0.0.0.0";
		public List<string> userOperations;
		public CombatStatusVO combatStatus;
		public string combatInitData;
		public string combatStepList;

		public CombatInitDataVO CombatInitDataVo
		{
				get
				{
						return JSON.Decode<CombatInitDataVO>(combatInitData);
				}
		}
}
