/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class BuffTeeth3 : BuffProcess
{
	public BuffTeeth3 ()
	{
		buffCode = "BuffTeeth3";
	}
}
