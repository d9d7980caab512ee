/*
 * Plays the attack animation at once and, at its effect frame, spawns the attacker's hurt effect
 * after the base handling.
 */
using UnityEngine;

public class SkillWarnFoul : SkillProcess {
	
	public SkillWarnFoul() : base() 
	{
		//近战攻击技能
		skillAnimationName = Constant.ROLE_ANIMATION_ATTACK;
	}
	
	public override void OnPlay () 
	{
		PlaySkillAction();
	}
	
	public override void OnFrameEventAttackEffect()
	{
		base.OnFrameEventAttackEffect ();
		CreateAttackSfx(attackRole.attackHurtEffectName);
	}
}
