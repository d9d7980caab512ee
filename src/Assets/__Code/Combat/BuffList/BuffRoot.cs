/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class BuffRoot : BuffProcess
{
	public BuffRoot ()
	{
		buffCode = "BuffRoot";
	}
}
