/// <summary>
/// Role with its own attack hurt effect and rSpeed 3, and with needDie changed from true to false.
/// </summary>
public class MercenaryBunny : RoleObject
{
	public MercenaryBunny ()
	{
		attackHurtEffectName = "bunny_attack_hurt";
		rSpeed = 3f;
		needDie = false;
	}	
}
