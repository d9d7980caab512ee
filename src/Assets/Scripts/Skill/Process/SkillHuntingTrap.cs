/*
 * Plays the SKILL_1 action. On the point frame it shows a trap for each taker flagged isTrapOn,
 * then clears the flag so a repeated point event does not show the trap twice.
 */
using UnityEngine;


/// <summary>
/// 狩猎陷阱 猎人
/// </summary>
public class SkillHuntingTrap : SkillProcess
{
    public SkillHuntingTrap()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
    }

    public override void OnPlay()
    {
        PlaySkillAction();
    }

    public override void OnFrameEventPoint(object sPoint = null)
    {
        base.OnFrameEventPoint(sPoint);
        SysnTrapPosition();
    }

    public void SysnTrapPosition()
    {
        foreach (SkillEffData eff in effectTakers)
        {
            if (eff.isTrapOn)
            {
                combatDelegate.ShowTrapWithSummon(eff.takerId);
                eff.isTrapOn = false;
            }
        }
    }

}
