/*
 * Plays the SKILL_1 action. Its attack-effect frame only runs the base handling and spawns no hurt
 * effect of its own.
 */
using UnityEngine;

/// <summary>
///  地狱的大门
/// </summary>
public class SkillHellGate : SkillProcess
{
    public SkillHellGate()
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
    }

}
