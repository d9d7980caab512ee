/// <summary>
/// Counter starts at 0 and is raised per taker by the hurt effects.
/// </summary>
public class TspBuffPoison : BuffProcess
{
	public TspBuffPoison ()
	{
		actionCount = 0;
		buffCode = "TspBuffPoison";
	}

	public override void PlayEffect (CombatActionBuffVO action)
	{
		base.PlayEffect (action);
		CreateAttackSfx ("medusa_attack_arrow_hurt");
		SkillBuffChanges ();
	}
}
