/*
 * Runs base OnPlay and then plays SKILL_1. On the attack-effect frame it runs hurt for id 0 at
 * once and delays the strike.
 */
using UnityEngine;

public class SkillLuckyProtection :SkillProcess
{
    public SkillLuckyProtection()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
    }


    public override void OnPlay()
    {
        base.OnPlay();
        PlaySkillAction();
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        OnSkillHurtEvent(0);
        DelayProcessSkillStrike(0);//延迟加血，掉血结算
    }

}
