/*
 * Role with its own attack and skill hurt effects and rSpeed 4.
 */
using UnityEngine;

public class MercenaryMatryoshka : RoleObject
{
	public MercenaryMatryoshka ()
	{
		 attackHurtEffectName = "matryoshka_attack_hurt";		
		 skillHurtEffectName = "matryoshka_skill_hurt";
		 rSpeed = 4f;
	}
}
