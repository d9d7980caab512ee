/// <summary>
/// Plays the ATTACK_1 animation. On the attack-effect frame it spawns attackHurtEffectName through
/// CreateAttackSfx.
/// </summary>
public class SkillMelee : SkillProcess
{
    public SkillMelee()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_ATTACK_1;
    }

    public override void OnPlay()
    {
        PlaySkillAction();
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        CreateAttackSfx(attackRole.attackHurtEffectName,false);
    }
}
