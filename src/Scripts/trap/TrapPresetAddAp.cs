/*
 * Trap with its own effect asset that plays ROLE_ANIMATION_EFFECT instead of the attack animation.
 */
using UnityEngine;

public class TrapPresetAddAp : TrapObject
{
	public TrapPresetAddAp ()
	{
		trapEffectAssert = "trapaddap_effcet";
		trapEffectAnimation = Constant.ROLE_ANIMATION_EFFECT;
	}	
}
