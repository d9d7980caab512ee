/// <summary>
/// Role that keeps every default except needDirection, which it switches off.
/// </summary>
public class MonsterIceSucker : RoleObject
{
	public MonsterIceSucker ()
	{
			needDirection = false;
	}
}
