/// <summary>
/// No overrides; base methods add and remove an overlay keyed by buffCode.
/// </summary>
public class BuffTwoWishes : BuffProcess
{
	public BuffTwoWishes ()
	{
		buffCode = "BuffTwoWishes";
	}
}
