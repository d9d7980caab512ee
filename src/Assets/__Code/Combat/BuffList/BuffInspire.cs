/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class BuffInspire : BuffProcess
{
	public BuffInspire ()
	{
		buffCode = "BuffInspire";
	}
}
