/// <summary>
/// Pvp game rules, with field initializers giving default round limits, think times, timeout limits
/// and animation time.
/// </summary>
public class CombatInitPvpGameRuleVO
{
		public int roundLimit = 9;
		public int thinkTimeTotal = 180000;
		public int thinkTimeOnce = 15000;
		public int autoModeThinkTime = 3000;
		public int maxContinuouslyTimeoutTimes = 3;
		public int maxAnimationTime = 10000;
		
		public CombatInitPvpGameRuleVO ()
		{
				
		}
}
