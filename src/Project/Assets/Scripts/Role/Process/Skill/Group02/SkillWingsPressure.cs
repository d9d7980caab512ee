/*
 * Plays the skill animation and, at the effect frame, adds one action slot and a fixed hurt effect
 * for each taker marked as a skill taker; other takers get nothing here.
 */
using UnityEngine;

public class SkillWingsPressure : SkillProcess {
	public SkillWingsPressure() : base()
	{
		skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
	}

	public override void OnPlay () 
	{
		PlaySkillAction();
	}
	public override void OnFrameEventAttackEffect()
	{
		base.OnFrameEventAttackEffect ();
		foreach(SkillEffData effData in effectTakers)
		{
			if(effData.skillTaker)
			{
				SetActionCount(1, "创建打击特效");
				CreateAttackSfxByTarget("firedragon_skill_1_hurt",effData);
			}
		}
	}
}
