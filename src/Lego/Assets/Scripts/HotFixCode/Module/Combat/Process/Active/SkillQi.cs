/// <summary>
/// Plays the second attack animation as a skill. At the attack-effect frame, it shows a fixed hit
/// effect name on each taker still in place.
/// </summary>
public class SkillQi : SkillProcess {

    public SkillQi() {
        skillAnimationName = Constant.ROLE_ANIMATION_ATTACK_1;
    }

    public override void OnPlay() {
        // The base OnPlay is empty, so this call adds nothing before PlaySkillAction.
        base.OnPlay();
        PlaySkillAction();
    }

    public override void OnFrameEventAttackEffect() {
        base.OnFrameEventAttackEffect();
        CreateAttackSfx("panda_attack_1_hurt");
    }

}
