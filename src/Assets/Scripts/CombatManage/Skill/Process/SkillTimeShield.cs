/*
 * 时间护盾
 */
using DG.Tweening;

public class SkillTimeShield : SkillProcess
{
    public SkillTimeShield()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
    }

    /// <summary>
    /// Only plays skill_1. No frame events are overridden, so the base class handles them.
    /// </summary>
    public override void OnPlay()
    {
        this.PlaySkillAction();
    }
}
