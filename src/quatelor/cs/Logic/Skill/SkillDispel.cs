/*
 * Plays the SKILL_1 clip, turning the attacker toward the target first, and on the attack-effect
 * frame fires hurt and strike with role id 0.
 */
using UnityEngine;

public class SkillDispel : SkillProcess
{
    public SkillDispel()
    {
        this.skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1;
    }

    public override void OnPlay()
    {
        this.PlaySkillAction();
    }
	
	public override void DoPlaySkillAction()
	{
        this.combatDelegate.SetRoleDirection(this.attack, this.target);
		base.DoPlaySkillAction();
	}
	
    public override void OnFrameEventAttackEffect()
    {
        base.OnFrameEventAttackEffect();
        OnSkillHurtEvent(0);
        this.DelayProcessSkillStrike(0);
    }
}
