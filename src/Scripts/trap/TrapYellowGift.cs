/*
 * Trap that is summoned with TrapSummon.JUMP, uses its own effect asset and plays the die
 * animation.
 */
using UnityEngine;

public class TrapYellowGift : TrapObject
{
	public TrapYellowGift ()
	{
		summonWay = TrapSummon.JUMP;
		trapEffectAssert = "santa_buff_speed";
		trapEffectAnimation = Constant.ROLE_ANIMATION_DIE;
	}
}//TrapYellowGift;
