/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class BuffImmuneToControl : BuffProcess
{
	public BuffImmuneToControl ()
	{
		buffCode = "BuffImmuneToControl";
	}
}
