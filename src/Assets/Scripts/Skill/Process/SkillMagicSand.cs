/*
 * Plays SKILL_1. On the attack-effect frame it spawns attackHurtEffectName through
 * CreateAttackSfx.
 */
using UnityEngine;

/// <summary>
/// 魔法沙  法师 中级主动技能
/// </summary>
public class SkillMagicSand : SkillProcess
{
    public SkillMagicSand()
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
        CreateAttackSfx(attackRole.attackHurtEffectName,false);
    }
}
