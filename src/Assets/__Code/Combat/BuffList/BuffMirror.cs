/// <summary>
/// Registers the buff and starts the role's mirror state; removal unregisters it and stops that
/// state.
/// </summary>
public class BuffMirror : BuffProcess
{
	public BuffMirror ()
	{
		buffCode = "BuffMirror";
	}

	public override void CreateBuff ()
	{
		combatDelegate.AddBuffToRole (attack, buffCode, this);
		combatDelegate.StartMirror (attack);
	}
	
	public override void RemoveBuff ()
	{
		combatDelegate.RemoveBuffFromRole (attack, buffCode);
		combatDelegate.StopMirror (attack);
	}
}
