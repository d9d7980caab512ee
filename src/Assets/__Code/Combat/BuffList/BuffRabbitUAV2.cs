/// <summary>
/// Same action as BuffRabbitUAV1, keyed under its own code.
/// </summary>
public class BuffRabbitUAV2 : BuffRabbitUAV1
{
	public BuffRabbitUAV2 ()
	{
		buffCode = "BuffRabbitUAV2";
	}
}
