/// <summary>
/// Darkens the screen before the skill and spawns the attacker's hurt effect at the attack-effect
/// frame.
/// </summary>
public class SkillWhirlStrike : SkillProcess {
	
	public SkillWhirlStrike() : base() 
	{
		//旋转
		skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
	}
	public override void OnPlay () 
	{
		CoverBlackEffect();
	}
	public override void OnFrameEventAttackEffect()
	{
		base.OnFrameEventAttackEffect ();
		CreateAttackSfx(attackRole.attackHurtEffectName);
	}
}
