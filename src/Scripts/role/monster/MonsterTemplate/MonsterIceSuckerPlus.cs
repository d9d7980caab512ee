/// <summary>
/// Role that keeps every default except needDirection, which it switches off.
/// </summary>
public class MonsterIceSuckerPlus : RoleObject
{
	public MonsterIceSuckerPlus ()
	{
		needDirection=false;
	}
}
