/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class TspBuffStunned : BuffProcess
{
	public TspBuffStunned ()
	{
		buffCode = "TspBuffStunned";
	}
}
