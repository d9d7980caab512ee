/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class BuffYellowCard : BuffProcess
{
	public BuffYellowCard ()
	{
		buffCode = "BuffYellowCard";
	}
}
