/*
 * Plays the SKILL_1 clip through PlaySkillAction and fires hurt and strike with role id 0 on the
 * attack-effect frame.
 */
using UnityEngine;

public class SkillEnrage : SkillProcess
{
    public SkillEnrage()
    {
        this.skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
    }

    public override void OnPlay()
    {
        this.PlaySkillAction();
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        OnSkillHurtEvent(0);
        this.DelayProcessSkillStrike(0);
    }
}
