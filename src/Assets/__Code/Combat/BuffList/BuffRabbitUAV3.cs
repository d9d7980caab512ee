/// <summary>
/// Same action as BuffRabbitUAV1, keyed under its own code.
/// </summary>
public class BuffRabbitUAV3 : BuffRabbitUAV1
{
	public BuffRabbitUAV3 ()
	{
		buffCode = "BuffRabbitUAV3";
	}
}
