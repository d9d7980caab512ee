/// <summary>
/// Role with rSpeed 8 and its own skill hurt effect.
/// </summary>
public class MercenaryMarmotminer : RoleObject
{
	public MercenaryMarmotminer ()
	{
		 rSpeed = 8f;
		 skillHurtEffectName = "marmotminer_skill_hurt";	
	}	
}
