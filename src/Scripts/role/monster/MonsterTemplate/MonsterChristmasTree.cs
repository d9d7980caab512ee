/// <summary>
/// Role that keeps every default except needDirection, which it switches off.
/// </summary>
public class MonsterChristmasTree : RoleObject
{
	public MonsterChristmasTree(){
		needDirection = false;
	}
}
