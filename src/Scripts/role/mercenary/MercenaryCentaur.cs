/*
 * Role with its own attack hurt effect and rSpeed 5.
 */
using UnityEngine;

public class MercenaryCentaur : RoleObject
{
	public MercenaryCentaur ()
	{
		attackHurtEffectName = "centaur_hurt";
		rSpeed = 5f;
	}
}
