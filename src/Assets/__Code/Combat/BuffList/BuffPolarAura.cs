/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class BuffPolarAura : BuffProcess
{
	public BuffPolarAura ()
	{
		buffCode = "BuffPolarAura";
	}
}
