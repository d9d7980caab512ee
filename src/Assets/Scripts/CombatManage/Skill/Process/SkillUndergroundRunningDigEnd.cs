/*
 * Reveals the trap-marked takers with the summon_1 animation, makes the attacker visible again and
 * plays the skill_1 end clip. Its end event runs attack end and subtracts one only once. The empty
 * attack-effect and summon-end overrides keep the base versions from running.
 */
using DG.Tweening;

public class SkillUndergroundRunningDigEnd : SkillProcess
{
    public SkillUndergroundRunningDigEnd()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1_END;
    }

    public override void OnPlay()
    {
        SummonTrap();
        combatDelegate.SetRoleVisible(attack, true);
        PlaySkillAction();
    }

    public override void OnFrameEventAttackEffect()
    {
    }

    public void SummonTrap()
    {
        foreach (SkillEffData effData in effectTakers)
        {
            if (effData.isTrapOn)
            {
                combatDelegate.SetTrapVisible(effData.takerId, true);
                combatDelegate.DoPlayRoleAnimation(effData.takerId, Constant.ROLE_ANIMATION_SUMMON_1);
                // Clearing the mark keeps the trap from being revealed twice.
                effData.isTrapOn = false;
            }
        }
    }

    public override void OnFrameEventOther(string eventName, int roleId, System.Object param = null)
    {
        if (eventName.Equals(skillAnimationName) && !_skillAnimationOver)
        {
            _skillAnimationOver = true;
            OnFrameEventAttackEnd();
            SetActionCount(-1, eventName + "播放完毕: " + roleId);
        }
    }

    public override void OnFrameSummonEnd(int roleId)
    {
        
    }
}
