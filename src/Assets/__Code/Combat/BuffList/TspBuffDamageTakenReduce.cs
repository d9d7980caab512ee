/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class TspBuffDamageTakenReduce : BuffProcess
{
	public TspBuffDamageTakenReduce ()
	{
		buffCode = "TspBuffDamageTakenReduce";
	}
}
