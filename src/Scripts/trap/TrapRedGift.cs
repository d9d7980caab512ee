/*
 * Trap that is summoned with TrapSummon.JUMP, uses its own effect asset and plays the die
 * animation.
 */
using UnityEngine;

public class TrapRedGift : TrapObject
{
	public TrapRedGift ()
	{
		summonWay = TrapSummon.JUMP;
		trapEffectAssert = "santa_buff_damage";
		trapEffectAnimation = Constant.ROLE_ANIMATION_DIE;
	}
}//TrapRedGift;
