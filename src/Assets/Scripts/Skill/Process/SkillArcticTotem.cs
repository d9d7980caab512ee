/*
 * Plays SKILL_1, and on the attack-effect frame calls SetDeadRoleStatus with false for each effect
 * taker whose skillTaker flag is not set; skill takers are left alone.
 */
using UnityEngine;

public class SkillArcticTotem:SkillProcess
{
    public SkillArcticTotem()
    {
        actionCount = 1;
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
    }

    public override void OnPlay()
    {
        PlaySkillAction();
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        foreach (SkillEffData effData in effectTakers)
        {
            if (!effData.skillTaker)
            {
                combatDelegate.SetDeadRoleStatus(effData.takerId, false);
            }
        }
    }
}
