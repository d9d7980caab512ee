/*
 * Role with its own attack and skill hurt effects and rSpeed 4.
 */
using UnityEngine;

public class MercenaryPaladin : RoleObject
{
	public MercenaryPaladin ()
	{
		attackHurtEffectName = "paladin_attack_hurt";
		skillHurtEffectName = "paladin_skill_hurt";
		rSpeed = 4f;
	}
}
