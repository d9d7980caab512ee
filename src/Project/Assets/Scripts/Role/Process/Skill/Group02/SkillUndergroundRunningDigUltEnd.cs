/*
 * Runs the closing dig step of the ultimate: trap-flagged takers are revealed with the
 * SKILL_SUMMON_1 animation, the attacker is made visible again, and then the base action plays.
 * When the end animation first reports done, the attack ends and one pending action is released;
 * unlike the start steps, no role is hidden here.
 */
using UnityEngine;
using System;

public class SkillUndergroundRunningDigUltEnd : SkillProcess {
	
	public SkillUndergroundRunningDigUltEnd() : base() 
	{
		//分解法
		skillAnimationName = Constant.ROLE_ANIMATION_SKILL_END;
	}
	
	public override void OnPlay () 
	{
		PlaySkillAction();
	}
	public override void DoPlaySkillAction () 
	{
		SummonTrap();
		combatDelegate.SetRoleVisible(attack, true);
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
				combatDelegate.DoPlayRoleAnimation(effData.takerId, Constant.ROLE_ANIMATION_SKILL_SUMMON_1);
				effData.isTrapOn = false;
			}
		}
	}
	public override void OnFrameEventOther(string eventName, int roleId, object param = null)
	{
		if(eventName.Equals(this.skillAnimationName) && !this._skillAnimationOver)
		{
			this._skillAnimationOver = true;
			this.OnFrameEventAttackEnd();
			SetActionCount(-1, eventName + "播放完毕: "+roleId);
		}
	}
}
