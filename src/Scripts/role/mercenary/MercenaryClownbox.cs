/// <summary>
/// Role that uses the ROLE_MOVE_START_END walk type with rSpeed 2.5.
/// </summary>
public class MercenaryClownbox : RoleObject
{
	public MercenaryClownbox ()
	{
		walkType = Constant.ROLE_MOVE_START_END;
		
		rSpeed = 2.5f;
	}
}
