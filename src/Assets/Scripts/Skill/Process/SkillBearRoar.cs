/*
 * Plays the SKILL_1 animation through PlaySkillAction with no extra event handling.
 */
using UnityEngine;

public class SkillBearRoar : SkillProcess
{
	public SkillBearRoar()
	{
		skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
	}
	
	public override void OnPlay()
	{
		PlaySkillAction();
	}
}
