/// <summary>
/// Runs the base OnPlay before playing skill_1. On the attack-effect frame it applies hurt and then
/// a delayed strike to the skill's takers.
/// </summary>
public class SkillTaiji : SkillProcess
{
    public SkillTaiji()
    {
        this.skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
    }

    public override void OnPlay()
    {
        base.OnPlay();
        this.PlaySkillAction();
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        this.OnSkillHurtEvent();
        DelayProcessSkillStrike();
    }
}
