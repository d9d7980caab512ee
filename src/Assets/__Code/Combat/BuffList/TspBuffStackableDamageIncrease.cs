/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class TspBuffStackableDamageIncrease : BuffProcess
{
	public TspBuffStackableDamageIncrease ()
	{
		buffCode = "TspBuffStackableDamageIncrease";
	}
}
