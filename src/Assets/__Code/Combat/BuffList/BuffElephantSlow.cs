/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class BuffElephantSlow : BuffProcess
{
	public BuffElephantSlow ()
	{
		buffCode = "BuffElephantSlow";
	}
}
