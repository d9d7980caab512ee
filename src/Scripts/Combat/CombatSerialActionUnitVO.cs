/*
 * Serial action unit that holds an element reference and nested hits, each hit a unit of the same
 * shape.
 */
using System.Collections.Generic;

public class CombatSerialActionUnitVO
{
		public CombatSerialElementVO u;
		public int o;
		public int n;
		public int b;
		public bool om;
		public List<CombatSerialActionUnitVO> hits;

		public CombatSerialActionUnitVO ()
		{
				
		}
}
