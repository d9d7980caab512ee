/// <summary>
/// Plays the first skill animation without a cover effect and relies on the base class for hits.
/// </summary>
public class SkillPerfectDefense : SkillProcess {

    public SkillPerfectDefense() {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
    }

    public override void OnPlay() {
        PlaySkillAction();
    }
}
