/*
 * Only plays the SKILL_1 action. All frame events are left to the base class.
 */
using UnityEngine;

/// <summary>
/// 激励 武僧
/// </summary>
public class SkillInspire : SkillProcess
{
    public SkillInspire()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
    }
    public override void OnPlay()
    {
        PlaySkillAction();
    }
}
