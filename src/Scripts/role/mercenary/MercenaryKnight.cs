/*
 * Role with its own attack and skill hurt effects and rSpeed 5.
 */
using UnityEngine;

public class MercenaryKnight : RoleObject
{
	public MercenaryKnight ()
	{		
		attackHurtEffectName = "knight_attack_hurt";
		skillHurtEffectName = "knight_skill_hurt";
		rSpeed = 5f;
	}
}
