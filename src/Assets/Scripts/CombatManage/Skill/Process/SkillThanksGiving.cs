/*
 * Plays no animation. Starting the action reveals every taker marked as a trap through
 * ShowTrapWithSummon and clears the mark so it is not revealed twice, then subtracts one from the
 * count. The attack-effect frame is ignored.
 */
using DG.Tweening;

public class SkillThanksGiving : SkillProcess
{
    public SkillThanksGiving()
    {
    }

    public override void OnPlay()
    {
        this.PlaySkillAction();
    }

    public override void OnFrameEventAttackEffect()
    {
    }

    public override void DoPlaySkillAction()
    {
        SysnTrapPosition();
        SetActionCount(-1, "技能处理完毕");
    }

    public void SysnTrapPosition(){
        foreach (SkillEffData effData in effectTakers)
        {
            if (effData.isTrapOn)
            {
                combatDelegate.ShowTrapWithSummon(effData.takerId);
                effData.isTrapOn = false;
            }
        }
    }
}
