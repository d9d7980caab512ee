/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class TspBuffImmuneToAllControl : BuffProcess
{
	public TspBuffImmuneToAllControl ()
	{
		buffCode = "TspBuffImmuneToAllControl";
	}
}
