/// <summary>
/// Default buff registration, then shrinks the role to scale 0.9.
/// </summary>
public class BuffMatryoshka1 : BuffProcess
{
	public BuffMatryoshka1 ()
	{
		buffCode = "BuffMatryoshka1";
	}

	public override void CreateBuff ()
	{
		base.CreateBuff ();
		combatDelegate.StartSmaller (attack, 0.9f);
	}
}
