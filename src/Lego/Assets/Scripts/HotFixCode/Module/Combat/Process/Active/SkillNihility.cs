/// <summary>
/// Shows the cover effect, then plays the generic skill animation through the base flow.
/// </summary>
public class SkillNihility : SkillProcess {

    public SkillNihility() {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
    }

    public override void OnPlay() {
        CoverBlackEffect();
    }
}
