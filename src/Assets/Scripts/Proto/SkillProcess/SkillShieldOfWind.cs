
/// <summary>
/// Plays the first skill animation and, on its attack-effect frame, raises the skill's hurt event
/// and then its strike event.
/// </summary>
public class SkillShieldOfWind : SkillProcess
{
    public SkillShieldOfWind()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
    }

    public override void OnPlay()
    {
        PlaySkillAction();
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        OnSkillHurtEvent();
        OnSkillStrikeEvent();
    }
}
