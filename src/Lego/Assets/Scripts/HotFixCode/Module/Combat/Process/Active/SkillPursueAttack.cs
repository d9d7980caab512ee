/// <summary>
/// Plays the first skill animation directly and shows the attack hurt effect on each in-place taker
/// at the attack-effect frame.
/// </summary>
public class SkillPursueAttack : SkillProcess {

    public SkillPursueAttack() {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
    }

    public override void OnPlay() {
        PlaySkillAction();
    }

    public override void OnFrameEventAttackEffect() {
        base.OnFrameEventAttackEffect();
        CreateAttackSfx(attackRole.attackHurtEffectName);
    }
}
