/// <summary>
/// Runs the 0.9 shrink first, then sets 0.6, close to 0.9⁵.
/// </summary>
public class BuffMatryoshka5 : BuffMatryoshka1
{
	public BuffMatryoshka5 ()
	{
		buffCode = "BuffMatryoshka5";
	}

	public override void CreateBuff ()
	{
		base.CreateBuff ();
		combatDelegate.StartSmaller (attack, 0.6f);
	}
}
