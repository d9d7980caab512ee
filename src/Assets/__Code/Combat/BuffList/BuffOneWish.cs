/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class BuffOneWish : BuffProcess
{
	public BuffOneWish ()
	{
		buffCode = "BuffOneWish";
	}
}
