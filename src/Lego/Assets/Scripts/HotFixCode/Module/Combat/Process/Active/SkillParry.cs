/// <summary>
/// Plays the first skill animation directly and leaves hurt and strike to the base class.
/// </summary>
public class SkillParry : SkillProcess {

    public SkillParry() {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
    }

    public override void OnPlay() {
        PlaySkillAction();
    }
}
