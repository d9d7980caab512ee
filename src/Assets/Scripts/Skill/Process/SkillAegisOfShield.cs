/*
 * Plays the SKILL_1 animation through PlaySkillAction and adds no frame-event handling of its own.
 */
using UnityEngine;

public class SkillAegisOfShield:SkillProcess
{
    public SkillAegisOfShield()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
    }
    
    public override void OnPlay()
    {
        PlaySkillAction();
    }
}
