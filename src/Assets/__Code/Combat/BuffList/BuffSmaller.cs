/// <summary>
/// Registers the buff and calls the shrink routine with roleScale; removal unregisters it and stops
/// the shrink.
/// </summary>
public class BuffSmaller : BuffProcess
{
	/// <summary>
	/// Set to 1.0 in the constructor, so the shrink routine is called at full scale.
	/// </summary>
	float roleScale = 1f;
	
	public BuffSmaller ()
	{
		buffCode = "BuffSmaller";
		roleScale = 1.0f;
	}
	
	public override void CreateBuff ()
	{
		combatDelegate.AddBuffToRole (attack, buffCode, this);
		combatDelegate.StartSmaller (attack, roleScale);
	}
	
	public override void RemoveBuff ()
	{
		combatDelegate.RemoveBuffFromRole (attack, buffCode);
		combatDelegate.StopSmaller (attack);
	}
}
