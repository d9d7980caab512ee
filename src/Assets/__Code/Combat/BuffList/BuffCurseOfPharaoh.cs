/// <summary>
/// Restarts its action counter, then plays a hurt effect on each taker and applies buff changes.
/// </summary>
public class BuffCurseOfPharaoh : BuffProcess
{
	public BuffCurseOfPharaoh ()
	{
		buffCode = "BuffCurseOfPharaoh";
	}
	
	public override void PlayEffect (CombatActionBuffVO action)
	{
		actionCount = 0;
		base.PlayEffect (action);
		CreateAttackSfx ("mummypharaoh_buff_curse_death");
		SkillBuffChanges ();
	}
}
