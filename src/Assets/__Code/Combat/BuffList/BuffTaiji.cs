/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class BuffTaiji : BuffProcess
{
	public BuffTaiji ()
	{
		buffCode = "BuffTaiji";
	}
}
