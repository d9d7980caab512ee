/// <summary>
/// After the cover effect, hurt and strike are applied right after the skill animation is started,
/// rather than on a frame event.
/// </summary>
public class SkillOverload : SkillProcess {

    public SkillOverload() {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
    }

    public override void OnPlay() {
        CoverBlackEffect();
    }

    public override void DoPlaySkillAction() {
        base.DoPlaySkillAction();
        OnSkillHurtEvent();
        OnSkillStrikeEvent();
    }
}
