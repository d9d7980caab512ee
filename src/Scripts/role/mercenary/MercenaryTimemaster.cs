/*
 * Role with its own arrow and attack hurt effect, shape type 0 and rSpeed 4.
 */
using UnityEngine;

public class MercenaryTimemaster : RoleObject
{
	public MercenaryTimemaster ()
	{
		arrowName = "timemaster_arrow";
		attackHurtEffectName = "timemaster_attack_hurt";
		
		arrowShapeType = 0;
		arrowSpeed = 40f;
		rSpeed = 4f;
	}
}
