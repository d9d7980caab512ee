/*
 * Plays ATTACK, fires a fixed arrow prefab from skillpoint at the point frame, and plays a fixed
 * hurt effect when the arrow lands.
 */
using UnityEngine;

public class SkillAirHunting:SkillProcess
{
    public SkillAirHunting()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_ATTACK;
    }
    
    public override void OnPlay()
    {
        PlaySkillAction();
    }
    
    public override void OnFrameEventPoint(object sPoint = null)
    {
        base.OnFrameEventPoint(sPoint);
        // Raised here and lowered in PlayArrowEnd, so the arrow's flight counts as one outstanding
        // action.
        SetActionCount(1, "弓箭运行");
        CreateArrow("cervitaur_skill_1_arrow", attackRole.arrowType, (float)40, (float)55, attack, target, "skillpoint", "middle_center_point", false);
    }
    
    public override void PlayArrowEnd()
    {
        base.PlayArrowEnd();
        CreateAttackSfx("dilly_skill_1_hurt", false);
        SetActionCount(-1, "弓箭运行完毕");
    }
}
