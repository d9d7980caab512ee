/// <summary>
/// Role with its own attack hurt effect and rSpeed 5 instead of 2.
/// </summary>
public class MonsterLittleCentaur : RoleObject
{
	public MonsterLittleCentaur ()
	{
		
		attackHurtEffectName = "littlecentaur_hurt";
		rSpeed = 5f;	
	}	
}
