/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class BuffParalyzed : BuffProcess
{
	public BuffParalyzed ()
	{
		buffCode = "BuffParalyzed";
	}
}
