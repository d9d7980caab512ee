/*
 * Role that finds its path with WayPointType.target and walks with ROLE_MOVE_START_LOOP_END at
 * rSpeed 10, using its own hurt effects.
 */
using UnityEngine;

public class MercenaryNinja : RoleObject
{	
	public MercenaryNinja ()
	{
		attackHurtEffectName = "ninja_attack_hurt";
		skillHurtEffectName = "ninja_skill_hurt";
		wayPointType = WayPointType.target;
		 walkType = Constant.ROLE_MOVE_START_LOOP_END;
		rSpeed = 10;
	}
}
