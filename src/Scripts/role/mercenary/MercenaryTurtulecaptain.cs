/*
 * Role with its own skill hurt effect and rSpeed 3.
 */
using UnityEngine;

public class MercenaryTurtulecaptain : RoleObject
{
	public MercenaryTurtulecaptain ()
	{
		skillHurtEffectName = "turtulecaptain_chain_hurt";
		rSpeed = 3f;
	}
}
