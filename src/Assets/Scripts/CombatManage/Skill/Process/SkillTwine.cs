/// <summary>
/// Runs the black cover effect, then creates the attacker's attack hurt effect on the attack-effect
/// frame.
/// </summary>
public class SkillTwine : SkillProcess
{

    public SkillTwine() {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
    }

    public override void OnPlay()
    {
        this.CoverBlackEffect();
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        this.CreateAttackSfx(attackRole.attackHurtEffectName);
    }
}
