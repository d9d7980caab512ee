
/// <summary>
/// Starts with the black cover effect and applies the skill's buff changes at once. It fires hurt
/// and strike with role id 0 on the attack-effect frame.
/// </summary>
public class SkillGoLittleBilly : SkillProcess
{
    public SkillGoLittleBilly()
    {
        this.skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
    }

    public override void OnPlay()
    {
        this.CoverBlackEffect();
        this.SkillBuffChanges();
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        OnSkillHurtEvent(0);
        this.DelayProcessSkillStrike(0);
    }
}
