/// <summary>
/// Plays the attack animation as a skill and, on the attack-effect frame, plays the attack hurt
/// effect on each taker still on its cell.
/// </summary>
public class SkillPoisonedDagger : SkillProcess {

    public SkillPoisonedDagger() {
        skillAnimationName = Constant.ROLE_ANIMATION_ATTACK;
    }

    public override void OnPlay() {
        PlaySkillAction();
    }

    public override void OnFrameEventAttackEffect() {
        base.OnFrameEventAttackEffect();
        CreateAttackSfx(attackRole.attackHurtEffectName);
    }

}
