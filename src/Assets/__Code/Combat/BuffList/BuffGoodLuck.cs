/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class BuffGoodLuck : BuffProcess
{
	public BuffGoodLuck ()
	{
		buffCode = "BuffGoodLuck";
	}
}
