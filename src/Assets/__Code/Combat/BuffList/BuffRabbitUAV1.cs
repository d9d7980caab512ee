/// <summary>
/// After the default action processing, it puts the buff into the defense state. It then releases
/// its single unit, so the action ends at once.
/// </summary>
public class BuffRabbitUAV1 : BuffProcess
{
	public BuffRabbitUAV1 ()
	{
		buffCode = "BuffRabbitUAV1";
	}

	public override void PlayEffect (CombatActionBuffVO action)
	{
		base.PlayEffect (action);
		combatDelegate.SetBuffState (attack, buffCode, BuffState.defense);
		SetActionCount (-1, "BuffRabbitUAV defense end");
	}
}
