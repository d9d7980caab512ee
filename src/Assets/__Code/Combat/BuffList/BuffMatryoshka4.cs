/// <summary>
/// Runs the 0.9 shrink first, then sets 0.66, close to 0.9⁴.
/// </summary>
public class BuffMatryoshka4 : BuffMatryoshka1
{
	public BuffMatryoshka4 ()
	{
		buffCode = "BuffMatryoshka4";
	}

	public override void CreateBuff ()
	{
		base.CreateBuff ();
		combatDelegate.StartSmaller (attack, 0.66f);
	}
}
