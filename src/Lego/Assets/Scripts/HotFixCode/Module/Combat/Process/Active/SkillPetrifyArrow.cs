/// <summary>
/// After the cover effect, fires the caster's skill arrow at a fixed speed and angle of 20. Hits
/// come only from the effects played when the arrow lands.
/// </summary>
public class SkillPetrifyArrow : SkillProcess {

    public SkillPetrifyArrow() {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
    }

    public override void OnPlay() {
        CoverBlackEffect();
    }

    public override void OnFrameEventPoint(object sPoint = null) {
        base.OnFrameEventPoint(sPoint);
        SetActionCount(1, "弓箭运行");
        CreateArrow(attackRole.skillArrowName, attackRole.arrowType, 20f, 20f, attack, target, "skillpoint", "middle_center_point", false);
    }

    /// <summary>
    /// This is left empty, so the end of the animation does not call OnSkillHurtEvent or
    /// DelayProcessSkillStrike here.
    /// </summary>
    public override void OnFrameEventAttackEnd() {
    }

    public override void PlayArrowEnd() {
        base.PlayArrowEnd();
        // Hit-effect counts are added before the arrow's count is released, so the skill cannot
        // end in between.
        CreateAttackSfx(attackRole.skillHurtEffectName);
        SetActionCount(-1, "弓箭运行完毕");
    }
}
