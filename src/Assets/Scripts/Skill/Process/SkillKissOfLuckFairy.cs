/*
 * Chooses the animation at play time. If there is a target on the other team it uses SKILL_2;
 * otherwise, including when there is no target, it uses SKILL. The name is set before
 * CoverBlackEffect runs. The attack-effect frame spawns attackHurtEffectName.
 */
using UnityEngine;

/// <summary>
/// 吻之幸运妖精技能
/// </summary>
public class SkillKissOfLuckFairy : SkillProcess
{
    public SkillKissOfLuckFairy()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
    }

    public override void OnPlay()
    {
        base.OnPlay();
        if (targetRole != null && attackRole.roleData.teamType != targetRole.roleData.teamType)
        {
            skillAnimationName = Constant.ROLE_ANIMATION_SKILL_2;
        }
        else
        {
            skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
        }
        CoverBlackEffect();
    }

    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        CreateAttackSfx(attackRole.attackHurtEffectName, false);
    }
}
