/// <summary>
/// Holds per-level configuration for the actor. GetNext and GetPrevious fetch the neighbouring rows
/// through DataHelper using level plus or minus one.
/// </summary>
public class ActorLevel : CModel
{
		public int level { get; set; }
		
		public int exp { get; set; }
		
		public int fitness { get; set; }
		
		public int levelFitnessBonus { get; set; }

		public int maxMercenaryLevel { get; set; }

		public string awardCode { get; set; }

		public ActorLevel GetNext ()
		{
				return DataHelper.GetActorLevel (level + 1);
		}

		public ActorLevel GetPrevious ()
		{
				return DataHelper.GetActorLevel (level - 1);
		}

}
