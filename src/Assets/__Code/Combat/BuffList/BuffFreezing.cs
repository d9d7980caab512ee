/// <summary>
/// Flagged as stone and shader-changing. Creation plays a sound, resets the role to its stand
/// animation, registers the buff and starts the frozen look, which removal stops.
/// </summary>
public class BuffFreezing : BuffProcess
{
	public BuffFreezing ()
	{
		isStone = true;
		shaderChange = true;
		buffCode = "BuffFreezing";
	}

	public override void CreateBuff ()
	{
		combatDelegate.PlaySound (attack, "frostarcher_buff_freezing");
		combatDelegate.DoPlayRoleAnimation (attack, Constant.ROLE_ANIMATION_STAND);
		combatDelegate.AddBuffToRole (attack, buffCode, this);
		combatDelegate.StartFrozen (attack);
	}

	public override void RemoveBuff ()
	{
		combatDelegate.RemoveBuffFromRole (attack, buffCode);
		combatDelegate.StopFrozen (attack);
	}

	/// <summary>
	/// Reapplies the frozen look when the role's shader is changed.
	/// </summary>
	public override void OnShaderChange ()
	{
		combatDelegate.StartFrozen (attack);
	}
}
