/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class TspBuffDamageIncrease : BuffProcess
{
	public TspBuffDamageIncrease ()
	{
		buffCode = "TspBuffDamageIncrease";
	}
}
