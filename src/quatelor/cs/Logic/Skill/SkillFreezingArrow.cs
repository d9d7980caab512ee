/*
 * Starts with the black cover effect, and at the point frame fires a fixed frost arrow from the
 * attacker's skillpoint. This opens one action, which the arrow's end closes after spawning two
 * hit effects.
 */
using UnityEngine;

public class SkillFreezingArrow : SkillProcess
{
    public SkillFreezingArrow()
    {
        this.skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
    }

    public override void OnPlay()
    {
        this.CoverBlackEffect();
    }

    public override void OnFrameEventPoint(object sPoint = null)
    {
        base.OnFrameEventPoint(sPoint);
        SetActionCount(1, "弓箭运行");
        CreateArrow("frostarcher_skill_arrow", this.attackRole.arrowType, 40f, 40f, attack, target, "skillpoint", "middle_center_point", true, null);
    }

    /// <summary>
    /// Empty so the base attack-end handling does not run for this skill.
    /// </summary>
    public override void OnFrameEventAttackEnd()
    {
    }

    public override void PlayArrowEnd()
    {
        base.PlayArrowEnd();
        this.CreateAttackSfx("frostarcher_skill_arrow_hurt_attachment_01");
        this.CreateAttackSfx("frostarcher_skill_arrow_hurt_attachment_02", true);
        SetActionCount(-1, "弓箭运行完毕");
    }
}
