/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class TspBuffRabies : BuffProcess
{
	public TspBuffRabies ()
	{
		buffCode = "TspBuffRabies";
	}
}
