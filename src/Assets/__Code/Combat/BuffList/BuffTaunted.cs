/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class BuffTaunted : BuffProcess
{
	public BuffTaunted ()
	{
		buffCode = "BuffTaunted";
	}
}
