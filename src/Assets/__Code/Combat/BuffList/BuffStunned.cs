/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class BuffStunned : BuffProcess
{
	public BuffStunned ()
	{
		buffCode = "BuffStunned";
	}
}
