/*
 * Role that walks with ROLE_MOVE_PREPARE_START_END_OVER at rSpeed 6, with its own start, end and
 * loop durations in place of the defaults.
 */
using UnityEngine;

public class MercenaryFiredragon : RoleObject
{
	public MercenaryFiredragon ()
	{
		skillHurtEffectName = "firedragon_skill_hurt";
		walkType = Constant.ROLE_MOVE_PREPARE_START_END_OVER;
		rSpeed = 6f;
		
		//出发点飞到终点时的时间
		walkStartDuration = 0.2f;
		//飞行时间
		walkEndDuration = 0.233f;
		//播放loop的时间
		walkLoopTime = 0.667f;
		
	}
}
