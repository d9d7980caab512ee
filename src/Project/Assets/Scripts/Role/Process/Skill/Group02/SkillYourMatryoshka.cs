/*
 * Darkens the screen, then after the base cover-end handling spawns the attacker's skill hurt
 * effect; at the effect frame it applies the skill's buff changes.
 */
using UnityEngine;

public class SkillYourMatryoshka : SkillProcess {
	
	public SkillYourMatryoshka() : base() 
	{
		//近战旋转技能
		skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
	}
	
	public override void OnPlay () 
	{
		CoverBlackEffect();
	}
	
	public override void CoverBlackEffectEnd () 
	{
		base.CoverBlackEffectEnd();
		CreateAttackSfx(attackRole.skillHurtEffectName);
	}
	
	public override void OnFrameEventAttackEffect()
	{
		base.OnFrameEventAttackEffect();
		SkillBuffChanges();
	}
}
