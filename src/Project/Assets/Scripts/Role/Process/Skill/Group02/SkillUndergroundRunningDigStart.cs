/*
 * Runs the opening dig step: before the base skill action plays, each effect taker flagged with a
 * trap is made visible and plays the summon animation, and the attacking role is hidden once its
 * start animation reports done.
 */
using UnityEngine;
using System;

public class SkillUndergroundRunningDigStart : SkillProcess {
	
	public SkillUndergroundRunningDigStart() : base() 
	{
		//分解法
		skillAnimationName = Constant.ROLE_ANIMATION_SKILL_1_START;
	}
	
	public override void OnPlay () 
	{
		PlaySkillAction();
	}
	public override void DoPlaySkillAction () 
	{
		SummonTrap();
		base.DoPlaySkillAction();
	}

	public override void OnFrameEventAttackEffect()
	{
	}
	public void SummonTrap()
	{
		foreach(SkillEffData effData in this.effectTakers)
		{
			if(effData.isTrapOn)
			{
				combatDelegate.SetTrapVisible(effData.takerId, true);
				combatDelegate.DoPlayRoleAnimation(effData.takerId, Constant.ROLE_ANIMATION_SUMMON);
				// Clearing the flag keeps a later SummonTrap call in this process from revealing
				// the same trap a second time.
				effData.isTrapOn = false;
			}
		}
	}
	public override void OnFrameEventOther(string eventName, int roleId, object param = null)
	{
		// The _skillAnimationOver guard means repeated events for this animation end the attack
		// and decrement the action count only once.
		if(eventName.Equals(this.skillAnimationName) && !this._skillAnimationOver)
		{
			this._skillAnimationOver = true;
			this.OnFrameEventAttackEnd();
			SetActionCount(-1, eventName + "播放完毕: "+roleId);
			this.combatDelegate.SetRoleVisible(roleId, false);
		}
	}
	public override void OnFrameSummonEnd(int roleId)
	{
	}
}
