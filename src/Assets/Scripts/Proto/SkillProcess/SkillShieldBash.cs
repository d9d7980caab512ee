
/// <summary>
/// Opens with the black-screen cover and, on the attack-effect frame, plays the attacker's skill
/// hurt effect.
/// </summary>
public class SkillShieldBash : SkillProcess
{
    public SkillShieldBash()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
    }

    public override void OnPlay()
    {
        CoverBlackEffect();
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        CreateAttackSfx(attackRole.skillHurtEffectName, false);
    }
}
