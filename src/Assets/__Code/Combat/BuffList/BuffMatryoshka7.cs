/// <summary>
/// Runs the 0.9 shrink first, then sets 0.48, close to 0.9⁷.
/// </summary>
public class BuffMatryoshka7 : BuffMatryoshka1
{
	public BuffMatryoshka7 ()
	{
		buffCode = "BuffMatryoshka7";
	}

	public override void CreateBuff ()
	{
		base.CreateBuff ();
		combatDelegate.StartSmaller (attack, 0.48f);
	}
}
