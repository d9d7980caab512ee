/*
 * Darkens the screen. On the attack-effect frame it spawns skillHurtEffectName through
 * CreateAttackSfx after the base handling.
 */
using UnityEngine;

/// <summary>
/// 跳击 哨兵被动技能
/// </summary>
public class SkillLeapAttack : SkillProcess
{
    public SkillLeapAttack()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
    }

    public override void OnPlay()
    {
        //黑屏
        CoverBlackEffect();
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        CreateAttackSfx(attackRole.skillHurtEffectName, false);
    }
  
}
