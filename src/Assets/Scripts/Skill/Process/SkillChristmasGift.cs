/*
 * Plays the ATTACK animation, and on the attack-effect frame spawns the caster's attack hurt
 * effect through CreateAttackSfx.
 */
using UnityEngine;

public class SkillChristmasGift:SkillProcess
{
    public SkillChristmasGift()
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
