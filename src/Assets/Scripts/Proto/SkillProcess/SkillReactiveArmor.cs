/// <summary>
/// Plays the second skill animation and, on its attack-effect frame, fires the hurt event and then
/// the delayed strike processing.
/// </summary>
public class SkillReactiveArmor : SkillProcess
{
    public SkillReactiveArmor()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_2;
    }

    public override void OnPlay()
    {
        PlaySkillAction();
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        OnSkillHurtEvent();
        DelayProcessSkillStrike();
    }
}
