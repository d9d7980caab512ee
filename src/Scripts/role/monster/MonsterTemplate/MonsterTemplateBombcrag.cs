/*
 * Role with its own attack hurt effect, rSpeed 2 (the same as the default) and needDirection
 * switched off.
 */
using UnityEngine;

public class MonsterTemplateBombcrag : RoleObject
{
	public MonsterTemplateBombcrag ()
	{
		attackHurtEffectName = "bombcrag_die_hurt";
		rSpeed = 2;
		needDirection = false;
	}
}
