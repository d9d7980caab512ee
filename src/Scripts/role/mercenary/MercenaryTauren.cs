/*
 * Role with its own attack and skill hurt effects and rSpeed 4.
 */
using UnityEngine;

public class MercenaryTauren : RoleObject
{
	public MercenaryTauren ()
	{
		attackHurtEffectName = "tauren_attack_hurt";
		skillHurtEffectName = "tauren_skill_hurt";
		rSpeed = 4f;
	}
}
