/*
 * Builds a view object for a free fitness slot: hour comes from its begin time, status from the
 * caller.
 */
namespace Assets.Scripts.game.views.vo
{
	public class FitnessIconVO
	{
		public FitnessIconVO ()
		{
		}

		public int hour { get; set; }
		public int status { get; set; }

		public static FitnessIconVO Initialize(FreeFitness freeFitness, int getIconStatus)
		{
			var target = new FitnessIconVO ();
			target.hour = freeFitness.beginTime;
			target.status = getIconStatus;
			return target;
		}
	}
}
