/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class TspBuffTakeNoDamage : BuffProcess
{
	public TspBuffTakeNoDamage ()
	{
		buffCode = "TspBuffTakeNoDamage";
	}
}
