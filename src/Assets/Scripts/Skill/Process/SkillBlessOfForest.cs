/*
 * Runs the cover effect first. On the attack-effect frame it fires hurt at once and defers the
 * strike through DelayProcessSkillStrike.
 */
using UnityEngine;

public class SkillBlessOfForest:SkillProcess
{
    public SkillBlessOfForest()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
    }
    
    public override void OnPlay()
    {
        CoverBlackEffect();
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        OnSkillHurtEvent();
        DelayProcessSkillStrike();
    }
}
