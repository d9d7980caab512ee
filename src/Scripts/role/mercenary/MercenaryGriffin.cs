/*
 * Role that walks with ROLE_MOVE_PREPARE_START_END_OVER at rSpeed 6, with its own start, end and
 * loop durations.
 */
using UnityEngine;

public class MercenaryGriffin : RoleObject
{
	public MercenaryGriffin ()
	{
		walkType = Constant.ROLE_MOVE_PREPARE_START_END_OVER;
		rSpeed = 6f;
		//出发点飞到终点时的时间
		walkStartDuration = 0.167f;
		//飞行时间
		walkEndDuration = 0.067f;
		//播放loop的时间
		walkLoopTime = 0.6f;
	}
}
