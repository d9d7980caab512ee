/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class TspBuffTaunt : BuffProcess
{
	public TspBuffTaunt ()
	{
		buffCode = "TspBuffTaunt";
	}
}
