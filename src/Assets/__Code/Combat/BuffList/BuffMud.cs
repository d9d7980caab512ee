/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class BuffMud : BuffProcess
{
	public BuffMud ()
	{
		buffCode = "BuffMud";
	}
}
