/// <summary>
/// Runs the 0.9 shrink first, then overrides it with 0.81, which is 0.9 squared.
/// </summary>
public class BuffMatryoshka2 : BuffMatryoshka1
{
	public BuffMatryoshka2 ()
	{
		buffCode = "BuffMatryoshka2";
	}

	public override void CreateBuff ()
	{
		base.CreateBuff ();
		combatDelegate.StartSmaller (attack, 0.81f);
	}
}
