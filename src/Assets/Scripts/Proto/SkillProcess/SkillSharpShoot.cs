/*
 * After the black-screen cover, the frame point raises the pending action count and fires the
 * attacker's arrow from its skill point. The arrow uses fixed values 40 and 55 where other skills
 * pass the role's speed and angle; arrival plays the hurt effect and lowers the count.
 */
using UnityEngine;

public class SkillSharpShoot : SkillProcess
{
    public SkillSharpShoot()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
    }

    public override void OnPlay()
    {
        CoverBlackEffect();
    }

    public override void OnFrameEventPoint(object sPoint = null)
    {
        base.OnFrameEventPoint(sPoint);
        SetActionCount(1, "弓箭运行");
        CreateArrow(attackRole.arrowName, attackRole.arrowType, 40, 55, attack, target, "skillpoint", "middle_center_point", false, null);
    }

    public override void PlayArrowEnd()
    {
        base.PlayArrowEnd();
        CreateAttackSfx(attackRole.skillHurtEffectName, false);
        SetActionCount(-1, "弓箭运行完毕");
    }
}
