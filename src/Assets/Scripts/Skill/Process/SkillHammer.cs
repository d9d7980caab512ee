/*
 * Plays the attack animation. On the attack-effect frame it spawns the role's attackHurtEffectName
 * through CreateAttackSfx.
 */
using UnityEngine;

public class SkillHammer : SkillProcess
{
    public SkillHammer()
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
        CreateAttackSfx(attackRole.attackHurtEffectName, false);
    }
}
