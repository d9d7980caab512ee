/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class BuffShieldOfWind : BuffProcess
{
	public BuffShieldOfWind ()
	{
		buffCode = "BuffShieldOfWind";
	}
}
