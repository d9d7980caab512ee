/// <summary>
/// Role whose constructor changes nothing, so every RoleObject default applies.
/// </summary>
public class MonsterMatryoshkaShell : RoleObject
{
	public MonsterMatryoshkaShell ()
	{
	}	
}
