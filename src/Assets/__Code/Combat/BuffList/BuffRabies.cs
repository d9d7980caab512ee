/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class BuffRabies : BuffProcess
{
	public BuffRabies ()
	{
		buffCode = "BuffRabies";
	}
}
