/// <summary>
/// Once the cover effect ends, the base starts the skill animation, and then two attachment effects
/// are spawned on the target. The attack-effect frame plays the skill hit effect on each taker that
/// is still on its recorded cell.
/// </summary>
public class SkillOceanForce : SkillProcess {

    public SkillOceanForce() {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
    }

    public override void OnPlay() {
        CoverBlackEffect();
    }

    public override void CoverBlackEffectEnd() {
        // The base starts the animation first, so the attachments are created after the animation
        // request.
        base.CoverBlackEffectEnd();
        // These effects are created without SetActionCount, so they do not hold the skill open.
        combatDelegate.CreateSkillEffect("sharkman_skill_effect_attachment_01", target, this);
        combatDelegate.CreateSkillEffect("sharkman_skill_effect_attachment_02", target, this);
    }

    public override void OnFrameEventAttackEffect() {
        base.OnFrameEventAttackEffect();
        CreateAttackSfx(attackRole.skillHurtEffectName);
    }
}
