/*
 * The constructor sets no animation name, so PlaySkillAction uses the base class's default. The
 * attack-effect frame spawns attackHurtEffectName.
 */
using UnityEngine;

/// <summary>
/// 圣光 主动技能
/// </summary>
public class SkillHolySlash : SkillProcess
{
    public SkillHolySlash()
    {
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
