/// <summary>
/// Plays the skill animation and, on its attack-effect frame, raises the skill's hurt event and
/// then its strike event.
/// </summary>
public class SkillRedCard : SkillProcess 
{
    public SkillRedCard()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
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
