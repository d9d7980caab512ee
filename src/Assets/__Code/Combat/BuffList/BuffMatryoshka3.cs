/// <summary>
/// Runs the 0.9 shrink first, then sets 0.73, close to 0.9 cubed.
/// </summary>
public class BuffMatryoshka3 : BuffMatryoshka1
{
	public BuffMatryoshka3 ()
	{
		buffCode = "BuffMatryoshka3";
	}

	public override void CreateBuff ()
	{
		base.CreateBuff ();
		combatDelegate.StartSmaller (attack, 0.73f);
	}
}
