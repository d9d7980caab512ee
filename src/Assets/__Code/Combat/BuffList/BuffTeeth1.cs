/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class BuffTeeth1 : BuffProcess
{
	public BuffTeeth1 ()
	{
		buffCode = "BuffTeeth1";
	}
}
