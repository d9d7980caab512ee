
/// <summary>
/// Starts with the black cover effect, and on the attack-effect frame spawns the attacker's skill
/// hurt effect.
/// </summary>
public class SkillDraculasSword : SkillProcess
{
    public SkillDraculasSword()
    {
        this.skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
    }

    public override void OnPlay()
    {
        this.CoverBlackEffect();
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        this.CreateAttackSfx(attackRole.skillHurtEffectName);
    }
}
