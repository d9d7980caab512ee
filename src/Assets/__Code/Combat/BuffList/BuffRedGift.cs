/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class BuffRedGift : BuffProcess
{
	public BuffRedGift ()
	{
		buffCode = "BuffRedGift";
	}
}
