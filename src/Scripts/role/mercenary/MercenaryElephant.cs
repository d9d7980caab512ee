/*
 * Role with its own attack and skill hurt effects and rSpeed 4.
 */
using UnityEngine;

public class MercenaryElephant : RoleObject
{
	public MercenaryElephant ()
	{
		attackHurtEffectName = "elephant_attack_hurt";
		skillHurtEffectName = "elephant_skill_hurt";
		rSpeed = 4f;
	}
}
