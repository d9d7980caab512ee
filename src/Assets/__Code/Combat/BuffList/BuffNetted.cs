/// <summary>
/// Shows the resource animation as a model at the role's bottom point; default removal clears the
/// same key.
/// </summary>
public class BuffNetted : BuffProcess
{
	public BuffNetted ()
	{
		buffCode = "BuffNetted";
	}

	public override void CreateBuff ()
	{
		combatDelegate.AddBuffToRole (attack, buffCode, this);
		combatDelegate.AddBuffToCombatRoleByModel (attack, buffCode, resource.animation, "start1", "bottom_center_point");
	}
}
