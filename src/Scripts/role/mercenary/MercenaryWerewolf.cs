/// <summary>
/// Role with its own skill hurt effect and rSpeed 4.
/// </summary>
public class MercenaryWerewolf : RoleObject
{
	public MercenaryWerewolf ()
	{
		skillHurtEffectName = "werewolf_skill_hurt";
		rSpeed = 4;
	}
}
