/*
 * Trap that is summoned with TrapSummon.JUMP, uses its own effect asset and plays the die
 * animation.
 */
using UnityEngine;

public class TrapGreenGift : TrapObject
{
	public TrapGreenGift ()
	{
		summonWay = TrapSummon.JUMP;
		trapEffectAssert = "santa_buff_health";
		trapEffectAnimation = Constant.ROLE_ANIMATION_DIE;
	}
}//TrapGreenGift;
