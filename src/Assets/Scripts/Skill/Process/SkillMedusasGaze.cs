/*
 * Plays SKILL_1. On the attack-effect frame it spawns the fixed effect medusa_skill_1_hurt through
 * CreateAttackSfx.
 */
using UnityEngine;

/// <summary>
/// 美杜莎的凝视
/// </summary>
public class SkillMedusasGaze : SkillProcess
{
    public SkillMedusasGaze()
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
        CreateAttackSfx("medusa_skill_1_hurt", false);
    }
}
