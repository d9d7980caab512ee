/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class BuffYellowGift : BuffProcess
{
	public BuffYellowGift ()
	{
		buffCode = "BuffYellowGift";
	}
}
