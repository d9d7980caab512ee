/// <summary>
/// Flagged as stone and shader-changing. Creation resets the role to its stand animation, registers
/// the buff, shows its animation and starts the time-stopped look.
/// </summary>
public class BuffTimeStopped : BuffProcess
{
	public BuffTimeStopped ()
	{
		isStone = true;
		shaderChange = true;
		buffCode = "BuffTimeStopped";
	}

	public override void CreateBuff ()
	{
		combatDelegate.DoPlayRoleAnimation (attack, Constant.ROLE_ANIMATION_STAND);
		combatDelegate.AddBuffToRole (attack, buffCode, this);
		combatDelegate.AddBuffToCombatRole (attack, buffCode, resource.animation, 1);
		combatDelegate.StartTimeStopped (attack);
	}

	/// <summary>
	/// Undoes all three creation steps: the role entry, the animation entry and the time-stopped
	/// look.
	/// </summary>
	public override void RemoveBuff ()
	{
		combatDelegate.RemoveBuffFromRole (attack, buffCode);
		combatDelegate.RemoveBuffFromCombatRole (attack, buffCode);
		combatDelegate.StopTimeStopped (attack);
	}

	/// <summary>
	/// Restores the time-stopped look after the role's shader changes.
	/// </summary>
	public override void OnShaderChange ()
	{
		combatDelegate.StartTimeStopped (attack);
	}
}
