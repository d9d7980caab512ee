/// <summary>
/// Flagged as stone and shader-changing. Creation plays a sound, resets the role to its stand
/// animation, registers the buff and starts the gray stone look. Removal unregisters the buff and
/// stops that look.
/// </summary>
public class BuffPetrified : BuffProcess
{
	public BuffPetrified ()
	{
		isStone = true;
		shaderChange = true;
		buffCode = "BuffPetrified";
	}

	public override void CreateBuff ()
	{
		combatDelegate.PlaySound (attack, "medusa_buff_petrified");
		combatDelegate.DoPlayRoleAnimation (attack, Constant.ROLE_ANIMATION_STAND);
		combatDelegate.AddBuffToRole (attack, buffCode, this);
		combatDelegate.StartStoneGray (attack);
	}

	public override void RemoveBuff ()
	{
		combatDelegate.RemoveBuffFromRole (attack, buffCode);
		combatDelegate.StopStoneGray (attack);
	}

	/// <summary>
	/// Reapplies the gray stone look after the role's shader changes.
	/// </summary>
	public override void OnShaderChange ()
	{
		combatDelegate.StartStoneGray (attack);
	}
}
