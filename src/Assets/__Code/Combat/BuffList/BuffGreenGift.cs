/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class BuffGreenGift : BuffProcess
{
	public BuffGreenGift ()
	{
		buffCode = "BuffGreenGift";
	}
}
