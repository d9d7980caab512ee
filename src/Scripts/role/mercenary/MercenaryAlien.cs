/// <summary>
/// Keeps the role defaults except rSpeed, which becomes 4 instead of 2.
/// </summary>
public class MercenaryAlien : RoleObject
{
	public MercenaryAlien ()
	{
		this.rSpeed = 4;
	}
}
