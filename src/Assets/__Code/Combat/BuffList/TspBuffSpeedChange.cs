/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class TspBuffSpeedChange : BuffProcess
{
	public TspBuffSpeedChange ()
	{
		buffCode = "TspBuffSpeedChange";
	}
}
