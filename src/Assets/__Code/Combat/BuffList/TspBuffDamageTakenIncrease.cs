/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class TspBuffDamageTakenIncrease : BuffProcess
{
	public TspBuffDamageTakenIncrease ()
	{
		buffCode = "TspBuffDamageTakenIncrease";
	}
}
