
/// <summary>
/// 直拳
/// </summary>
public class SkillJabPunch : SkillProcess
{
    public SkillJabPunch()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_ATTACK;
    }

    public override void OnPlay()
    {
        PlaySkillAction();
    }

    /// <summary>
    /// After the base handling, spawns the role's attackHurtEffectName through CreateAttackSfx on
    /// the attack-effect frame.
    /// </summary>
    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        CreateAttackSfx(attackRole.attackHurtEffectName, false); 
    }
}
