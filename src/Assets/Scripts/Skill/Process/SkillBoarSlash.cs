/*
 * Plays ATTACK. On the attack-effect frame hurt fires at once, while the strike is deferred
 * through DelayProcessSkillStrike.
 */
using UnityEngine;

public class SkillBoarSlash:SkillProcess
{
    public SkillBoarSlash()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_ATTACK;
    }

    public override void OnPlay()
    {
        PlaySkillAction();
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        OnSkillHurtEvent();
        DelayProcessSkillStrike();
    }
}
