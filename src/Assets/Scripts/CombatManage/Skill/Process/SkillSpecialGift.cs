/*
 * 群雄逐鹿
*/
using System;

public class SkillSpecialGift : SkillProcess
{

    public SkillSpecialGift()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
    }

    public override void OnPlay()
    {
        this.PlaySkillAction();
    }

    public override void OnFrameEventPoint(System.Object sPoint = null)
    {
        base.OnFrameEventPoint(sPoint);
        this.SetActionCount(1, "弓箭运行");
        // Launches skillArrowName from the skill point. The values 20 and 20 sit where the other
        // shooting skills pass arrowSpeed and arrowAngle, and the effect flag is always true.
        this.CreateArrow(attackRole.skillArrowName, attackRole.arrowType, 20, 20, attack, target, "skillpoint", "middle_center_point", true);
    }

    public override void PlayArrowEnd()
    {
        base.PlayArrowEnd();
        // The +1 for the hurt effect comes before the arrow's -1, so the count stays above its
        // starting level between the two steps.
        this.SetActionCount(1, "创建打击特效");
        combatDelegate.CreateSkillEffect("rednose_skill_1_arrow_hurt", target, this);
        this.SetActionCount(-1, "弓箭运行完毕");
    }

    /// <summary>
    /// The effect's hurt and strike events both go to the skill-wide handlers, and the roleId they
    /// receive is ignored.
    /// </summary>
    public override void OnEffectHurtEvent(int roleId = 0)
    {
        this.OnSkillHurtEvent();
    }

    public override void OnEffectStrikeEvent(int roleId = 0)
    {
        this.OnSkillStrikeEvent();
    }
}
