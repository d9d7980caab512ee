/// <summary>
/// Runs the 0.9 shrink first, then sets 0.53, close to 0.9⁶.
/// </summary>
public class BuffMatryoshka6 : BuffMatryoshka1
{
	public BuffMatryoshka6 ()
	{
		buffCode = "BuffMatryoshka6";
	}

	public override void CreateBuff ()
	{
		base.CreateBuff ();
		combatDelegate.StartSmaller (attack, 0.53f);
	}
}
