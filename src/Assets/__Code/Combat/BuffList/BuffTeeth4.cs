/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class BuffTeeth4 : BuffProcess
{
	public BuffTeeth4 ()
	{
		buffCode = "BuffTeeth4";
	}
}
