/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class BuffDrumOfDeath : BuffProcess
{
	public BuffDrumOfDeath ()
	{
		buffCode = "BuffDrumOfDeath";
	}
}
