/*
 * Plays the SKILL_2 animation through PlaySkillAction and adds no frame-event handling of its own.
 */
using UnityEngine;

public class SkillAegisOfShieldProc:SkillProcess
{
    public SkillAegisOfShieldProc()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_2;
    }

    public override void OnPlay()
    {
        PlaySkillAction();
    }
}
