/// <summary>
/// After the cover effect, the point frame adds a count and spawns a first effect on the target.
/// That effect's hurt event spawns a second effect and applies hurt, and its strike event applies
/// strike.
/// </summary>
public class SkillNuclearStrike : SkillProcess {

    public SkillNuclearStrike() {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
    }

    public override void OnPlay() {
        CoverBlackEffect();
    }

    public override void OnFrameEventPoint(object sPoint = null) {
        base.OnFrameEventPoint(sPoint);
        // This count keeps the skill alive while the first effect plays.
        SetActionCount(1, "添加特效");
        combatDelegate.CreateSkillEffect("bajie_skill_hurt_attachment_01", target, this);
    }

    public override void OnEffectHurtEvent(int roleId = 0) {
        // The second effect is spawned without adding a count, and hurt is applied right after it
        // is requested.
        combatDelegate.CreateSkillEffect("bajie_skill_hurt_attachment_02", target, this);
        OnSkillHurtEvent();
    }

    public override void OnEffectStrikeEvent(int roleId = 0) {
        OnSkillStrikeEvent();
    }
}
