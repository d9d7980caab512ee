/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class TspBuffStackableCritDamageIncrease : BuffProcess
{
	public TspBuffStackableCritDamageIncrease ()
	{
		buffCode = "TspBuffStackableCritDamageIncrease";
	}
}
