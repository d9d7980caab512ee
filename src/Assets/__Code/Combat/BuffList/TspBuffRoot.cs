/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class TspBuffRoot : BuffProcess
{
	public TspBuffRoot ()
	{
		buffCode = "TspBuffRoot";
	}
}
