/// <summary>
/// Buff whose behaviour comes entirely from BuffProcess, keyed by its code.
/// </summary>
public class BuffEnergyShield : BuffProcess
{
	public BuffEnergyShield ()
	{
		buffCode = "BuffEnergyShield";
	}
}
