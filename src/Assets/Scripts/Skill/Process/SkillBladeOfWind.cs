/*
 * Plays SKILL_2. On the attack-effect frame it launches the caster's configured arrow from its
 * middle to the target's middle, and on arrival it plays the attack hurt effect.
 */
using UnityEngine;

public class SkillBladeOfWind:SkillProcess
{
    public SkillBladeOfWind()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_2;
    }
    
    public override void OnPlay()
    {
        PlaySkillAction();
    }
    
    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        // Paired with the decrement in PlayArrowEnd while the arrow is in flight.
        SetActionCount(1, "弓箭运行");
        CreateArrow(attackRole.arrowName, attackRole.arrowType, attackRole.arrowSpeed, attackRole.arrowAngle, attack, target, "middle_center_point", "middle_center_point", attackRole.arrowIsEffect);
    }
    
    public override void PlayArrowEnd()
    {
        base.PlayArrowEnd();
        CreateAttackSfx(attackRole.attackHurtEffectName, false);
        SetActionCount(-1, "弓箭运行完毕");
    }
	
}
