/*
 * Plays SKILL_1, and on the attack-effect frame fires the hurt and strike events together, with no
 * delay between them.
 */
using UnityEngine;

public class SkillArcaneOrb:SkillProcess
{
    public SkillArcaneOrb()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
    }

    public override void OnPlay()
    {
        PlaySkillAction();
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        OnSkillHurtEvent();
        OnSkillStrikeEvent();
    }
}
