/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class BuffTeeth2 : BuffProcess
{
	public BuffTeeth2 ()
	{
		buffCode = "BuffTeeth2";
	}
}
