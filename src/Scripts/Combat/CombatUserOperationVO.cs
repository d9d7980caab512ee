/// <summary>
/// User decision tagged with the sequence number sn.
/// </summary>
public class CombatUserOperationVO
{
		public int sn;
		public CombatDecisionVO decision;
		
		public CombatUserOperationVO ()
		{
				
		}
}
