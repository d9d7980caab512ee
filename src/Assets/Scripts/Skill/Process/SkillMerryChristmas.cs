/// <summary>
/// Darkens the screen before the SKILL animation. On the attack-effect frame it runs hurt and
/// strike for id 0, with no hurt effect spawned.
/// </summary>
public class SkillMerryChristmas : SkillProcess
{
    public SkillMerryChristmas()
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
        OnSkillHurtEvent(0);
        OnSkillStrikeEvent(0);
    }
}
