/*
 * Plays the SKILL_1 clip through PlaySkillAction, with no other handling of its own.
 */
using UnityEngine;

public class SkillGriffinSong : SkillProcess
{
    public SkillGriffinSong()
    {
        this.skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
    }

    public override void OnPlay()
    {
        this.PlaySkillAction();
    }
}
