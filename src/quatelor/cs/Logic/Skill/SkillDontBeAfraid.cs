/*
 * Runs the base OnPlay, then plays the SKILL_1 clip; the attack-effect frame spawns the attacker's
 * attackHurtEffectName effect.
 */
using UnityEngine;

public class SkillDontBeAfraid : SkillProcess
{
    public SkillDontBeAfraid()
    {
        this.skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
    }

    public override void OnPlay()
    {
        base.OnPlay();
        this.PlaySkillAction();
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        this.CreateAttackSfx(attackRole.attackHurtEffectName);
    }
}
