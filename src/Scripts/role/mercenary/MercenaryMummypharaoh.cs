/// <summary>
/// Role that changes only rSpeed, setting it to 4 instead of 2.
/// </summary>
public class MercenaryMummypharaoh : RoleObject
{	
	public MercenaryMummypharaoh ()
	{
		rSpeed = 4f;
	}	
}
