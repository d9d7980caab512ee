/*
 * Plays SKILL_1. On the attack-effect frame it runs a strike for role id 0 and lowers the action
 * count directly, with no hurt effect.
 */
using UnityEngine;

public class SkillLionThreat : SkillProcess
{
    public SkillLionThreat()
    {
        Log.Debug("SkillLionThreat");
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
    }
    public override void OnPlay()
    {
        PlaySkillAction();
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        OnSkillStrikeEvent(0);
        SetActionCount(-1, "SkillLionThreat");
    }
}
