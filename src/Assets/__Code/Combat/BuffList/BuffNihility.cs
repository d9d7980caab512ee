/// <summary>
/// Registers the buff and starts the role's nihility state; removal unregisters it and stops that
/// state.
/// </summary>
public class BuffNihility : BuffProcess
{
	public BuffNihility ()
	{
		buffCode = "BuffNihility";
	}

	public override void CreateBuff ()
	{
		combatDelegate.AddBuffToRole (attack, buffCode, this);
		combatDelegate.StartNihility (attack);
	}
	
	public override void RemoveBuff ()
	{
		combatDelegate.RemoveBuffFromRole (attack, buffCode);
		combatDelegate.StopNihility (attack);
	}
}
