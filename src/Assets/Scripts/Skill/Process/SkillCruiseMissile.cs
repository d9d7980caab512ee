/*
 * Runs the cover effect first. The point frame then adds one pending action and spawns the first
 * missile effect on the target. That effect's hurt event reveals pending traps, adds two follow-up
 * effects and fires hurt, and its strike event fires the strike. Summon-end frames are ignored.
 */
using UnityEngine;

public class SkillCruiseMissile : SkillProcess
{
    public SkillCruiseMissile()
    {
        skillAnimationName = Constant.ROLE_ANIMATION_SKILL;
    }
    
    public override void OnPlay()
    {
        CoverBlackEffect();
    }
    
    public  override void OnFrameEventPoint(object sPoint=null)
    {
        SetActionCount(1, "添加特效");
        combatDelegate.CreateSkillEffect("mechadoctor_skill_hurt_attachment_01", target, this);
    }

    public override void OnEffectHurtEvent(int roleId = 0)
    {
        SysnTrapPosition();
        combatDelegate.CreateSkillEffect("mechadoctor_skill_hurt_attachment_02", target, this);
        combatDelegate.CreateSkillEffect("mechadoctor_skill_hurt_attachment_03", target, this);
        
        OnSkillHurtEvent();
    }

    public override void OnEffectStrikeEvent(int roleId = 0)
    {
        OnSkillStrikeEvent();
    }

    /// <summary>
    /// Shows each taker's trap flagged by isTrapOn and plays its summon animation with no listener.
    /// The flag is then cleared so the trap appears only once.
    /// </summary>
    public void SysnTrapPosition()
    {
        foreach (SkillEffData effData in effectTakers)
        {
            if (effData.isTrapOn)
            {
                combatDelegate.SetTrapVisible(effData.takerId,true);
                combatDelegate.DoPlayRoleAnimation(effData.takerId, Constant.ROLE_ANIMATION_SUMMON, null);
                effData.isTrapOn = false;
            }
        }
    }

    public override void OnFrameSummonEnd(int roleId)
    {
        
    }
}
