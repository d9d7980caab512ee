/*
 * Plays the skill animation at once and adds no effect handling of its own.
 */
using UnityEngine;

public class SkillYellowCard : SkillProcess {
	
	public SkillYellowCard() : base() 
	{
		//近战攻击技能
		skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
	}
	
	public override void OnPlay () 
	{
		PlaySkillAction();
	}
}
