/// <summary>
/// Plays the third skill animation without a cover effect, leaving hurt and strike to the base
/// class.
/// </summary>
public class SkillMorale : SkillProcess {

    public SkillMorale() {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_3;
    }

    public override void OnPlay() {
        PlaySkillAction();
    }
}
