/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class BuffThreeWishes : BuffProcess
{
	public BuffThreeWishes ()
	{
		buffCode = "BuffThreeWishes";
	}
}
