/// <summary>
/// After the cover effect, the attack-effect frame adds a count and spawns the caster's attack hurt
/// effect on the target. That effect's hurt and strike events drive the damage.
/// </summary>
public class SkillPoisonFog : SkillProcess {

    public SkillPoisonFog() {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
    }

    public override void OnPlay() {
        CoverBlackEffect();
    }

    public override void OnFrameEventAttackEffect() {
        base.OnFrameEventAttackEffect();
        SetActionCount(1, "添加特效");
        combatDelegate.CreateSkillEffect(attackRole.attackHurtEffectName, target, this);
    }

    public override void OnEffectHurtEvent(int roleId = 0) {
        // The role id passed by the effect is ignored, so the default of 0 processes every taker
        // at once.
        OnSkillHurtEvent();
    }

    public override void OnEffectStrikeEvent(int roleId = 0) {
        OnSkillStrikeEvent();
    }
}
